/*
 * Reads and writes products: their name and description are per-language texts joined in by
 * ProductSelect, alongside property values, price history, related products and bundles. Every
 * query built on ProductSelect passes the language ID first so it binds to @p0, and the other
 * arguments follow from @p1. SaveProduct checks the name, writes the row and the texts, and then
 * replaces all property values. SearchProducts builds one WHERE clause with numbered parameters,
 * counts the matches with it and then reads one page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class ProductsDAO : DAOBase
    {
        private static readonly string ProductSelect = "SELECT p.*, " + Text("product", "p.product_id", "name") + " AS name, " +
            Text("product", "p.product_id", "description") + " AS description FROM products p ";

        private static Products ReadProduct(NpgsqlDataReader reader)
        {
            Products product = new Products();
            product.IDproduct = Get<int>(reader, "product_id");
            product.Name = Get<string>(reader, "name");
            product.Description = Get<string>(reader, "description");
            product.CategoryID = Get<int>(reader, "category_id");
            product.ProducerID = Get<int?>(reader, "producer_id");
            product.VatRateID = Get<int>(reader, "vat_rate_id");
            product.PriceNetto = Get<decimal>(reader, "price_netto");
            product.PriceBrutto = Get<decimal>(reader, "price_brutto");
            product.Visible = Get<bool>(reader, "visible");
            product.IsActive = Get<bool>(reader, "is_active");
            product.Promoted = Get<bool>(reader, "promoted");
            return product;
        }

        /// <summary>The IDs of the products ordered most (units of orders that were not cancelled or returned).</summary>
        public List<int> GetBestsellersIDs(int amount)
        {
            // Sums the ordered count per product over the lines whose own status and whose
            // realization's status pass the filters, highest sum first. product_id breaks ties so
            // the order is stable, and amount is the LIMIT.
            return Query<int>("SELECT p.product_id FROM realization_products p JOIN realizations r ON r.realization_id = p.realization_id " +
                "WHERE p.status_id IN (1, 2) AND r.status_id NOT IN (5, 6, 7) GROUP BY p.product_id ORDER BY sum(p.count) DESC, p.product_id LIMIT @p0", ReadInt, amount);
        }

        public Products GetProduct(int ProductID, int? LanguageID)
        {
            return QueryOne<Products>(ProductSelect + "WHERE product_id = @p1", ReadProduct, LanguageID, ProductID);
        }

        /// <summary>The products of the category and producer; a null argument does not filter.</summary>
        public List<Products> GetProducts(int? CategoryID, int? ProducerID, bool? Visible, bool? IsActive, bool? Promoted, int? LanguageID)
        {
            // Each filter reads "parameter IS NULL OR match", so a null argument makes it true.
            // The casts give a null parameter the type the IS NULL test needs.
            return Query<Products>(ProductSelect + "WHERE (@p1::int IS NULL OR category_id = @p1) AND (@p2::int IS NULL OR producer_id = @p2) " +
                "AND (@p3::bool IS NULL OR visible = @p3) AND (@p4::bool IS NULL OR is_active = @p4) AND (@p5::bool IS NULL OR promoted = @p5) ORDER BY name",
                ReadProduct, LanguageID, CategoryID, ProducerID, Visible, IsActive, Promoted);
        }

        /// <summary>
        /// Saves a new product (IDproduct 0) or changes one, with its property values; a change of the gross price is recorded.
        /// Returns the product's ID, or 0 with SaveProductStatus.NameExist when another product has the name.
        /// </summary>
        public int SaveProduct(Products product, int? LanguageID, out SaveProductStatus status)
        {
            // The name is compared case-insensitively with the product names of every language,
            // skipping the product's own texts. A new product has ID 0, so all names are checked.
            if (Scalar("SELECT 1 FROM texts WHERE entity = 'product' AND field = 'name' AND lower(value) = lower(@p0) AND entity_id <> @p1", product.Name, product.IDproduct) != null)
            {
                status = SaveProductStatus.NameExist;
                return 0;
            }
            // One array serves both statements: the insert skips @p0, and a VatRateID of zero or
            // less is stored as null.
            object[] values = new object[] { product.IDproduct, product.CategoryID, product.ProducerID, product.VatRateID > 0 ? (object)product.VatRateID : null,
                product.PriceNetto, product.PriceBrutto, product.Visible, product.IsActive, product.Promoted };
            // The price change is logged before the update, while price_brutto still holds the old
            // price. For example, a gross price going from 100 to 120 logs old 100 and new 120,
            // and an unchanged price logs nothing.
            if (product.IDproduct > 0)
                Execute("INSERT INTO price_changes (product_id, old_price, new_price) SELECT product_id, price_brutto, @p5 FROM products WHERE product_id = @p0 AND price_brutto <> @p5; " +
                    "UPDATE products SET category_id = @p1, producer_id = @p2, vat_rate_id = @p3, price_netto = @p4, price_brutto = @p5, visible = @p6, is_active = @p7, promoted = @p8 WHERE product_id = @p0", values);
            else
                product.IDproduct = (int)Scalar("INSERT INTO products (category_id, producer_id, vat_rate_id, price_netto, price_brutto, visible, is_active, promoted) " +
                    "VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8) RETURNING product_id", values);
            SaveText("product", product.IDproduct, "name", LanguageID, product.Name);
            SaveText("product", product.IDproduct, "description", LanguageID, product.Description);

            // Property values are replaced as a whole: all the product's rows are deleted and then
            // written again from PropertyList.
            Execute("DELETE FROM product_property_values WHERE product_id = @p0", product.IDproduct);
            foreach (ProductPropertyDetail property in product.PropertyList)
            {
                // A property without dictionary values stores its free Value; otherwise one row is
                // written per chosen dictionary value.
                if (property.Values.Count == 0)
                    Execute("INSERT INTO product_property_values (product_id, property_id, value) VALUES (@p0, @p1, @p2)", product.IDproduct, property.PropertyID, property.Value);
                foreach (DictionaryValue value in property.Values)
                    Execute("INSERT INTO product_property_values (product_id, property_id, value_id) VALUES (@p0, @p1, @p2)", product.IDproduct, property.PropertyID, value.ID);
            }
            status = SaveProductStatus.Success;
            return product.IDproduct;
        }

        public bool DeleteProduct(int ID)
        {
            // A product that appears in any realization line is not deleted, and its texts are
            // then kept as well.
            return Execute("DELETE FROM products WHERE product_id = @p0 AND NOT EXISTS (SELECT 1 FROM realization_products WHERE product_id = @p0); " +
                "DELETE FROM texts WHERE entity = 'product' AND entity_id = @p0 AND NOT EXISTS (SELECT 1 FROM products WHERE product_id = @p0)", ID) > 0;
        }

        /// <summary>The active, visible products in a comparer's feed, with their main picture and the comparer's category.</summary>
        private List<Products> GetProductsForComparer(string comparerName)
        {
            // The Replace adds the comparer_category column and a LEFT JOIN to ProductSelect, so
            // products whose category has no entry for this comparer are still listed. The
            // language argument is null, and comparerName binds to @p1.
            List<Products> products = Query<Products>(ProductSelect.Replace("FROM products p", ", c.comparer_category FROM products p LEFT JOIN comparer_categories c ON c.category_id = p.category_id AND c.comparer_name = @p1") +
                "WHERE p.visible AND p.is_active ORDER BY p.product_id", delegate(NpgsqlDataReader reader)
                {
                    Products product = ReadProduct(reader);
                    product.ComparerCategory = Get<string>(reader, "comparer_category");
                    return product;
                }, null, comparerName);
            PictureDAO pictureDao = new PictureDAO();
            // Each product gets at most its main picture; a product without one is returned with
            // no picture.
            foreach (Products product in products)
            {
                PictureInfo picture = pictureDao.MainPictureForProduct(product.IDproduct);
                if (picture != null) product.Pictures.Add(picture);
            }
            return products;
        }

        public List<Products> GetProductsForCeneo()
        {
            return GetProductsForComparer("Ceneo");
        }

        public List<Products> GetProductsForNokaut()
        {
            return GetProductsForComparer("Nokaut");
        }

        public List<Products> GetProductsForRadar()
        {
            return GetProductsForComparer("Radar");
        }

        /// <summary>The product's last price change, or null when its price never changed.</summary>
        public PriceChange GetProductPriceChanges(int _ProductID, int? LanguageID)
        {
            // Newest price_change_id comes first, so the latest change is the one read.
            return QueryOne<PriceChange>("SELECT * FROM price_changes WHERE product_id = @p0 ORDER BY price_change_id DESC", delegate(NpgsqlDataReader reader)
            {
                PriceChange change = new PriceChange();
                change.ProductID = Get<int>(reader, "product_id");
                change.OldPrice = Get<decimal>(reader, "old_price");
                change.Price = Get<decimal>(reader, "new_price");
                change.ChangeDate = Get<DateTime>(reader, "change_date");
                return change;
            }, _ProductID);
        }

        /// <summary>
        /// The products that match the criteria: words of the name, the category with its subcategories, the producer,
        /// the price range and the property values. pageNumber -1 and pageSize -1 return all of them, else one page
        /// (pageNumber is kept within the pages there are); productCount is the number of all matching products.
        /// </summary>
        public List<Products> SearchProducts(ProductSearchCriteria criteria, bool OnlyVisible, SortMethod sort, ref int pageNumber, int pageSize, out int productCount, int? LanguageID)
        {
            // The parameter list and the WHERE text grow together: Add returns the index of the
            // value it appends, and that index becomes the value's @p number.
            List<object> parameters = new List<object>();
            // The language ID takes index 0, that is @p0, matching the other ProductSelect queries
            // of this class.
            parameters.Add(LanguageID);
            StringBuilder where = new StringBuilder("WHERE true");
            if (OnlyVisible) where.Append(" AND p.visible AND p.is_active");
            // Each word of the name must occur somewhere in the localized name, in any letter
            // case. For example, 'red shoe' adds two ILIKE tests, with 'red' as @p1 and 'shoe' as
            // @p2 when nothing else precedes them.
            if (!string.IsNullOrEmpty(criteria.Name))
                foreach (string word in criteria.Name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    where.Append(" AND " + Text("product", "p.product_id", "name") + " ILIKE '%' || @p" + Add(parameters, word) + " || '%'");
            if (criteria.CategoryID.HasValue)
                where.Append(" AND p.category_id IN (SELECT category_id FROM category_subtree(@p" + Add(parameters, criteria.CategoryID) + "))");
            if (criteria.ProducerID.HasValue)
                where.Append(" AND p.producer_id = @p" + Add(parameters, criteria.ProducerID));
            if (criteria.PriceFrom.HasValue)
                where.Append(" AND p.price_brutto >= @p" + Add(parameters, criteria.PriceFrom));
            if (criteria.PriceTo.HasValue)
                where.Append(" AND p.price_brutto <= @p" + Add(parameters, criteria.PriceTo));
            // Each property adds its own EXISTS test, so a product must match all of them.
            // Dictionary values match when the product has any one of the listed IDs; otherwise
            // the free value must be equal. Both branches close the parenthesis opened by EXISTS.
            foreach (ProductPropertyDetail property in criteria.Properties)
            {
                where.Append(" AND EXISTS (SELECT 1 FROM product_property_values v WHERE v.product_id = p.product_id AND v.property_id = @p" + Add(parameters, property.PropertyID));
                if (property.Values.Count > 0)
                {
                    List<int> ids = new List<int>();
                    foreach (DictionaryValue value in property.Values) ids.Add(value.ID);
                    where.Append(" AND v.value_id = ANY(@p" + Add(parameters, ids.ToArray()) + "))");
                }
                else
                    where.Append(" AND v.value = @p" + Add(parameters, property.Value) + ")");
            }

            // The count uses the same WHERE and parameters as the page query, so productCount
            // covers all matches, not just one page.
            productCount = Convert.ToInt32(Scalar("SELECT count(*) FROM products p " + where, parameters.ToArray()));
            string order;
            switch (sort)
            {
                case SortMethod.PriceAscending: order = " ORDER BY p.price_brutto, name"; break;
                case SortMethod.PriceDescending: order = " ORDER BY p.price_brutto DESC, name"; break;
                case SortMethod.NameDescending: order = " ORDER BY name DESC"; break;
                default: order = " ORDER BY name"; break;
            }
            // The total is passed to PageClause together with pageNumber by reference, so the page
            // number may come back changed.
            return Query<Products>(ProductSelect + where + order + PageClause(ref pageNumber, pageSize, productCount), ReadProduct, parameters.ToArray());
        }

        private static int Add(List<object> parameters, object value)
        {
            parameters.Add(value);
            return parameters.Count - 1;
        }

        public string GetProductNameById(int productId, int? languageID)
        {
            // The ::int cast types the language parameter, which may be null.
            return (string)Scalar("SELECT shop_text('product', @p0, 'name', @p1::int)", productId, languageID);
        }

        /// <summary>The products ordered together with the product, the most often ordered with it first.</summary>
        public List<Products> GetCrossSoldProducts(int ProductId, int? LanguageId)
        {
            // Pairs each realization line of the product with the other products' lines in the
            // same realization, counts the pairs per other product and orders by that count. For
            // example, a product ordered with this one in three realizations comes before one seen
            // in two. Only visible, active products are returned.
            return Query<Products>(ProductSelect + "JOIN (SELECT other.product_id, count(*) AS orders FROM realization_products mine " +
                "JOIN realization_products other ON other.realization_id = mine.realization_id AND other.product_id <> mine.product_id " +
                "WHERE mine.product_id = @p1 GROUP BY other.product_id) sold ON sold.product_id = p.product_id WHERE p.visible AND p.is_active ORDER BY sold.orders DESC, name",
                ReadProduct, LanguageId, ProductId);
        }

        /// <summary>The products of the set of product RelatedID.</summary>
        public List<Products> RelatedGetProducts(int RelatedID, int? LanguageID)
        {
            return Query<Products>(ProductSelect + "WHERE product_id IN (SELECT related_id FROM related_products WHERE product_id = @p1) ORDER BY name", ReadProduct, LanguageID, RelatedID);
        }

        public bool RelatedRemoveProduct(int ProductID, int RelatedProductID)
        {
            return Execute("DELETE FROM related_products WHERE product_id = @p0 AND related_id = @p1", ProductID, RelatedProductID) > 0;
        }

        public bool RelatedAddProduct(int ProductID, int RelatedProductID)
        {
            // An existing pair is left as it is, so adding it again returns false.
            return Execute("INSERT INTO related_products (product_id, related_id) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", ProductID, RelatedProductID) > 0;
        }

        /// <summary>The products of the bundle BundleID.</summary>
        public List<Products> BundleGetProducts(int BundleID, int? LanguageID)
        {
            return Query<Products>(ProductSelect + "WHERE product_id IN (SELECT product_id FROM bundle_products WHERE bundle_id = @p1) ORDER BY name", ReadProduct, LanguageID, BundleID);
        }

        public bool BundleRemoveProduct(int BundleID, int ProductID)
        {
            return Execute("DELETE FROM bundle_products WHERE bundle_id = @p0 AND product_id = @p1", BundleID, ProductID) > 0;
        }

        public bool BundleAddProduct(int BundleID, int ProductID)
        {
            // As with related products, adding a pair that already exists returns false.
            return Execute("INSERT INTO bundle_products (bundle_id, product_id) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", BundleID, ProductID) > 0;
        }
    }
}
