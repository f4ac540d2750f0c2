/*
 * Stores shopping baskets as rows of basket ID, product ID and unit count, and reads them back as
 * BasketItem lines joined with the product's price, name and VAT rate. Each method that changes a
 * line re-reads it through GetItem, so the caller gets the state as stored.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class BasketDAO : DAOBase
    {
        private const string ItemSelect = "SELECT b.product_id, shop_text('product', b.product_id, 'name', @p0::int) AS name, p.price_brutto, b.count, COALESCE(v.value, 0) AS vat " +
            "FROM baskets b JOIN products p ON p.product_id = b.product_id LEFT JOIN vat_rates v ON v.vat_rate_id = p.vat_rate_id ";

        private static BasketItem ReadItem(NpgsqlDataReader reader)
        {
            return new BasketItem(Get<int>(reader, "product_id"), Get<string>(reader, "name"), Get<decimal>(reader, "price_brutto"),
                Get<int>(reader, "count"), Get<decimal>(reader, "vat"));
        }

        /// <summary>
        /// QueryOne returns default for no rows, so this is null when the product is not in the
        /// basket.
        /// </summary>
        private BasketItem GetItem(string basketId, int productId, int? LanguageID)
        {
            return QueryOne<BasketItem>(ItemSelect + "WHERE b.basket_id = @p1 AND b.product_id = @p2", ReadItem, LanguageID, basketId, productId);
        }

        /// <summary>Puts one unit more of the product into the basket; returns the basket's line.</summary>
        public BasketItem AddToBasket(string basketId, int productId, int? LanguageID)
        {
            // One upsert statement: the first add creates the line with count 1, and each later
            // add raises it, e.g. from 2 to 3.
            Execute("INSERT INTO baskets (basket_id, product_id, count) VALUES (@p0, @p1, 1) ON CONFLICT (basket_id, product_id) DO UPDATE SET count = baskets.count + 1", basketId, productId);
            return GetItem(basketId, productId, LanguageID);
        }

        /// <summary>Sets the amount of the product in the basket; returns the basket's line.</summary>
        public BasketItem UpdateBasketItem(string basketId, int productId, int amount, int? LanguageID)
        {
            // Only an existing line changes; for a product not in the basket no row is touched and
            // GetItem returns null.
            Execute("UPDATE baskets SET count = @p2 WHERE basket_id = @p0 AND product_id = @p1", basketId, productId, amount);
            return GetItem(basketId, productId, LanguageID);
        }

        /// <summary>Takes the product out of the basket; returns the line it had.</summary>
        public BasketItem RemoveFromBasket(string basketId, int productId, int? LanguageID)
        {
            // Read before deleting, because afterwards the line is gone; null when the product was
            // not in the basket.
            BasketItem item = GetItem(basketId, productId, LanguageID);
            Execute("DELETE FROM baskets WHERE basket_id = @p0 AND product_id = @p1", basketId, productId);
            return item;
        }

        public List<BasketItem> GetBasketItems(string basketId, int? LanguageID)
        {
            return Query<BasketItem>(ItemSelect + "WHERE b.basket_id = @p1 ORDER BY name", ReadItem, LanguageID, basketId);
        }

        /// <summary>The products in all baskets, each with the units of it in all baskets together.</summary>
        public List<BasketItem> GetAllBasketsItems(int? LanguageID)
        {
            // Replace swaps the single b.count of ItemSelect for the sum, and the GROUP BY lists
            // the other plain columns. Baskets holding 2 and 3 units of a product give one line of
            // 5.
            return Query<BasketItem>(ItemSelect.Replace("b.count", "sum(b.count) AS count") + "GROUP BY b.product_id, p.price_brutto, v.value ORDER BY name", ReadItem, LanguageID);
        }

        public bool ClearBasket(string basketId)
        {
            Execute("DELETE FROM baskets WHERE basket_id = @p0", basketId);
            return true;
        }

        public bool ClearAllBaskets()
        {
            Execute("DELETE FROM baskets");
            return true;
        }
    }
}
