/*
 * Exercises the catalogue manager against a running site. It covers category trees and how they
 * render as text, per-language category names, moving and deactivating categories, and the rules
 * for deleting them. It then covers producers, VAT rates, views, properties with dictionary
 * values, and comparer category lists. Each public fact hands a private body to Shop.Run, and that
 * body seeds its own rows through NewCategory and NewProductRow before asserting. NewCategory,
 * NewProductRow and AddInactiveLanguage are internal so the other test classes can reuse them.
 * Assertions compare the IDs the helpers return, so they do not depend on particular sequence
 * values.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls;
using ShopBLL;
using ShopModel;
using Xunit;
using View = ShopModel.View;

namespace ShopTests
{
    public class CategoriesTests
    {
        /// <summary>
        /// Saves an active category under parentId and returns the ID the manager assigns; a null
        /// parentId gives a top-level category.
        /// </summary>
        internal static int NewCategory(string name, int? parentId, int? languageId)
        {
            Category category = new Category();
            category.Name = name;
            category.ParentID = parentId;
            category.IsActive = true;
            return ProductsManager.Instance.SaveCategory(category, languageId);
        }

        internal static int NewProductRow(int categoryId, int? producerId)
        {
            // Inserts a bare product row straight into the products table, bypassing the manager,
            // and returns its generated ID. A null producerId is sent as DBNull so the column
            // receives SQL NULL.
            return (int)Shop.Scalar("INSERT INTO products (category_id, producer_id) VALUES (@p0, @p1) RETURNING product_id", categoryId, (object)producerId ?? System.DBNull.Value);
        }

        /// <summary>
        /// Reduces the list items to their display texts so a whole dropdown's contents can be
        /// compared with one array assertion.
        /// </summary>
        private static string[] Texts(ListItem[] items)
        {
            List<string> texts = new List<string>();
            foreach (ListItem item in items) texts.Add(item.Text);
            return texts.ToArray();
        }

        [Fact]
        public void CategoryTreeIsBuiltPrintedMovedAndDeleted()
        {
            Shop.Run(CategoryTreeInSite);
        }

        private static void CategoryTreeInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            // Builds Komputery > Dyski > {SSD, HDD}. SSD is created before HDD, which matters for
            // the ordering checks below.
            int computers = NewCategory("Komputery", null, null);
            int disks = NewCategory("Dyski", computers, null);
            int ssd = NewCategory("SSD", disks, null);
            int hdd = NewCategory("HDD", disks, null);

            Category tree = products.GetChildernTreeCategories(computers, true, null);
            // With the flag true the inner node Dyski is listed too. Each entry is the path below
            // the root joined by ' / ', and HDD precedes SSD even though it was created later.
            Assert.Equal(new string[] { "Dyski", "Dyski / HDD", "Dyski / SSD" }, Texts(CommonTools.FillCategoryTree(tree, new DropDownList(), true)));
            // With the flag false only the leaves are listed.
            Assert.Equal(new string[] { "Dyski / HDD", "Dyski / SSD" }, Texts(CommonTools.FillCategoryTree(tree, new DropDownList(), false)));
            List<DictionaryValue> leaves = new List<DictionaryValue>();
            // The prefix goes in front of every path, so leaf 1, the second leaf (SSD), reads
            // 'Komputery / Dyski / SSD'.
            CommonTools.CreateCategoryTree(tree, leaves, "Komputery / ");
            Assert.Equal("Komputery / Dyski / SSD", leaves[1].Value);
            Assert.Equal(ssd, leaves[1].ID);
            // Wrapping the tree in an unnamed parent and passing true adds inner nodes to the
            // list, so entry 1 is the path 'Komputery / Dyski' rather than a leaf.
            Category top = new Category();
            top.Children.Add(tree);
            leaves.Clear();
            CommonTools.CreateCategoryTree(top, leaves, "", true);
            Assert.Equal("Komputery / Dyski", leaves[1].Value);

            // Subcategory IDs come back as Dyski, SSD, HDD, unlike the name-sorted tree text.
            // Ancestor IDs run from the category itself up to the root.
            Assert.Equal(new List<int> { disks, ssd, hdd }, products.GetSubcategoriesIDs(computers));
            Assert.Equal(new List<int> { hdd, disks, computers }, products.GetCategoryAncestorIDs(hdd));
            // Dyski has children, so it is not among the leaf categories.
            Assert.Contains(hdd, products.GetLeafCategories());
            Assert.DoesNotContain(disks, products.GetLeafCategories());

            // Saving with a language ID stores only a translation. The null-language read still
            // gives HDD, and SSD, which was never translated, reads back under its base name in
            // German.
            int german = AddInactiveLanguage("de-DE");
            Category hddCategory = products.GetCategoryByID(hdd, null);
            hddCategory.Name = "Festplatten";
            products.SaveCategory(hddCategory, german);
            Assert.Equal("Festplatten", products.GetCategoryByID(hdd, german).Name);
            Assert.Equal("HDD", products.GetCategoryByID(hdd, null).Name);
            Assert.Equal("SSD", products.GetCategoryByID(ssd, german).Name);

            // One save both moves SSD directly under Komputery and deactivates it. The unfiltered
            // child list then counts Dyski and SSD, the active-only list counts only Dyski, and
            // the active category list drops SSD.
            Category ssdCategory = products.GetCategoryByID(ssd, null);
            ssdCategory.ParentID = computers;
            ssdCategory.IsActive = false;
            products.SaveCategory(ssdCategory, null);
            Assert.Equal(2, products.GetChildCategories(computers, false, null).Count);
            Assert.Single(products.GetChildCategories(computers, true, null));
            Assert.DoesNotContain(products.GetCategories(true, null), delegate(Category c) { return c.IDcategory == ssd; });

            // One product in HDD: the direct check finds it for HDD but not for its parent Dyski.
            // The subtree check is true for Komputery and false for HDD, which has no
            // subcategories. Komputery cannot be deleted with the true flag while its subtree
            // holds a product.
            NewProductRow(hdd, null);
            Assert.True(products.CheckIfCategoryProductsExist(hdd));
            Assert.False(products.CheckIfCategoryProductsExist(disks));
            Assert.True(products.CheckIfProductsExistInSubcategories(computers));
            Assert.False(products.CheckIfProductsExistInSubcategories(hdd));
            Assert.False(products.DeleteCategory(computers, true));

            // Dyski now has the children HDD and Kable, so deleting it fails. The empty leaf Kable
            // is deleted and then reads back as null.
            int cables = NewCategory("Kable", disks, null);
            Assert.False(products.DeleteCategory(disks));
            Assert.True(products.DeleteCategory(cables));
            Assert.Null(products.GetCategoryByID(cables, null));
            // Once SSD is deleted, Dyski is the only child left under Komputery.
            Assert.True(products.DeleteCategory(ssd, false));
            Assert.Single(products.GetChildernTreeCategories(computers, false, null).Children);
        }

        /// <summary>
        /// Adds a language whose IsActive keeps its default value and returns the ID that
        /// AddLanguage writes back into the object. Reading .Value throws if no ID was set.
        /// </summary>
        internal static int AddInactiveLanguage(string culture)
        {
            Language language = new Language();
            language.Name = culture;
            language.Culture = culture;
            ReportsManager.Instance.AddLanguage(language);
            return language.LanguageID.Value;
        }

        [Fact]
        public void ProducersVatRatesAndViewsAreKept()
        {
            Shop.Run(ProducersVatRatesAndViewsInSite);
        }

        private static void ProducersVatRatesAndViewsInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            // The default language's ID, used when saving producers and views.
            int polish = ReportsManager.Instance.GetDefaultLanguage().LanguageID.Value;
            int monitors = NewCategory("Monitory", null, null);
            int lcd = NewCategory("LCD", monitors, null);
            // Both 0 and -1 create new producers. Passing an existing ID renames that producer and
            // returns the same ID, so its name later reads back in upper case.
            int eizo = products.SaveProducer(0, "Eizo", polish);
            int nec = products.SaveProducer(-1, "NEC", polish);
            Assert.Equal(eizo, products.SaveProducer(eizo, "EIZO", polish));
            // Two products for the first producer, both in the LCD subcategory, so its
            // ProductsCount is 2.
            NewProductRow(lcd, eizo);
            NewProductRow(lcd, eizo);

            Producer found = products.GetProducers(true, null).Find(delegate(Producer p) { return p.IDproducer == eizo; });
            Assert.Equal("EIZO", found.Name);
            Assert.Equal(2, found.ProductsCount);
            // Querying the parent Monitory still finds the producer, so producers are gathered
            // from subcategories too. The second producer has no products and is absent.
            List<Producer> byCategory = products.GetProducersByCategory(monitors, null);
            Assert.Single(byCategory);
            Assert.Equal(eizo, byCategory[0].IDproducer);
            Assert.Equal("LCD", products.GetProducersWithCategories(null).Find(delegate(Producer p) { return p.IDproducer == eizo; }).Categories[0].Name);
            // Only the producer without products can be deleted.
            Assert.True(products.CheckIfProducerProductExist(eizo));
            Assert.False(products.CheckIfProducerProductExist(nec));
            Assert.True(products.DeleteProducer(nec));
            Assert.False(products.DeleteProducer(eizo));
            Assert.DoesNotContain(products.GetProducers(false, null), delegate(Producer p) { return p.IDproducer == nec; });

            // The same VatRate object is saved twice. The first save fills VatRateID and the
            // second updates that row, so the stored value ends at 5.
            VatRate vat = new VatRate();
            vat.Name = "8%";
            vat.Value = 8m;
            Assert.True(products.SaveVatRate(vat));
            vat.Value = 5m;
            Assert.True(products.SaveVatRate(vat));
            Assert.Equal(5m, products.GetVatRate(vat.VatRateID).Value);
            Assert.Contains(products.GetVatRates(), delegate(VatRate v) { return v.VatRateID == vat.VatRateID; });
            Assert.True(products.DeleteVatRate(vat.VatRateID));
            Assert.Null(products.GetVatRate(vat.VatRateID));

            // The view is saved with the default language and read back with a null language.
            View view = new View();
            view.Name = "Lista";
            int viewId = products.SaveView(view, polish);
            Assert.Equal("Lista", products.GetViewByID(viewId, null).Name);
            Assert.Contains(products.GetViews(null), delegate(View v) { return v.ViewID == viewId; });
            Assert.True(products.DeleteView(viewId));
            Assert.Null(products.GetViewByID(viewId, null));
        }

        [Fact]
        public void PropertiesDictionariesAndSearchCriteria()
        {
            Shop.Run(PropertiesInSite);
        }

        private static void PropertiesInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            int phones = NewCategory("Telefony", null, null);
            int smartphones = NewCategory("Smartfony", phones, null);
            ProductPropertyDetail colour = new ProductPropertyDetail();
            colour.Name = "Kolor";
            colour.Type = PropertyType.Dictionary;
            int colourId = 0;
            // AddProperty writes the new property ID into colourId and links the property to the
            // listed categories.
            Assert.True(products.AddProperty(colour, new List<int> { smartphones }, ref colourId, null));
            Assert.Equal(new List<int> { smartphones }, products.CategoryBelongProperty(colourId));
            Assert.Equal("Kolor", products.PropertyByCategory(smartphones, null)[0].Name);

            // Two values are added. The second is then edited in the fetched list, and
            // UpdateDictionaryValue writes the changed list back.
            Assert.True(products.AddValuesToDictionary(new List<string> { "czarny", "bialy" }, colourId, null));
            List<DictionaryValue> values = products.PropertyById(colourId, null).Values;
            values[1].Value = "biały";
            Assert.True(products.UpdateDictionaryValue(values, null));
            Assert.Equal("biały", products.PropertyById(colourId, null).Values[1].Value);

            // Linking the phone to value 0 directly in product_property_values marks that value as
            // in use.
            int phone = NewProductRow(smartphones, null);
            Shop.Scalar("INSERT INTO product_property_values (product_id, property_id, value_id) VALUES (@p0, @p1, @p2)", phone, colourId, values[0].ID);
            // Search criteria for the parent Telefony include the property attached to its
            // subcategory, and list only the value a product uses.
            List<ProductPropertyDetail> criteria = products.GetSearchCriteria(phones, null);
            Assert.Single(criteria);
            Assert.Equal("czarny", Assert.Single(criteria[0].Values).Value);

            List<int> cantRemove;
            // Value 0 is in use, so it is reported in cantRemove and the call returns false. The
            // unused value 1 is still removed, leaving one value.
            Assert.False(products.RemoveFromDictionary(new List<int> { values[0].ID, values[1].ID }, out cantRemove));
            Assert.Equal(new List<int> { values[0].ID }, cantRemove);
            Assert.Single(products.PropertyById(colourId, null).Values);

            // Renames the property and changes its type through the same object that was used to
            // add it.
            colour.Name = "Barwa";
            colour.Type = PropertyType.MultiDictionary;
            Assert.True(products.UpdateProperty(colour, null));
            Assert.Equal(PropertyType.MultiDictionary, products.PropertyById(colourId, null).Type);
            // Linking both categories and then unlinking Smartfony leaves only Telefony linked.
            Assert.True(products.AddPropertyToCategories(colourId, new List<int> { phones, smartphones }));
            Assert.True(products.RemovePropertyFromCategories(colourId, new List<int> { smartphones }));
            Assert.Equal(new List<int> { phones }, products.CategoryBelongProperty(colourId));
            Assert.True(products.RemoveProperty(colourId));
            Assert.DoesNotContain(products.GetAllProperties(null), delegate(ProductPropertyDetail p) { return p.PropertyID == colourId; });
        }

        [Fact]
        public void PriceComparerCategoriesAreReplaced()
        {
            Shop.Run(ComparersInSite);
        }

        private static void ComparersInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            Comparer first = new Comparer();
            first.CategoryID = NewCategory("Aparaty", null, null);
            first.ComparerCategory = "Foto/Aparaty";
            Comparer second = new Comparer();
            second.CategoryID = NewCategory("Obiektywy", null, null);
            second.ComparerCategory = "Foto/Obiektywy";
            // The last argument lists the entries being replaced. The first save replaces nothing;
            // the second passes the stored list, so the first mapping is swapped for the second.
            // Another comparer name has its own list, which is empty.
            products.SaveComparersCategoryList("Nokaut", new List<Comparer> { first }, new List<Comparer>());
            List<Comparer> old = products.GetComparersCategoryList("Nokaut");
            Assert.Equal("Foto/Aparaty", Assert.Single(old).ComparerCategory);
            products.SaveComparersCategoryList("Nokaut", new List<Comparer> { second }, old);
            Assert.Equal(second.CategoryID, Assert.Single(products.GetComparersCategoryList("Nokaut")).CategoryID);
            Assert.Empty(products.GetComparersCategoryList("Skapiec"));
        }
    }
}
