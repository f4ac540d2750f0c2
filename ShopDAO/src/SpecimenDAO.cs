/*
 * Reports on stock units (specimens), each tied to a product and the delivery that brought it and,
 * once gone, to an order or a return. BatchSelect builds a shared SELECT that counts units per
 * group, with InStock marking the units still available. The batch methods differ only in their
 * WHERE and GROUP BY and in which expressions stand for the delivery id and date. These batch
 * queries take the language as @p0 for names, so their own arguments start at @p1.
 * GetRealizationOrderedSpecimens reads raw units of one order instead.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class SpecimenDAO : DAOBase
    {
        /// <summary>
        /// A unit is in stock while neither an order nor a return holds it.
        /// </summary>
        private const string InStock = "s.realization_id IS NULL AND s.return_id IS NULL";

        private static ProductBatch ReadBatch(NpgsqlDataReader reader)
        {
            ProductBatch batch = new ProductBatch();
            batch.ProductId = Get<int>(reader, "product_id");
            batch.ProductName = Get<string>(reader, "product_name");
            batch.CategoryName = Get<string>(reader, "category_name");
            batch.DeliveryId = Get<int>(reader, "delivery_id");
            batch.DeliveryDate = Get<DateTime>(reader, "delivery_date");
            batch.Count = Get<int>(reader, "count");
            batch.Available = Get<int>(reader, "available");
            batch.Cost = Get<decimal>(reader, "cost");
            batch.PriceNetto = Get<decimal>(reader, "price_netto");
            batch.PriceBrutto = Get<decimal>(reader, "price_brutto");
            return batch;
        }

        /// <summary>Columns of units grouped by product (and by delivery where group names d.delivery_id).</summary>
        private static string BatchSelect(string deliveryId, string deliveryDate)
        {
            // count covers every unit in the group, and available covers only those in stock. cost
            // is the average unit cost of the group. The caller's text supplies the delivery id
            // and date expressions, which must suit its GROUP BY.
            return "SELECT p.product_id, shop_text('product', p.product_id, 'name', @p0::int) AS product_name, " +
                "shop_text('category', p.category_id, 'name', @p0::int) AS category_name, " + deliveryId + " AS delivery_id, " + deliveryDate + " AS delivery_date, " +
                "count(*) AS count, count(*) FILTER (WHERE " + InStock + ") AS available, avg(s.cost) AS cost, p.price_netto, p.price_brutto " +
                "FROM specimens s JOIN products p ON p.product_id = s.product_id JOIN deliveries d ON d.delivery_id = s.delivery_id ";
        }

        /// <summary>The products of a delivery, or of a return to the supplier, with their counts and unit costs.</summary>
        public List<ProductBatch> DeliveryProductForHistory(int deliveryId, bool isReturn, int? LanguageID)
        {
            // For a return, the units are picked by return_id, so available is 0 because InStock
            // needs return_id to be NULL. The given id is reported as delivery_id, and the date is
            // the latest delivery date among the units.
            return Query<ProductBatch>(BatchSelect("@p1", "max(d.date)") + "WHERE " + (isReturn ? "s.return_id" : "s.delivery_id") + " = @p1 " +
                "GROUP BY p.product_id ORDER BY product_name", ReadBatch, LanguageID, deliveryId);
        }

        /// <summary>
        /// The storage state: each delivered product with the units delivered (Count) and in stock (Available), their average cost
        /// and its last delivery. Category -1 or 0 (the root), product -1 and name "" mean all.
        /// </summary>
        public List<ProductBatch> DeliveryProductForStorage(int categoryId, ProductBatch.SortExpresion sortExpression, bool Ascending, int productId, string ProductName, int? LanguageID)
        {
            // Indexed by the enum value, so this order must follow the order of the
            // ProductBatch.SortExpresion members; value 0 sorts by available.
            string[] columns = { "available", "category_name", "cost", "count", "delivery_date", "delivery_id", "price_netto", "product_id", "product_name" };
            // categoryId 0 or below and productId -1 drop their filters. The name filter is a
            // case-insensitive substring match, and a null name becomes "". Delivery id and date
            // are the highest over the product's units. Products without any units never appear,
            // because of the inner joins.
            return Query<ProductBatch>(BatchSelect("max(d.delivery_id)", "max(d.date)") +
                "WHERE (@p1 <= 0 OR p.category_id IN (SELECT category_id FROM category_subtree(@p1))) AND (@p2 = -1 OR p.product_id = @p2) " +
                "GROUP BY p.product_id HAVING @p3 = '' OR shop_text('product', p.product_id, 'name', @p0::int) ILIKE '%' || @p3 || '%' " +
                "ORDER BY " + columns[(int)sortExpression] + (Ascending ? "" : " DESC") + ", product_id", ReadBatch, LanguageID, categoryId, productId, ProductName ?? "");
        }

        /// <summary>The product's units in stock, by the delivery that brought them.</summary>
        public List<ProductBatch> DeliveryProductInStock(int ProductID, int? LanguageID)
        {
            // One row per delivery that still holds units of the product, oldest first, so count
            // equals available here.
            return Query<ProductBatch>(BatchSelect("d.delivery_id", "d.date") + "WHERE s.product_id = @p1 AND " + InStock +
                " GROUP BY p.product_id, d.delivery_id ORDER BY d.date, d.delivery_id", ReadBatch, LanguageID, ProductID);
        }

        /// <summary>The units of the product that the order holds.</summary>
        public List<Specimen> GetRealizationOrderedSpecimens(int RealizationID, int ProductID, int LanguageID)
        {
            // LanguageID is not used by this query. Units come in specimen id order.
            return Query<Specimen>("SELECT * FROM specimens WHERE realization_id = @p0 AND product_id = @p1 ORDER BY specimen_id", delegate(NpgsqlDataReader reader)
            {
                Specimen specimen = new Specimen();
                specimen.SpecimenID = Get<int>(reader, "specimen_id");
                specimen.ProductID = Get<int>(reader, "product_id");
                specimen.DeliveryID = Get<int>(reader, "delivery_id");
                specimen.Cost = Get<decimal>(reader, "cost");
                specimen.RealizationID = Get<int?>(reader, "realization_id");
                return specimen;
            }, RealizationID, ProductID);
        }
    }
}
