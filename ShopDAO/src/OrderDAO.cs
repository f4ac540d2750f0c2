/*
 * Data access for orders (realizations): placing them from a basket, reading them with totals and
 * status names, paging and filtering lists, setting status, payment and shipment fields, and
 * moving ordered units between statuses. The reads share RealizationSelect and ReadRealization.
 * Totals are not stored but summed from realization_products over unit statuses 1 (missing) and 2
 * (OK). Stock work is done by database functions such as order_product, move_ordered, give_units
 * and take_back_units, which the methods only call. Order status 4 marks an order finished and 6
 * cancelled; 5, 6 and 7 are left out of the active-order queries.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class OrderDAO : DAOBase
    {
        /// <summary>
        /// Template whose {0} is the price column; only units in status 1 or 2 count, so units in
        /// other statuses drop out of the totals, and COALESCE turns an order without such units
        /// into 0.
        /// </summary>
        private const string Totals = "SELECT COALESCE(sum(count * {0}), 0) FROM realization_products WHERE realization_id = r.realization_id AND status_id IN (1, 2)";

        /// <summary>
        /// abroad is true only when the order's country has a zone other than 'None'; a null
        /// country or null zone counts as 'None', giving false.
        /// </summary>
        private static readonly string RealizationSelect = "SELECT r.*, s.name AS status_name, (" + string.Format(Totals, "price_brutto") + ") AS total_brutto, (" +
            string.Format(Totals, "price_netto") + ") AS total_netto, COALESCE((SELECT zone FROM countries WHERE country_id = r.country_id), 'None') <> 'None' AS abroad " +
            "FROM realizations r JOIN realization_statuses s ON s.status_id = r.status_id ";

        /// <summary>
        /// Reads one row of RealizationSelect; status_name, total_brutto, total_netto and abroad
        /// exist only there, so any query read with this must start with RealizationSelect.
        /// </summary>
        private static Realization ReadRealization(NpgsqlDataReader reader)
        {
            Realization realization = new Realization();
            realization.IDRealization = Get<int>(reader, "realization_id");
            realization.StartDate = Get<DateTime>(reader, "start_date");
            realization.EndDate = Get<DateTime>(reader, "end_date");
            realization.StatusID = Get<int>(reader, "status_id");
            realization.StatusString = Get<string>(reader, "status_name");
            realization.TotalAmountBrutto = Get<decimal>(reader, "total_brutto");
            realization.TotalAmountNetto = Get<decimal>(reader, "total_netto");
            realization.PaymentID = Get<int>(reader, "payment_id");
            realization.ShipmentID = Get<int>(reader, "shipment_id");
            realization.ShipmentCost = Get<decimal>(reader, "shipment_cost");
            realization.ShipmentRealCost = Get<decimal>(reader, "shipment_real_cost");
            realization.Info = Get<string>(reader, "info");
            realization.UrlReferer = Get<string>(reader, "url_referer");
            realization.TransferID = Get<string>(reader, "transfer_id");
            realization.InvoiceNumber = Get<string>(reader, "invoice_number");
            realization.InvoiceDate = Get<DateTime?>(reader, "invoice_date");
            realization.PaymentNotificationSent = Get<bool>(reader, "payment_notification_sent");
            realization.DelayedPaymentDate = Get<DateTime?>(reader, "delayed_payment_date");
            realization.OtherAddress = Get<bool>(reader, "other_address");
            realization.SendAbroad = Get<bool>(reader, "abroad");
            return realization;
        }

        /// <summary>
        /// Places an order from the basket BasketID: its products at the basket's prices get the units in stock, the rest are
        /// missing; the basket is emptied, the voucher is marked used by the order and the email joins the newsletter's
        /// subscribers. Returns the new order's ID; it starts as RealizationStatus.ToApprove.
        /// </summary>
        public int NewOrder(string FirstName, string Surname, string Street, string City, string ZipCode, int CountryID, string Email, string Phone, int? PreferedLanguageID, string CompanyName, string CompanyNIP, string CompanyStreet, string CompanyCity, string CompanyZipCode, int PaymentID, int ShipmentID, decimal ShipmentCost, string BasketID, decimal TotalAmount, string Info, string UrlReferer, object UserID, bool CreateNewAccount, bool OtherAddress, int? VoucherID, bool NewsSubscription)
        {
            // Both commands share one connection and transaction, so the order, its products, the
            // basket removal, the voucher and the subscription land together; an exception before
            // Commit leaves the transaction uncommitted, and disposing it rolls it back.
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlTransaction transaction = connection.BeginTransaction())
            {
                // is_company is derived: true only when CompanyName is non-empty, so null or ""
                // gives false. The status starts at 1, and RETURNING gives the new ID for the
                // second command.
                int id = (int)CreateCommand(connection, "INSERT INTO realizations (first_name, surname, street, city, zip_code, country_id, email, phone, prefered_language_id, " +
                    "is_company, company_name, company_nip, company_street, company_city, company_zip_code, payment_id, shipment_id, shipment_cost, total_amount, info, " +
                    "url_referer, user_id, create_new_account, other_address, voucher_id, news_subscription, status_id) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, " +
                    "COALESCE(@p9, '') <> '', @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, 1) RETURNING realization_id",
                    FirstName, Surname, Street, City, ZipCode, CountryID, Email, Phone, PreferedLanguageID, CompanyName, CompanyNIP, CompanyStreet, CompanyCity, CompanyZipCode,
                    PaymentID, ShipmentID, ShipmentCost, TotalAmount, Info, UrlReferer, UserID, CreateNewAccount, OtherAddress, VoucherID, NewsSubscription).ExecuteScalar();
                // Parameters restart here with @p0 as the new ID. order_product runs once per
                // basket row with the product's current prices. The voucher UPDATE matches nothing
                // when VoucherID is null. The subscriber row is inserted only when @p12 is true,
                // and a conflicting row is skipped by ON CONFLICT DO NOTHING.
                CreateCommand(connection, "INSERT INTO realization_addresses (realization_id, first_name, last_name, street, zip_code, city, country_id, phone) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7); " +
                    "SELECT order_product(@p0, b.product_id, b.count, p.price_brutto, p.price_netto) FROM baskets b JOIN products p ON p.product_id = b.product_id WHERE b.basket_id = @p8; " +
                    "DELETE FROM baskets WHERE basket_id = @p8; " +
                    "UPDATE vouchers SET used = true, used_realization_id = @p0 WHERE voucher_id = @p9; " +
                    "INSERT INTO newsletter_subscribers (email, language_id) SELECT @p10, @p11 WHERE @p12 ON CONFLICT DO NOTHING",
                    id, FirstName, Surname, Street, ZipCode, City, CountryID, Phone, BasketID, VoucherID, Email, PreferedLanguageID, NewsSubscription).ExecuteNonQuery();
                transaction.Commit();
                return id;
            }
        }

        /// <summary>The orders with a delayed payment that is not paid yet, with their customers.</summary>
        public List<Realization> GetDelayedPayments()
        {
            // Unpaid orders with a delayed payment date, leaving out statuses 5, 6 and 7.
            List<Realization> realizations = Query<Realization>(RealizationSelect + "WHERE r.delayed_payment_date IS NOT NULL AND NOT r.paid AND r.status_id NOT IN (5, 6, 7) ORDER BY r.realization_id", ReadRealization);
            CustomerDAO customerDao = new CustomerDAO();
            // One customer query is made per order, after the whole list is read.
            foreach (Realization realization in realizations)
                realization.iCustomer = customerDao.GetRealizationCustomer(realization.IDRealization);
            return realizations;
        }

        public bool SetPaymentNotificationSent(int RealizationID, bool Sent)
        {
            return Execute("UPDATE realizations SET payment_notification_sent = @p1 WHERE realization_id = @p0", RealizationID, Sent) > 0;
        }

        public bool CheckIfSpecimensMissing(int RealizationID)
        {
            // True when any unit of the order is in status 1 (missing).
            return (bool)Scalar("SELECT EXISTS (SELECT 1 FROM realization_products WHERE realization_id = @p0 AND status_id = 1)", RealizationID);
        }

        /// <summary>Cancels the order; its units go back to stock.</summary>
        public void CancelRealization(int RealizationID)
        {
            // Status 6 marks the order cancelled; clearing realization_id on its specimens frees
            // them. Both statements go through one Execute call.
            Execute("UPDATE realizations SET status_id = 6 WHERE realization_id = @p0; UPDATE specimens SET realization_id = NULL WHERE realization_id = @p0", RealizationID);
        }

        public bool UpdateRealization(int IDRealization, System.DateTime EndDate, string TransferID, int statusID, string Info, string UrlReferer, int PaymentID, decimal ShipmentCost, decimal ShipmentRealCost, bool PaymentNotificationSent, int ShipmentID, System.DateTime? InvoiceDate, System.DateTime? DelayedPaymentDate)
        {
            // An EndDate equal to DateTime.MinValue is written as NULL; every other field is
            // overwritten with the given value, nulls included.
            return Execute("UPDATE realizations SET end_date = @p1, transfer_id = @p2, status_id = @p3, info = @p4, url_referer = @p5, payment_id = @p6, shipment_cost = @p7, " +
                "shipment_real_cost = @p8, payment_notification_sent = @p9, shipment_id = @p10, invoice_date = @p11, delayed_payment_date = @p12 WHERE realization_id = @p0",
                IDRealization, EndDate == DateTime.MinValue ? null : (object)EndDate, TransferID, statusID, Info, UrlReferer, PaymentID, ShipmentCost, ShipmentRealCost,
                PaymentNotificationSent, ShipmentID, InvoiceDate, DelayedPaymentDate) > 0;
        }

        /// <summary>Marks the order paid by the transfer, with the given status.</summary>
        public void UpdateRealizationSetPaid(int RealizationID, int StatusID, string TransferID)
        {
            Execute("UPDATE realizations SET paid = true, status_id = @p1, transfer_id = @p2 WHERE realization_id = @p0", RealizationID, StatusID, TransferID);
        }

        /// <summary>The order is to be sent now and paid later.</summary>
        public void UpdateRealizationSetDelayedPayment(int realizationID)
        {
            // Sets the date to now and the status to 3, and resets payment_notification_sent to
            // false.
            Execute("UPDATE realizations SET delayed_payment_date = now(), payment_notification_sent = false, status_id = 3 WHERE realization_id = @p0", realizationID);
        }

        /// <summary>Marks the order sent on EndDate, with the real cost of the shipment.</summary>
        public void UpdateRealizationSetSend(int RealizationID, int StatusID, System.DateTime EndDate, decimal ShipmentCost)
        {
            // The ShipmentCost argument goes into shipment_real_cost, not shipment_cost.
            Execute("UPDATE realizations SET status_id = @p1, end_date = @p2, shipment_real_cost = @p3 WHERE realization_id = @p0", RealizationID, StatusID, EndDate, ShipmentCost);
        }

        public void UpdateRealizationSetStatus(int realizationID, int StatusID)
        {
            Execute("UPDATE realizations SET status_id = @p1 WHERE realization_id = @p0", realizationID, StatusID);
        }

        public void UpdateRealizationSetFinished(int RealizationID)
        {
            // Status 4; COALESCE keeps an end date that is already set and fills in now() only
            // when there is none.
            Execute("UPDATE realizations SET status_id = 4, end_date = COALESCE(end_date, now()) WHERE realization_id = @p0", RealizationID);
        }

        public Realization GetRealizationDetails(int RealizationID)
        {
            return QueryOne<Realization>(RealizationSelect + "WHERE r.realization_id = @p0", ReadRealization, RealizationID);
        }

        /// <summary>The order with its customer, ordered products and the voucher it used.</summary>
        public Realization GetRealizationAllDetails(int RealizationID, int? LanguageID)
        {
            Realization realization = GetRealizationDetails(RealizationID);
            // A missing order comes back as null, and the three extra loads are skipped.
            if (realization != null)
            {
                realization.iCustomer = new CustomerDAO().GetRealizationCustomer(RealizationID);
                realization.OrderedProducts = GetRealizationOrderedProductsList(RealizationID, LanguageID);
                realization.Voucher = new VoucherDAO().GetUsedRealizationVoucher(RealizationID);
            }
            return realization;
        }

        public Realization GetLastRealization()
        {
            // Sorting by ID descending with LIMIT 1 gives the order with the highest ID.
            return QueryOne<Realization>(RealizationSelect + "ORDER BY r.realization_id DESC LIMIT 1", ReadRealization);
        }

        private List<Realization> List(string where, ref int pageNumber, int pageSize, out int orderCount, params object[] parameters)
        {
            // The count runs on realizations alone with the same where and parameters, so where
            // may refer only to r and the @p placeholders, not to the status join.
            orderCount = Convert.ToInt32(Scalar("SELECT count(*) FROM realizations r " + where, parameters));
            // pageNumber goes by ref to PageClause together with orderCount, so any change
            // PageClause makes reaches the caller.
            return Query<Realization>(RealizationSelect + where + " ORDER BY r.realization_id DESC" + PageClause(ref pageNumber, pageSize, orderCount), ReadRealization, parameters);
        }

        private static object Number(string text)
        {
            int number;
            // A number other than -1 becomes a boxed int; anything else becomes null, the "any"
            // value for the filters: "12" gives 12, while "-1", "", null and "abc" give null.
            return int.TryParse(text, out number) && number != -1 ? (object)number : null;
        }

        /// <summary>
        /// One page of the orders whose customer's name or email contains Customer, of the ID, payment type, status and
        /// product given as numbers (empty or -1: any), only the active ones (not finished, cancelled or returned) when
        /// OnlyActive is "true"; orderCount is the number of all of them.
        /// </summary>
        public List<Realization> GetRealizationList(string Customer, string ID, string PaymentType, string StatusID, string OnlyActive, ref int pageNumber, int pageSize, out int orderCount, string ProductId)
        {
            // The ::int casts give a null parameter a type, so IS NULL works. A null Customer
            // becomes "", which with the % wildcards matches every name. OnlyActive counts as true
            // in any letter case.
            return List("WHERE (r.first_name || ' ' || r.surname || ' ' || COALESCE(r.email, '')) ILIKE '%' || @p0 || '%' AND (@p1::int IS NULL OR r.realization_id = @p1) " +
                "AND (@p2::int IS NULL OR r.payment_id = @p2) AND (@p3::int IS NULL OR r.status_id = @p3) AND (NOT @p4 OR r.status_id NOT IN (4, 5, 6, 7)) " +
                "AND (@p5::int IS NULL OR EXISTS (SELECT 1 FROM realization_products WHERE realization_id = r.realization_id AND product_id = @p5))",
                ref pageNumber, pageSize, out orderCount, Customer ?? "", Number(ID), Number(PaymentType), Number(StatusID), string.Equals(OnlyActive, "true", StringComparison.OrdinalIgnoreCase), Number(ProductId));
        }

        /// <summary>One page of the orders of the status (-1: any); with IncludeMissing only those with missing units, with false only those without.</summary>
        public List<Realization> GetRealizationList(int StatusID, ref int pageNumber, int pageSize, out int orderCount, bool? IncludeMissing)
        {
            // A null IncludeMissing skips the second test. Otherwise the value is compared with
            // whether status-1 units exist, so false keeps only orders without missing units.
            return List("WHERE (@p0 = -1 OR r.status_id = @p0) AND (@p1::bool IS NULL OR @p1 = EXISTS (SELECT 1 FROM realization_products WHERE realization_id = r.realization_id AND status_id = 1))",
                ref pageNumber, pageSize, out orderCount, StatusID, IncludeMissing);
        }

        public List<Realization> GetRealizationListForCustomer(System.Guid userId, bool onlyActiv)
        {
            // Not paged; onlyActiv leaves out statuses 4 to 7, as the text filter does.
            return Query<Realization>(RealizationSelect + "WHERE r.user_id = @p0 AND (NOT @p1 OR r.status_id NOT IN (4, 5, 6, 7)) ORDER BY r.realization_id DESC", ReadRealization, userId, onlyActiv);
        }

        public List<Realization> GetRealizationsWithMissingProducts(int? LanguageID)
        {
            List<Realization> realizations = Query<Realization>(RealizationSelect + "WHERE EXISTS (SELECT 1 FROM realization_products WHERE realization_id = r.realization_id AND status_id = 1) " +
                "AND r.status_id NOT IN (5, 6, 7) ORDER BY r.realization_id", ReadRealization);
            // Each order gets only its missing units in OrderedProducts, with one query per order.
            foreach (Realization realization in realizations)
                realization.OrderedProducts = GetRealizationMissingProductsList(realization.IDRealization, LanguageID);
            return realizations;
        }

        public List<RealizationLog> GetRealizationLog(int RealizationID)
        {
            // Log entries come back in time order.
            return Query<RealizationLog>("SELECT * FROM realization_log WHERE realization_id = @p0 ORDER BY date", delegate(NpgsqlDataReader reader)
            {
                RealizationLog log = new RealizationLog();
                log.RealizationID = Get<int>(reader, "realization_id");
                log.StatusID = Get<int>(reader, "status_id");
                log.Date = Get<DateTime>(reader, "date");
                return log;
            }, RealizationID);
        }

        public bool UpdateRealizationAddress(int IDRealizationAddress, string FirstName, string Surname, string Street, string ZipCode, string City, int CountryID)
        {
            // Keyed by the address row's own ID, not by the order's.
            return Execute("UPDATE realization_addresses SET first_name = @p1, last_name = @p2, street = @p3, zip_code = @p4, city = @p5, country_id = @p6 WHERE address_id = @p0",
                IDRealizationAddress, FirstName, Surname, Street, ZipCode, City, CountryID) > 0;
        }

        public List<int> GetAllStatusIDs()
        {
            return Query<int>("SELECT status_id FROM realization_statuses ORDER BY status_id", ReadInt);
        }

        /// <summary>Adds units of the product at its price: those in stock are given to the order, the rest are missing.</summary>
        public void AddProductToRealization(int RealizationID, int ProductID, int Count)
        {
            // The product's current prices are read in the same statement; an unknown ProductID
            // selects no row, so nothing is ordered.
            Execute("SELECT order_product(@p0, @p1, @p2, price_brutto, price_netto) FROM products WHERE product_id = @p1", RealizationID, ProductID, Count);
        }

        /// <summary>Moves units of the product from one status to another; units that leave the status OK go back to stock.</summary>
        private void Move(int RealizationID, int ProductID, int StatusID, int? NewStatusID, int Count)
        {
            // units caps the move at what the status holds: asking for 5 when 3 are there moves 3.
            // No matching row gives null, and the method stops.
            object units = Scalar("SELECT LEAST(@p3, count) FROM realization_products WHERE realization_id = @p0 AND product_id = @p1 AND status_id = @p2", RealizationID, ProductID, StatusID, Count);
            if (units == null) return;
            // @p3::int gives a null target status a type. take_back_units runs only when the
            // source status is 2, because that SELECT has no FROM and its WHERE tests only @p2.
            Execute("SELECT move_ordered(@p0, @p1, @p2, @p3::int, @p4, 0, 0); SELECT take_back_units(@p0, @p1, @p4) WHERE @p2 = 2", RealizationID, ProductID, StatusID, NewStatusID, units);
        }

        public void RemoveProductFromRealization(int RealizationID, int ProductID, int StatusID, int Count)
        {
            Move(RealizationID, ProductID, StatusID, null, Count);
        }

        public void CancelOrderedProduct(int RealizationID, int ProductID, int StatusID, int Count)
        {
            // The target status comes from OrderedProductStatus. Units leaving status 2 still go
            // back to stock through Move.
            Move(RealizationID, ProductID, StatusID, (int)OrderedProductStatus.Canceled, Count);
        }

        public void ReturnOrderedProduct(int RealizationID, int ProductID, int StatusID, int Count)
        {
            Move(RealizationID, ProductID, StatusID, (int)OrderedProductStatus.Returned, Count);
        }

        /// <summary>Gives the order's missing units that are in stock now.</summary>
        public void UpdateRealizationMissingSpecimens(int RealizationID)
        {
            // For each missing row, give_units is called with the missing count, and its result is
            // the number move_ordered shifts from status 1 to 2.
            Execute("SELECT move_ordered(@p0, product_id, 1, 2, give_units(@p0, product_id, count), 0, 0) FROM realization_products WHERE realization_id = @p0 AND status_id = 1", RealizationID);
        }

        public void UptateOrderedProductPrice(int RealizationID, int ProductID, decimal NewPrice)
        {
            // The netto price is scaled by the same ratio as the brutto one: brutto 123, netto 100
            // and new brutto 246 give netto 200.00. A brutto of 0 makes the ratio null, so
            // COALESCE keeps the old netto. The rows of the product in every status change.
            Execute("UPDATE realization_products SET price_brutto = @p2, price_netto = COALESCE(round(price_netto * @p2 / NULLIF(price_brutto, 0), 2), price_netto) WHERE realization_id = @p0 AND product_id = @p1", RealizationID, ProductID, NewPrice);
        }

        private List<ProductBatch> Ordered(string where, int? LanguageID, object argument)
        {
            // @p0 is the language for shop_text and @p1 the caller's argument. Rows of one product
            // and status are summed, and max picks one price when their prices differ.
            return Query<ProductBatch>("SELECT product_id, shop_text('product', product_id, 'name', @p0::int) AS name, status_id, sum(count) AS count, " +
                "max(price_brutto) AS price_brutto, max(price_netto) AS price_netto FROM realization_products " + where + " ORDER BY name, status_id",
                delegate(NpgsqlDataReader reader)
                {
                    ProductBatch batch = new ProductBatch();
                    batch.ProductId = Get<int>(reader, "product_id");
                    batch.ProductName = Get<string>(reader, "name");
                    batch.StatusID = Get<int>(reader, "status_id");
                    batch.Count = Get<int>(reader, "count");
                    batch.PriceBrutto = Get<decimal>(reader, "price_brutto");
                    batch.PriceNetto = Get<decimal>(reader, "price_netto");
                    return batch;
                }, LanguageID, argument);
        }

        /// <summary>The missing units of all active orders, by product.</summary>
        public List<ProductBatch> GetMissingProductsList(int? LanguageID)
        {
            // The argument true only fills @p1, which this where tests as a plain condition.
            // Orders in statuses 5 to 7 are left out.
            return Ordered("WHERE status_id = 1 AND realization_id IN (SELECT realization_id FROM realizations WHERE status_id NOT IN (5, 6, 7) AND @p1) " +
                "GROUP BY product_id, status_id", LanguageID, true);
        }

        public List<ProductBatch> GetRealizationMissingProductsList(int RealizationID, int? LanguageID)
        {
            return Ordered("WHERE realization_id = @p1 AND status_id = 1 GROUP BY product_id, status_id", LanguageID, RealizationID);
        }

        public List<ProductBatch> GetRealizationOrderedProductsList(int RealizationID, int? LanguageID)
        {
            // All units of the order, one row per product and status.
            return Ordered("WHERE realization_id = @p1 GROUP BY product_id, status_id", LanguageID, RealizationID);
        }

        /// <summary>
        /// Applies the voucher to the order and marks it used by the order: a free shipment voucher clears the shipment's cost,
        /// a percent voucher takes its percent off the prices, a value voucher takes its value off the products' total.
        /// </summary>
        public void IncludeVoucherDiscount(int RealizationID, int VoucherId)
        {
            // The statements run in order: a type 1 voucher zeroes shipment_cost, types 2 and 3
            // then scale every product row of the order by one factor, and finally the voucher and
            // the order are linked. Type 2 with value 10 gives factor 0.9. Type 3 with value 50 on
            // a total of 200 gives (200 - 50) / 200 = 0.75, never below 0. A total of 0 gives a
            // null factor, so prices stay. The total counts only statuses 1 and 2.
            Execute("UPDATE realizations SET shipment_cost = 0 WHERE realization_id = @p0 AND (SELECT type FROM vouchers WHERE voucher_id = @p1) = 1; " +
                "UPDATE realization_products p SET price_brutto = round(price_brutto * f.factor, 2), price_netto = round(price_netto * f.factor, 2) FROM (SELECT CASE v.type " +
                "WHEN 2 THEN 1 - v.value / 100 ELSE GREATEST(t.total - v.value, 0) / NULLIF(t.total, 0) END AS factor FROM vouchers v, " +
                "(SELECT sum(count * price_brutto) AS total FROM realization_products WHERE realization_id = @p0 AND status_id IN (1, 2)) t WHERE v.voucher_id = @p1 AND v.type IN (2, 3)) f " +
                "WHERE p.realization_id = @p0 AND f.factor IS NOT NULL; " +
                "UPDATE vouchers SET used = true, used_realization_id = @p0 WHERE voucher_id = @p1; UPDATE realizations SET voucher_id = @p1 WHERE realization_id = @p0", RealizationID, VoucherId);
        }
    }
}
