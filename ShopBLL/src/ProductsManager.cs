using System;
using System.Collections.Generic;
using System.Text;
using ShopDAO;
using ShopModel;
using System.Drawing;
using System.IO;
using System.Web;


namespace ShopBLL
{
    public class ProductsManager
    {
        // maksymalne rozmiary miniatur zdjêæ
        private const int MINIATURE_WIDTH = 100;
        /// <summary>
        /// The longer side of every generated miniature is scaled to these values, so smaller
        /// images are enlarged rather than left as they are.
        /// </summary>
        private const int MINIATURE_HEIGHT = 100;

        private CategoryDAO categoryDao;
        private ProductsDAO productDao;
        private ProducerDAO producerDao;
        private PropertyDAO propertyDao;
        private PictureDAO pictureDao;
        private CommentDAO commentDao;
        private DocumentDAO documentDao;
        private VideoDAO videoDao;
        private ViewDAO viewDao;
        private VatRatesDAO vatRatesDao;
        
        #region Instancja singletona

        /// <summary>
        /// Single shared instance. All callers use the same DAO objects created in the constructor.
        /// </summary>
        private static ProductsManager _Instance;

        private ProductsManager()    
        {
            categoryDao = new CategoryDAO();
            productDao = new ProductsDAO();
            producerDao = new ProducerDAO();
            propertyDao = new PropertyDAO();
            pictureDao = new PictureDAO();
            commentDao = new CommentDAO();
            documentDao = new DocumentDAO();
            videoDao = new VideoDAO();
            viewDao = new ViewDAO();
            vatRatesDao = new VatRatesDAO();
        }

        public static ProductsManager Instance
        {
            get
            {
                // The lock lets only one thread create the instance when several requests arrive
                // at once. Every read of Instance takes the lock.
                lock (typeof(ProductsManager))
                    if (_Instance == null)
                        _Instance = new ProductsManager();
                return _Instance;
            }
        }

        #endregion

        #region Bestsellery

        /// <summary>
        ///  Pobiera produkty najlepiej sprzedajace sie
        /// </summary>
        /// <param name="amount">Maksymalna ilosc produktow do wczytania</param>
        /// <returns>lista produktow najlepiej sprzedajacych sie</returns>
        public List<Products> GetBestsellers(int amount)
        {
            List<Products> listOfBestsellers = new List<Products>();

            // One GetProduct call per ID. Each loads properties, pictures, documents and videos,
            // so the cost grows with amount. The order follows the ID list from the DAO.
            List<int> bestsellers = productDao.GetBestsellersIDs(amount);
            foreach (int id in bestsellers)
                listOfBestsellers.Add(GetProduct(id, CommonTools.CurrentLanguageID));

            return listOfBestsellers;
        }

        #endregion

        #region Pobieranie produktow

        /// <summary>
        /// Pobiera szczegolowe informacje o produkcie
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ dostarczona informacja o produkcie</param>
        /// <returns>produkt</returns>
        public Products GetProduct(int ProductID, int? LanguageID)
        {
            // Related collections are loaded only when the product exists. Otherwise null is
            // returned as is.
            Products product = productDao.GetProduct(ProductID, LanguageID);
            if (product != null)
            {
                product.PropertyList = propertyDao.GetProductProperty(product.IDproduct, LanguageID);
                // Pictures come back with the main one first and with URL directories set.
                product.Pictures = this.GetPictures(ProductID);
                product.Documents = this.GetDocuments(ProductID);
                product.Videos = this.GetVideos(ProductID);
            }
            return product;
        }

        /// <summary>
        /// Pobiera produkty
        /// </summary>
        /// <param name="CategoryID">identyfikator kategorii</param>
        /// <param name="ProducerID">identyfikator producenta</param>
        /// <param name="Visible">czy ma byæ pobrany produkt widoczny</param>
        /// <param name="IsActive">czy ma byæ pobrany produkt aktywny</param>
        /// <param name="Promoted">czy produkt ma byæ promowany</param>
        /// <param name="GetImages">czy ma byæ pobrana miniatura produktu</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ dostarczona informacja o produkcie</param>
        /// <returns>lista produktów</returns>
        public List<Products> GetProducts(int? CategoryID, int? ProducerID, bool? Visible,
            bool? IsActive, bool? Promoted, bool GetImages, int? LanguageID)
        {
            List<Products> list = productDao.GetProducts(CategoryID, ProducerID,
                Visible, IsActive, Promoted, LanguageID);
            // Only the main picture, when there is one, is attached, with the same URL folder for
            // picture and miniature. Pictures.Add needs the DAO to return products with a non-null
            // list.
            if (GetImages)
            {
                PictureInfo pi;
                string path;
                foreach (Products product in list)
                {
                    path = Settings.PictureDirectory + this.GetProductFilesPath(product.IDproduct);
                    pi = pictureDao.MainPictureForProduct(product.IDproduct);
                    if (pi != null)
                    {
                        pi.Directory = path;
                        pi.Miniature.Directory = path;
                        product.Pictures.Add(pi);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Zapisuje produkt
        /// </summary>
        /// <param name="product">produkt do zapisania</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ dostarczona informacja o produkcie</param>
        /// <param name="status">status zapisu</param>
        /// <returns>identyfikator zapisanego produktu</returns>
        public int SaveProduct(Products product, int? LanguageID, out SaveProductStatus status)
        {
            return productDao.SaveProduct(product, LanguageID, out status);
        }

        /// <summary>
        /// Usuwa produkt
        /// </summary>
        /// <param name="ID">identyfikator produktu</param>
        /// <returns>true: produkt zosta³ usuniêty, false: produkt nie zosta³ usuniêty</returns>
        public bool DeleteProduct(int ID)
        {
            return productDao.DeleteProduct(ID);
        }

        #endregion

        #region Pobieranie produktów dla Radar i Ceneo

        /// <summary>
        /// Pobiera produkty do serwisu Ceneo
        /// </summary>
        /// <returns>lista produktów</returns>
        public List<Products> GetProductsForCeneo()
        {
            string path = Settings.PictureDirectory;
            List<Products> list = productDao.GetProductsForCeneo();
            foreach (Products product in list)
            {
                // Only the first picture gets a directory, and products without pictures are
                // skipped. Which picture comes first depends on the DAO.
                if (product.Pictures != null && product.Pictures.Count > 0)
                {
                    product.Pictures[0].Directory = path + this.GetProductFilesPath(product.IDproduct);
                }
            }

            return list;
        }

        /// <summary>
        /// Pobiera produkty do serwisu Nokaut
        /// </summary>
        /// <returns>lista produktów</returns>
        public List<Products> GetProductsForNokaut()
        {
            string path = Settings.PictureDirectory;
            List<Products> list = productDao.GetProductsForNokaut();
            foreach (Products product in list)
            {
                // Same rule as the Ceneo export: only the first picture gets the product's URL
                // folder.
                if (product.Pictures != null && product.Pictures.Count > 0)
                {
                    product.Pictures[0].Directory = path + this.GetProductFilesPath(product.IDproduct);
                }
            }

            return list;
        }

        /// <summary>
        /// Pobiera produkty do serwisu Radar
        /// </summary>
        /// <returns>lista produktów</returns>
        public List<Products> GetProductsForRadar()
        {
            string path = Settings.PictureDirectory;
            List<Products> list = productDao.GetProductsForRadar();
            foreach (Products product in list)
            {
                // Same rule as the Ceneo export: only the first picture gets the product's URL
                // folder.
                if (product.Pictures != null && product.Pictures.Count > 0)
                {
                    product.Pictures[0].Directory = path + this.GetProductFilesPath(product.IDproduct);
                }
            }

            return list;
        }

        #endregion

        #region Wyszukiwanie produktów

        /// <summary>
        /// Pobiera informacje o zmianach cen produktu
        /// </summary>
        /// <param name="_ProductID">identyfikator produktu</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ dostarczona informacja o zmianach cen produktu (wed³ug niego decyduje siê w jakiej walucie bêd¹ podane ceny</param>
        /// <returns>informacja o zmianach cen produktu</returns>
        public PriceChange GetProductPriceChanges(int _ProductID, int? LanguageID)
        {
            return productDao.GetProductPriceChanges(_ProductID, LanguageID);
        }

        /// <summary>
        /// Zwraca produkty odpowiadaj¹ce kryteriom wyszukiwania
        /// </summary>
        /// <param name="criteria">kryteria wyszukiwania produktów</param>
        /// <param name="sort">sposób sortowania</param>
        /// <param name="GetImages">czy ma byæ pobrane miniatura produktu</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ dostarczona informacja o zmianach produktach</param>
        public List<Products> SearchProduct(ProductSearchCriteria criteria,
            SortMethod sort, bool GetImages, int? LanguageID)
        {
            // -1 is passed for both page values. The page number is passed by reference and the
            // total count is returned, but this overload discards both.
            int pageNumber = -1;
            int pageSize = -1;

            int productCount;

            // true is always passed as the second argument, in both overloads.
            List<Products> list = productDao.SearchProducts(criteria, true, sort,
                ref pageNumber, pageSize, out productCount, LanguageID);

            if (GetImages)
            {
                PictureInfo pi;
                string dir = Settings.PictureDirectory;
                string path;
                foreach (Products product in list)
                {
                    path = dir + this.GetProductFilesPath(product.IDproduct);
                    pi = pictureDao.MainPictureForProduct(product.IDproduct);
                    if (pi != null)
                    {
                        pi.Directory = path;
                        pi.Miniature.Directory = path;
                        product.Pictures.Add(pi);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Zwraca produkty odpowiadaj¹ce kryteriom wyszukiwania
        /// </summary>
        /// <param name="criteria">kryteria wyszukiwania produktów</param>
        /// <param name="sort">sposób sortowania</param>
        /// <param name="pageNumber">numer strony</param>
        /// <param name="pageSize">rozmiar strony</param>
        /// <param name="productCount">wyjœciowa zmienna, w której umieszczana jest informacja o liczbie odpowiadaj¹cych produktów</param>
        /// <param name="GetImages">czy ma byæ pobrane miniatura produktu</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ dostarczona informacja o zmianach produktach</param>
        public List<Products> SearchProduct(ProductSearchCriteria criteria,
            SortMethod sort, ref int pageNumber, int pageSize, out int productCount,
            bool GetImages, int? LanguageID)
        {
            // pageNumber is passed on by reference, so any change made by the DAO reaches the
            // caller.
            List<Products> list = productDao.SearchProducts(criteria, true, sort,
                ref pageNumber, pageSize, out productCount, LanguageID);

            if (GetImages)
            {
                PictureInfo pi;
                string dir = Settings.PictureDirectory;
                string path;
                foreach (Products product in list)
                {
                    path = dir + this.GetProductFilesPath(product.IDproduct);
                    pi = pictureDao.MainPictureForProduct(product.IDproduct);
                    if (pi != null)
                    {
                        pi.Directory = path;
                        pi.Miniature.Directory = path;
                        product.Pictures.Add(pi);
                    }
                }
            }

            return list;
        }   

        public string GetProductNameById (int productId, int? languageID)
        {
            return productDao.GetProductNameById (productId, languageID);
        }

        #endregion

        #region Produkty powi¹zane

        /// <summary>
        /// Zwraca produkty powi¹zane z produktem
        /// </summary>
        /// <param name="ProductId">identyfikator produktu</param>
        /// <param name="LanguageId">identyfikator jêzyka</param>
        public List<Products> GetCrossSoldProducts(int ProductId, int? LanguageId)
        {
            // Cross-sold products always get their main picture attached, with no flag to skip it.
            List<Products> list = productDao.GetCrossSoldProducts(ProductId, LanguageId);

            PictureInfo pi;
            string dir = Settings.PictureDirectory;
            string path;
            foreach (Products product in list)
            {
                path = dir + this.GetProductFilesPath(product.IDproduct);
                pi = pictureDao.MainPictureForProduct(product.IDproduct);
                if (pi != null)
                {
                    pi.Directory = path;
                    pi.Miniature.Directory = path;
                    product.Pictures.Add(pi);
                }
            }

            return list;
        }

        #endregion

        #region Produkty ze zestawów

        /// <summary>
        /// Zwraca produkty nale¿¹ce do zestawu produktowego podanego jako parametr
        /// </summary>
        /// <param name="RelatedID">identyfikator zestawu produktów</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym powinza zwrócona informacja o produktach</param>
        /// <returns>lista produktów ze œrodka zestawu produktów</returns>
        public List<Products> RelatedGetProducts(int RelatedID, int? LanguageID)
        {
            return productDao.RelatedGetProducts(RelatedID, LanguageID);
        }

        /// <summary>
        /// Ustawia listê produktów nale¿¹cych do zestawu produktów
        /// </summary>
        /// <param name="ProductID">identyfikator zestawu produktów</param>
        /// <param name="RelatedProductList">lista produktów ze œrodka zestawu produktów</param>
        public void RelatedSetProduct(int ProductID, List<Products> RelatedProductList)
        {
            // Syncs set membership by product ID. Links missing from the new list are removed, new
            // ones are added, and links present in both are left untouched. The current list is
            // read with no language because only IDs are compared.
            List<Products> oldProducts = productDao.RelatedGetProducts(ProductID, null);
            List<Products> newProducts = new List<Products>();

            foreach (Products np in RelatedProductList)
            {
                Products existingProduct = oldProducts.Find(delegate(Products p) { return p.IDproduct == np.IDproduct; });
                if (existingProduct != null)
                    oldProducts.Remove(existingProduct);
                else
                    newProducts.Add(np);
            }

            // Removals run before additions. An ID listed twice in the input is added twice,
            // because the second occurrence no longer finds a stored match.
            foreach (Products p in oldProducts)
                productDao.RelatedRemoveProduct(ProductID, p.IDproduct);

            foreach (Products p in newProducts)
                productDao.RelatedAddProduct(ProductID, p.IDproduct);
        }

        #endregion

        #region Produkty z pakietu

        /// <summary>
        /// Zwraca produkty nale¿¹ce do pakietu produktów podanego jako parametr
        /// </summary>
        /// <param name="BundleID">identyfikator pakietu produktów</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym powinza zwrócona informacja o produktach</param>
        /// <returns>lista produktów ze œrodka pakietu produktów</returns>
        public List<Products> BundleGetProducts(int BundleID, int? LanguageID)
        {
            return productDao.BundleGetProducts(BundleID, LanguageID);
        }

        /// <summary>
        /// Ustawia listê produktów nale¿¹cych do pakietu produktów
        /// </summary>
        /// <param name="BundleID">identyfikator pakietu produktów</param>
        /// <param name="ProductList">lista produktów nale¿¹cych do pakietu</param>
        public void BundleSetProducts(int BundleID, List<Products> ProductList)
        {
            // Same sync as RelatedSetProduct, applied to bundle membership.
            List<Products> oldProducts = productDao.BundleGetProducts(BundleID, null);
            List<Products> newProducts = new List<Products>();

            foreach (Products np in ProductList)
            {
                Products existingProduct = oldProducts.Find(delegate(Products p) { return p.IDproduct == np.IDproduct; });
                if (existingProduct != null)
                    oldProducts.Remove(existingProduct);
                else
                    newProducts.Add(np);
            }

            // Stale links are removed before new ones are added.
            foreach (Products p in oldProducts)
                productDao.BundleRemoveProduct(BundleID, p.IDproduct);

            foreach (Products p in newProducts)
                productDao.BundleAddProduct(BundleID, p.IDproduct);
        }

        #endregion

        #region Drzewo kategorii

        /// <summary>
        /// Zwraca drzewo dzieci kategorii o podanym identyfikatorze
        /// </summary>
        /// <param name="categoryID">identyfikator kategorii</param>
        /// <param name="IsActive">czy ma byæ widoczna informacja o kategorii aktywnej</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim zostanie dostarczona informacja o kategoriach</param>
        /// <returns>obiekt kategorii</returns>
        public Category GetChildernTreeCategories(int categoryID, bool IsActive, int? LanguageID)
        {
            return categoryDao.GetChildernTreeCategories(categoryID, IsActive, LanguageID);
        }

        /// <summary>
        /// Zwraca kategoriê o podanym identyfikatorze
        /// </summary>
        /// <param name="ID">identyfikator kategorii (identyfikator przypisany od razu w bazie danych)</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ w³¹czona informacja o kategorii</param>
        /// <returns>obiekt kategorii</returns>
        public Category GetCategoryByID(int ID, int? LanguageID)
        {
            return categoryDao.GetCategoryByID(ID, LanguageID);
        }

        /// <summary>
        /// Zwraca listê kategorii
        /// </summary>
        /// <param name="active">czy maj¹ siê pojawiæ tylko kategorie widoczne</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ w³¹czona informacja o kategorii</param>
        /// <returns>lista kategorii</returns>
        public List<Category> GetCategories(bool active, int? LanguageID)
        {
            return categoryDao.GetCategories(active, LanguageID);
        }

        /// <summary>
        /// Zwraca identyfikatory wszystkich podkategorii danej kategorii
        /// </summary>
        /// <param name="CategoryID">identyfikator kategorii</param>
        /// <returns>lista identyfikatorów kategorii</returns>
        public List<int> GetSubcategoriesIDs(int CategoryID)
        {
            return categoryDao.GetSubcategoriesIDs(CategoryID);
        }

        /// <summary>
        /// Zwraca listê podkategorii danej kategorii
        /// </summary>
        /// <param name="parentCategoryID">identyfikator kategorii</param>
        /// <param name="active">czy maj¹ siê pojawiæ tylko kategorie widoczne</param>
        /// <param name="LanguageID">identyfikator jêzyka, w jakim mo¿e byæ w³¹czona informacja o kategorii</param>
        /// <returns>lista kategorii</returns>
        public List<Category> GetChildCategories(int parentCategoryID, bool active, int? LanguageID)
        {
            return categoryDao.GetChildCategories(parentCategoryID, active, LanguageID);
        }

        /// <summary>
        /// Zapisuje obiekt kategorii
        /// </summary>
        /// <param name="category">kategoria do zapisania</param>
        /// <param name="LanguageID">identyfikator jêzyka, dla którego siê zapisuje kategoriê</param>
        /// <returns>identyfikator zapisanej kategorii</returns>
        public int SaveCategory(Category category, int? LanguageID)
        {
            return categoryDao.SaveCategory(category, LanguageID);
        }

        /// <summary>
        /// Usuwa kategoriê
        /// </summary>
        /// <param name="ID">identyfikator kategorii</param>
        /// <returns>true - sukces, false - wyst¹pi³ b³¹d</returns>
        public bool DeleteCategory(int ID)
        {
            // Keeps child categories: DeleteChildren is passed as false.
            return categoryDao.DeleteCategory(ID, false);
        }

        /// <summary>
        /// Usuwa kategoriê
        /// </summary>
        /// <param name="ID">identyfikator kategorii</param>
        /// <param name="DeleteChildren">czy dzieci maj¹ zostaæ usuniête</param>
        /// <returns>true - sukces, false - wyst¹pi³ b³¹d</returns>
        public bool DeleteCategory(int ID, bool DeleteChildren)
        {
            return categoryDao.DeleteCategory(ID, DeleteChildren);
        }

        /// <summary>
        /// Sprawdza czy istniej¹ produkty nale¿¹ce do kategorii o danym identyfikatorze
        /// </summary>
        /// <param name="CategoryId">identyfikator kategorii</param>
        /// <returns>true - istniej¹ jakieœ produkty, false - nie istniej¹ jakiekolwiek produkty</returns>
        public bool CheckIfCategoryProductsExist(int CategoryId)
        {
            return categoryDao.CheckIfCategoryProductsExist(CategoryId);
        }

        /// <summary>
        /// Sprawdza czy istniej¹ produkty nale¿¹ce do podkategorii kategorii o danym identyfikatorze
        /// </summary>
        /// <param name="CategoryId">identyfikator kategorii</param>
        /// <returns>true - istniej¹ jakieœ produkty, false - nie istniej¹ jakiekolwiek produkty</returns>
        public bool CheckIfProductsExistInSubcategories(int CategoryId)
        {
            return categoryDao.CheckIfProductsExistInSubcategories(CategoryId);
        }

        /// <summary>
        /// Zwraca kategorie ostatniego poziomu, czyli takie, które nie maj¹ kategorii dzieci
        /// / a nie produktów
        /// </summary>
        /// <returns>lista identyfikatorów kategorii</returns>
        public List<int> GetLeafCategories()
        {
            return categoryDao.GetLeafCategories();
        }

        /// <summary>
        /// Zwraca identyfikatory przodków kategorii o podanym identyfikatorze
        /// (np. jeœli ScreenID kategorii "HDD 3GB" to zwrócona lista identyfikatorów
        /// bêdzie zawieraæ ScreenID kategorii "HDD 3GB", "Dyski", "Akcesoria komputerowe")
        /// </summary>
        /// <param name="CategoryID">identyfikator kategorii (ScreenID)</param>
        /// <returns>identyfikatory kategorii (ScreenID)</returns>
        public List<int> GetCategoryAncestorIDs(int CategoryID)
        {
            return categoryDao.GetCategoryAncestorIDs(CategoryID);
        }

        #endregion

        #region Metody WŒ na cechach produktów

        /// <summary>
        /// Zwraca kryteria wyszukiwania produktów aktualne dla kategorii o podanym identyfikatorze
        /// (tj. cechy produktów nale¿¹cych do podkategorii wraz z mo¿liwymi wartoœciami tych cech)
        /// </summary>
        /// <param name="categoryId">identyfikator kategorii</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym zostan¹ przedstawione nazwy cech produktów</param>
        /// <returns>lista kryteriów</returns>
        public List<ProductPropertyDetail> GetSearchCriteria(int categoryId, int? LanguageID)
        {
            return propertyDao.GetSearchCriteria(categoryId, LanguageID);
        }

        /// <summary>
        /// Zwraca listê cech jakie mog¹ byc przydzielone produktom
        /// </summary>
        /// <param name="LanguageID">identyfikator jêzyka, w którym zostan¹ zwrócone informacje o cechach</param>
        /// <returns>lista cech</returns>
        public List<ProductPropertyDetail> GetAllProperties(int? LanguageID)
        {
            return propertyDao.GetAllProperties(LanguageID);
        }

        /// <summary>
        /// Zwraca obiekt cechy produktu o podanym identyfikatorze
        /// </summary>
        /// <param name="PropertyID">identyfikator cechy</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym zostan¹ zwrócone informacje o cechie</param>
        /// <returns>cecha</returns>
        public ProductPropertyDetail PropertyById(int PropertyID, int? LanguageID)
        {
            return propertyDao.PropertyById(PropertyID, LanguageID);
        }

        /// <summary>
        /// Dodaje wartoœci do s³ownika wartoœci
        /// </summary>
        /// <param name="values">wartoœci do dodania</param>
        /// <param name="dictionaryId">identyfikator s³ownika</param>
        /// <param name="LanguageID">identyfikator jêzyka, dla którego doadawane s¹ te wartoœci</param>
        /// <returns>true - udzia³o siê dodaæ wartoœci, false - nie udzia³o siê dodaæ wartoœci</returns>
        public bool AddValuesToDictionary(List<string> values, int dictionaryId, int? LanguageID)
        {
            return propertyDao.AddDictionaryValue(values, dictionaryId, LanguageID);
        }

        /// <summary>
        /// Uaktualnia wartoœci w s³owniku wartoœci
        /// </summary>
        /// <param name="list">wartoœci produktów</param>
        /// <param name="LanguageID">identyfikator jêzyka, którego dotycz¹ te wartoœci</param>
        /// <returns>true - uda³o siê dodaæ wartoœci, false - nie uda³o siê dodaæ wartoœci</returns>
        public bool UpdateDictionaryValue(List<DictionaryValue> list, int? LanguageID)
        {
            return propertyDao.UpdateDictionaryValue(list, LanguageID);
        }

        /// <summary>
        /// Usuwa wartoœci ze s³ownika wartoœci
        /// </summary>
        /// <param name="idList">lista identyfikatorów wartoœci</param>
        /// <param name="cantRemove">lista identyfikatorów wartoœci, których nie uda³o siê usn¹æ</param>
        /// <returns>true - uda³o siê usun¹æ wartoœci, false - nie uda³o siê usun¹æ wartoœci</returns>
        public bool RemoveFromDictionary(List<int> idList, out List<int> cantRemove)
        {
            return propertyDao.RemoveDictionaryValues(idList, out cantRemove);
        }

        /// <summary>
        /// Uaktualnia informacje o cesze produktu
        /// </summary>
        /// <param name="item">cecha</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym przedstawiona jest cecha</param>
        /// <returns>true - uda³o siê usun¹æ wartoœci, false - nie uda³o siê usun¹æ wartoœci</returns>
        public bool UpdateProperty(ProductPropertyDetail item, int? LanguageID)
        {
            return propertyDao.UpdateProperty(item, LanguageID);
        }

        /// <summary>
        /// Zwraca listê kategorii do których przyporz¹dkowana jest dana cecha
        /// </summary>
        /// <param name="propertyId">identyfikator cechy</param>
        /// <returns>lista identyfikatorów kategorii</returns>
        public List<int> CategoryBelongProperty(int propertyId)
        {
            return propertyDao.CategoryBelongProperty(propertyId);
        }

        /// <summary>
        /// Dodaje przypisanie cechy do kategorii
        /// </summary>
        /// <param name="propertyId">identyfikator cechy</param>
        /// <param name="categoryList">lista identyfikatorów kategorii</param>
        /// <returns>true - uda³o siê usun¹æ wartoœci, false - nie uda³o siê usun¹æ wartoœci</returns>
        public bool AddPropertyToCategories(int propertyId, List<int> categoryList)
        {
            return propertyDao.AddPropertyToCategories(propertyId, categoryList);
        }

        /// <summary>
        /// Usuwa przypisanie cechy do kategorii
        /// </summary>
        /// <param name="propertyId">identyfikator cechy</param>
        /// <param name="categoryList">lista identyfikatorów kategorii</param>
        /// <returns>true - uda³o siê usun¹æ wartoœci, false - nie uda³o siê usun¹æ wartoœci</returns>
        public bool RemovePropertyFromCategories(int propertyId, List<int> categoryList)
        {
            return propertyDao.RemovePropertyFromCategories(propertyId, categoryList);
        }
        
        /// <summary>
        /// Dodaje now¹ cechê produktu
        /// </summary>
        /// <param name="property">cecha</param>
        /// <param name="categoriesList">lista identyfikatorów kategorii</param>
        /// <param name="idProperty">wychodz¹ca zmienna z identyfikatorem dodanej cechy</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym jest cecha</param>
        /// <returns>true - uda³o siê usun¹æ wartoœci, false - nie uda³o siê usun¹æ wartoœci</returns>
        public bool AddProperty(ProductPropertyDetail property, List<int> categoriesList, ref int idProperty, int? LanguageID)
        {
            // idProperty receives the DAO result even on failure, so callers can inspect it.
            int idResult = propertyDao.AddProperty(property, LanguageID);

            idProperty = idResult;

            // Categories are assigned only when a positive ID came back. Otherwise false is
            // returned and no category link is made.
            if (idResult > 0)
            {
                return propertyDao.AddPropertyToCategories(idResult, categoriesList);
            }

            return false;
        }

        /// <summary>
        /// Usuwa cechê produktu
        /// </summary>
        /// <param name="propertyId">identyfikator cechy</param>
        /// <returns>true - uda³o siê usun¹æ cechê, false - nie uda³o siê usun¹æ wartoœci</returns>
        public bool RemoveProperty(int propertyId)
        {
            return propertyDao.RemoveProperty(propertyId);
        }

        /// <summary>
        /// Zwraca listê cech przyporz¹dkowanych danej kategorii
        /// </summary>
        /// <param name="categoryId">identyfikator kategorii</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym maj¹ zostaæ przedstawione cechy</param>
        /// <returns>lista cech</returns>
        public List<ProductPropertyDetail> PropertyByCategory(int categoryId, int? LanguageID)
        {
            return propertyDao.PropertyByCategory(categoryId, LanguageID);
        }

        #endregion        

        #region Metody WŒ na producentach

        /// <summary>
        /// Zwraca listê producentów
        /// </summary>
        /// <param name="GetProductsCount">flaga, która zaznacza czy interesuje nas iloœæ produktów przypisanych do producenta</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym zostan¹ zwrócone nazwy producentów</param>
        /// <returns>lista producentów</returns>
        public List<Producer> GetProducers(bool GetProductsCount, int? LanguageID)
        {
            return producerDao.GetProducers(GetProductsCount, LanguageID);
        }

        /// <summary>
        /// Zwraca listê producentów z przyporz¹dkowanymi im kategoriami, w których istniej¹ ich prodkty
        /// </summary>
        /// <param name="LanguageID">identyfikator jêzyka, w którym zostan¹ zwrócone nazwy producentów</param>
        /// <returns>lista producentów</returns>
        public List<Producer> GetProducersWithCategories(int? LanguageID)
        {
            return producerDao.GetProducersWithCategories(LanguageID);
        }

        /// <summary>
        /// Zapisuje producenta
        /// </summary>
        /// <param name="IDproducer">identyfikator producenta (identyfikator przypisany od razu w bazie danych)</param>
        /// <param name="Name">nazwa producenta</param>
        /// <param name="LanguageID">identyfikator jêzyka, dla którego siê zapisuje producenta</param>
        /// <returns>identyfikator zapisanego producenta</returns>
        public int SaveProducer(int IDproducer, string Name, int LanguageID)
        {
            return producerDao.SaveProducer(IDproducer, Name, LanguageID);
        }

        /// <summary>
        /// Usuwa producenta
        /// </summary>
        /// <param name="ID">identyfikator producenta</param>
        /// <returns>true - usuniêcie siê powiod³o, false - usuniêcie nie powiod³o siê</returns>
        public bool DeleteProducer(int ID)
        {
            return producerDao.DeleteProducer(ID);
        }

        /// <summary>
        /// Sprawdza czy istniej¹ produkty przypisane producentowi
        /// </summary>
        /// <param name="ProducerId">identyfikator producenta</param>
        /// <returns>true - istniej¹ produkty, false - nie istniej¹ produkty</returns>
        public bool CheckIfProducerProductExist(int ProducerId)
        {
            return producerDao.CheckIfProducerProductExist(ProducerId);
        }

        /// <summary>
        /// Zwraca listê producentów danej kategoii
        /// </summary>
        /// <param name="_categoryId">identyfikator kategorii</param>
        /// <param name="LanguageID">identyfikator jêzyka, w którym maj¹ zostaæ przedstawione nazwy producentów</param>
        /// <returns>lista producentów</returns>
        public List<Producer> GetProducersByCategory(int _categoryId, int? LanguageID)
        {
            return producerDao.GetProducersByCategory(_categoryId, LanguageID);
        }

        #endregion

        #region Manipulacja zdjêciami

        /// <summary>
        /// Zapisuje informacjê o zdjêciach produktu
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <param name="Pictures">lista zdjêæ</param>
        public void SavePictures(int ProductID, List<PictureInfo> Pictures)
        {
            // Syncs the stored pictures with the given list by PictureId. Stored pictures missing
            // from the list are deleted along with their files. Entries found in both are removed
            // from oldPictures and are not saved again. Only entries with no stored match reach
            // SavePicture.
            List<PictureInfo> oldPictures = pictureDao.GetPictures(ProductID);
            List<PictureInfo> newPictures = new List<PictureInfo>();

            foreach (PictureInfo np in Pictures)
            {
                // If the same PictureId appears twice in the input, the first removes the stored
                // match and the second is treated as new.
                PictureInfo pictureExists = oldPictures.Find(delegate(PictureInfo p) { return p.PictureId == np.PictureId; });
                if (pictureExists != null)
                    oldPictures.Remove(pictureExists);
                else
                    newPictures.Add(np);
            }

            foreach (PictureInfo p in oldPictures)
                this.DeletePicture(p.PictureId);

            foreach (PictureInfo p in newPictures)
            {
                // ProductId -1 marks a file uploaded before the product had a folder. Such files
                // lie in the root picture folder and are moved into the product's digit folders
                // here.
                if (p.ProductId == -1)
                {
                    string sourcePath = HttpContext.Current.Server.MapPath(Settings.PictureDirectory);
                    string destPath = this.CreateDirectories(ProductID, sourcePath);

                    // Only the bare name is used, so a stored name cannot point outside the root
                    // folder. File.Move throws if the source is missing or the destination already
                    // exists.
                    p.Name = Path.GetFileName(p.Name);
                    p.Miniature.Name = Path.GetFileName(p.Miniature.Name);

                    File.Move(sourcePath + Path.DirectorySeparatorChar + p.Name, destPath + Path.DirectorySeparatorChar + p.Name);
                    File.Move(sourcePath + Path.DirectorySeparatorChar + p.Miniature.Name, destPath + Path.DirectorySeparatorChar + p.Miniature.Name);

                    // The owner is set only after both files have moved, so the saved record
                    // matches the file location.
                    p.ProductId = ProductID;
                    p.Miniature.ProductId = ProductID;
                }
                // The record is saved even when the file did not need moving, for items that
                // already carry a real product ID.
                pictureDao.SavePicture(p);
            }
        }

        /// <summary>
        /// Zapisuje zdjêcie i tworzy miniaturê zdjêcia
        /// </summary>
        /// <param name="Picture">informacja o zdjêciu</param>
        /// <param name="PictureFile">tablica bajtów pliku z zdjêciem</param>
        public void SavePictureFile(ref PictureInfo Picture, byte[] PictureFile)
        {
            string sourcePath = HttpContext.Current.Server.MapPath(Settings.PictureDirectory);
            // Files are written to the physical folder, while Directory below keeps the URL form
            // built from the setting and GetProductFilesPath.
            string destPath = this.CreateDirectories(Picture.ProductId, sourcePath);

            Picture.Name = this.SaveFile(Picture.Name, PictureFile, destPath);
            Picture.Directory = Settings.PictureDirectory +
                this.GetProductFilesPath(Picture.ProductId);
            // The miniature name comes from the name actually saved, which may be renamed.
            // Example: "a.jpg" saved as "a_1.jpg" gives "a_1_thumb.jpg". The thumbnail is
            // generated here, so this order must be kept.
            Picture.Miniature.Name = Path.GetFileNameWithoutExtension(Picture.Name)
                       + "_thumb" + Path.GetExtension(Picture.Name);
            Picture.Miniature.Directory = Settings.PictureDirectory +
                this.GetProductFilesPath(Picture.ProductId);

            // The original byte array is decoded a second time, so PictureFile must hold a
            // complete image that System.Drawing can read.
            CreateMiniature(destPath, PictureFile, Picture.Miniature.Name);
        }

        /// <summary>
        /// Zapisuje zdjêcie i jego miniaturê
        /// </summary>
        /// <param name="Picture">informacja o zdjêciu</param>
        /// <param name="PictureFile">tablica bajtów pliku z zdjêciem</param>
        /// <param name="MiniatureFile">tablica bajtów pliku z miniatur¹ zdjêcia</param>
        public void SavePictureFile(ref PictureInfo Picture, byte[] PictureFile, byte[] MiniatureFile)
        {
            string sourcePath = HttpContext.Current.Server.MapPath(Settings.PictureDirectory);
            string destPath = this.CreateDirectories(Picture.ProductId, sourcePath);

            Picture.Name = this.SaveFile(Picture.Name, PictureFile, destPath);
            Picture.Directory = Settings.PictureDirectory +
                this.GetProductFilesPath(Picture.ProductId);
            // Picture and miniature go through SaveFile separately. Each may get its own numeric
            // suffix, so their names need not match.
            Picture.Miniature.Name = this.SaveFile(Picture.Miniature.Name, MiniatureFile, destPath);
            Picture.Miniature.Directory = Settings.PictureDirectory +
                this.GetProductFilesPath(Picture.ProductId);
        }

        /// <summary>
        /// Usuwa zdjêcie i jego miniaturê
        /// </summary>
        /// <param name="PictureID">identyfikator zdjêcia</param>
        /// <returns>true - usuniêcie siê powiod³o, false - usun¹æ nie uda³o siê</returns>
        public bool DeletePicture(int PictureID)
        {
            // pobranie œcie¿ki do pliku ze zdjêciem
            string path = HttpContext.Current.Server.MapPath(Settings.PictureDirectory);
            // The record is read before its row is removed, because the folder and both file names
            // come from it.
            PictureInfo pictureInfo = pictureDao.GetPicture(PictureID);
            // GetProductFilesPath returns '/' separators, which are converted for the disk path.
            path += this.GetProductFilesPath(pictureInfo.ProductId).Replace('/', Path.DirectorySeparatorChar);

            // usuniêcie wpisu do bazy danych
            if (pictureDao.RemovePicture(PictureID))
            {
                // usuniêcie zdjêcia
                string fileToDelete = path + Path.DirectorySeparatorChar + Path.GetFileName(pictureInfo.Name);
                if (File.Exists(fileToDelete))
                {
                    File.Delete(fileToDelete);
                }

                // usuniêcie miniatury
                fileToDelete = path + Path.DirectorySeparatorChar + Path.GetFileName(pictureInfo.Miniature.Name);
                if (File.Exists(fileToDelete))
                {
                    File.Delete(fileToDelete);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Usuwa zdjêcia z bazy danych
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <returns>true - usuniêcie siê powiod³o, false - usun¹æ nie uda³o siê</returns>
        public bool DeletePictures(int ProductID)
        {
            return pictureDao.DeletePicturesFromDataBase(ProductID);
        }

        /// <summary>
        /// Zwraca listê informacji o zdjêciach produktu
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <returns>lista zdjêæ</returns>
        public List<PictureInfo> GetPictures(int ProductID)
        {
            string path = Settings.PictureDirectory;
            path += this.GetProductFilesPath(ProductID);

            List<PictureInfo> list = pictureDao.GetPictures(ProductID);
            foreach (PictureInfo pi in list)
            {
                // Directory is the URL form (setting plus digit path), not a disk path, and the
                // miniature shares the same folder.
                pi.Directory = path;
                pi.Miniature.Directory = path;
            }

            // posortowanie listy w taki sposób by na jej pocz¹tku znalaz³o siê
            // zdjêcie g³ówne
            list.Sort(delegate(PictureInfo left, PictureInfo right)
            {
                if (left.IsMain == right.IsMain)
                {
                    return 0;
                }
                else if (left.IsMain == true)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            });

            return list;
        }

        /// <summary>
        /// Ustawia podane zdjêcie jako zdjêcie g³ówne, zdejmuj¹c gwiazdkê przy poprzednim zdjêciu g³ównym
        /// </summary>
        /// <param name="PictureID">identyfikator zdjêcia</param>
        /// <returns>true - ustawienie siê powiod³o, false - ustawienie nie uda³o siê</returns>
        public bool SetAsMainPicture(int PictureID)
        {
            return pictureDao.SetAsMainPicture(PictureID);
        }

        /// <summary>
        /// Tworzy miniaturê zdjêcia na podstawie zdjêcia
        /// </summary>
        /// <param name="path">œcie¿ka, w którym znajduje siê miniatura</param>
        /// <param name="PictureFile">tablica bajtów zdjêcia</param>
        /// <param name="MiniatureName">nazwa miniatury</param>
        private void CreateMiniature(string path, byte[] PictureFile, string MiniatureName)
        {
            // The miniature is scaled by the longer side of the image, keeping the aspect ratio. A
            // square image takes the height branch, with the same result.
            Stream stream = new MemoryStream(PictureFile);
            Image image = new Bitmap(stream);
            float scale = 1.0F;
            if (image.Width > image.Height)
            {
                // Example: 400x200 gives scale 0.25 and a 100x50 miniature. Images smaller than
                // the limit get a scale above 1 and are enlarged. Example: 50x40 becomes 100x80.
                scale = (float)MINIATURE_WIDTH / image.Width;
            }
            else
            {
                scale = (float)MINIATURE_HEIGHT / image.Height;
            }
            // The (int) casts truncate. Example: 333x100 gives 100x30. A very wide or tall image
            // can truncate one side to 0, and the Bitmap constructor rejects a zero size.
            Bitmap miniature = new Bitmap((int)(image.Width * scale), (int)(image.Height * scale));
            Graphics g = Graphics.FromImage(miniature);
            Rectangle rec = new Rectangle(0, 0, miniature.Width, miniature.Height);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(image, rec);
            // Saved under the name chosen by the caller. No collision check like SaveFile's is
            // done here.
            miniature.Save(path + Path.DirectorySeparatorChar + MiniatureName);
            image.Dispose();
            g.Dispose();
            miniature.Dispose();
        }

        /// <summary>
        /// Zapisuje plik na dysk
        /// </summary>
        /// <param name="name">nazwa pliku</param>
        /// <param name="fileByte">tablica bajtów pliku</param>
        /// <param name="path">œcie¿ka, w której ma byæ zapisany plik</param>
        /// <returns>nazwa zapisanego pliku</returns>
        public string SaveFile(string name, byte[] fileByte, string path)
        {
            // Backslashes are turned into '/' before taking the file name, so a full client path
            // such as "C:\x\a.jpg" is reduced to "a.jpg" on any platform. A name that ends in a
            // separator becomes empty.
            name = Path.GetFileName(name.Replace("\\", "/"));
            StringBuilder filePath = new StringBuilder(path + Path.DirectorySeparatorChar + name);

            int i = 0;
            // Never overwrites an existing file. Each retry rebuilds the name from the original,
            // so suffixes do not pile up. Example: with "a.jpg" taken, the file becomes "a_0.jpg",
            // then "a_1.jpg" and so on.
            while (File.Exists(filePath.ToString()))
            {
                filePath.Remove(0, filePath.Length);
                filePath.Append(path);
                filePath.Append(Path.DirectorySeparatorChar);
                filePath.Append(Path.GetFileNameWithoutExtension(name));
                filePath.Append("_");
                filePath.Append(i);
                filePath.Append(Path.GetExtension(name));
                i++;
            }

            // FileMode.Create truncates a file that appears between the existence check and this
            // call.
            Stream fileStream = new FileStream(filePath.ToString(), FileMode.Create);
            fileStream.Write(fileByte, 0, fileByte.Length);
            fileStream.Close();
            fileStream.Dispose();
            // Only the final file name is returned, without folder, and callers store it. It can
            // differ from the requested name.
            return Path.GetFileName(filePath.ToString()); ;
        }

        /// <summary>
        /// Zwraca œcie¿kê folderu, gdzie beda trzymane produkty o danym identyfikatorze
        /// </summary>
        /// <param name="productId">identyfikator produktu</param>
        /// <returns>œcie¿ka folderu</returns>
        private string GetProductFilesPath(int productId)
        {
            // Builds the URL-style folder of a product by splitting its ID into one folder per
            // digit, always with '/' separators. Example: 123 gives "/1/2/3" and 40 gives "/4/0".
            // Callers prepend a directory setting, and replace '/' with the platform separator
            // before using it as a disk path.
            StringBuilder path = new StringBuilder();

            // An ID of zero or below gives an empty string, so such files map to the root media
            // folder itself. Unsaved items carry -1 and are resolved there.
            if (productId > 0)
            {
                string productIdAsString = productId.ToString();

                foreach (char c in productIdAsString)
                {
                    path.Append("/");
                    path.Append(c.ToString());
                }
            }
            return path.ToString();
        }

        /// <summary>
        /// Tworzy foldery
        /// </summary>
        /// <param name="id">identyfikator folderu</param>
        /// <param name="sourcePath">œcie¿ka do katalogu</param>
        /// <returns>œcie¿ka docelowa folderu</returns>
        private string CreateDirectories(int id, string sourcePath)
        {
            // Disk counterpart of GetProductFilesPath: it creates one nested folder per digit
            // under sourcePath. Example: 45 under "C:\pics" creates and returns "C:\pics\4\5". The
            // two methods must split IDs the same way, or stored files and their URLs will point
            // to different places.
            if (id > 0)
            {
                string idAsString = id.ToString();

                // tworzenie katalogów dla produktu
                // katalog przechowywania informacji na temat produktów
                if (!Directory.Exists(sourcePath))
                {
                    Directory.CreateDirectory(sourcePath);
                }

                // Each digit extends sourcePath before the existence check, so the folders are
                // created parent first. Folders that already exist, including ones shared with
                // other products, are reused.
                foreach (char c in idAsString)
                {
                    sourcePath += Path.DirectorySeparatorChar.ToString() + c;
                    if (!Directory.Exists(sourcePath))
                    {
                        Directory.CreateDirectory(sourcePath);
                    }
                }
            }

            // With an ID of zero or below nothing is created and the root folder is returned
            // unchanged.
            return sourcePath;
        }

        /// <summary>
        /// Returns every folder level of an ID, from shallowest to deepest, without touching the
        /// disk. Example: 45 under "C:\pics" gives ["C:\pics\4", "C:\pics\4\5"]. If the root folder
        /// does not exist, the list is empty and DeleteFiles does nothing.
        /// </summary>
        public List<string> CreateSource(int id, string sourcePath)
        {
            List<string> list = new List<string>();

            string idAsString = id.ToString();

            if (Directory.Exists(sourcePath))
            {
                foreach (char c in idAsString)
                {
                    // The assignment inside Add makes each entry extend the previous one, so the
                    // list holds cumulative paths rather than single digits.
                    list.Add(sourcePath += Path.DirectorySeparatorChar.ToString() + c);
                }
            }
            return list;
        }

        /// <summary>
        /// Database rows for pictures, videos and documents are removed first, then the product's
        /// folders are emptied and pruned in the three media roots.
        /// </summary>
        public void DeleteProductFiles(int ProductId)
        {
            // usuniecie zdjec z bazy danych i ich miniatur
            this.DeletePictures(ProductId);

            // usuniecie wideo z bazy danych
            this.DeleteVideos(ProductId);

            // usuniecie dokumentow z bazy danych
            this.DeleteDocuments(ProductId);

            // Each media type has its own root folder, so the same digit path is built under all
            // three.
            List<string> pictureSource =
                CreateSource(ProductId, HttpContext.Current.Server.MapPath(Settings.PictureDirectory));

            List<string> videoSource =
                CreateSource(ProductId, HttpContext.Current.Server.MapPath(Settings.VideoDirectory));

            List<string> documetnSource =
                CreateSource(ProductId, HttpContext.Current.Server.MapPath(Settings.DocumentDirectory));

            DeleteFiles(pictureSource);
            DeleteFiles(videoSource);
            DeleteFiles(documetnSource);
        }

        /// <summary>
        /// Expects the list from CreateSource: shallowest folder first, deepest last.
        /// </summary>
        private void DeleteFiles(List<string> path)
        {
            string[] files;
            int i;

            if (path.Count > 0)
            {
                // Only the deepest folder belongs solely to this product, so only its files are
                // deleted. Directory.GetFiles does not return subfolders. For product 4, the
                // folder "\4\5" holding product 45 therefore survives.
                if (Directory.Exists(path[path.Count - 1]))
                {
                    files = Directory.GetFiles(path[path.Count - 1]);

                    if (files.Length > 0)
                    {
                        for (i = 0; i < files.Length; i++)
                        {
                            File.Delete(files[i]);
                        }
                    }
                }
            }

            if (path.Count > 0)
            {
                // Walks from the deepest folder upward and removes each one only while it is
                // empty. A folder shared with another product, such as "\4" for products 4 and 45,
                // stays as long as it holds anything.
                for (i = path.Count - 1; i >= 0; i--)
                {
                    if (Directory.Exists(path[i]))
                    {
                        string[] entries = 
                            Directory.GetFileSystemEntries(path[i]);

                        if (entries.Length == 0)
                        {
                            if (Directory.Exists(path[i]))
                            {
                                Directory.Delete(path[i]);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Dokumenty do produktu

        /// <summary>
        /// Zapisuje informacjê o dokumentach produktu
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <param name="Documents">lista dokumentów</param>
        public void SaveDocuments(int ProductID, List<DocumentInfo> Documents)
        {
            List<DocumentInfo> oldDocuments = documentDao.GetDocuments(ProductID);
            List<DocumentInfo> newDocuments = new List<DocumentInfo>();

            foreach (DocumentInfo nd in Documents)
            {
                // Same sync rule as SavePictures, keyed by DocumentID: deletes stored documents
                // not in the list and saves only unmatched ones.
                DocumentInfo documentExists = oldDocuments.Find(delegate(DocumentInfo d) { return d.DocumentID == nd.DocumentID; });
                if (documentExists != null)
                    oldDocuments.Remove(documentExists);
                else
                    newDocuments.Add(nd);
            }

            foreach (DocumentInfo d in oldDocuments)
                this.DeleteDocument(d.DocumentID);

            foreach (DocumentInfo d in newDocuments)
            {
                // -1 marks a document uploaded to the root document folder before its product
                // existed. It is moved into the product's folders before saving.
                if (d.ProductID == -1)
                {
                    string sourcePath = HttpContext.Current.Server.MapPath(Settings.DocumentDirectory);
                    string destPath = this.CreateDirectories(ProductID, sourcePath);

                    d.FileName = Path.GetFileName(d.FileName);

                    File.Move(sourcePath + Path.DirectorySeparatorChar + d.FileName, destPath + Path.DirectorySeparatorChar + d.FileName);

                    d.ProductID = ProductID;
                }
                documentDao.SaveDocument(d);
            }
        }

        /// <summary>
        /// Zapisuje dokument
        /// </summary>
        /// <param name="Document">informacja o dokumencie</param>
        /// <param name="DocumentFile">tablica bajtów dokumentu</param>
        public void SaveDocumentFile(DocumentInfo Document, byte[] DocumentFile)
        {
            string sourcePath = HttpContext.Current.Server.MapPath(Settings.DocumentDirectory);
            string destPath = this.CreateDirectories(Document.ProductID, sourcePath);

            Document.FileName = this.SaveFile(Document.FileName, DocumentFile, destPath);
            // Document is changed in place, so the caller sees the final stored name and the URL
            // folder.
            Document.Directory = Settings.DocumentDirectory +
                GetProductFilesPath(Document.ProductID);
        }

        /// <summary>
        /// Usuwa dokument
        /// </summary>
        /// <param name="DocumentID">identyfikator dokumentu</param>
        /// <returns>true - usunieniê siê powiod³o, false - usuniêcie nie uda³o siê</returns>
        public bool DeleteDocument(int DocumentID)
        {
            // The record is read before deletion so the file path can still be built. The file is
            // removed only when the database delete succeeds.
            DocumentInfo documentInfo = documentDao.GetDocument(DocumentID);
            string path = HttpContext.Current.Server.MapPath(Settings.DocumentDirectory);
            path += this.GetProductFilesPath(documentInfo.ProductID).Replace('/', Path.DirectorySeparatorChar);

            if (documentDao.DeleteDocument(DocumentID))
            {
                string fileToDelete = path + Path.DirectorySeparatorChar + Path.GetFileName(documentInfo.FileName);
                if (File.Exists(fileToDelete))
                {
                    File.Delete(fileToDelete);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Usuwa dokument z bazy danych
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <returns>true - usunieniê siê powiod³o, false - usuniêcie nie uda³o siê</returns>
        public bool DeleteDocuments(int ProductID)
        {
            return documentDao.DeleteDocumentsFromDataBase(ProductID);
        }

        /// <summary>
        /// Zwraca dokument
        /// </summary>
        /// <param name="DocumentID">identyfikator dokumentu</param>
        /// <returns>dokument</returns>
        public DocumentInfo GetDocument(int DocumentID)
        {
            DocumentInfo documentInfo = documentDao.GetDocument(DocumentID);
            // Directory is filled in from the product's digit folder because the record alone does
            // not carry it.
            documentInfo.Directory = Settings.DocumentDirectory +
                GetProductFilesPath(documentInfo.ProductID);
            return documentInfo;
        }

        /// <summary>
        /// Zwraca listê dokumentów produktu
        /// </summary>
        /// <param name="ProductID">identyfikator dokumentu</param>
        /// <returns>lista dokumentów</returns>
        public List<DocumentInfo> GetDocuments(int ProductID)
        {
            string path = Settings.DocumentDirectory +
                GetProductFilesPath(ProductID);

            List<DocumentInfo> list = documentDao.GetDocuments(ProductID);
            foreach (DocumentInfo di in list)
                di.Directory = path;

            return list;
        }

        #endregion

        #region Video do produktu

        /// <summary>
        /// Zapisuje informacjê o wideo produktu
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <param name="Videos">lista wideo</param>
        public void SaveVideos(int ProductID, List<VideoInfo> Videos)
        {
            List<VideoInfo> oldVideos = videoDao.GetVideos(ProductID);
            List<VideoInfo> newVideos = new List<VideoInfo>();

            foreach (VideoInfo nv in Videos)
            {
                // Same sync rule as the pictures and documents, keyed by VideoID.
                VideoInfo videoExists = oldVideos.Find(delegate(VideoInfo v) { return v.VideoID == nv.VideoID; });
                if (videoExists != null)
                    oldVideos.Remove(videoExists);
                else
                    newVideos.Add(nv);
            }

            foreach (VideoInfo v in oldVideos)
                this.DeleteVideo(v.VideoID);

            foreach (VideoInfo v in newVideos)
            {
                // -1 marks a video uploaded to the root video folder. It is moved into the
                // product's folders and then assigned to the product.
                if (v.ProductID == -1)
                {
                    string sourcePath = HttpContext.Current.Server.MapPath(Settings.VideoDirectory);
                    string destPath = this.CreateDirectories(ProductID, sourcePath);

                    v.FileName = Path.GetFileName(v.FileName);

                    File.Move(sourcePath + Path.DirectorySeparatorChar + v.FileName, destPath + Path.DirectorySeparatorChar + v.FileName);

                    v.ProductID = ProductID;
                }
                videoDao.SaveVideo(v);
            }
        }

        /// <summary>
        /// Zapisuje wideo
        /// </summary>
        /// <param name="Video">informacja o wideo</param>
        /// <param name="VideoFile">tablica bajtów pliku wideo</param>
        public void SaveVideoFile(VideoInfo Video, byte[] VideoFile)
        {
            string sourcePath = HttpContext.Current.Server.MapPath(Settings.VideoDirectory);
            string destPath = this.CreateDirectories(Video.ProductID, sourcePath);

            // The stored name may differ from the requested one after SaveFile's collision
            // suffixing.
            Video.FileName = this.SaveFile(Video.FileName, VideoFile, destPath);
            Video.Directory = Settings.VideoDirectory +
                GetProductFilesPath(Video.ProductID);
        }

        /// <summary>
        /// Zwraca wideo
        /// </summary>
        /// <param name="VideoID">identyfikator wideo</param>
        /// <returns>wideo</returns>
        public VideoInfo GetVideo(int VideoID)
        {
            VideoInfo video = videoDao.GetVideo(VideoID);
            // Directory is computed from ProductID in URL form, the same way as in GetVideos.
            video.Directory = Settings.VideoDirectory + GetProductFilesPath(video.ProductID);
            return video;
        }

        /// <summary>
        /// Zwraca list wideo należących do produktu
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        public List<VideoInfo> GetVideos(int ProductID)
        {
            List<VideoInfo> videos = videoDao.GetVideos(ProductID);
            string path = Settings.VideoDirectory + GetProductFilesPath(ProductID);

            foreach (VideoInfo vi in videos)
                vi.Directory = path;

            return videos;
        }

        /// <summary>
        /// Usuwa wideo
        /// </summary>
        /// <param name="VideoID">identyfikator wideo</param>
        /// <returns>true -usunieniê siê powiod³o, false - usuniêcie nie uda³o siê</returns> 
        public bool DeleteVideo(int VideoID)
        {
            // The record is fetched first because the file location depends on its ProductID. The
            // file is deleted only when the row removal succeeds.
            VideoInfo videoInfo = this.GetVideo(VideoID);
            string path = HttpContext.Current.Server.MapPath(Settings.VideoDirectory);
            path += this.GetProductFilesPath(videoInfo.ProductID).Replace('/', Path.DirectorySeparatorChar);

            if (videoDao.DeleteVideo(VideoID))
            {
                string fileToDelete = path + Path.DirectorySeparatorChar + Path.GetFileName(videoInfo.FileName);
                if (File.Exists(fileToDelete))
                {
                    File.Delete(fileToDelete);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Usuwa wideo z bazy danych
        /// </summary>
        /// <param name="ProductID">identyfikator produktu</param>
        /// <returns>true - usunieniê siê powiod³o, false - usuniêcie nie uda³o siê</returns>
        public bool DeleteVideos(int ProductID)
        {
            return videoDao.DeleteVideoFromDataBase(ProductID);
        }

        #endregion

        #region porównywarki cenowe
        
        /// <summary>
        /// Zwraca list kategorii dla podanej porównywarki cenowej
        /// </summary>
        /// <param name="comparerName">nazwa porównywarki cenowej</param>
        /// <returns>lista kategorii dla podanej porównywarki cenowej</returns>
        public List<Comparer> GetComparersCategoryList(string comparerName)
        {
            return categoryDao.GetComparersCategoryList(comparerName);            
        }

        /// <summary>
        /// Zapisuje kategorie dla porównywarki cenowej
        /// </summary>
        /// <param name="comparerName">nazwa porównywarki cenowej</param>
        /// <param name="comparersList">lista kategorii dla podanej porównywarki cenowej</param>
        /// <param name="oldComparers">stara lista kategorii dla podanej porównywarki cenowej</param>
        public void SaveComparersCategoryList(string comparerName, List<Comparer> comparersList, List<Comparer> oldComparers)
        {
            categoryDao.SaveComparersCategoryList(comparerName, comparersList, oldComparers);

        }

        #endregion        

        #region Komentarze do produktów

        /// <summary>
        /// Zwraca listê komentarzy do produktu
        /// </summary>
        /// <param name="productId">identyfikator produktu</param>
        /// <param name="hidden">czy wyœwietlane maj¹ byæ zatwierdone </param>
        /// <returns>lista komentarzy do produktu</returns>
        public List<Comment> GetCommentForProduct(int productId, bool hidden)
        {
            return commentDao.GetCommentForProduct(productId, hidden);
        }

        /// <summary>
        /// Dodaje komentarz do produktu
        /// </summary>
        /// <param name="comment">komentarz do produktu</param>
        /// <param name="productId">identyfikator produktu</param>
        public bool AddCommentToProduct(Comment comment, int productId)
        {
            return commentDao.AddCommentToProduct(comment, productId);
        }

        /// <summary>
        /// Zwraca œredni¹ ocenê produktu
        /// </summary>
        /// <param name="_ProductID">identyfikator produktu</param>
        /// <returns>œrednia ocena produktu</returns>
        public decimal GetAvgRateForProduct(int _ProductID)
        {
            return commentDao.GetAvgRateForProduct(_ProductID);
        }

        /// <summary>
        /// Zwraca listê produktów z informacj¹ na temat dat najstarszego i najm³odszego komentarza do produktu
        /// </summary>
        /// <param name="LanguageID">identyfikator jêzyka, w którym maj¹ zostaæ przedstawione produkty</param>
        /// <returns>lista produktów</returns>
        public List<CommentStatistics> GetProductsSortedByCommentsDate(int? LanguageID)
        {
            return commentDao.GetProductsSortedByCommentsDate(LanguageID);
        }

        /// <summary>
        /// Uaktualnia informacjê o widocznoœci komentarzy do produktu
        /// </summary>
        /// <param name="productID">identyfikator produktu</param>
        /// <param name="acceptList">lista komentarzy, których widocznoœæ ma zostaæ wyczyszczona</param>
        /// <param name="unacceptList">lista komentarzy, których widocznoœæ ma zostaæ ustawiona</param>
        /// <param name="hideList">lista komentarzy, które maj¹ zostaæ ukryte</param>
        /// <param name="unhideList">lista komentarzy, które maj¹ zostaæ pokazane</param>
        public bool UpdateCommentsState(int productID, string acceptList, string unacceptList, string hideList, string unhideList)
        {
            return commentDao.UpdateCommentsState(productID, acceptList, unacceptList, hideList, unhideList);
        }

        #endregion

        #region Widoki do produktow

        /// <summary>
        /// Zwraca widok o podanym identyfikatorze
        /// </summary>
        /// <param name="ViewID">identyfikator widoku (identyfikator przypisany od razu w bazie danych)</param>
        /// <param name="LanguageID">identyfikator jezyka w którym maja byc wyszukane widoki</param>
        /// <returns>widok</returns>
        public View GetViewByID(int ViewID, int? LanguageID)
        {
            return viewDao.GetViewByID(ViewID, LanguageID);
        }


        /// <summary>
        /// Zapisuje widok
        /// </summary>
        /// <param name="ViewToSave">widook</param>
        /// <param name="LaguageID">identyfikator języka dla którego zapisujemy widok</param>
        /// <returns>identyfikator zapisanego widoku</returns>
        public int SaveView(View ViewToSave, int LaguageID)
        {
            return viewDao.SaveView(ViewToSave, LaguageID);
        }


        /// <summary>
        /// Usuwa widok
        /// </summary>
        /// <param name="ViewID">identyfikator widoku</param>
        /// <returns>true - sukces, false - wystapil blad</returns>
        public bool DeleteView(int ViewID)
        {
            return viewDao.DeleteView(ViewID);
        }


        /// <summary>
        /// Zwraca listę widoków
        /// </summary>
        /// <param name="LanguageID">identyfikator języka z którego pochodzą nazwy widoków</param>
        /// <returns>lista widoków</returns>
        public List<View> GetViews(int? LanguageID)
        {
            return viewDao.GetViews(LanguageID);
        }

        #endregion

        #region Stawki vat

        /// <summary>
        /// Zwraca obiekt stawki vat
        /// </summary>
        /// <param name="VatRateID">Identyfikator stawki vat</param>
        /// <returns>stawka vat</returns>
        public VatRate GetVatRate(int VatRateID)
        {
            return vatRatesDao.GetVatRate(VatRateID);
        }

        /// <summary>
        /// Zwraca listę stawek Vat
        /// </summary>
        /// <returns>lista stawek</returns>
        public List<VatRate> GetVatRates()
        {
            return vatRatesDao.GetVatRates();
        }

        /// <summary>
        /// Zapisuje stawkę Vat
        /// </summary>
        /// <param name="vatRate">stawka vat</param>
        /// <returns>true - sukces, false - porażka</returns>
        public bool SaveVatRate(VatRate vatRate)
        {
            return vatRatesDao.SaveVatRate(vatRate);
        }

        /// <summary>
        /// Usuwa stawkę vat
        /// </summary>
        /// <param name="VatRateID">Identyfikator stawki vat</param>
        /// <returns>true - sukces, false - porażka</returns>
        public bool DeleteVatRate(int VatRateID)
        {
            return vatRatesDao.DeleteVatRate(VatRateID);
        }

        #endregion
    }
}
