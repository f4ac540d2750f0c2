/*
 * Shared helpers for a web shop's business layer. They turn numbers, status codes and category
 * trees into localized text or drop-down items, and read or store the current language and the
 * installation status in web.config. The static constructor creates one ResourceManager and one
 * number format that all calls share. The language lookup reads the session first, and falls back
 * to matching the current UI culture against the available languages.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

using ShopModel;

namespace ShopBLL
{
    public static class CommonTools
    {
        /// <summary>
        /// Session key under which SetCurrentLanguageID stores a language ID and CurrentLanguageID
        /// reads it back as an int.
        /// </summary>
        public const string LANGUAGE_KEY_SESSION = "LanguageKeySession";


        /// <summary>
        /// Created once by the static constructor and used by every localized-text method here
        /// except ToString, which builds its own. If the App_GlobalResources assembly can't be
        /// loaded, the static constructor throws and the whole class can't be used.
        /// </summary>
        private static System.Resources.ResourceManager rm;
        /// <summary>
        /// Polish ("pl-PL") number formatting, shared through NumberProvider so callers format and
        /// parse numbers the same way whatever the request culture is.
        /// </summary>
        private static System.Globalization.NumberFormatInfo numberProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        static CommonTools()
        {
            rm = new System.Resources.ResourceManager("Resources.Language", System.Reflection.Assembly.Load("App_GlobalResources"));
            numberProvider = System.Globalization.CultureInfo.GetCultureInfo("pl-PL").NumberFormat;
        }

        /// <summary>
        /// Gets the current language of the site.
        /// </summary>
        public static int? CurrentLanguageID
        {
            get
            {
                // Session can be null, for example in handlers without session state. The code
                // then goes straight to culture matching and does not cast.
                if (HttpContext.Current.Session != null)
                {
                    object langId = HttpContext.Current.Session[LANGUAGE_KEY_SESSION];
                    // The cast assumes the session value was stored as an int, as
                    // SetCurrentLanguageID does. Any other type throws InvalidCastException.
                    if (langId != null) return (int)langId;
                }
                // Returns null when no available language matches the current UI culture.
                return GetCurrentLanguageID();
            }
        }

        public static System.Globalization.NumberFormatInfo NumberProvider
        {
            get
            {
                return numberProvider;
            }
        }

        /// <summary>
        /// Fills DDL control with list of data using recursive method.
        /// </summary>
        /// <param name="category">Parent category.</param>
        /// <param name="ddlCategory">DropDownList control to fill.</param>
        /// <param name="withSubcategories">Specifies if there are subcategories e.g. for login panel in the main page, we dont need subcategories. For new user form in CMS, we need subcategories.</param>
        /// <returns>ListItem[] array containing data.</returns>
        public static ListItem[] FillCategoryTree(Category category, DropDownList ddlCategory, bool withSubcategories)
        {
            List<ListItem> myList = null;
            ListItem[] myArray = null;

            // CreateCategoryTree creates the list through the ref parameter, so myList is never
            // null here, even for a null category (an empty list is returned).
            CreateCategoryTree(category, ref myList, "", withSubcategories);

            // posortuj
            myList.Sort(delegate(ListItem left, ListItem rigth) { return left.Text.CompareTo(rigth.Text); });
            myArray = myList.ToArray();

            // Items are appended to whatever the drop-down already holds. Existing items are not
            // cleared.
            ddlCategory.Items.AddRange(myArray);
            return myArray;
        }

        /// <summary>
        /// Splits the number into groups of three digits, most significant first, and spells each
        /// group from resource words. Example for 12015: the loop pushes 15, then 12. Popping 12
        /// gives digits [2,1,0], so the teen word "Twelve" is written, then "Thousand" because one
        /// group remains. Popping 15 gives "Fifteen" with no group word. Every word is followed by
        /// a space, so the result ends with one.
        /// </summary>
        private static string ConvertIntegerToText(int Number)
        {
            if (Number == 0) return rm.GetString("Zero");

            // na jednojednostki
            string[] jednostki = new string[]
            {
                "",
                rm.GetString("One"),
                rm.GetString("Two"),
                rm.GetString("Three"),
                rm.GetString("Four"),
                rm.GetString("Five"),
                rm.GetString("Six"),
                rm.GetString("Seven"),
                rm.GetString("Eight"),
                rm.GetString("Nine")
            };

            // na nastki
            string[] nastki = new string[]
            {
                rm.GetString("Ten"),
                rm.GetString("Eleven"),
                rm.GetString("Twelve"),
                rm.GetString("Thirteen"),
                rm.GetString("Fourteen"),
                rm.GetString("Fifteen"),
                rm.GetString("Sixteen"),
                rm.GetString("Seventeen"),
                rm.GetString("Eighteen"),
                rm.GetString("Nineteen")
            };

            // na dziesi
            string[] dziesiatki = new string[]
            {
                "",
                rm.GetString("Ten"),
                rm.GetString("Twenty"),
                rm.GetString("Thirty"),
                rm.GetString("Forty"),
                rm.GetString("Fifty"),
                rm.GetString("Sixty"),
                rm.GetString("Seventy"),
                rm.GetString("Eighty"),
                rm.GetString("Ninety")
            };

            // na setki
            string[] setki = new string[]
            {
                "",
                rm.GetString("OneHundred"),
                rm.GetString("TwoHundred"),
                rm.GetString("ThreeHundred"),
                rm.GetString("FourHundred"),
                rm.GetString("FiveHundred"),
                rm.GetString("SixHundred"),
                rm.GetString("SevenHundred"),
                rm.GetString("EightHundred"),
                rm.GetString("NineHundred")
            };

            // Indexed by how many groups are still on the stack after a pop, so index 1 is
            // thousands and index 2 is millions. An int never goes past index 3.
            string[] grupy = new string[]
            {
                "",
                rm.GetString("Thousand"),
                rm.GetString("Million"),
                rm.GetString("Bilion"),
                rm.GetString("Trillion"),
                rm.GetString("Billiards")
            };

            StringBuilder ret = new StringBuilder();

            // Groups are pushed least significant first, so popping yields them from the highest
            // down.
            Stack<int> stos = new Stack<int>();

            // Digits of the current group: [0] is units, [1] is tens, [2] is hundreds.
            int[] liczby = new int[3];

            if (Number < 0)
            {
                ret.Append(rm.GetString("Minus"));
                Number = -Number;
            }

            // For example, 1000000 pushes 0, 0, then 1.
            while (Number > 0)
            {
                stos.Push(Number % 1000);
                Number /= 1000;
            }

            while (stos.Count > 0)
            {
                int liczba = stos.Pop();
                for (int i = 0; i < 3; ++i)
                {
                    liczby[i] = liczba % 10;
                    liczba /= 10;
                }

                // setki
                if (liczby[2] > 0) ret.Append(setki[liczby[2]] + " ");
                // dziesitki;
                if (liczby[1] == 1)
                {
                    // A tens digit of 1 picks the teen word by the units digit (11 gives
                    // nastki[1]), and no separate units word is written.
                    ret.Append(nastki[liczby[0]] + " ");
                }
                else
                {
                    if (liczby[1] > 0)
                    {
                        ret.Append(dziesiatki[liczby[1]] + " ");
                        ret.Append(jednostki[liczby[0]] + " ");
                    }
                    else
                    {
                        // With no tens, a zero units digit writes nothing, so 100 gives only the
                        // hundreds word.
                        if (liczby[0] > 0) ret.Append(jednostki[liczby[0]] + " ");
                    }
                }

                // grupy
                if (stos.Count > 0 && liczby[0] + liczby[1] + liczby[2] > 0)
                {
                    // A group word is written only when the group is non-zero and lower groups
                    // follow. So 1000000 gives "One Million" and nothing for the two zero groups.
                    ret.Append(grupy[stos.Count] + " ");
                }
            }
            // Releases the resource sets the shared manager has cached. Later GetString calls load
            // them again.
            rm.ReleaseAllResources();

            return ret.ToString();
        }

        public static string ConvertAmountToText(decimal Amount)
        {
            // The sign is handled here, so both parts below are converted from the absolute value.
            string minus = Amount < 0 ? rm.GetString("Minus") : string.Empty;
            Amount = Math.Abs(Amount);
            // The cents are the fraction times 100, cut off after the integer part. Example:
            // 12.345 gives the integer part 12 and (int)34.5 = 34 cents. A whole amount yields the
            // "Zero" word for the cents.
            return minus + ConvertIntegerToText((int)Amount) + " " + rm.GetString("Currency") + ". " + ConvertIntegerToText((int)((Amount - decimal.Truncate(Amount)) * 100)) + " " + rm.GetString("CurrencyCent") + ".";
        }

        /// <summary>
        /// Turns each decimal digit of the ID into one path segment, so 123 gives "/1/2/3". Zero or
        /// a negative ID gives an empty string.
        /// </summary>
        public static string ProductsPictureDirectory(int productId)
        {
            StringBuilder picDir = new StringBuilder();
            if (productId > 0)
            {
                string idx = productId.ToString();

                foreach (char c in idx)
                {
                    picDir.Append("/");
                    picDir.Append(c);
                }
            }
            return picDir.ToString();
        }

        public static string GetStatusString(int StatusID)
        {
            switch (StatusID)
            {
                // -1 is not a RealizationStatus value. It stands for the "all orders" choice in
                // order lists.
                case -1: return rm.GetString("cmsOrdersListAll");
                case (int)RealizationStatus.ToApprove: return rm.GetString("ForAcceptation");
                case (int)RealizationStatus.NotPaid: return rm.GetString("NoPayment");
                case (int)RealizationStatus.ToSend: return rm.GetString("ToSend");
                case (int)RealizationStatus.Finished: return rm.GetString("Finished");
                case (int)RealizationStatus.PaymentCanceled: return rm.GetString("PaymentCanceled");
                case (int)RealizationStatus.Canceled: return rm.GetString("OrderCanceled");
                case (int)RealizationStatus.Returned: return rm.GetString("Returned");
                default: return rm.GetString("Unknown");
            }
        }

        public static string GetVoucherTypeString(int TypeId)
        {
            switch (TypeId)
            {
                // -1 means no voucher type is selected.
                case -1: return rm.GetString("None");
                case (int)VoucherType.FreeShipment: return rm.GetString("FreeShipment");
                case (int)VoucherType.Percent: return rm.GetString("PercentVoucher");
                case (int)VoucherType.Value: return rm.GetString("ValueVoucher");
                default: return rm.GetString("Unknown");
            }
        }

        public static string GetPaymentString(int paymentId)
        {
            switch (paymentId)
            {
                case 1: return rm.GetString("ShipmentWithPay");
                case 2: return rm.GetString("Transfer");
                case 3: return rm.GetString("Instalements");
                default:
                    // Every ID above 3 counts as an online payment. Zero and negative IDs give an
                    // empty string, not the "Unknown" text.
                    if (paymentId > 3)
                        return rm.GetString("OnlinePayment");
                    else
                        return string.Empty;
            }
        }

        /// <summary>
        /// Generates list of integers, separated with comma, taking those IDs, that are integers. This is to prevent sql injection.
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public static string CheckIDsList(string IDs)
        {
            // Example: "5,abc, 7" keeps "5" and " 7" and returns "5, 7". Each token that parses is
            // appended as written, including any whitespace that int.TryParse accepts.
            string[] tab = IDs.Split(',');
            int result=-1;
            string ret = string.Empty;

            foreach (string id in tab)
            {
                if (int.TryParse(id, out result)) ret += id + ",";
            }

            // An empty result means no token parsed; this also covers an empty input string.
            if (ret.Length == 0) return ret;

            // Drops the trailing comma that the loop added after the last ID.
            return ret.Substring(0, ret.Length - 1);
        }

        /// <summary>
        /// Creates category tree with its subcategories.
        /// </summary>
        /// <param name="category">Current category.</param>
        /// <param name="list">List of categories.</param>
        /// <param name="root">Root of current element.</param>
        /// <param name="withSubCategories">Specifies if there are subcategories e.g. for login panel in the main page, we dont need subcategories. For new user form in CMS, we need subcategories.</param>
        public static void CreateCategoryTree(Category category, ref List<ListItem> list, string root, bool withSubCategories)
        {
            // Only the outermost call finds the list null. Recursive calls pass the same list on,
            // so all levels add to one list.
            if (list == null) list = new List<ListItem>();

            if (category != null)
            {
                if (category.Children.Count > 0)
                {
                    foreach (Category child in category.Children)
                    {
                        if (child.Children.Count > 0)
                        {
                            // Leaves are always added. A category with children is added only when
                            // withSubCategories is true. Its children are added either way, with
                            // the prefix "Parent / ", so a leaf C under B under A is shown as "A /
                            // B / C".
                            if (withSubCategories) list.Add(new ListItem(root + child.Name, child.IDcategory.ToString()));
                            CreateCategoryTree(child, ref list, root + child.Name + " / ", withSubCategories);
                        }
                        else list.Add(new ListItem(root + child.Name, child.IDcategory.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Creates category tree with its subcategories.
        /// </summary>
        /// <param name="c">Current category.</param>
        /// <param name="list">List of categories.</param>
        /// <param name="root">Root of current element.</param>
        /// <param name="withSubCategories">Specifies if there are subcategories e.g. for login panel in the main page, we dont need subcategories. For new user form in CMS, we need subcategories.</param>
        public static void CreateCategoryTree(Category c, List<DictionaryValue> list, string root, bool withSubCategories)
        {
            if (c != null)
            {
                if (c.Children.Count > 0)
                {
                    foreach (Category child in c.Children)
                    {
                        if (child.Children.Count > 0)
                        {
                            // Same traversal as the ListItem overload, except the caller must pass
                            // a list that is not null, because the list is not created here.
                            if (withSubCategories) list.Add(new DictionaryValue(child.IDcategory, root + child.Name));
                            CreateCategoryTree(child, list, root + child.Name + " / ", withSubCategories);
                        }
                        else list.Add(new DictionaryValue(child.IDcategory, root + child.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Creates category tree with its subcategoris only(with no such category that has at least one subcategory).
        /// </summary>
        /// <param name="c">Current category.</param>
        /// <param name="list">List of categories.</param>
        /// <param name="root">Root of current element.</param>
        public static void CreateCategoryTree(Category c, List<DictionaryValue> list, string root)
        {
            // Only leaf categories are added, each labelled with its full path. Categories that
            // have children only add to the prefix.
            if (c != null)
            {
                if (c.Children.Count > 0)
                {
                    foreach (Category child in c.Children)
                    {
                        if (child.Children.Count > 0)
                        {
                            CreateCategoryTree(child, list, root + child.Name + " / ");
                        }
                        else list.Add(new DictionaryValue(child.IDcategory, root + child.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first available language whose culture equals the UI culture name or begins
        /// with it. A neutral UI culture such as "pl" therefore matches "pl-PL". The order of the
        /// list decides between several matches.
        /// </summary>
        public static int? GetCurrentLanguageID()
        {
            List<Language> availableLanguages = ReportsManager.Instance.GetAvailableLanguages(true);

            foreach (Language lang in availableLanguages)
            {
                if (lang.Culture == System.Threading.Thread.CurrentThread.CurrentUICulture.Name ||
                    lang.Culture.StartsWith(System.Threading.Thread.CurrentThread.CurrentUICulture.Name))
                    return lang.LanguageID;
            }
            return null;
        }

        /// <summary>
        /// Uses the same matching rule as GetCurrentLanguageID, but stores the first match in the
        /// session. When nothing matches, the session value is left as it was.
        /// </summary>
        public static void SetCurrentLanguageID()
        {
            List<Language> availableLanguages = ReportsManager.Instance.GetAvailableLanguages(true);

            foreach (Language lang in availableLanguages)
            {
                if (lang.Culture == System.Threading.Thread.CurrentThread.CurrentUICulture.Name ||
                    lang.Culture.StartsWith(System.Threading.Thread.CurrentThread.CurrentUICulture.Name))
                {
                    HttpContext.Current.Session[LANGUAGE_KEY_SESSION] = lang.LanguageID;
                    break;
                }
            }
        }

        public static string ToString(Boolean value)
        {
            // This method uses its own local manager, which hides the static field, for the same
            // resource set.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Resources.Language", System.Reflection.Assembly.Load("App_GlobalResources"));

            if (value)
            {
                return rm.GetString("Yes");
            }
            else
            {
                return rm.GetString("No");
            }
        }

        /// <summary>
        /// Constructs string containing Client address data: street, zipcode and city.
        /// </summary>
        /// <returns></returns>
        public static string CreateAddress(string street, string zipCode, string city)
        {
            // Each part is HTML-encoded before the markup break is added, so address text can't
            // add tags of its own.
            return HttpUtility.HtmlEncode(street) + "<br />" + HttpUtility.HtmlEncode(zipCode + " " + city);
        }

        public static string GeneratePageFooter()
        {
            // Reads the "PageFooter" template for the current language. That language can be null
            // when no culture matches.
            return ReportsManager.Instance.GetContentTemplate("PageFooter", CommonTools.CurrentLanguageID).Content;
        }

        public static string GenerateTitleTag()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append("<title>");
            // The template content is inserted as it is between the title tags.
            ret.Append(ReportsManager.Instance.GetContentTemplate("TitleTag", CommonTools.CurrentLanguageID).Content);
            ret.Append("</title>");

            return ret.ToString();
        }

        /// <summary>
        /// Gets installation status of the application from web.config file.
        /// </summary>
        /// <returns></returns>
        public static InstallationStatus GetInstallationStatus()
        {
            // A missing key or any value other than the two names listed gives NotInstalled.
            string status = System.Configuration.ConfigurationManager.AppSettings["InstallationStatus"];

            if (status != null)
                switch (status)
                {
                    case "NotInstalled":
                        return InstallationStatus.NotInstalled;
                    case "Installed":
                        return InstallationStatus.Installed;
                }


            return InstallationStatus.NotInstalled;
        }

        /// <summary>
        /// Updates installation status of the application in web.config file. Returns the result of the operation.
        /// </summary>
        /// <returns></returns>
        public static bool UpdateInstallationStatus(InstallationStatus Status)
        {
            try
            {
                string mapPath = HttpContext.Current.Server.MapPath("~");
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With no resolver, loading the file does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(mapPath + "//web.config");

                // The XPath expects the key inside a location element. If the node is missing, the
                // next line throws, and the catch turns that into false.
                System.Xml.XmlNode appSettingsAdd = doc.SelectSingleNode("//configuration/location/appSettings/add[@key='InstallationStatus']");
                appSettingsAdd.Attributes.Remove(appSettingsAdd.Attributes["value"]);


                System.Xml.XmlAttribute newAtt = doc.CreateAttribute("value");
                // Writes the enum name, which is the same text GetInstallationStatus parses back.
                newAtt.Value = Status.ToString();
                appSettingsAdd.Attributes.Append(newAtt);

                doc.Save(mapPath + "//web.config");
            }
            catch
            {
                // Any failure, such as a missing file, a missing node or no write permission, is
                // reported only as false, and the exception is discarded.
                return false;
            }

            return true;
        }


        public enum InstallationStatus
        {
            NotInstalled,
            Installed
        }
    }
}
