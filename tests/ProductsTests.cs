/*
 * Tests ProductsManager: saving, reading and deleting products, pictures with generated
 * miniatures, documents and videos stored as files under a per-product directory, search with
 * paging, related and bundled products, price-comparison feeds, cross-selling and comments.
 * NewProduct is the helper other test classes use to create a visible, active product whose net
 * price is derived from the gross one. File checks go through SitePath. SitePath joins a
 * configured directory with CommonTools.ProductsPictureDirectory(productId) and maps the result
 * with the current request's Server, so it needs the HttpContext set up inside Shop.Run.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class ProductsTests
    {
        /// <summary>
        /// The net price is the gross price at 23%, rounded to cents: 80 gives round(65.0406, 2) =
        /// 65.04. Asserting Success means callers always get a saved product's id.
        /// </summary>
        internal static int NewProduct(string name, int categoryId, decimal price)
        {
            Products product = new Products();
            product.Name = name;
            product.CategoryID = categoryId;
            product.PriceBrutto = price;
            product.PriceNetto = decimal.Round(price / 1.23m, 2);
            product.Visible = true;
            product.IsActive = true;
            SaveProductStatus status;
            int id = ProductsManager.Instance.SaveProduct(product, null, out status);
            Assert.Equal(SaveProductStatus.Success, status);
            return id;
        }

        private static byte[] Picture(int width, int height)
        {
            // Encodes a blank bitmap of the given size as PNG bytes, so that miniature sizes can
            // be checked after saving.
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        private static string SitePath(string directory, int productId, string name)
        {
            // The per-product subpath comes from the same helper whose output the feed and
            // document Directory values are compared with. Passing an empty name yields the
            // directory itself.
            return HttpContext.Current.Server.MapPath(directory + CommonTools.ProductsPictureDirectory(productId) + "/" + name);
        }

        [Fact]
        public void ProductIsSavedReadWholeAndDeleted()
        {
            Shop.Run(ProductInSite);
        }

        private static void ProductInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            int category = CategoriesTests.NewCategory("Drukarki", null, null);
            ProductPropertyDetail speed = new ProductPropertyDetail();
            speed.Name = "Szybkość";
            speed.Type = PropertyType.Numeric;
            int speedId = 0;
            // AddProperty fills speedId by ref and attaches the property to the category.
            products.AddProperty(speed, new List<int> { category }, ref speedId, null);

            Products printer = new Products();
            printer.Name = "Laser 1020";
            printer.CategoryID = category;
            printer.PriceBrutto = 499m;
            printer.PriceNetto = 405.69m;
            printer.Promoted = true;
            printer.IsActive = true;
            speed.Value = "20";
            printer.PropertyList.Add(speed);
            SaveProductStatus status;
            int id = products.SaveProduct(printer, null, out status);
            Assert.Equal(SaveProductStatus.Success, status);

            Products other = new Products();
            other.Name = "laser 1020";
            other.CategoryID = category;
            // A name that differs only in letter case is rejected, returning 0 and NameExist.
            Assert.Equal(0, products.SaveProduct(other, null, out status));
            Assert.Equal(SaveProductStatus.NameExist, status);

            Products read = products.GetProduct(id, null);
            Assert.Equal("Laser 1020", read.Name);
            Assert.Equal(499m, read.PriceBrutto);
            Assert.Equal("20", Assert.Single(read.PropertyList).Value);
            Assert.Equal("Laser 1020", products.GetProductNameById(id, null));
            // The printer is found under one filter combination and under none with the other.
            Assert.Single(products.GetProducts(category, null, null, true, true, false, null));
            Assert.Empty(products.GetProducts(category, null, true, null, null, false, null));

            read.PriceBrutto = 449m;
            // Saving a new gross price records a change holding both the old price and the new
            // one.
            products.SaveProduct(read, null, out status);
            PriceChange change = products.GetProductPriceChanges(id, null);
            Assert.Equal(499m, change.OldPrice);
            Assert.Equal(449m, change.Price);

            Assert.True(products.DeleteProduct(id));
            Assert.Null(products.GetProduct(id, null));
        }

        [Fact]
        public void PicturesAreSavedMadeMainAndDeletedWithTheirFiles()
        {
            Shop.Run(PicturesInSite);
        }

        private static void PicturesInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            int id = NewProduct("Aparat X100", CategoriesTests.NewCategory("Aparaty cyfrowe", null, null), 1999m);

            PictureInfo front = new PictureInfo();
            front.Name = "front.png";
            front.ProductId = id;
            front.Miniature = new PictureInfo();
            products.SavePictureFile(ref front, Picture(300, 150));
            // The miniature keeps the aspect ratio: 300×150 scaled to width 100 gives a height of
            // 150 × 100 / 300 = 50. Its name was set by SavePictureFile.
            using (Bitmap miniature = new Bitmap(SitePath(Settings.PictureDirectory, id, front.Miniature.Name)))
                Assert.Equal(new Size(100, 50), miniature.Size);

            PictureInfo back = new PictureInfo();
            // A full client path with product id −1: after SavePictures the file is expected as
            // "back.png" under this product's directory.
            back.Name = "C:\\upload\\back.png";
            back.ProductId = -1;
            back.Miniature = new PictureInfo();
            back.Miniature.Name = "back_small.png";
            // The extra bytes give an explicit miniature, which keeps the name back_small.png.
            products.SavePictureFile(ref back, Picture(50, 50), Picture(20, 20));
            products.SavePictures(id, new List<PictureInfo> { front, back });
            Assert.True(File.Exists(SitePath(Settings.PictureDirectory, id, "back.png")));

            List<PictureInfo> pictures = products.GetPictures(id);
            Assert.Equal(2, pictures.Count);
            Assert.Equal("front.png", pictures[0].Name);
            // Making the second picture main moves it to the front of GetPictures and clears
            // IsMain on the other.
            Assert.True(products.SetAsMainPicture(pictures[1].PictureId));
            Assert.Equal("back.png", products.GetPictures(id)[0].Name);
            Assert.False(products.GetPictures(id)[1].IsMain);
            Products listed = products.GetProducts(null, null, null, null, null, true, null).Find(delegate(Products p) { return p.IDproduct == id; });
            // A product list shows only the main picture, with its miniature.
            Assert.Equal("back_small.png", Assert.Single(listed.Pictures).Miniature.Name);

            // Deleting a picture removes both its file and its miniature file.
            Assert.True(products.DeletePicture(pictures[0].PictureId));
            Assert.False(File.Exists(SitePath(Settings.PictureDirectory, id, "front.png")));
            Assert.False(File.Exists(SitePath(Settings.PictureDirectory, id, front.Miniature.Name)));
            products.DeleteProductFiles(id);
            Assert.False(Directory.Exists(SitePath(Settings.PictureDirectory, id, "")));
            // With a subdirectory inside, a second DeleteProductFiles is expected to leave it in
            // place.
            Directory.CreateDirectory(SitePath(Settings.PictureDirectory, id, "0"));
            products.DeleteProductFiles(id);
            Assert.True(Directory.Exists(SitePath(Settings.PictureDirectory, id, "0")));
            Assert.Empty(products.GetPictures(id));
            Assert.True(products.DeleteProduct(id));
        }

        [Fact]
        public void SearchFindsByNameCategoryPriceAndPropertiesPageByPage()
        {
            Shop.Run(SearchInSite);
        }

        private static void SearchInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            int tv = CategoriesTests.NewCategory("Telewizory", null, null);
            int oled = CategoriesTests.NewCategory("OLED", tv, null);
            // Five products priced 1000 to 5000 sit in the OLED subcategory, and one at 700 sits
            // directly in the TV category.
            for (int i = 1; i <= 5; i++) NewProduct("Telewizor Szukany " + i, oled, 1000m * i);
            int plain = NewProduct("Telewizor Zwykly", tv, 700m);

            ProductSearchCriteria criteria = new ProductSearchCriteria();
            criteria.Name = "szukany telewizor";
            int pageNumber = 9;
            int count;
            // The words match in any order and letter case, giving 5 hits. With 2 per page there
            // are 3 pages, so page 9 is clamped to 3. By descending price the pages are 5000, 4000
            // | 3000, 2000 | 1000, so page 3 holds only "Szukany 1".
            List<Products> page = products.SearchProduct(criteria, SortMethod.PriceDescending, ref pageNumber, 2, out count, false, null);
            Assert.Equal(5, count);
            Assert.Equal(3, pageNumber);
            Assert.Equal("Telewizor Szukany 1", Assert.Single(page).Name);

            criteria.Name = "Telewizor";
            criteria.CategoryID = tv;
            criteria.PriceFrom = 2000m;
            criteria.PriceTo = 3000m;
            // Searching the parent category also covers its subcategory, and both price bounds are
            // inclusive: 2000 and 3000 match.
            List<Products> found = products.SearchProduct(criteria, SortMethod.NameDescending, false, null);
            Assert.Equal(new string[] { "Telewizor Szukany 3", "Telewizor Szukany 2" }, new string[] { found[0].Name, found[1].Name });

            criteria = new ProductSearchCriteria();
            criteria.CategoryID = tv;
            pageNumber = -1;
            // Page size −1 returns everything at once: 5 OLED products plus the plain one.
            Assert.Equal(6, products.SearchProduct(criteria, SortMethod.PriceAscending, ref pageNumber, -1, out count, false, null).Count);
            criteria.CategoryID = oled;
            Assert.DoesNotContain(products.SearchProduct(criteria, SortMethod.NameAscending, false, null), delegate(Products p) { return p.IDproduct == plain; });

            ProductPropertyDetail screen = new ProductPropertyDetail();
            screen.Name = "Ekran";
            screen.Type = PropertyType.Dictionary;
            int screenId = 0;
            products.AddProperty(screen, new List<int> { tv }, ref screenId, null);
            products.AddValuesToDictionary(new List<string> { "55 cali", "65 cali" }, screenId, null);
            Products big = products.GetProduct(plain, null);
            // Values[1] is the second dictionary entry added, "65 cali".
            screen.Values.Add(products.PropertyById(screenId, null).Values[1]);
            big.PropertyList.Add(screen);
            SaveProductStatus status;
            products.SaveProduct(big, null, out status);
            Assert.Equal("65 cali", products.GetProduct(plain, null).PropertyList[0].Values[0].Value);
            criteria.CategoryID = tv;
            criteria.Properties.Add(screen);
            // The property criterion narrows the TV category to the one product given that value.
            Assert.Equal(plain, Assert.Single(products.SearchProduct(criteria, SortMethod.NameAscending, false, null)).IDproduct);
        }

        [Fact]
        public void SetsBundlesFeedsAndCrossSelling()
        {
            Shop.Run(SetsBundlesFeedsInSite);
        }

        private static void SetsBundlesFeedsInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            int category = CategoriesTests.NewCategory("Konsole", null, null);
            int console = NewProduct("Konsola", category, 1500m);
            int pad = NewProduct("Pad", category, 200m);
            int game = NewProduct("Gra", category, 250m);

            products.RelatedSetProduct(console, new List<Products> { products.GetProduct(pad, null), products.GetProduct(game, null) });
            Assert.Equal(2, products.RelatedGetProducts(console, null).Count);
            // Each RelatedSetProduct call replaces the previous list, so only the game remains.
            products.RelatedSetProduct(console, new List<Products> { products.GetProduct(game, null) });
            Assert.Equal(game, Assert.Single(products.RelatedGetProducts(console, null)).IDproduct);
            products.BundleSetProducts(game, new List<Products> { products.GetProduct(console, null), products.GetProduct(pad, null) });
            // BundleSetProducts also replaces the list, leaving only the pad.
            products.BundleSetProducts(game, new List<Products> { products.GetProduct(pad, null) });
            Assert.Equal(pad, Assert.Single(products.BundleGetProducts(game, null)).IDproduct);

            Comparer comparer = new Comparer();
            comparer.CategoryID = category;
            comparer.ComparerCategory = "Gry i konsole";
            // Maps the category to a comparer category for Ceneo; the empty second list removes
            // nothing.
            products.SaveComparersCategoryList("Ceneo", new List<Comparer> { comparer }, new List<Comparer>());
            PictureInfo picture = new PictureInfo();
            picture.Name = "konsola.png";
            picture.ProductId = console;
            picture.Miniature = new PictureInfo();
            // With no miniature name given, SavePictureFile derives "konsola_thumb.png" from
            // "konsola.png".
            products.SavePictureFile(ref picture, Picture(10, 10));
            products.SavePictures(console, new List<PictureInfo> { picture });
            Products fed = products.GetProductsForCeneo().Find(delegate(Products p) { return p.IDproduct == console; });
            Assert.Equal("Gry i konsole", fed.ComparerCategory);
            Assert.Equal(Settings.PictureDirectory + CommonTools.ProductsPictureDirectory(console), fed.Pictures[0].Directory);
            // The Ceneo mapping does not apply to the Radar feed.
            Assert.Null(products.GetProductsForRadar().Find(delegate(Products p) { return p.IDproduct == console; }).ComparerCategory);
            Assert.NotEmpty(products.GetProductsForNokaut());

            for (int i = 0; i < 2; i++)
            {
                object order = Shop.Scalar("INSERT INTO realizations DEFAULT VALUES RETURNING realization_id");
                // Raw order rows are inserted: the first order holds console and pad, the second
                // console and game.
                Shop.Scalar("INSERT INTO realization_products (realization_id, product_id, count, price_brutto) VALUES (@p0, @p1, 1, 1), (@p0, @p2, 1, 1)", order, console, i == 0 ? pad : game);
            }
            List<Products> crossSold = products.GetCrossSoldProducts(pad, null);
            // Only the console was bought together with the pad, so it is the one cross-sold
            // product.
            Assert.Equal(console, Assert.Single(crossSold).IDproduct);
            Assert.Equal("konsola_thumb.png", crossSold[0].Pictures[0].Miniature.Name);
            // Unlike the printer earlier, this product appears in order rows and deletion is
            // expected to fail.
            Assert.False(products.DeleteProduct(console));
        }

        [Fact]
        public void DocumentsAndVideosAreSavedAndDeletedWithTheirFiles()
        {
            Shop.Run(DocumentsAndVideosInSite);
        }

        private static void DocumentsAndVideosInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            int id = NewProduct("Kamera", CategoriesTests.NewCategory("Kamery", null, null), 800m);
            DocumentInfo manual = new DocumentInfo();
            manual.FileName = "instrukcja.pdf";
            manual.ProductID = -1;
            products.SaveDocumentFile(manual, new byte[] { 1, 2, 3 });
            // A document saved with product id −1 is linked here, and its file is expected under
            // this product's directory.
            products.SaveDocuments(id, new List<DocumentInfo> { manual });
            DocumentInfo saved = Assert.Single(products.GetDocuments(id));
            Assert.Equal(Settings.DocumentDirectory + CommonTools.ProductsPictureDirectory(id), products.GetDocument(saved.DocumentID).Directory);
            Assert.True(File.Exists(SitePath(Settings.DocumentDirectory, id, "instrukcja.pdf")));
            Assert.True(products.DeleteDocument(saved.DocumentID));
            Assert.False(File.Exists(SitePath(Settings.DocumentDirectory, id, "instrukcja.pdf")));

            VideoInfo video = new VideoInfo();
            video.FileName = "film.wmv";
            video.ProductID = id;
            products.SaveVideoFile(video, new byte[] { 4, 5 });
            products.SaveVideos(id, new List<VideoInfo> { video });
            VideoInfo savedVideo = Assert.Single(products.GetVideos(id));
            Assert.Equal("film.wmv", products.GetVideo(savedVideo.VideoID).FileName);
            // Saving an empty list removes the existing videos together with their files.
            products.SaveVideos(id, new List<VideoInfo>());
            Assert.Empty(products.GetVideos(id));
            Assert.False(File.Exists(SitePath(Settings.VideoDirectory, id, "film.wmv")));
            products.SaveVideos(id, new List<VideoInfo> { video });
            Assert.True(products.DeleteVideos(id));
            // DeleteDocuments returns true even though no documents are left.
            Assert.True(products.DeleteDocuments(id));
            Assert.Empty(products.GetProduct(id, null).Videos);
        }

        [Fact]
        public void CommentsAreAcceptedHiddenAndRated()
        {
            Shop.Run(CommentsInSite);
        }

        private static void CommentsInSite()
        {
            ProductsManager products = ProductsManager.Instance;
            int id = NewProduct("Odkurzacz", CategoriesTests.NewCategory("AGD", null, null), 300m);
            List<int> ids = new List<int>();
            for (int rate = 2; rate <= 4; rate++)
            {
                Comment comment = new Comment();
                comment.Author = "Jan";
                comment.Content = "Ocena " + rate;
                comment.Rate = rate;
                // Three comments are added with rates 2, 3 and 4, and AddCommentToProduct fills
                // each CommentID.
                Assert.True(products.AddCommentToProduct(comment, id));
                ids.Add(comment.CommentID);
            }
            // Comments are hidden from the public list until their state is updated.
            Assert.Empty(products.GetCommentForProduct(id, false));
            // The "x" entry is skipped without failing the call. Afterwards only the rate-2
            // comment is public, and the average counts only it: 2.
            Assert.True(products.UpdateCommentsState(id, ids[0] + "," + ids[1] + ",x", "", ids[1].ToString(), ""));
            Assert.Equal("Ocena 2", Assert.Single(products.GetCommentForProduct(id, false)).Content);
            Assert.Equal(3, products.GetCommentForProduct(id, true).Count);
            Assert.Equal(2m, products.GetAvgRateForProduct(id));
            products.UpdateCommentsState(id, ids[2].ToString(), ids[0].ToString(), "", ids[1].ToString());
            // After the second update the average counts only rates 3 and 4: (3 + 4) / 2 = 3.5.
            Assert.Equal(3.5m, products.GetAvgRateForProduct(id));
            // The statistics count all three comments.
            Assert.Equal(3, products.GetProductsSortedByCommentsDate(null).Find(delegate(CommentStatistics s) { return s.ProductID == id; }).Count);
        }
    }
}
