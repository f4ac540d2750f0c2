/*
 * Tests shared helpers: the Polish amount-in-words converter, resource-based names for statuses,
 * vouchers and payments, ID list cleaning, address formatting, picture directories, installation
 * status in web.config, error logging, and language choice. Most bodies run through Shop.Run; the
 * ID list and address checks call the helpers directly. The language test changes the default
 * language and restores the original before deleting the language it added, since the default
 * cannot be deleted.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Xml;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class FoundationTests
    {
        [Fact]
        public void AmountsAreWrittenInPolishWords()
        {
            Shop.Run(AmountsAreWrittenInPolishWordsInSite);
        }

        private static void AmountsAreWrittenInPolishWordsInSite()
        {
            // The expected strings keep the converter's exact spacing, including two spaces after
            // some word groups. Thousands and millions are abbreviated 'tys.' and 'mln', and zero
            // złoty or grosze are written as 'zero'.
            Assert.Equal("jeden tys. dwieście trzydzieści cztery  zł. pięćdziesiąt sześć  gr.", CommonTools.ConvertAmountToText(1234.56m));
            Assert.Equal("piętnaście  zł. zero gr.", CommonTools.ConvertAmountToText(15m));
            Assert.Equal("zero zł. siedem  gr.", CommonTools.ConvertAmountToText(0.07m));
            Assert.Equal("dwa mln trzy  zł. zero gr.", CommonTools.ConvertAmountToText(2000003m));
            Assert.Equal("sto dwadzieścia  tys. dziewięćset pięć  zł. jedenaście  gr.", CommonTools.ConvertAmountToText(120905.11m));
        }

        [Fact]
        public void StatusVoucherAndPaymentNamesComeFromTheResources()
        {
            Shop.Run(StatusVoucherAndPaymentNamesInSite);
        }

        private static void StatusVoucherAndPaymentNamesInSite()
        {
            // Status -1 gives the 'all' text and an unknown status gives a fallback text. Payment
            // 0 gives an empty string.
            Assert.Equal("Do akceptacji", CommonTools.GetStatusString((int)RealizationStatus.ToApprove));
            Assert.Equal("Wszystkie", CommonTools.GetStatusString(-1));
            Assert.Equal("Nieznany", CommonTools.GetStatusString(42));
            Assert.Equal("Bon procentowy", CommonTools.GetVoucherTypeString((int)VoucherType.Percent));
            Assert.Equal("Brak", CommonTools.GetVoucherTypeString(-1));
            Assert.Equal("Przelew", CommonTools.GetPaymentString(2));
            Assert.Equal("Płatność online", CommonTools.GetPaymentString(7));
            Assert.Equal(string.Empty, CommonTools.GetPaymentString(0));
        }

        [Fact]
        public void IdListsKeepOnlyNumbersAndPictureDirectoriesSplitTheId()
        {
            // Entries that are empty or hold anything but digits are dropped, including '22;...'.
            // The rest are joined with commas, and input with no valid entry gives an empty
            // string.
            Assert.Equal("1,3,22", CommonTools.CheckIDsList("1,a,3,,22;drop table x,22"));
            Assert.Equal("", CommonTools.CheckIDsList("a,b"));
            // The first line is HTML-encoded and followed by '<br />', then the postcode and city.
            Assert.Equal("a&lt;b<br />00-950 Warszawa", CommonTools.CreateAddress("a<b", "00-950", "Warszawa"));
            // Each digit of the ID becomes one directory level, so 107 gives /1/0/7; 0 gives an
            // empty path.
            Assert.Equal("/1/0/7", CommonTools.ProductsPictureDirectory(107));
            Assert.Equal("", CommonTools.ProductsPictureDirectory(0));
        }

        [Fact]
        public void InstallationStatusIsReadAndWrittenInWebConfig()
        {
            Shop.Run(InstallationStatusInSite);
        }

        private static void InstallationStatusInSite()
        {
            Assert.Equal(CommonTools.InstallationStatus.Installed, CommonTools.GetInstallationStatus());
            // The status is written to the appSettings inside a location element of web.config.
            // The test sets it back to Installed at the end.
            Assert.True(CommonTools.UpdateInstallationStatus(CommonTools.InstallationStatus.NotInstalled));
            XmlDocument config = new XmlDocument();
            config.Load(HttpContext.Current.Server.MapPath("~/web.config"));
            Assert.Equal("NotInstalled", config.SelectSingleNode("//location/appSettings/add[@key='InstallationStatus']/@value").Value);
            Assert.True(CommonTools.UpdateInstallationStatus(CommonTools.InstallationStatus.Installed));
        }

        [Fact]
        public void LoggedErrorIsStored()
        {
            Shop.Run(LoggedErrorIsStoredInSite);
        }

        private static void LoggedErrorIsStoredInSite()
        {
            // The logged exception's type name is stored with its message in the errors table.
            ErrorLogger.LogError(new InvalidOperationException("stock went negative"));
            Assert.Equal("System.InvalidOperationException",
                Shop.Scalar("SELECT type FROM errors WHERE message = 'stock went negative'"));
        }

        [Fact]
        public void LanguageIsAddedMadeDefaultChosenAndDeleted()
        {
            Shop.Run(LanguagesInSite);
        }

        private static void LanguagesInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            Language polish = reports.GetDefaultLanguage();
            Assert.Equal("pl-PL", polish.Culture);

            Language english = new Language();
            english.Name = "English";
            english.Culture = "en-GB";
            english.IsActive = true;
            // AddLanguage writes the new ID into the object, after which two active languages are
            // available.
            Assert.True(reports.AddLanguage(english));
            int englishId = english.LanguageID.Value;
            Assert.Equal(2, reports.GetAvailableLanguages(true).Count);

            // Only one language is default at a time, and the default language cannot be deleted.
            Assert.True(reports.SetLanguageAsDefault(englishId));
            Assert.Equal("en-GB", reports.GetDefaultLanguage().Culture);
            Assert.False(reports.GetLanguageByID(polish.LanguageID).IsDefault);
            Assert.False(reports.DeleteLanguage(englishId));

            // A language ID in the session takes precedence. Once it is removed, the UI culture
            // picks the active language with that culture. CheckIfUsersLanguageMatch returns the
            // first listed culture that matches an active language.
            HttpContext.Current.Session[CommonTools.LANGUAGE_KEY_SESSION] = polish.LanguageID.Value;
            Assert.Equal(polish.LanguageID, CommonTools.CurrentLanguageID);
            HttpContext.Current.Session.Remove(CommonTools.LANGUAGE_KEY_SESSION);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
            Assert.Equal(englishId, CommonTools.CurrentLanguageID);
            Assert.Equal("en-GB", reports.CheckIfUsersLanguageMatch(new string[] { "de-DE", "en-GB", "pl-PL" }));

            // After English is deactivated, neither the culture lookup nor the match finds it,
            // giving null and an empty string.
            english.IsActive = false;
            Assert.True(reports.UpdateLanguage(english));
            Assert.Null(CommonTools.CurrentLanguageID);
            Assert.Equal(string.Empty, reports.CheckIfUsersLanguageMatch(new string[] { "en-GB" }));

            // Polish is made default again so that English can be deleted.
            Assert.True(reports.SetLanguageAsDefault(polish.LanguageID.Value));
            Assert.True(reports.DeleteLanguage(englishId));
            Assert.Null(reports.GetLanguageByID(englishId));
        }
    }
}
