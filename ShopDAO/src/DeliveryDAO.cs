using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class DeliveryDAO : DAOBase
    {
        private static Delivery ReadDelivery(NpgsqlDataReader reader)
        {
            Delivery delivery = new Delivery();
            delivery.DeliveryId = Get<int>(reader, "delivery_id");
            delivery.Date = Get<DateTime>(reader, "date");
            delivery.Supplier = Get<string>(reader, "supplier");
            delivery.Info = Get<string>(reader, "info");
            delivery.IsReturn = Get<bool>(reader, "is_return");
            return delivery;
        }

        public List<Delivery> GetDeliveries()
        {
            return Query<Delivery>("SELECT * FROM deliveries ORDER BY date DESC, delivery_id DESC", ReadDelivery);
        }

        /// <summary>The delivery with its products.</summary>
        public Delivery GetDeliveryById(int ID)
        {
            Delivery delivery = QueryOne<Delivery>("SELECT * FROM deliveries WHERE delivery_id = @p0", ReadDelivery, ID);
            if (delivery != null)
                delivery.Products = new SpecimenDAO().DeliveryProductForHistory(ID, delivery.IsReturn, null);
            return delivery;
        }

        /// <summary>Saves the delivery; each of its products enters stock as Count units of the product's Cost.</summary>
        public bool SaveNewDelivery(Delivery delivery)
        {
            return Save(delivery, false);
        }

        /// <summary>Saves a return to the supplier: Count units in stock of each product leave stock, from the delivery that the batch names, else the oldest first.
        /// Nothing is saved when there are fewer units in stock.</summary>
        public bool SaveReturnDelivery(Delivery delivery)
        {
            return Save(delivery, true);
        }

        /// <summary>
        /// All inserts share one transaction. Returning before Commit disposes it uncommitted,
        /// which rolls back the delivery row and the batches already written.
        /// </summary>
        private bool Save(Delivery delivery, bool isReturn)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlTransaction transaction = connection.BeginTransaction())
            {
                // DateTime.MinValue is saved as the current time.
                delivery.DeliveryId = (int)CreateCommand(connection, "INSERT INTO deliveries (date, supplier, info, is_return) VALUES (COALESCE(@p0, now()), @p1, @p2, @p3) RETURNING delivery_id",
                    delivery.Date == DateTime.MinValue ? null : (object)delivery.Date, delivery.Supplier, delivery.Info, isReturn).ExecuteScalar();
                delivery.IsReturn = isReturn;
                foreach (ProductBatch batch in delivery.Products)
                {
                    // Both statements get the same parameters and use some of them: @p0 this
                    // delivery, @p1 product, @p2 count, @p3 cost, @p4 the batch's delivery. A
                    // return takes units that are neither sold nor returned, lowest specimen_id
                    // first. @p4 of 0 or less allows any delivery.
                    string sql = isReturn
                        ? "UPDATE specimens SET return_id = @p0 WHERE specimen_id IN (SELECT specimen_id FROM specimens WHERE product_id = @p1 AND realization_id IS NULL AND return_id IS NULL AND (@p4 <= 0 OR delivery_id = @p4) ORDER BY specimen_id LIMIT @p2)"
                        : "INSERT INTO specimens (delivery_id, product_id, cost) SELECT @p0, @p1, @p3 FROM generate_series(1, @p2)";
                    // The rows touched must equal Count. A return with too few units in stock
                    // touches fewer rows and aborts everything. An insert adds exactly Count rows,
                    // and a Count of 0 passes with none.
                    if (CreateCommand(connection, sql, delivery.DeliveryId, batch.ProductId, batch.Count, batch.Cost, batch.DeliveryId).ExecuteNonQuery() != batch.Count)
                        return false;
                }
                transaction.Commit();
                return true;
            }
        }

        public List<Delivery> DeliveryBetweenDates(DateTime from, DateTime to)
        {
            // BETWEEN includes both ends, so a "to" at midnight leaves out the rest of that day.
            return Query<Delivery>("SELECT * FROM deliveries WHERE date BETWEEN @p0 AND @p1 ORDER BY date, delivery_id", ReadDelivery, from, to);
        }

        /// <summary>The date of the first delivery; today when there is none.</summary>
        public DateTime OldestDeliveryDate()
        {
            object date = Scalar("SELECT min(date) FROM deliveries");
            // min over no rows is NULL, which Scalar turns into null.
            return date == null ? DateTime.Today : (DateTime)date;
        }

        /// <summary>The deliveries that brought the product; with DeliveriesWithProductsLeft only those whose units of it are still in stock.</summary>
        public List<Delivery> GetDeliveryByProductId(int productId, bool DeliveriesWithProductsLeft)
        {
            // With @p1 false, every delivery that brought the product is kept.
            return Query<Delivery>("SELECT * FROM deliveries d WHERE EXISTS (SELECT 1 FROM specimens s WHERE s.delivery_id = d.delivery_id AND s.product_id = @p0 " +
                "AND (NOT @p1 OR (s.realization_id IS NULL AND s.return_id IS NULL))) ORDER BY date, delivery_id", ReadDelivery, productId, DeliveriesWithProductsLeft);
        }
    }
}
