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
        private const string LanguageSelect = "SELECT language_id, name, culture, is_default, is_active FROM languages ";

        private static readonly string CountrySelect = "SELECT country_id, zone, " + Text("country", "country_id", "name") + " AS name FROM countries ";

        private static CountryInfo ReadCountry(NpgsqlDataReader reader)
        {
            CountryInfo country = new CountryInfo();
            country.CountryID = Get<int>(reader, "country_id");
            country.Name = Get<string>(reader, "name");
            country.IsUE = Get<string>(reader, "zone") == "UE";
            return country;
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

        public DateTime GetLastReportDate(string ReportType)
        {
            throw new NotImplementedException();
        }

        public string GenerateSellReport(DateTime StartDate, DateTime EndDate, string ReportType)
        {
            throw new NotImplementedException();
        }

        public void UpdateLastReportDate(DateTime LastReportDate, string ReportType)
        {
            throw new NotImplementedException();
        }

        public DataSet GetDataSetRealizations(string realizationsIDs, string invoiceType)
        {
            throw new NotImplementedException();
        }

        public Language GetLanguageByID(int? LanguageID)
        {
            if (LanguageID == null) return GetDefaultLanguage();
            return QueryOne<Language>(LanguageSelect + "WHERE language_id = @p0", ReadLanguage, LanguageID);
        }

        public Language GetDefaultLanguage()
        {
            return QueryOne<Language>(LanguageSelect + "WHERE is_default", ReadLanguage);
        }

        public List<TransactionStatistics> GetTransactionStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            throw new NotImplementedException();
        }

        public List<CategoryStatistics> GetCategoryStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            throw new NotImplementedException();
        }

        public List<ProducerStatistics> GetProducerStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            throw new NotImplementedException();
        }

        public List<ProductStatistics> GetProductStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            throw new NotImplementedException();
        }

        public List<ProductStatistics> GetProductStatisticsByPaymentType(DateTime startDate, DateTime endDate, int PaymentID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            throw new NotImplementedException();
        }

        public List<ProductStatistics> GetProductStatisticsByCategory(DateTime startDate, DateTime endDate, int CategoryID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            throw new NotImplementedException();
        }

        public List<ProductStatistics> GetProductStatisticsByProducer(DateTime startDate, DateTime endDate, int ProducerID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            throw new NotImplementedException();
        }

        public SummaryStatistics GetSummaryStatistics()
        {
            throw new NotImplementedException();
        }

        public List<int> GetProductSellDays(int month, int year)
        {
            throw new NotImplementedException();
        }

        public List<List<ProductStatistics>> GetDaySellStatistics(int month, int year, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public DayStatistics GetDaySummaryStatistics(DateTime date, bool allMonth)
        {
            throw new NotImplementedException();
        }

        public List<ProductStatistics> GetProductSmallStatistics(DateTime day, bool allMonth, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<Language> GetAvailableLanguages(bool activeOnly)
        {
            return Query<Language>(LanguageSelect + "WHERE is_active OR NOT @p0 ORDER BY language_id", ReadLanguage, activeOnly);
        }

        public bool SetLanguageAsDefault(int LanguageID)
        {
            return Execute("UPDATE languages SET is_default = false WHERE is_default AND EXISTS (SELECT 1 FROM languages WHERE language_id = @p0); " +
                "UPDATE languages SET is_default = true WHERE language_id = @p0", LanguageID) > 0;
        }

        public bool DeleteLanguage(int LanguageID)
        {
            return Execute("DELETE FROM languages WHERE language_id = @p0 AND NOT is_default", LanguageID) > 0;
        }

        public bool UpdateLanguage(Language language)
        {
            if (Execute("UPDATE languages SET name = @p1, culture = @p2, is_active = @p3 WHERE language_id = @p0",
                language.LanguageID, language.Name, language.Culture, language.IsActive) == 0) return false;
            return !language.IsDefault || SetLanguageAsDefault(language.LanguageID.Value);
        }

        public bool AddLanguage(Language language)
        {
            language.LanguageID = (int)Scalar("INSERT INTO languages (name, culture, is_active) VALUES (@p0, @p1, @p2) RETURNING language_id",
                language.Name, language.Culture, language.IsActive);
            return !language.IsDefault || SetLanguageAsDefault(language.LanguageID.Value);
        }

        /// <summary>Sets each property of Settings that is not read from web.config to its saved value (numbers as NumberProvider writes them).</summary>
        public bool GetSettings(System.Globalization.NumberFormatInfo NumberProvider)
        {
            foreach (string[] setting in Query<string[]>("SELECT name, value FROM settings WHERE value <> ''",
                delegate(NpgsqlDataReader reader) { return new string[] { reader.GetString(0), reader.GetString(1) }; }))
            {
                PropertyInfo property = typeof(Settings).GetProperty(setting[0], BindingFlags.Public | BindingFlags.Static);
                if (property != null && property.CanWrite)
                    property.SetValue(null, Convert.ChangeType(setting[1], property.PropertyType, NumberProvider), null);
            }
            return true;
        }

        /// <summary>Saves each property of Settings that is not read from web.config (numbers as NumberProvider writes them).</summary>
        public bool SaveSettings(System.Globalization.NumberFormatInfo NumberProvider)
        {
            foreach (PropertyInfo property in typeof(Settings).GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (property.CanWrite)
                    Execute("INSERT INTO settings (name, value) VALUES (@p0, @p1) ON CONFLICT (name) DO UPDATE SET value = EXCLUDED.value",
                        property.Name, Convert.ToString(property.GetValue(null, null) ?? "", NumberProvider));
            return true;
        }

        public List<CountryInfo> GetCountries(int? languageID)
        {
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
            const string online = "FROM users u LEFT JOIN customers c ON c.user_id = u.user_id WHERE u.last_activity_date > now() - interval '15 minutes' ";
            Count = Convert.ToInt32(Scalar("SELECT count(*) " + online));
            return Query<Customer>("SELECT c.*, COALESCE(c.email, u.email) AS user_email, " + Text("country", "c.country_id", "name") + " AS country " + online +
                "ORDER BY u.last_activity_date DESC" + PageClause(ref pageNumber, pageSize, Count), delegate(NpgsqlDataReader reader)
                {
                    Customer customer = CustomerDAO.ReadCustomer(reader);
                    customer.IDCustomer = Get<int>(reader, "customer_id");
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
