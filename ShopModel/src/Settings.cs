/*
 * Holds shop-wide configuration as static state: a block of private static fields, each exposed
 * through a public static property whose getter and setter pass straight through with no
 * validation, plus read-only properties that look up directory paths and the shop URL in the
 * application's appSettings. Nothing here loads or saves the mutable values, so they keep their
 * type defaults (null, 0, false) until other code assigns them. Every reader in the process sees
 * the last value written. Creating Settings instances gives no separate copies, since all values
 * live in static fields.
 */
#region Using directives

using System.Configuration;

#endregion

namespace ShopModel
{
    /// <summary>
    /// All members are static, so any code that writes a property here changes it for every caller
    /// in the application domain; there is no locking around reads or writes.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Backing fields start at their CLR defaults: ints and the decimal at 0, strings at null,
        /// bools at false; callers that format or compare strings should expect null before
        /// assignment.
        /// </summary>
        private static int availableCountRange;
        private static int defaultCountry;
        /// <summary>
        /// Kept as decimal rather than double, so a value such as 0.23 is stored exactly, with no
        /// binary rounding.
        /// </summary>
        private static decimal shipmentVatRateValue;
        private static string invoiceNumberMask;
        private static string companyAccount;
        private static string companyEmail;
        private static string companyEmailDisplayName;
        private static string companyMailHost;
        private static string companyMailLogin;
        private static string companyMailPassword;
        private static string companyName;
        private static string companyNIP;
        private static string companyOnlineContact;
        private static string companyOwner;
        private static string companyPhoneNumber;
        private static string companyStreet;
        private static string companyTown;
        private static string companyZipCode;
        private static string invoiceFooter;
        private static string paymentKey1;
        private static string paymentKey2;
        private static string paymentPosID;
        /// <summary>
        /// Backs the PaymentPosAuthKey property; the field and property names are spelled
        /// differently, so search by the field name when tracing writes.
        /// </summary>
        private static string paymenyPosAuthKey;
        private static string shipmentAgreement;
        /// <summary>
        /// Display and mail switches; since bools default to false, each related feature reads as
        /// off until some code sets it to true.
        /// </summary>
        private static bool registrationConfirmationMail;
        private static bool showProductsToCompare;
        private static bool showBestsellers;
        private static bool showNews;
        private static bool showPartners;
        private static bool showAvailableCount;
        private static bool showCrossSell;
        private static string theme;


        //PUBLIC LIST OF VARIABLE
        public static decimal ShipmentVatRateValue
        {
            // Like every property below, the setter stores the value as given, with no range
            // check, null check or trimming, so any validation must happen before assignment.
            get { return Settings.shipmentVatRateValue; }
            set { Settings.shipmentVatRateValue = value; }
        }
        public static string InvoiceNumberMask
        {
            get { return Settings.invoiceNumberMask; }
            set { Settings.invoiceNumberMask = value; }
        }
        /// <summary>
        /// Plain int with no bounds; a negative or zero value is accepted and returned unchanged.
        /// </summary>
        public static int AvailableCountRange
        {
            get { return Settings.availableCountRange; }
            set { Settings.availableCountRange = value; }
        }
        public static string CompanyAccount
        {
            get { return Settings.companyAccount; }
            set { Settings.companyAccount = value; }
        }
        public static string CompanyEmail
        {
            get { return Settings.companyEmail; }
            set { Settings.companyEmail = value; }
        }
        public static string CompanyEmailDisplayName
        {
            get { return Settings.companyEmailDisplayName; }
            set { Settings.companyEmailDisplayName = value; }
        }
        public static string CompanyMailHost
        {
            get { return Settings.companyMailHost; }
            set { Settings.companyMailHost = value; }
        }
        public static string CompanyMailLogin
        {
            get { return Settings.companyMailLogin; }
            set { Settings.companyMailLogin = value; }
        }
        public static string CompanyMailPassword
        {
            get { return Settings.companyMailPassword; }
            set { Settings.companyMailPassword = value; }
        }
        public static string CompanyName
        {
            get { return Settings.companyName; }
            set { Settings.companyName = value; }
        }
        public static string CompanyNIP
        {
            get { return Settings.companyNIP; }
            set { Settings.companyNIP = value; }
        }
        public static string CompanyOnlineContact
        {
            get { return Settings.companyOnlineContact; }
            set { Settings.companyOnlineContact = value; }
        }
        public static string CompanyOwner
        {
            get { return Settings.companyOwner; }
            set { Settings.companyOwner = value; }
        }
        public static string CompanyPhoneNumber
        {
            get { return Settings.companyPhoneNumber; }
            set { Settings.companyPhoneNumber = value; }
        }
        public static string CompanyStreet
        {
            get { return Settings.companyStreet; }
            set { Settings.companyStreet = value; }
        }
        public static string CompanyTown
        {
            get { return Settings.companyTown; }
            set { Settings.companyTown = value; }
        }
        public static string CompanyZipCode
        {
            get { return Settings.companyZipCode; }
            set { Settings.companyZipCode = value; }
        }
        public static string InvoiceFooter
        {
            get { return Settings.invoiceFooter; }
            set { Settings.invoiceFooter = value; }
        }
        public static string PaymentKey1
        {
            get { return Settings.paymentKey1; }
            set { Settings.paymentKey1 = value; }
        }
        public static string PaymentKey2
        {
            get { return Settings.paymentKey2; }
            set { Settings.paymentKey2 = value; }
        }
        /// <summary>
        /// Reads and writes paymenyPosAuthKey, not a field named after the property; renaming one
        /// without the other breaks the pair.
        /// </summary>
        public static string PaymentPosAuthKey
        {
            get { return Settings.paymenyPosAuthKey; }
            set { Settings.paymenyPosAuthKey = value; }
        }
        public static string PaymentPosID
        {
            get { return Settings.paymentPosID; }
            set { Settings.paymentPosID = value; }
        }
        public static bool RegistrationConfirmationMail
        {
            get { return Settings.registrationConfirmationMail; }
            set { Settings.registrationConfirmationMail = value; }
        }
        public static string ShipmentAgreement
        {
            get { return Settings.shipmentAgreement; }
            set { Settings.shipmentAgreement = value; }
        }
        /// <summary>
        /// Stored as an int; until assigned it reads 0, so code looking it up should handle that
        /// value.
        /// </summary>
        public static int DefaultCountry
        {
            get { return Settings.defaultCountry; }
            set { Settings.defaultCountry = value; }
        }
        public static bool ShowProductsToCompare
        {
            get { return Settings.showProductsToCompare; }
            set { Settings.showProductsToCompare = value; }
        }
        public static bool ShowBestsellers
        {
            get { return Settings.showBestsellers; }
            set { Settings.showBestsellers = value; }
        }
        public static bool ShowNews
        {
            get { return Settings.showNews; }
            set { Settings.showNews = value; }
        }
        public static bool ShowPartners
        {
            get { return Settings.showPartners; }
            set { Settings.showPartners = value; }
        }
        public static bool ShowAvailableCount
        {
            get { return Settings.showAvailableCount; }
            set { Settings.showAvailableCount = value; }
        }
        public static bool ShowCrossSell
        {
            get { return Settings.showCrossSell; }
            set { Settings.showCrossSell = value; }
        }
        /// <summary>
        /// Null until assigned, not an empty string, so a caller must check for null before calling
        /// string methods on it.
        /// </summary>
        public static string Theme
        {
            get { return Settings.theme; }
            set { Settings.theme = value; }
        }


        //INDEPENDENTALLY IN FILE LIST OF VARIABLES 
        public static string PictureDirectory { get { return ConfigurationManager.AppSettings["PictureDirectory"]; } }
        /// <summary>
        /// These read-only properties query ConfigurationManager.AppSettings on every access
        /// instead of caching the result in a field, and code cannot set them; a key absent from
        /// the config file yields null.
        /// </summary>
        public static string BannersDirectory { get { return ConfigurationManager.AppSettings["BannersDirectory"]; } }
        public static string VideoDirectory { get { return ConfigurationManager.AppSettings["VideoDirectory"]; } }
        public static string DocumentDirectory { get { return ConfigurationManager.AppSettings["DocumentDirectory"]; } }
        public static string TemplatesDirectory { get { return ConfigurationManager.AppSettings["TemplatesDirectory"]; } }
        public static string XmlDirectory { get { return ConfigurationManager.AppSettings["XmlDirectory"]; } }
        public static string XmlBackupDirectory { get { return ConfigurationManager.AppSettings["XmlBackupDirectory"]; } }
        /// <summary>
        /// Returned exactly as written in the config, so a trailing slash, or its absence, carries
        /// through to whatever text is joined onto it.
        /// </summary>
        public static string ShopUrl { get { return ConfigurationManager.AppSettings["ShopUrl"]; } }

        /// <summary>
        /// Public parameterless constructor with an empty body; an instance has no instance
        /// members, so all settings are still reached through the static properties.
        /// </summary>
        public Settings()
        {
        }
    }
}
