using System;
using System.Collections.Generic;
using System.Data;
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

        public bool GetSettings(System.Globalization.NumberFormatInfo NumberProvider)
        {
            throw new NotImplementedException();
        }

        public bool SaveSettings(System.Globalization.NumberFormatInfo NumberProvider)
        {
            throw new NotImplementedException();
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

        public List<Customer> GetUsersOnline(ref int pageNumber, int pageSize, out int Count)
        {
            throw new NotImplementedException();
        }

        public void UpdateLastActivityDate(string userName)
        {
            throw new NotImplementedException();
        }
    }
}
