/*
 * Reads sales statistics, report dates, invoice data, languages, settings, countries and online
 * users from PostgreSQL, and writes languages, settings and report dates back. Most statistics go
 * through Statistics, which builds one SELECT over the sales(start, end) function and fills each
 * row into the result type by matching column aliases to property names. Because of that, each
 * alias is also the name a SortExpresion must match to sort by that column. ProductSales adds a
 * product grouping and an optional filter, and the day and month methods compute their end moment
 * with PeriodEnd. The settings table, keyed by name, holds both the last report dates and the
 * saved Settings properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class ReportsDAO : DAOBase
    {
        /// <summary>
        /// Column list for ReadLanguage; callers append their own WHERE clause straight after the
        /// trailing space.
        /// </summary>
        private const string LanguageSelect = "SELECT language_id, name, culture, is_default, is_active FROM languages ";

        private static readonly string CountrySelect = "SELECT country_id, zone, " + Text("country", "country_id", "name") + " AS name FROM countries ";

        /// <summary>
        /// IsUE is true only for zone exactly "UE"; any other zone, or a NULL zone, gives false.
        /// </summary>
        private static CountryInfo ReadCountry(NpgsqlDataReader reader)
        {
            CountryInfo country = new CountryInfo();
            country.CountryID = Get<int>(reader, "country_id");
            country.Name = Get<string>(reader, "name");
            country.IsUE = Get<string>(reader, "zone") == "UE";
            return country;
        }

        /// <summary>
        /// With no GROUP BY these aggregates give exactly one row, which is why callers take [0].
        /// COALESCE turns the sums of an empty period into 0 instead of NULL. count(DISTINCT)
        /// counts orders, not sold lines.
        /// </summary>
        private const string SummaryColumns = "count(DISTINCT s.realization_id) AS transactioncount, COALESCE(sum(s.amount), 0) AS totalamount, " +
            "COALESCE(sum(s.amount - s.cost), 0) AS totalprofit, COALESCE(sum(s.count), 0) AS productcount";

        /// <summary>The last moment of the day, or of the month, that starts at start.</summary>
        private static DateTime PeriodEnd(DateTime start, bool allMonth)
        {
            // A month starting on the 1st at midnight ends at the next 1st minus 10 ticks, which
            // is one microsecond: 23:59:59.999999 on the month's last day. That is the finest step
            // a PostgreSQL timestamp keeps, so the range covers the whole period without reaching
            // the next one.
            return (allMonth ? start.AddMonths(1) : start.AddDays(1)).AddTicks(-10);
        }

        private List<ProductStatistics> ProductSales(string filter, DateTime startDate, DateTime endDate, int? LanguageID, object filterValue, SortExpresion expresion, bool ascending)
        {
            return Statistics<ProductStatistics>("shop_text('product', s.product_id, 'name', @p0::int) AS name, sum(s.amount) AS price, sum(s.cost) AS cost, " +
                "sum(s.amount - s.cost) AS profit, sum(s.count) AS count", "s.product_id", filter, startDate, endDate, LanguageID, filterValue, expresion, ascending);
        }

        /// <summary>
        /// Statistics of the sales between the dates (the sales function), grouped and filtered as given (@p3 is filterValue) and
        /// sorted by the column named as the SortExpresion, if the statistics have one. Each column fills the property of its name.
        /// </summary>
        private List<T> Statistics<T>(string columns, string groupBy, string filter, DateTime startDate, DateTime endDate, int? LanguageID, object filterValue, SortExpresion expresion, bool ascending) where T : new()
        {
            // The enum member name lowercased, for example SortExpresion.Count becomes "count".
            string sort = expresion.ToString().ToLower();
            // ORDER BY uses the sort name only when it is an exact alias: " AS count" matches "AS
            // count" but not "AS productcount". Otherwise it sorts by the first column. For
            // transaction statistics sorted by Count descending, this gives "ORDER BY 1 DESC, 1".
            // With an empty groupBy there is neither GROUP BY nor ORDER BY, so the query returns
            // the single aggregate row. The arguments fill @p0 to @p3 as LanguageID, startDate,
            // endDate and filterValue.
            return Query<T>("SELECT " + columns + " FROM sales(@p1, @p2) s " + filter + (groupBy == "" ? "" : " GROUP BY " + groupBy + " ORDER BY " +
                (columns.Contains(" AS " + sort + ",") || columns.EndsWith(" AS " + sort) ? sort : "1") + (ascending ? "" : " DESC") + ", 1"),
                delegate(NpgsqlDataReader reader)
                {
                    T statistics = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Matching ignores case, so the alias "transactioncount" fills
                        // TransactionCount. Every alias must name a public instance property of T.
                        PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        // NULL columns are skipped, so the property keeps its default. ChangeType
                        // converts, for example, the bigint that count() returns to the property's
                        // own type.
                        if (!reader.IsDBNull(i)) property.SetValue(statistics, Convert.ChangeType(reader.GetValue(i), property.PropertyType), null);
                    }
                    return statistics;
                }, LanguageID, startDate, endDate, filterValue);
        }

        private static Language ReadLanguage(NpgsqlDataReader reader)
        {
            Language language = new Language();
            language.LanguageID = Get<int>(reader, "language_id");
            language.Name = Get<string>(reader, "name");
            language.Culture = Get<string>(reader, "culture");
            language.IsDefault = Get<bool>(reader, "is_default");
            language.IsActive = Get<bool>(reader, "is_active");
            return language;
        }

        /// <summary>The date of the last report of the type (DailyReport: its day, MonthlyReport: its month's first day); at first yesterday or last month.</summary>
        public DateTime GetLastReportDate(string ReportType)
        {
            // An empty value is treated like a missing row, so no report has been made yet.
            object date = Scalar("SELECT value FROM settings WHERE name = @p0 AND value <> ''", ReportType);
            // The invariant culture reads back the "yyyy-MM-dd HH:mm:ss" text that
            // UpdateLastReportDate writes.
            if (date != null) return DateTime.Parse((string)date, System.Globalization.CultureInfo.InvariantCulture);
            // On the 17th, AddDays(1 - 17) gives this month's 1st, and AddMonths(-1) then gives
            // last month's 1st. Any other ReportType gets yesterday.
            return ReportType == "MonthlyReport" ? DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1) : DateTime.Today.AddDays(-1);
        }

        /// <summary>The HTML body of a sales report: orders, units, amount and profit between the dates, and each product sold.</summary>
        public string GenerateSellReport(DateTime StartDate, DateTime EndDate, string ReportType)
        {
            // With an empty groupBy there is no ORDER BY, so the sort argument has no effect here.
            // No language is passed because no names are read.
            DayStatistics summary = Statistics<DayStatistics>(SummaryColumns, "", "", StartDate, EndDate, null, null, SortExpresion.Count, true)[0];
            System.Text.StringBuilder report = new System.Text.StringBuilder("<html><body><h1>" + ReportType + ": " + StartDate.ToString("yyyy-MM-dd") + " - " + EndDate.ToString("yyyy-MM-dd") + "</h1>");
            // The figures are orders, units, amount and profit; the money values get two decimals
            // in the current culture.
            report.Append("<p>" + summary.TransactionCount + " / " + summary.ProductCount + " / " + summary.TotalAmount.ToString("F2") + " / " + summary.TotalProfit.ToString("F2") + "</p><table>");
            // Products sorted by units sold, most first, since "count" is an alias of
            // ProductSales. Names are looked up with a NULL language.
            foreach (ProductStatistics product in ProductSales("", StartDate, EndDate, null, null, SortExpresion.Count, false))
                report.Append("<tr><td>" + System.Web.HttpUtility.HtmlEncode(product.Name) + "</td><td>" + product.Count + "</td><td>" + product.Price.ToString("F2") +
                    "</td><td>" + product.Profit.ToString("F2") + "</td></tr>");
            return report.Append("</table></body></html>").ToString();
        }

        public void UpdateLastReportDate(DateTime LastReportDate, string ReportType)
        {
            // Upsert on the setting's name, so the first report inserts the row and later ones
            // overwrite it.
            Execute("INSERT INTO settings (name, value) VALUES (@p0, @p1) ON CONFLICT (name) DO UPDATE SET value = EXCLUDED.value",
                ReportType, LastReportDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
        }

        public DataSet GetDataSetRealizations(string realizationsIDs, string invoiceType)
        {
            // The parsed ids go to both queries as the array parameter of ANY(@p0).
            int[] ids = IDs(realizationsIDs);
            DataSet dataSet = new DataSet("Invoices");
            // One connection serves both fills. The two tables, Realization and Products, share
            // realization_id, so each product line can be matched to its invoice.
            using (NpgsqlConnection connection = OpenConnection())
            {
                // invoiceType comes back as a column. When it contains "proforma" (ILIKE, so case
                // is ignored), the order id stands in for the invoice number. A missing invoice
                // date becomes the current time. Only lines with status 1 or 2 are summed. When an
                // order has no such lines, the sum is NULL, so total_brutto is NULL despite the
                // added shipment cost.
                new NpgsqlDataAdapter(CreateCommand(connection, "SELECT r.realization_id, @p1 AS invoice_type, CASE WHEN @p1 ILIKE '%proforma%' THEN r.realization_id::text " +
                    "ELSE r.invoice_number END AS number, COALESCE(r.invoice_date, now()) AS invoice_date, r.start_date, r.first_name, r.surname, r.street, r.zip_code, r.city, " +
                    "r.company_name, r.company_nip, r.company_street, r.company_zip_code, r.company_city, shop_text('payment', r.payment_id, 'name', NULL) AS payment, r.shipment_cost, " +
                    "(SELECT sum(count * price_netto) FROM realization_products WHERE realization_id = r.realization_id AND status_id IN (1, 2)) AS total_netto, " +
                    "(SELECT sum(count * price_brutto) FROM realization_products WHERE realization_id = r.realization_id AND status_id IN (1, 2)) + r.shipment_cost AS total_brutto " +
                    "FROM realizations r WHERE r.realization_id = ANY(@p0) ORDER BY r.realization_id", ids, invoiceType)).Fill(dataSet, "Realization");
                // Lines of the same product at the same price merge: lines of 1 and 2 units give
                // one row with count 3 and total 3 × price. The same product at another price
                // stays a separate row. A product without a VAT rate shows 0.
                new NpgsqlDataAdapter(CreateCommand(connection, "SELECT rp.realization_id, shop_text('product', rp.product_id, 'name', NULL) AS name, sum(rp.count) AS count, " +
                    "rp.price_netto, rp.price_brutto, COALESCE(v.value, 0) AS vat, sum(rp.count) * rp.price_netto AS total_netto, sum(rp.count) * rp.price_brutto AS total_brutto " +
                    "FROM realization_products rp JOIN products p ON p.product_id = rp.product_id LEFT JOIN vat_rates v ON v.vat_rate_id = p.vat_rate_id " +
                    "WHERE rp.realization_id = ANY(@p0) AND rp.status_id IN (1, 2) GROUP BY rp.realization_id, rp.product_id, rp.price_netto, rp.price_brutto, v.value ORDER BY 1, 2",
                    ids)).Fill(dataSet, "Products");
            }
            return dataSet;
        }

        public Language GetLanguageByID(int? LanguageID)
        {
            // A null id means the default language.
            if (LanguageID == null) return GetDefaultLanguage();
            return QueryOne<Language>(LanguageSelect + "WHERE language_id = @p0", ReadLanguage, LanguageID);
        }

        public Language GetDefaultLanguage()
        {
            // Returns the language flagged is_default; SetLanguageAsDefault keeps that flag on one
            // row.
            return QueryOne<Language>(LanguageSelect + "WHERE is_default", ReadLanguage);
        }

        public List<TransactionStatistics> GetTransactionStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // One row per payment type. Only the Count-free aliases exist here, so an unmatched
            // SortExpresion sorts by payment name.
            return Statistics<TransactionStatistics>("shop_text('payment', s.payment_id, 'name', @p0::int) AS paymentname, count(DISTINCT s.realization_id) AS transactioncount, " +
                "sum(s.amount) AS totalamount, sum(s.amount - s.cost) AS totalprofit", "s.payment_id", "", startDate, endDate, LanguageID, null, expresion, ascending);
        }

        public List<CategoryStatistics> GetCategoryStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // Groups by the sale's own category, without adding up subcategories.
            return Statistics<CategoryStatistics>("shop_text('category', s.category_id, 'name', @p0::int) AS categoryname, sum(s.amount) AS totalamount, " +
                "sum(s.amount - s.cost) AS totalprofit, sum(s.count) AS productcount", "s.category_id", "", startDate, endDate, LanguageID, null, expresion, ascending);
        }

        public List<ProducerStatistics> GetProducerStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // The aliases carry a "producer" prefix, so only a SortExpresion whose lowercased name
            // equals one of them sorts by it; any other sorts by name.
            return Statistics<ProducerStatistics>("shop_text('producer', s.producer_id, 'name', @p0::int) AS producername, sum(s.amount) AS producerprice, " +
                "sum(s.amount - s.cost) AS producerprofit, sum(s.count) AS producercount", "s.producer_id", "", startDate, endDate, LanguageID, null, expresion, ascending);
        }

        public List<ProductStatistics> GetProductStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            return ProductSales("", startDate, endDate, LanguageID, null, expresion, ascending);
        }

        public List<ProductStatistics> GetProductStatisticsByPaymentType(DateTime startDate, DateTime endDate, int PaymentID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            return ProductSales("WHERE s.payment_id = @p3", startDate, endDate, LanguageID, PaymentID, expresion, ascending);
        }

        public List<ProductStatistics> GetProductStatisticsByCategory(DateTime startDate, DateTime endDate, int CategoryID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // Keeps sales of any category that category_subtree returns for CategoryID.
            return ProductSales("WHERE s.category_id IN (SELECT category_id FROM category_subtree(@p3))", startDate, endDate, LanguageID, CategoryID, expresion, ascending);
        }

        public List<ProductStatistics> GetProductStatisticsByProducer(DateTime startDate, DateTime endDate, int ProducerID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            return ProductSales("WHERE s.producer_id = @p3", startDate, endDate, LanguageID, ProducerID, expresion, ascending);
        }

        public SummaryStatistics GetSummaryStatistics()
        {
            // MinValue to MaxValue covers every sale ever recorded.
            return Statistics<SummaryStatistics>(SummaryColumns, "", "", DateTime.MinValue, DateTime.MaxValue, null, null, SortExpresion.Count, true)[0];
        }

        public List<int> GetProductSellDays(int month, int year)
        {
            // An invalid month or year makes this constructor throw ArgumentOutOfRangeException.
            DateTime start = new DateTime(year, month, 1);
            // Day numbers with at least one sale in the month, ascending and without repeats.
            return Query<int>("SELECT DISTINCT extract(day FROM day)::integer FROM sales(@p0, @p1) ORDER BY 1", ReadInt, start, PeriodEnd(start, true));
        }

        public List<List<ProductStatistics>> GetDaySellStatistics(int month, int year, int? LanguageID)
        {
            List<List<ProductStatistics>> days = new List<List<ProductStatistics>>();
            // Days without sales are skipped, so a list's index is not its day of month. This runs
            // one query per sale day after the first query.
            foreach (int day in GetProductSellDays(month, year))
                days.Add(GetProductSmallStatistics(new DateTime(year, month, day), false, LanguageID));
            return days;
        }

        public DayStatistics GetDaySummaryStatistics(DateTime date, bool allMonth)
        {
            // Either the 1st of the date's month or the date's midnight; PeriodEnd then closes the
            // period.
            DateTime start = allMonth ? new DateTime(date.Year, date.Month, 1) : date.Date;
            return Statistics<DayStatistics>(SummaryColumns, "", "", start, PeriodEnd(start, allMonth), null, null, SortExpresion.Count, true)[0];
        }

        public List<ProductStatistics> GetProductSmallStatistics(DateTime day, bool allMonth, int? LanguageID)
        {
            DateTime start = allMonth ? new DateTime(day.Year, day.Month, 1) : day.Date;
            // Sorted by units sold, most first.
            return ProductSales("", start, PeriodEnd(start, allMonth), LanguageID, null, SortExpresion.Count, false);
        }

        public List<Language> GetAvailableLanguages(bool activeOnly)
        {
            // With activeOnly false, NOT @p0 is true, so every language is returned.
            return Query<Language>(LanguageSelect + "WHERE is_active OR NOT @p0 ORDER BY language_id", ReadLanguage, activeOnly);
        }

        public bool SetLanguageAsDefault(int LanguageID)
        {
            // The EXISTS guard clears the old default only when the target id exists, so an
            // unknown id leaves the current default in place.
            return Execute("UPDATE languages SET is_default = false WHERE is_default AND EXISTS (SELECT 1 FROM languages WHERE language_id = @p0); " +
                "UPDATE languages SET is_default = true WHERE language_id = @p0", LanguageID) > 0;
        }

        public bool DeleteLanguage(int LanguageID)
        {
            // Nothing is deleted for the default language or an unknown id, and the method then
            // returns false.
            return Execute("DELETE FROM languages WHERE language_id = @p0 AND NOT is_default", LanguageID) > 0;
        }

        public bool UpdateLanguage(Language language)
        {
            // is_default is not written here. A language that is already the default stays so even
            // when IsDefault is false.
            if (Execute("UPDATE languages SET name = @p1, culture = @p2, is_active = @p3 WHERE language_id = @p0",
                language.LanguageID, language.Name, language.Culture, language.IsActive) == 0) return false;
            // Only a language flagged IsDefault is made the default, and only after its row update
            // succeeded.
            return !language.IsDefault || SetLanguageAsDefault(language.LanguageID.Value);
        }

        public bool AddLanguage(Language language)
        {
            // The new id is written back into the object before SetLanguageAsDefault needs it.
            language.LanguageID = (int)Scalar("INSERT INTO languages (name, culture, is_active) VALUES (@p0, @p1, @p2) RETURNING language_id",
                language.Name, language.Culture, language.IsActive);
            return !language.IsDefault || SetLanguageAsDefault(language.LanguageID.Value);
        }

        /// <summary>Sets each property of Settings that is not read from web.config to its saved value (numbers as NumberProvider writes them).</summary>
        public bool GetSettings(System.Globalization.NumberFormatInfo NumberProvider)
        {
            foreach (string[] setting in Query<string[]>("SELECT name, value FROM settings",
                delegate(NpgsqlDataReader reader) { return new string[] { reader.GetString(0), reader.GetString(1) }; }))
            {
                // Lookup is case-sensitive and static only. Rows with no matching property, such
                // as report dates stored in the same table, are skipped.
                PropertyInfo property = typeof(Settings).GetProperty(setting[0], BindingFlags.Public | BindingFlags.Static);
                // An empty value is skipped for non-string properties, so they keep their current
                // value; a string property gets "". NumberProvider governs how decimals are
                // parsed.
                if (property != null && property.CanWrite && (setting[1] != "" || property.PropertyType == typeof(string)))
                    property.SetValue(null, Convert.ChangeType(setting[1], property.PropertyType, NumberProvider), null);
            }
            return true;
        }

        /// <summary>Saves each property of Settings that is not read from web.config (numbers as NumberProvider writes them).</summary>
        public bool SaveSettings(System.Globalization.NumberFormatInfo NumberProvider)
        {
            // Writes every writable public static property, with null stored as "".
            foreach (PropertyInfo property in typeof(Settings).GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (property.CanWrite)
                    Execute("INSERT INTO settings (name, value) VALUES (@p0, @p1) ON CONFLICT (name) DO UPDATE SET value = EXCLUDED.value",
                        property.Name, Convert.ToString(property.GetValue(null, null) ?? "", NumberProvider));
            return true;
        }

        public List<CountryInfo> GetCountries(int? languageID)
        {
            // Sorted by the name in the given language.
            return Query<CountryInfo>(CountrySelect + "ORDER BY name", ReadCountry, languageID);
        }

        public CountryInfo GetCountryNameById(int id, int? languageID)
        {
            return QueryOne<CountryInfo>(CountrySelect + "WHERE country_id = @p1", ReadCountry, languageID, id);
        }

        public List<int> GetUECountryIDs()
        {
            return Query<int>("SELECT country_id FROM countries WHERE zone = 'UE' ORDER BY country_id", ReadInt);
        }

        /// <summary>One page of the users active in the last 15 minutes, as customers; Count is the number of all of them.</summary>
        public List<Customer> GetUsersOnline(ref int pageNumber, int pageSize, out int Count)
        {
            // LEFT JOIN keeps users without a customer record.
            const string online = "FROM users u LEFT JOIN customers c ON c.user_id = u.user_id WHERE u.last_activity_date > now() - interval '15 minutes' ";
            // The total is counted first because PageClause needs it, and PageClause receives
            // pageNumber by ref, so the caller's page number can come back changed.
            Count = Convert.ToInt32(Scalar("SELECT count(*) " + online));
            return Query<Customer>("SELECT c.*, COALESCE(c.email, u.email) AS user_email, " + Text("country", "c.country_id", "name") + " AS country " + online +
                "ORDER BY u.last_activity_date DESC" + PageClause(ref pageNumber, pageSize, Count), delegate(NpgsqlDataReader reader)
                {
                    Customer customer = CustomerDAO.ReadCustomer(reader);
                    customer.IDCustomer = Get<int>(reader, "customer_id");
                    // The customer's email, or the user's email when the customer has none.
                    customer.Email = Get<string>(reader, "user_email");
                    return customer;
                }, (object)null);
        }

        public void UpdateLastActivityDate(string userName)
        {
            Execute("UPDATE users SET last_activity_date = now() WHERE user_name = @p0", userName);
        }
    }
}
