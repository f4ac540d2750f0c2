/*
 * Acts as one shared service over several data-access objects. It turns their results into
 * outgoing mail, Crystal Reports exports and CSV downloads, and it passes through reads and writes
 * for newsletters, news, languages, statistics, polls, partners and password resets. Customer and
 * account mails are built in two steps: GetNotificationTemplate reads a header and body from a
 * per-language XML file, then FillNotificationTemplate swaps ?Token? placeholders for order, shop
 * and user values before an SmtpClient sends the result. Every mail-sending method returns early
 * when any of the four company mail settings is empty. The .rpt-based methods fill a data source
 * from request values and hand the report to ExportReport, which writes it to the HTTP response
 * and then closes and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Web;
using System.Web.Security;
using System.Resources;
using System.Reflection;
using System.Data;
using System.Threading;
using System.Net.Mail;
using ShopModel;
using CrystalDecisions.CrystalReports.Engine;
using System.Web.UI.WebControls;

namespace ShopBLL
{
    #region ReportsManager
    public class ReportsManager
    {
        #region Members

        /// <summary>
        /// These data-access objects are created once in the private constructor and shared by
        /// every call made through Instance. reportsDao serves reports, languages, statistics,
        /// settings, countries and online users.
        /// </summary>
        private ShopDAO.ReportsDAO reportsDao;
        private ShopDAO.NewsDAO newsDao;
        private ShopDAO.NewsletterDAO newsletterDAO;
        private ShopDAO.PartnersDAO partnersDao;
        private ShopDAO.PollDAO pollDAO;
        private ShopDAO.PassResetsDAO passResetsDao;
        /// <summary>
        /// Static resource lookup shared by every call. It reads the Resources.Language base name
        /// from the App_GlobalResources assembly, GetString resolves with the current thread's UI
        /// culture, and a missing key yields null.
        /// </summary>
        static ResourceManager rm = new ResourceManager("Resources.Language", Assembly.Load("App_GlobalResources"));

        #endregion

        #region Properties

        private static ReportsManager _Instance;
        public static ReportsManager Instance
        {
            get
            {
                // The single instance is created lazily under a lock on the ReportsManager type.
                // Concurrent first calls therefore cannot build two instances, and every caller
                // shares one set of DAOs.
                lock (typeof(ReportsManager))
                    if (_Instance == null) _Instance = new ReportsManager();
                return _Instance;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so Instance is the only way to get an object. Each DAO field is assigned here
        /// and is not reassigned anywhere else in the class.
        /// </summary>
        private ReportsManager()
        {
            reportsDao = new ShopDAO.ReportsDAO();
            newsDao = new ShopDAO.NewsDAO();
            partnersDao = new ShopDAO.PartnersDAO();
            newsletterDAO = new ShopDAO.NewsletterDAO();
            pollDAO = new ShopDAO.PollDAO();
            passResetsDao = new ShopDAO.PassResetsDAO();
        }

        #endregion

		#region SendNewsletter
		/// <summary>
		/// Sends the newsletters waiting to be sent.
		/// </summary>
		public void SendNewsletters()
		{
			// Without a sender address, host, login and password there is nothing to send with, so
			// the method returns and no queued address is touched.
			if (Settings.CompanyEmail == string.Empty ||
				Settings.CompanyMailHost == string.Empty ||
				Settings.CompanyMailLogin == string.Empty ||
				Settings.CompanyMailPassword == string.Empty)
				return;

			Language defaultLanguage = GetDefaultLanguage();
			// The dictionary is keyed by language ID, one newsletter version per language. An
			// empty dictionary means nothing is queued.
			Dictionary<int, Newsletter> newsletters =
				newsletterDAO.GetNewsletterToSend();
			if (newsletters.Count == 0) return;
			// Recipients are taken from the default-language version's NewsID, at most 100 per
			// call. The dictionary must therefore hold the default language, or the indexer throws
			// KeyNotFoundException before anything is sent.
			List<NewsletterEmail> mailingList = GetNewsletterMailingList(newsletters[defaultLanguage.LanguageID.Value].NewsID.Value, 100);
			foreach (NewsletterEmail recipient in mailingList)
			{
				Newsletter newsletter = null;
				// TryGetValue leaves newsletter null when the recipient's preferred language has
				// no version, and the default-language version is used instead.
				newsletters.TryGetValue(recipient.PrefferedLanguageID, out newsletter);
				if (newsletter == null) newsletter = newsletters[defaultLanguage.LanguageID.Value];
				// A fresh SmtpClient and MailMessage are built for each recipient, and each
				// message carries exactly one To address.
				SmtpClient smtpClient = new SmtpClient(Settings.CompanyMailHost);
				smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
				smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
				MailMessage newsletterMail = new MailMessage();
				newsletterMail.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
				newsletterMail.ReplyTo = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
				newsletterMail.To.Add(recipient.Email);
				newsletterMail.Subject = newsletter.Title;
				newsletterMail.IsBodyHtml = true;
				newsletterMail.BodyEncoding = Encoding.UTF8;
				newsletterMail.SubjectEncoding = Encoding.UTF8;
				newsletterMail.Body = newsletter.Content;
				try
				{
					// DeleteNewsletterEmail runs only after Send returns. A failed send is logged,
					// skips the delete, and the loop moves on to the next recipient.
					smtpClient.Send(newsletterMail);
					DeleteNewsletterEmail(recipient.NewsID, recipient.Email);
				}
				catch (Exception ex)
				{
					ErrorLogger.LogError(ex);
				}
			}
		}

        /// <summary>
        /// Mehtod deletes newsletter with given ID
        /// </summary>
        /// <returns></returns>
        public bool DeleteNewsletter(int NewsletterID)
        {
            return newsletterDAO.DeleteNewsletter(NewsletterID);
        }

        /// <summary>
        /// Mehtod deletes newsletter mail from list
        /// </summary>
        /// <returns></returns>
        public bool DeleteNewsletterEmail(int NewsletterID, string Email)
        {
            return newsletterDAO.DeleteNewsletterEmail(NewsletterID, Email);
        }

        /// <summary>
        /// Method gets list with available Newsletters
        /// </summary>
        /// <returns></returns>
        public List<Newsletter> GetNewsletters(int? LanguageID)
        {
            return newsletterDAO.GetNewsletters(LanguageID);
        }

        /// <summary>
        /// Method gets mailing list for given NewsletterID
        /// </summary>
        /// <param name="NewsletterID">ID of the Newsletter</param>
        /// <param name="Count">Number of emails to return</param>
        /// <returns></returns>
        public List<NewsletterEmail> GetNewsletterMailingList(int NewsletterID, int Count)
        {
            // SendNewsletters calls the DAO version of this directly, passing the default-language
            // NewsID and 100.
            return newsletterDAO.GetNewsletterMailingList(NewsletterID, Count);
        }

        /// <summary>
        /// Method gets Newsletter with given ID
        /// </summary>
        /// <param name="NewsletterID">ID of the Newsletter</param>
        /// <returns></returns>
        public Newsletter GetNewsletter(int NewsletterID, int? LanguageID)
        {
            return newsletterDAO.GetNewsletter(NewsletterID, LanguageID);
        }

        /// <summary>
        /// Method gets Newsletter to send
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, Newsletter> GetNewsletterToSend()
        {
            return newsletterDAO.GetNewsletterToSend();
        }

        /// <summary>
        /// Method saves newsletter
        /// </summary>
        /// <param name="NewsletterToSave">Neewsletter to save</param>
        /// <returns></returns>
        public int SaveNewsletter(Newsletter NewsletterToSave, int LaguageID)
        {
            return newsletterDAO.SaveNewsletter(NewsletterToSave, LaguageID);
        }

        #endregion

        #region Reports

        #region Adresse

        /// <summary>
        /// Get list of ReportAdressees
        /// </summary>
        /// <returns></returns>
        public List<ReportAdressee> GetReportAdresseeList()
        {
            // The list is filled from the ReportAdressees.xml file and is returned even when
            // reading fails part way.
            List<ReportAdressee> ReportAdresseeList = new List<ReportAdressee>();
            ReportAdressee reportAdressee = null;
            try
            {
                // The path is mapped through HttpContext.Current. Outside a request that is null,
                // the call throws, and the catch returns an empty list.
                string langDir = Settings.TemplatesDirectory + "/";

                XmlDocument XmlDoc = new XmlDocument();
                // A null XmlResolver keeps Load from fetching external DTDs or entities.
                XmlDoc.XmlResolver = null;
                XmlDoc.Load(HttpContext.Current.Server.MapPath(langDir + "ReportAdressees.xml"));
                // Only ReportAdressee children of the ReportAdresseeList root are used; other
                // element names, text and comments fail the name check.
                foreach (XmlNode ReportAdresseeListNode in XmlDoc["ReportAdresseeList"])
                {
                    if (ReportAdresseeListNode.Name == "ReportAdressee")
                    {
                        // Each ReportAdressee element gets a fresh object, but it is added to the
                        // list only when its MonthlyReport child is read. An entry without
                        // MonthlyReport is dropped, and children after MonthlyReport still update
                        // the same object already in the list.
                        reportAdressee = new ReportAdressee();
                        foreach (XmlNode Node in ReportAdresseeListNode.ChildNodes)
                        {
                            if (Node.Name == "Email")
                            {
                                reportAdressee.Email = Node.ChildNodes[0].Value;
                            }
                            if (Node.Name == "DailyReport")
                            {
                                // Boolean.Parse accepts True or False in any letter case with
                                // surrounding whitespace; any other text throws.
                                reportAdressee.DailyReport = Boolean.Parse(Node.ChildNodes[0].Value);
                            }
                            if (Node.Name == "UserGuid")
                            {
                                // new Guid throws on text that is not a recognised GUID format.
                                reportAdressee.UserGuid = new Guid(Node.ChildNodes[0].Value);
                            }
                            if (Node.Name == "MonthlyReport")
                            {
                                reportAdressee.MonthlyReport = Boolean.Parse(Node.ChildNodes[0].Value);
                                ReportAdresseeList.Add(reportAdressee);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch wraps the whole loop, so the first bad value ends parsing, and the
                // entries added before it are still returned.
                ErrorLogger.LogError(ex);
            }
            return ReportAdresseeList;
        }

        #endregion

        #region Sends

        /// <summary>
        /// Method sends email report to report adressees
        /// </summary>
        public void SendReport()
        {
            //jesli jest konto na hosting i nie jest wypelnione
            if (Settings.CompanyEmail == string.Empty ||
                Settings.CompanyMailHost == string.Empty ||
                Settings.CompanyMailLogin == string.Empty ||
                Settings.CompanyMailPassword == string.Empty)
                return;

            SmtpClient smtpClient;
            MailMessage email;
            DateTime lastReportDate;

            // Addressees are read from XML once and used for both the daily and the monthly pass.
            List<ReportAdressee> Adressees = GetReportAdresseeList();

            // The stored daily date is the last day already reported. At most one day is caught up
            // per call.
            lastReportDate = reportsDao.GetLastReportDate("DailyReport");
            if (Adressees.Count > 0)
			{
				// The cut-off is yesterday at midnight. Example: on day 10 with stored day 7, 7 <
				// 9, so the date moves to day 8 and the mail covers day 8 from 00:00:00 to
				// 23:59:59. Day 9 waits for a later call, and a stored day 9 sends nothing.
				if (lastReportDate < DateTime.Today.AddDays(-1))
				{
                    smtpClient = new SmtpClient(Settings.CompanyMailHost);
                    smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

					if (lastReportDate < DateTime.Today.AddDays(-1))
					{
                        lastReportDate = lastReportDate.AddDays(1);
                        try
                        {
                            email = new MailMessage();
                            email.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
                            foreach (ReportAdressee reportAdressee in Adressees)
                            {
                                // Only addressees flagged for daily reports go into To. If none
                                // are, the message has no recipients and Send throws, which ends
                                // in the catch below.
                                if (reportAdressee.DailyReport)
                                    email.To.Add(new MailAddress(reportAdressee.Email));
                            }
                            // The subject is the localised DailySellReport text followed by the
                            // report day in the current culture's short date format.
                            email.Subject = rm.GetString("DailySellReport") + ": " + lastReportDate.ToShortDateString();
                            email.IsBodyHtml = true;
                            // The end bound is the next midnight minus one second, so the range is
                            // the whole reported day.
                            email.Body = reportsDao.GenerateSellReport(lastReportDate, lastReportDate.AddDays(1).AddSeconds(-1), "DailyReport");
                            // Blocks the calling thread for half a second before sending.
                            Thread.Sleep(500);
                            smtpClient.Send(email);
                        }
                        catch (Exception ex)
                        {
                            // On any failure the date is stepped back to its stored value. The
                            // write below then persists nothing new, and the same day is attempted
                            // again on the next call.
                            lastReportDate = lastReportDate.AddDays(-1);
                            ErrorLogger.LogError(ex);
                        }
                    }
                }
            }
            // Runs on every call, even when nothing was due or there are no addressees; in those
            // cases it writes back the value just read.
            reportsDao.UpdateLastReportDate(lastReportDate, "DailyReport");

            // The monthly stored date is the start of the last reported range. Adding one month
            // gives the next range start.
            lastReportDate = reportsDao.GetLastReportDate("MonthlyReport");
            if (Adressees.Count > 0)
            {
                // The threshold is the last day of the previous month moved back one month, with
                // AddMonths clamping the day to the shorter month. Example: with today in month M,
                // a stored start in M-1 is not below it, so nothing is sent. A stored start in M-2
                // is below it, so the date advances into M-1 and that finished month is reported,
                // one month per call.
                if (lastReportDate < DateTime.Today.AddDays(-DateTime.Today.Day).AddMonths(-1))
                {
                    smtpClient = new SmtpClient(Settings.CompanyMailHost);
                    smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword); 
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                    if (lastReportDate < DateTime.Today.AddDays(-DateTime.Today.Day).AddMonths(-1))
                    {
                        lastReportDate = lastReportDate.AddMonths(1);
                        try
                        {
                            email = new MailMessage();
                            email.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
                            foreach (ReportAdressee reportAdressee in Adressees)
                            {
                                if (reportAdressee.MonthlyReport)
                                    email.To.Add(new MailAddress(reportAdressee.Email));
                            }
                            // The month is not zero-padded, so month 3 is written as 3 rather than
                            // 03.
                            email.Subject = rm.GetString("MonthlySellReport") + ": " + lastReportDate.Year + "-" + lastReportDate.Month;
                            email.IsBodyHtml = true;
                            // The range runs from the month start to one second before the next
                            // month start.
                            email.Body = reportsDao.GenerateSellReport(lastReportDate, lastReportDate.AddMonths(1).AddSeconds(-1), "MonthlyReport");
                            Thread.Sleep(500);
                            smtpClient.Send(email);
                        }
                        catch (Exception ex)
                        {
                            // A failure steps back one month, so the value written below equals
                            // the one read.
                            lastReportDate = lastReportDate.AddMonths(-1);
                            ErrorLogger.LogError(ex);
                        }
                    }
                }
            }
            reportsDao.UpdateLastReportDate(lastReportDate, "MonthlyReport");
        }

        /// <summary>
        /// Get Data set of given realizations
        /// </summary>
        /// <returns></returns>
        public DataSet GetDataSetRealizations(string realizationsIDs, string invoiceType)
        {
            return reportsDao.GetDataSetRealizations(realizationsIDs, invoiceType);
        }

        /// <summary>
        /// Method sends an order confirmation email to the customer
        /// </summary>
        public void SendOrderConfirmation(Realization Order)
        {
			if (Settings.CompanyEmail == string.Empty ||
				Settings.CompanyMailHost == string.Empty ||
				Settings.CompanyMailLogin == string.Empty ||
				Settings.CompanyMailPassword == string.Empty)
				return;
			try
			{
				SmtpClient smtpClient = new SmtpClient(Settings.CompanyMailHost);
				smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
				smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
				// The template follows the customer's preferred language, and
				// GetNotificationTemplate falls back to the default language when that ID finds
				// none.
				NotificationTemplate orderNotification = GetNotificationTemplate("OrderConfirmation", Order.iCustomer.PreferedLanguageID);
				// Fills order, customer, voucher and shop tokens. User tokens stay untouched
				// because no MembershipUser is passed.
				orderNotification = FillNotificationTemplate(Order, orderNotification, null);
				MailMessage newOrderMail = new MailMessage();
				newOrderMail.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
				newOrderMail.ReplyTo = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
				// To holds only the bare address. SendOrderSendConfirmation, by contrast, adds the
				// customer's name as display name.
				newOrderMail.To.Add(Order.iCustomer.Email);
				newOrderMail.Subject = orderNotification.Header;
				newOrderMail.IsBodyHtml = true;
				newOrderMail.BodyEncoding = Encoding.UTF8;
				newOrderMail.SubjectEncoding = Encoding.UTF8;
				newOrderMail.Body = orderNotification.Body;
				// Any failure, including a missing customer, is logged and not rethrown, so the
				// caller cannot tell whether the mail went out.
				smtpClient.Send(newOrderMail);
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(ex);
			}
		}

        /// <summary>
        /// Method sends an email notification to the customer that the order has been sent
        /// </summary>
        public void SendOrderSendConfirmation(Realization _Realization)
        {
			if (Settings.CompanyEmail == string.Empty ||
				Settings.CompanyMailHost == string.Empty ||
				Settings.CompanyMailLogin == string.Empty ||
				Settings.CompanyMailPassword == string.Empty)
				return;
			try
			{
				SmtpClient smtpClient = new SmtpClient(Settings.CompanyMailHost);
				MailMessage newOrderMail = new MailMessage();
                // Uses the SendConfirmation template in the customer's preferred language, filled
                // from the same realization.
                NotificationTemplate sendConfirmation = GetNotificationTemplate("SendConfirmation", _Realization.iCustomer.PreferedLanguageID);
                sendConfirmation = FillNotificationTemplate(_Realization, sendConfirmation, null);
				smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
				smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
				newOrderMail.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
				// Reply-To reuses the From address object.
				newOrderMail.ReplyTo = newOrderMail.From;
				// The display name joins FirstName and Surname with one space.
				newOrderMail.To.Add(new MailAddress(_Realization.iCustomer.Email, _Realization.iCustomer.FirstName + " " + _Realization.iCustomer.Surname));
				newOrderMail.Subject = sendConfirmation.Header;
				newOrderMail.BodyEncoding = Encoding.UTF8;
				newOrderMail.SubjectEncoding = Encoding.UTF8;
				newOrderMail.IsBodyHtml = true;
				newOrderMail.Body = sendConfirmation.Body;
				smtpClient.Send(newOrderMail);
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(ex);
			}
		}

        /// <summary>
        /// Method sends payment notifications to customers of orders with delayed payments
        /// </summary>
        public void SendPaymentNotifications()
        {
			if (Settings.CompanyEmail == string.Empty ||
				Settings.CompanyMailHost == string.Empty ||
				Settings.CompanyMailLogin == string.Empty ||
				Settings.CompanyMailPassword == string.Empty)
				return;
			// The outer try catches failures outside a single notification, such as fetching the
			// delayed payments; each realization also has its own inner try.
			try
			{
				// One SmtpClient is built per run and reused for every notification in it.
				SmtpClient smtpClient = new SmtpClient(Settings.CompanyMailHost);
				smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
				smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
				List<Realization> delayedPaymentsRealizations = OrderManager.Instance.GetDelayedPayments();
				foreach (Realization realization in delayedPaymentsRealizations)
				{
					// Realizations already flagged as notified are skipped, so repeated runs send
					// one successful notification per order.
					if (!realization.PaymentNotificationSent)
					{
						try
						{
							NotificationTemplate paymentConfirmation;
							// The payment group picks the template: Online and Delayed have their
							// own, and every other group gets PaymentNotification.
							switch (OrderManager.Instance.GetPaymentGroup(realization.PaymentID))
							{
								case PaymentGroups.Online: paymentConfirmation = GetNotificationTemplate("OnlinePaymentNotification", realization.iCustomer.PreferedLanguageID); break;
								case PaymentGroups.Delayed: paymentConfirmation = GetNotificationTemplate("DelayedPaymentNotification", realization.iCustomer.PreferedLanguageID); break;
								default: paymentConfirmation = GetNotificationTemplate("PaymentNotification", realization.iCustomer.PreferedLanguageID); break;
							}
							paymentConfirmation = FillNotificationTemplate(realization, paymentConfirmation, null);
							MailMessage newPaymentNotificationMail = new MailMessage();
							newPaymentNotificationMail.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
							newPaymentNotificationMail.ReplyTo = newPaymentNotificationMail.From;
							newPaymentNotificationMail.To.Add(new MailAddress(realization.iCustomer.Email, realization.iCustomer.FirstName + " " + realization.iCustomer.Surname));
							newPaymentNotificationMail.Subject = paymentConfirmation.Header;
							newPaymentNotificationMail.BodyEncoding = Encoding.UTF8;
							newPaymentNotificationMail.SubjectEncoding = Encoding.UTF8;
							newPaymentNotificationMail.IsBodyHtml = true;
							newPaymentNotificationMail.Body = paymentConfirmation.Body;
							smtpClient.Send(newPaymentNotificationMail);
							// The flag is set only after Send returns. If sending throws, the flag
							// stays false, the error is logged, and the loop continues with the
							// next order.
							OrderManager.Instance.SetPaymentNotificationSent(realization.IDRealization, true);
						}
						catch (Exception ex)
						{
							ErrorLogger.LogError(ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(ex);
			}
		}

		/// <summary>
		/// Returns the Header and Body of the element named Notification from the language's
		/// template file. If the element is absent or loading fails, the object comes back as
		/// freshly constructed and the error is only logged.
		/// </summary>
		public NotificationTemplate GetNotificationTemplate(string Notification, int? LanguageID)
        {
            NotificationTemplate notification = new NotificationTemplate();
            // A null or unknown LanguageID falls back to the default language.
            Language lang = reportsDao.GetLanguageByID(LanguageID);
            if (lang == null) lang = reportsDao.GetDefaultLanguage();
            string langDir = Settings.TemplatesDirectory + "/";
            try
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.XmlResolver = null;
                // The default language reads NotificationTemplates.xml. Any other language reads
                // NotificationTemplates.<Culture>.xml, so a culture de-DE gives
                // NotificationTemplates.de-DE.xml.
                if (lang.IsDefault)
                    XmlDoc.Load(HttpContext.Current.Server.MapPath(langDir + "NotificationTemplates.xml"));
                else
                    XmlDoc.Load(HttpContext.Current.Server.MapPath(langDir + "NotificationTemplates." + lang.Culture + ".xml"));
                foreach (XmlNode OrderNotificationNode in XmlDoc["NotificationTemplates"])
                {
                    // Element names match exactly and case-sensitively. If several elements share
                    // the name, the last one's Header and Body win.
                    if (OrderNotificationNode.Name == Notification)
                    {
                        foreach (XmlNode Node in OrderNotificationNode.ChildNodes)
                        {
                            if (Node.Name == "Header")
                            {
                                // Only the first child node's value is read, so the text must be a
                                // single text or CDATA node; an empty element gives string.Empty.
                                notification.Header = (Node.ChildNodes.Count > 0) ? Node.ChildNodes[0].Value : string.Empty;
                            }
                            if (Node.Name == "Body")
                            {
                                notification.Body = (Node.ChildNodes.Count > 0) ? Node.ChildNodes[0].Value : string.Empty;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex);
            }
            return notification;
        }

		/// <summary>
		/// Replaces tokens in Notification.Body, and ?IDRealization? in Header, then returns the
		/// same object it was given. realization and user may each be null; their tokens then stay
		/// in the text.
		/// </summary>
		public NotificationTemplate FillNotificationTemplate(Realization realization, NotificationTemplate Notification, MembershipUser user)
		{
			StringBuilder tempString = new StringBuilder();
			// Edits go to a StringBuilder copy. Notification.Body keeps the original text until
			// the end, because it is searched again below to find the item template.
			tempString.Append(Notification.Body);

			if (realization != null)
			{
				// The per-item section is expanded only when there are ordered products and both
				// markers ##ItemTemplate# and #ItemTemplate## appear in the body.
				if (realization.OrderedProducts != null && Notification.Body.IndexOf("##ItemTemplate#") != -1 && Notification.Body.IndexOf("#ItemTemplate##") != -1)
				{
					// ItemTemplate is the text strictly between the markers: it starts after the
					// opening marker's length and ends where the closing marker begins.
					string ItemTemplate = Notification.Body.Substring(Notification.Body.IndexOf("##ItemTemplate#") + "##ItemTemplate#".Length,
						Notification.Body.IndexOf("#ItemTemplate##") - (Notification.Body.IndexOf("##ItemTemplate#") + "##ItemTemplate#".Length));
					StringBuilder tempItemTemplate = new StringBuilder();
					tempItemTemplate.Append(ItemTemplate);

					StringBuilder tempItemsList = new StringBuilder();
					int i = 1;
					// Each product gets a fresh copy of the template with its ?#...? tokens
					// filled, appended to the list. ?#Lp? is a running number starting at 1.
					foreach (ProductBatch product in realization.OrderedProducts)
					{
						tempItemTemplate.Replace("?#Lp?", i.ToString());
						tempItemTemplate.Replace("?#Count?", product.Count.ToString());
						// Item prices and per-line totals use plain ToString() in the current
						// culture, without the fixed two decimals used for order totals below.
						tempItemTemplate.Replace("?#PriceNetto?", product.PriceNetto.ToString());
						tempItemTemplate.Replace("?#PriceBrutto?", product.PriceBrutto.ToString());
						// The product name is HTML-encoded because the mail body is HTML.
						tempItemTemplate.Replace("?#Name?", HttpUtility.HtmlEncode(product.ProductName));
						tempItemTemplate.Replace("?#TotalPriceNetto?", (product.PriceNetto * product.Count).ToString());
						tempItemTemplate.Replace("?#TotalPriceBrutto?", (product.PriceBrutto * product.Count).ToString());
						tempItemsList.Append(tempItemTemplate.ToString());
						tempItemTemplate = new StringBuilder();
						tempItemTemplate.Append(ItemTemplate);
						i++;
					}
					// Swaps the template text for the built rows, then removes both markers.
					// Example: A##ItemTemplate#(?#Lp?)#ItemTemplate##B with two products becomes
					// A(1)(2)B. Every occurrence of the template text in the body is replaced, not
					// only the one between the markers.
					tempString.Replace(ItemTemplate, tempItemsList.ToString());
					tempString.Replace("##ItemTemplate#", string.Empty);
					tempString.Replace("#ItemTemplate##", string.Empty);
				}
				// Customer-entered texts such as Info, UrlReferer and the customer and company
				// fields are HTML-encoded. IDs, InvoiceNumber, TransferID, status and numbers are
				// inserted as they are.
				tempString.Replace("?IDRealization?", realization.IDRealization.ToString());
				tempString.Replace("?InvoiceNumber?", realization.InvoiceNumber);
				// Dates use the current culture's short date format.
				tempString.Replace("?StartDate?", realization.StartDate.ToShortDateString());
				tempString.Replace("?EndDate?", realization.EndDate.ToShortDateString());
				tempString.Replace("?TransferID?", realization.TransferID);
				tempString.Replace("?Status?", realization.StatusString);
				// Order amounts use F2, two decimals with the current culture's separator, so 12.5
				// becomes 12.50.
				tempString.Replace("?TotalAmountNetto?", realization.TotalAmountNetto.ToString("F2"));
				tempString.Replace("?TotalAmountBrutto?", realization.TotalAmountBrutto.ToString("F2"));
				tempString.Replace("?Info?", HttpUtility.HtmlEncode(realization.Info));
				tempString.Replace("?UrlReferer?", HttpUtility.HtmlEncode(realization.UrlReferer));
				tempString.Replace("?ShipmentCost?", realization.ShipmentCost.ToString("F2"));
				// Total cost adds ShipmentCost to the brutto or netto amount, so 100 + 15.5 gives
				// 115.50.
				tempString.Replace("?TotalCostBrutto?", (realization.ShipmentCost + realization.TotalAmountBrutto).ToString("F2"));
				tempString.Replace("?TotalCostNetto?", (realization.ShipmentCost + realization.TotalAmountNetto).ToString("F2"));
				// The payment text comes from OrderManager, which maps PaymentID to a payment
				// group and the group to a display string.
				tempString.Replace("?PaymentType?", OrderManager.Instance.GetPaymentGroupString(OrderManager.Instance.GetPaymentGroup(realization.PaymentID)));
				tempString.Replace("?CustomerName?", HttpUtility.HtmlEncode(realization.iCustomer.FirstName));
				tempString.Replace("?CustomerSurName?", HttpUtility.HtmlEncode(realization.iCustomer.Surname));
				tempString.Replace("?CustomerStreet?", HttpUtility.HtmlEncode(realization.iCustomer.Street));
				tempString.Replace("?CustomerZipCode?", HttpUtility.HtmlEncode(realization.iCustomer.ZipCode));
				tempString.Replace("?CustomerCity?", HttpUtility.HtmlEncode(realization.iCustomer.City));
				tempString.Replace("?CustomerCountry?", HttpUtility.HtmlEncode(realization.iCustomer.Country));
				tempString.Replace("?CustomerEmail?", HttpUtility.HtmlEncode(realization.iCustomer.Email));
				tempString.Replace("?CustomerPhone?", HttpUtility.HtmlEncode(realization.iCustomer.Phone));
				tempString.Replace("?CompanyCity?", HttpUtility.HtmlEncode(realization.iCustomer.CompanyCity));
				tempString.Replace("?CompanyName?", HttpUtility.HtmlEncode(realization.iCustomer.CompanyName));
				tempString.Replace("?CompanyNIP?", HttpUtility.HtmlEncode(realization.iCustomer.CompanyNIP));
				tempString.Replace("?CompanyStreet?", HttpUtility.HtmlEncode(realization.iCustomer.CompanyStreet));
				tempString.Replace("?CompanyZipCode?", HttpUtility.HtmlEncode(realization.iCustomer.CompanyZipCode));
				// Voucher tokens are filled only when the order has a voucher; otherwise they
				// remain in the text.
				if (realization.Voucher != null)
				{
					tempString.Replace("?VoucherCode?", realization.Voucher.Code.ToString());
					tempString.Replace("?MinOrderVal?", realization.Voucher.AcceptValue.ToString("F2"));
					tempString.Replace("?VoucherType?", realization.Voucher.TypeString);
					// ?VoucherValue? shows the TypeString for FreeShipment vouchers, and for other
					// types shows Value cast to decimal with two decimals.
					if (realization.Voucher.Type != VoucherType.FreeShipment)
					{
						tempString.Replace("?VoucherValue?", ((decimal)realization.Voucher.Value).ToString("F2"));
					}
					else
					{
						tempString.Replace("?VoucherValue?", realization.Voucher.TypeString);
					}
				}
				// Only ?IDRealization? is replaced in the header; any other token there stays
				// literal.
				Notification.Header = Notification.Header.Replace("?IDRealization?", realization.IDRealization.ToString());
			}
			// Shop-wide tokens from Settings are replaced whether or not a realization or user is
			// given, and they are not HTML-encoded. They run after the item and customer tokens,
			// so text already inserted for those is searched too.
			tempString.Replace("?Account?", Settings.CompanyAccount);
			tempString.Replace("?Email?", Settings.CompanyEmail);
			tempString.Replace("?Name?", Settings.CompanyName);
			tempString.Replace("?NIP?", Settings.CompanyNIP);
			tempString.Replace("?OnlineContact?", Settings.CompanyOnlineContact);
			tempString.Replace("?Owner?", Settings.CompanyOwner);
			tempString.Replace("?PhoneNumber?", Settings.CompanyPhoneNumber);
			tempString.Replace("?Street?", Settings.CompanyStreet);
			tempString.Replace("?Town?", Settings.CompanyTown);
			tempString.Replace("?ZipCode?", Settings.CompanyZipCode);

			if (user != null)
			{
				tempString.Replace("?UserEmail?", HttpUtility.HtmlEncode(user.Email));
				tempString.Replace("?UserName?", HttpUtility.HtmlEncode(user.UserName));
				// ?UserGuid? receives the string form of ProviderUserKey.
				tempString.Replace("?UserGuid?", user.ProviderUserKey.ToString());
			}
			Notification.Body = tempString.ToString();
			return Notification;
		}

		/// <summary>
		/// Sends the activation mail in the visitor's current language, not a stored preference.
		/// Unlike the other mail methods it has no try/catch, so SMTP failures and null arguments
		/// reach the caller.
		/// </summary>
		public void SendAccountCreatedConfirmationEmail(MembershipUser user, HttpContext context)
		{
			if (Settings.CompanyEmail == string.Empty ||
				Settings.CompanyMailHost == string.Empty ||
				Settings.CompanyMailLogin == string.Empty ||
				Settings.CompanyMailPassword == string.Empty)
				return;
			NotificationTemplate activationLink = GetNotificationTemplate("AccountCreatedNotification", CommonTools.CurrentLanguageID);
			// Filled with user and shop tokens only; realization tokens stay because realization
			// is null.
			activationLink = FillNotificationTemplate(null, activationLink, user);
			MailMessage AccountConfirmationEmail = new MailMessage();
			// The link points back at the current request URL with user and confirm query values.
			// Each value is URL-encoded and then attribute-encoded for the href, so + and @ in an
			// email become %2b and %40.
			string _url = String.Format("<a href=\"{0}?user={1}&confirm={2}\">{3}</a>",
				HttpUtility.HtmlAttributeEncode(context.Request.Url.OriginalString),
				HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(user.Email)),
				HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(user.ProviderUserKey.ToString())),
				rm.GetString("Mail_Confirmation_LinkName")
			);
			// ?ActivationLink? is replaced after FillNotificationTemplate, because that method has
			// no token for the link.
			activationLink.Body = activationLink.Body.Replace("?ActivationLink?", _url);
			AccountConfirmationEmail.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName);
			AccountConfirmationEmail.IsBodyHtml = true;
			AccountConfirmationEmail.BodyEncoding = Encoding.UTF8;
			AccountConfirmationEmail.Subject = activationLink.Header;
			AccountConfirmationEmail.Body = activationLink.Body;
			AccountConfirmationEmail.To.Add(user.Email);
			// No DeliveryMethod is set here, so the SmtpClient default applies.
			SmtpClient smtpClient = new SmtpClient(Settings.CompanyMailHost);
			smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
			smtpClient.Send(AccountConfirmationEmail);
		}

		public void SendAccountActivatedConfirmationEmail(MembershipUser user, HttpContext context)
		{
			if (Settings.CompanyEmail == string.Empty ||
				Settings.CompanyMailHost == string.Empty ||
				Settings.CompanyMailLogin == string.Empty ||
				Settings.CompanyMailPassword == string.Empty)
				return;
			try
			{
				// Uses AccountActivatedNotification in the current language, filled with user
				// tokens only. No link is added, and failures are logged rather than thrown.
				NotificationTemplate activatedConfirmation = GetNotificationTemplate("AccountActivatedNotification", CommonTools.CurrentLanguageID);
				activatedConfirmation = FillNotificationTemplate(null, activatedConfirmation, user);
				MailMessage AccountActivatedEmail = new MailMessage();
				AccountActivatedEmail.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName);
				AccountActivatedEmail.IsBodyHtml = true;
				AccountActivatedEmail.BodyEncoding = Encoding.UTF8;
				AccountActivatedEmail.Subject = activatedConfirmation.Header;
				AccountActivatedEmail.Body = activatedConfirmation.Body;
				AccountActivatedEmail.To.Add(user.Email);
				SmtpClient smtpClient = new SmtpClient(Settings.CompanyMailHost);
				smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
				smtpClient.Send(AccountActivatedEmail);
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(ex);
			}
		}

		public void SendVoucherCreatedNotification(Realization Order)
		{
			if (Settings.CompanyEmail == string.Empty ||
				Settings.CompanyMailHost == string.Empty ||
				Settings.CompanyMailLogin == string.Empty ||
				Settings.CompanyMailPassword == string.Empty)
				return;
			try
			{
				SmtpClient smtpClient = new SmtpClient(Settings.CompanyMailHost);
				smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
				smtpClient.Credentials = new System.Net.NetworkCredential(Settings.CompanyMailLogin, Settings.CompanyMailPassword);
				// NewVoucherNotification is filled from the order, so its voucher tokens are set
				// only when Order.Voucher is not null.
				NotificationTemplate voucherCreatedNotification = GetNotificationTemplate("NewVoucherNotification", Order.iCustomer.PreferedLanguageID);
				voucherCreatedNotification = FillNotificationTemplate(Order, voucherCreatedNotification, null);
				MailMessage voucherNotificationMail = new MailMessage();
				voucherNotificationMail.From = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
				voucherNotificationMail.ReplyTo = new MailAddress(Settings.CompanyEmail, Settings.CompanyEmailDisplayName, Encoding.UTF8);
				voucherNotificationMail.To.Add(Order.iCustomer.Email);
				voucherNotificationMail.Subject = voucherCreatedNotification.Header;
				voucherNotificationMail.IsBodyHtml = true;
				voucherNotificationMail.BodyEncoding = Encoding.UTF8;
				voucherNotificationMail.SubjectEncoding = Encoding.UTF8;
				voucherNotificationMail.Body = voucherCreatedNotification.Body;
				smtpClient.Send(voucherNotificationMail);
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(ex);
			}
		}
        #endregion

        #region Statistics

        /// <summary>
        /// Method return a collection of TransactionStatistics for specified time periont
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<TransactionStatistics> GetTransactionStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // Pure pass-through: dates, language, sort expression and direction go unchanged to
            // reportsDao, and no filtering or sorting happens in this class.
            return reportsDao.GetTransactionStatistics(startDate, endDate, LanguageID, expresion, ascending);
        }

        /// <summary>
        /// Method return a collection of CategoryStatistics for specified time periont
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<CategoryStatistics> GetCategoryStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            return reportsDao.GetCategoryStatistics(startDate, endDate, LanguageID, expresion, ascending);
        }

        /// <summary>
        /// Method return a collection of ProducerStatistics for specified time periont
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public List<ProducerStatistics> GetProducerStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            return reportsDao.GetProducerStatistics(startDate, endDate, LanguageID, expresion, ascending);
        }

        /// <summary>
        /// Method return a collection of ProductStatistics for specified time periont
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public List<ProductStatistics> GetProductStatistics(DateTime startDate, DateTime endDate, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            return reportsDao.GetProductStatistics(startDate, endDate, LanguageID, expresion, ascending);
        }

        /// <summary>
        /// Method return a collection of ProductStatistics for specified time periont and payment type
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public List<ProductStatistics> GetProductStatisticsByPaymentType(DateTime startDate, DateTime endDate, int PaymentID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // Same pass-through as GetProductStatistics, with PaymentID forwarded as an extra
            // argument.
            return reportsDao.GetProductStatisticsByPaymentType(startDate, endDate, PaymentID, LanguageID, expresion, ascending);
        }

        /// <summary>
        /// Method return a collection of ProductStatistics for specified time periont and category
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public List<ProductStatistics> GetProductStatisticsByCategory(DateTime startDate, DateTime endDate, int CategoryID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // Same pass-through, with CategoryID forwarded as an extra argument.
            return reportsDao.GetProductStatisticsByCategory(startDate, endDate, CategoryID, LanguageID, expresion, ascending);
        }

        /// <summary>
        /// Method return a collection of ProductStatistics for specified time periont and producer
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public List<ProductStatistics> GetProductStatisticsByProducer(DateTime startDate, DateTime endDate, int ProducerID, int? LanguageID, SortExpresion expresion, bool ascending)
        {
            // Same pass-through, with ProducerID forwarded as an extra argument.
            return reportsDao.GetProductStatisticsByProducer(startDate, endDate, ProducerID, LanguageID, expresion, ascending);
        }

        /// <summary>
        /// Get summary statistics
        /// </summary>
        /// <returns></returns>
        public SummaryStatistics GetSummaryStatistics()
        {
            return reportsDao.GetSummaryStatistics();
        }

        /// <summary>
        /// Get list of sell days for the specyic month
        /// </summary>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<int> GetProductSellDays(int month, int year)
        {
            // month comes before year in both this signature and the DAO call.
            return reportsDao.GetProductSellDays(month, year);
        }

        /// <summary>
        /// Get day sells for the specyic month
        /// </summary>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<List<ProductStatistics>> GetDaySellStatistics(int month, int year, int? LanguageID)
        {
            return reportsDao.GetDaySellStatistics(month, year, LanguageID);
        }

        /// <summary>
        /// Get statistics for the specific day, if all month then for each day ther is sell
        /// </summary>
        /// <param name="date"></param>
        /// <param name="allMonth"></param>
        /// <returns></returns>
        public DayStatistics GetDaySummaryStatistics(DateTime date, bool allMonth)
        {
            return reportsDao.GetDaySummaryStatistics(date, allMonth);
        }

        public List<ProductStatistics> GetProductSmallStatistics(DateTime day, bool allMonth, int? LanguageID)
        {
            // Forwards day, allMonth and the language to reportsDao unchanged.
            return reportsDao.GetProductSmallStatistics(day, allMonth, LanguageID);
        }

        #endregion

        /// <summary>
        /// Gets all languages from db
        /// </summary>
        /// <param name="activeOnly"></param>
        /// <returns></returns>
        public List<Language> GetAvailableLanguages(bool activeOnly)
        {
            return reportsDao.GetAvailableLanguages(activeOnly);
        }
        /// <summary>
        /// Gets language by ID
        /// </summary>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public Language GetLanguageByID(int? LanguageID)
        {
            return reportsDao.GetLanguageByID(LanguageID);
        }
        /// <summary>
        /// Sets language as default
        /// </summary>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public bool SetLanguageAsDefault(int LanguageID)
        {
            return reportsDao.SetLanguageAsDefault(LanguageID);
        }
        /// <summary>
        /// Deletes language
        /// </summary>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public bool DeleteLanguage(int LanguageID)
        {
            return reportsDao.DeleteLanguage(LanguageID);
        }
        /// <summary>
        /// Updates language
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public bool UpdateLanguage(Language language)
        {
            return reportsDao.UpdateLanguage(language);
        }
        /// <summary>
        /// Adds language
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public bool AddLanguage(Language language)
        {
            return reportsDao.AddLanguage(language);
        }
        /// <summary>
        /// Gets default language
        /// </summary>
        /// <returns></returns>
        public Language GetDefaultLanguage()
        {
            return reportsDao.GetDefaultLanguage();
        }

        /// <summary>
        /// Checks if users languages match any of support site languages
        /// </summary>
        /// <param name="UserLangs"></param>
        /// <returns></returns>
        public string CheckIfUsersLanguageMatch(string[] UserLangs)
        {
            // Only active languages are candidates.
            List<Language> Langs = GetAvailableLanguages(true);
            // User languages are tried in the given order, and the first exact, case-sensitive
            // match on Culture wins. Example: en-US then de, with active cultures de and en-GB,
            // returns de; a plain en would not match en-GB.
            foreach (string userLang in UserLangs)
            {
                foreach (Language lang in Langs)
                {
                    if (userLang == lang.Culture)
                        return userLang;
                }
            }
            // An empty or fully unmatched input gives string.Empty, not null.
            return string.Empty;
        }

        #endregion

        #region News

        /// <summary>
        /// Method gets News with given ID
        /// </summary>
        /// <param name="NewsID"></param>
        /// <returns></returns>
        public News GetNews(int NewsID, int? LanguageID)
        {
            // GetNews is overloaded: this version returns one item by ID in a language, and the
            // other returns the list for a language.
            return newsDao.GetNewsByID(NewsID, LanguageID);
        }

        /// <summary>
        /// Method saves news
        /// </summary>
        /// <param name="NewsToSave"></param>
        /// <returns></returns>
        public int SaveNews(News NewsToSave, int LaguageID)
        {
            return newsDao.SaveNews(NewsToSave, LaguageID);
        }

        /// <summary>
        /// Method deletes news with given ID
        /// </summary>
        /// <param name="NewsID"></param>
        /// <returns></returns>
        public bool DeleteNews(int NewsID)
        {
            return newsDao.DeleteNews(NewsID);
        }

        /// <summary>
        /// Method gets news list
        /// </summary>
        /// <returns></returns>
        public List<News> GetNews(int? LanguageID)
        {
            return newsDao.GetNews(LanguageID);
        }

        #endregion

        #region Crystal

        #region MultiInvoice

        /// <summary>
        /// Method generates selected invoices
        /// </summary>
        public void GenerateMultiInvoice(ReportDocument _Report, HttpContext context, string _RealizationIDs, string _InvoiceType, string _ExportType, bool PageOrCms)
        {
            // With no IDs nothing is built here, and the _Report passed in is exported as it is.
            if (!String.IsNullOrEmpty(_RealizationIDs))
            {
                // A missing invoice type defaults to Proforma.
                _InvoiceType = !String.IsNullOrEmpty(_InvoiceType) ? _InvoiceType : "Proforma";
                // The ID list goes through CommonTools.CheckIDsList before any further use.
                _RealizationIDs = CommonTools.CheckIDsList(_RealizationIDs);

                if (_InvoiceType.ToLower().IndexOf("proforma") == -1)
                {
                    string[] IDs = _RealizationIDs.Split(new char[] { ',' });
                    foreach (string ID in IDs)
                    {
                        Realization realization = OrderManager.Instance.GetRealizationDetails(Convert.ToInt32(ID));
                        realization.iCustomer = OrderManager.Instance.GetRealizationCustomer(Convert.ToInt32(ID));
                    }
                }

                // Instance here is this same singleton, so the call reaches
                // reportsDao.GetDataSetRealizations.
                DataSet _DataSet = Instance.GetDataSetRealizations(_RealizationIDs, _InvoiceType);
                // Footer tokens such as ?companyName take settings values, and a null setting
                // gives the text none; ?companyCity takes CompanyTown. Windows line breaks then
                // become ' + chr(10) + ', so inside a single-quoted report string each break turns
                // into a line feed.
                string _InvoiceFooter = ShopModel.Settings.InvoiceFooter.Replace("?companyAccount", ShopModel.Settings.CompanyAccount != null ? ShopModel.Settings.CompanyAccount : "none")
					.Replace("?companyName", ShopModel.Settings.CompanyName != null ? ShopModel.Settings.CompanyName : "none")
                    .Replace("?companyStreet", ShopModel.Settings.CompanyStreet != null ? ShopModel.Settings.CompanyStreet : "none")
                    .Replace("?companyZipCode", ShopModel.Settings.CompanyZipCode != null ? ShopModel.Settings.CompanyZipCode : "none")
                    .Replace("?companyCity", ShopModel.Settings.CompanyTown != null ? ShopModel.Settings.CompanyTown : "none")
                    .Replace("?companyNIP", ShopModel.Settings.CompanyNIP != null ? ShopModel.Settings.CompanyNIP : "none")
                    .Replace("\r\n", "' + chr(10) + '");
                // A new ReportDocument replaces what the parameter held. The caller's reference is
                // not changed, so ExportReport below is what closes this one.
                _Report = new ReportDocument();
                // PageOrCms true loads the copy under cms/reports, false the one under reports.
                // Both paths are mapped relative to the current request's directory.
                if (PageOrCms)
                    _Report.Load(context.Server.MapPath("cms/reports/MultiInvoice.rpt"));
                else
                    _Report.Load(context.Server.MapPath("reports/MultiInvoice.rpt"));
                _Report.SetDataSource(_DataSet);
                // Parameter names must match those defined in MultiInvoice.rpt.
                _Report.SetParameterValue("CompanyName", ShopModel.Settings.CompanyName);
                _Report.SetParameterValue("CompanyStreet", ShopModel.Settings.CompanyStreet);
                _Report.SetParameterValue("CompanyTown", ShopModel.Settings.CompanyTown);
                _Report.SetParameterValue("CompanyNIP", ShopModel.Settings.CompanyNIP);
                _Report.SetParameterValue("CompanyOwner", ShopModel.Settings.CompanyOwner);
                _Report.SetParameterValue("CompanyZip", ShopModel.Settings.CompanyZipCode);
                _Report.SetParameterValue("InvoiceFooter", _InvoiceFooter);
            }
            // Export always runs in the requested format, even when no IDs were given.
            ExportReport("Invoice", _Report, context, _ExportType);
        }

        #endregion

        #region AdressList

        /// <summary>
        /// Method generates selected adress lists
        /// </summary>
        public void GenerateAdressList(ReportDocument _Report, HttpContext context)
        {
            List<Customer> customers = new List<Customer>();

            // Nothing is written to the response unless RealizationIDs is present and yields at
            // least one customer.
            if (context.Request["RealizationIDs"] != null)
            {
                string realizationsIDs = context.Request["RealizationIDs"];
                customers = OrderManager.Instance.GetCustomersByRealizartionIDs(realizationsIDs, CommonTools.CurrentLanguageID);
                if (customers.Count > 0)
                {
                    DataTable dataTable = new DataTable();
                    string Name;
                    string Adress;
                    // Controlls listing of customers addresss lable's from specyfic number
                    int StartNr = 1;
                    // StartNr stays 1 when the value is absent, but int.TryParse writes 0 for
                    // unparsable text, so StartNr=abc gives 0.
                    if (context.Request["StartNr"] != null) int.TryParse(context.Request["StartNr"].ToString(), out StartNr);

                    // The column order Name, Adress, RealizationID must match the object array
                    // added per row; untyped columns hold strings.
                    dataTable.Columns.Add("Name");
                    dataTable.Columns.Add("Adress");
                    dataTable.Columns.Add("RealizationID");

                    foreach (Customer customer in customers)
                    {
                        // A non-empty CompanyName goes on its own line above first and last name.
                        // When CompanyName is null, the leading line break left behind is removed
                        // by Trim below.
                        Name = customer.CompanyName != string.Empty ? customer.CompanyName + "\n" : "";
                        Name += customer.RealizationAddress.FirstName + " " + customer.RealizationAddress.LastName;
                        // Street goes on one line, with zip code and city on the next.
                        Adress = 
                            customer.RealizationAddress.Street + "\n" +
                            customer.RealizationAddress.ZipCode + " " +
                            customer.RealizationAddress.City;
                        // RealizationID is stored as text with an ID prefix, so 42 becomes ID42.
                        dataTable.Rows.Add(new object[] { Name.Trim(), Adress, 
                            "ID" + customer.RealizationID });
                    }
                    _Report = new ReportDocument();
                    _Report.Load(context.Server.MapPath("reports/AdressList.rpt"));
                    _Report.SetDataSource(dataTable);
                    // CompanyInfo joins name, owner, street, zip code and town into one line.
                    _Report.SetParameterValue("CompanyInfo", 
                        Settings.CompanyName + " " + Settings.CompanyOwner + ", ul." + Settings.CompanyStreet + ", " + Settings.CompanyZipCode + " " + Settings.CompanyTown);
                    _Report.SetParameterValue("Agreement", Settings.ShipmentAgreement);
                    _Report.SetParameterValue("StartNr", StartNr);
                    // Texts
                    _Report.SetParameterValue("TNameSurname", rm.GetString("AdressListText1"));
                    // Label parameters come from the resource file in the current UI culture, and
                    // a missing key passes null.
                    _Report.SetParameterValue("TLp", rm.GetString("Lp"));
                    _Report.SetParameterValue("TRecipient", rm.GetString("AdressListText2"));
                    _Report.SetParameterValue("TPreciseResidencePlace", rm.GetString("AdressListText3"));
                    _Report.SetParameterValue("TValue", rm.GetString("Value"));
                    _Report.SetParameterValue("TQuantum", rm.GetString("Quantum"));
                    _Report.SetParameterValue("TMass", rm.GetString("Mass"));
                    _Report.SetParameterValue("TNumberTranss", rm.GetString("AdressListText4"));
                    _Report.SetParameterValue("TCurrency", rm.GetString("Currency"));
                    _Report.SetParameterValue("TCurrencyCent", rm.GetString("CurrencyCent"));
                    _Report.SetParameterValue("TNoticies", rm.GetString("Noticies"));
                    _Report.SetParameterValue("TCharge", rm.GetString("Charge"));
                    _Report.SetParameterValue("TPriority", rm.GetString("Priority"));
                    // ExportReport
                    ExportReport("AdressList", _Report, context, context.Request["ExportType"] != null ? context.Request["ExportType"].ToString() : "PDF");
                }
            }
        }

        #endregion

        #region AdressSticker

        /// <summary>
        /// Method generates Adress Stickers
        /// </summary>
        public void GenerateAdressSticker(ReportDocument _Report, HttpContext context)
        {
            List<Customer> customers = new List<Customer>();

            if (context.Request["RealizationIDs"] != null)
            {
                string realizationsIDs = context.Request["RealizationIDs"];
                customers = OrderManager.Instance.GetCustomersByRealizartionIDs(realizationsIDs, CommonTools.CurrentLanguageID);
                if (customers.Count > 0)
                {
                    DataTable dataTable = new DataTable();
                    string Name;
                    string Adress;
                    int Offset = 0;
                    // Offset is read only from the query string, unlike the other request values
                    // here. A missing or invalid value leaves 0, so no padding is added.
                    if (context.Request.QueryString["Offset"] != null)
					{
						int.TryParse(context.Request.QueryString["Offset"], out Offset);
					}
                    dataTable.Columns.Add("Name");
                    dataTable.Columns.Add("Adress");
                    dataTable.Columns.Add("RealizationID");

					// Offset blank rows come first, so the first real sticker lands at position
					// Offset + 1. Offset 3, for example, starts at the fourth sticker.
					if (Offset > 0)
					{
						for (int i = 0; i < Offset; i++)
						{
							dataTable.Rows.Add(new object[] { string.Empty, string.Empty, string.Empty });
						}
					}

                    foreach (Customer customer in customers)
                    {
                        // Unlike the address list, CompanyName is always followed by a line break,
                        // so a customer without a company gets an empty first line.
                        Name = customer.CompanyName + "\n" + customer.RealizationAddress.FirstName + " " + customer.RealizationAddress.LastName;
                        Adress = customer.RealizationAddress.Street + "\n" + customer.RealizationAddress.ZipCode + " " + customer.RealizationAddress.City;
                        // Any CountryID above 1 appends the country name in upper case as the last
                        // address line.
                        if (customer.RealizationAddress.CountryID > 1)
                            Adress = Adress + "\n" + customer.RealizationAddress.Country.ToUpper();
                        dataTable.Rows.Add(new object[] { Name, Adress, "ID" + customer.RealizationID });
                    }

                    // This report is filled only from the DataTable; no parameters are set.
                    _Report = new ReportDocument();
                    _Report.Load(context.Server.MapPath("reports/AdressSticker.rpt"));
                    _Report.SetDataSource(dataTable);

                    ExportReport("AdressStickers", _Report, context, context.Request["ExportType"] != null ? context.Request["ExportType"].ToString() : "PDF");
                }
            }
        }

        #endregion

        #region Vouchers

        /// <summary>
        /// Method generate Vouchers
        /// </summary>
        public void GenerateVouchers(ReportDocument _Report, HttpContext context)
        {
            List<Voucher> vouchers = new List<Voucher>();

            // IDs is passed to OrderManager.GetVouchersByIDs exactly as sent in the request.
            if (context.Request["IDs"] != null)
            {
                string IDs = context.Request["IDs"];
                vouchers = OrderManager.Instance.GetVouchersByIDs(IDs);
                if (vouchers.Count > 0)
                {
                    DataTable dataTable = new DataTable();

                    // The eleven columns must stay in the same order as the values in each row
                    // below; untyped columns hold strings.
                    dataTable.Columns.Add("IdVoucher");
                    dataTable.Columns.Add("Guid");
                    dataTable.Columns.Add("Type");
                    dataTable.Columns.Add("Date");
                    dataTable.Columns.Add("Value");
                    dataTable.Columns.Add("AcceptValue");
                    dataTable.Columns.Add("CustomerId");
                    dataTable.Columns.Add("Used");
                    dataTable.Columns.Add("GeneratedRealizationId");
                    dataTable.Columns.Add("UsedRealizationId");                    
                    dataTable.Columns.Add("TypeString");

                    foreach (Voucher voucher in vouchers)
                    {
                        // The Guid column receives voucher.Code.
                        dataTable.Rows.Add( new object[] { voucher.IdVoucher,
                                                           voucher.Code,
                                                           voucher.Type,
                                                           voucher.Date,
                                                           voucher.Value,
                                                           voucher.AcceptValue,
                                                           voucher.CustomerId,
                                                           voucher.Used,
                                                           voucher.GeneratedRealizationId,
                                                           voucher.UsedRealizationId,
                                                           voucher.TypeString});
                    }

                    _Report = new ReportDocument();
                    _Report.Load(context.Server.MapPath("reports/Vouchers.rpt"));
                    _Report.SetDataSource(dataTable);
                    
                    ExportReport("Vouchers", _Report, context, context.Request["ExportType"] != null ? context.Request["ExportType"].ToString() : "PDF");
                }
            }
        }

        #endregion

        #region TransferBlank

        /// <summary>
        /// Method generates transfer blanks
        /// </summary>
        public void GenerateTransferBlank(ReportDocument _Report, HttpContext context)
        {
            Realization realization = null;
            int id;
            // RealizationID must be present and parse as an integer. Otherwise, or when no
            // realization is found, nothing is written.
            if (context.Request["RealizationID"] != null
                && int.TryParse(context.Request["RealizationID"].ToString(), out id))
            {
                realization = OrderManager.Instance.GetRealizationDetails(id);
                if (realization != null)
                {
                    // CompanyAdress is built as zip code and town, then street.
                    string adresData = ShopModel.Settings.CompanyZipCode + " " + ShopModel.Settings.CompanyTown + ", ul. " + ShopModel.Settings.CompanyStreet;
                    _Report = new ReportDocument();
                    _Report.Load(context.Server.MapPath("reports/TransferBlank.rpt"));
                    _Report.SetParameterValue("CompanyName", ShopModel.Settings.CompanyName);
                    _Report.SetParameterValue("CompanyOwner", ShopModel.Settings.CompanyOwner);
                    _Report.SetParameterValue("CompanyAdress", adresData);
                    _Report.SetParameterValue("CompanyAccount", ShopModel.Settings.CompanyAccount);
                    _Report.SetParameterValue("Amount", realization.TotalAmountBrutto);
                    // The amount is passed twice: as a number and spelled out by
                    // CommonTools.ConvertAmountToText.
                    _Report.SetParameterValue("AmountAsText", CommonTools.ConvertAmountToText(realization.TotalAmountBrutto));
                    _Report.SetParameterValue("RealizationID", id);

                    ExportReport("TransferBlank", _Report, context, context.Request["ExportType"] != null ? context.Request["ExportType"].ToString() : "PDF");
                }
            }
        }

        #endregion

        #region StorageReport

        /// <summary>
        /// Method generates Storage report
        /// </summary>
        public void GenerateStorageReport(ReportDocument _Report, HttpContext context)
        {
            int CategoryID = -1;
            // The -1 initial value never survives: int.TryParse writes 0 when CategoryID is
            // missing or not a number, and the parsed value otherwise.
            int.TryParse(context.Request.QueryString["CategoryID"], out CategoryID);
            string sortExprStr = context.Request.QueryString["SortExpression"];

            ShopModel.ProductBatch.SortExpresion sortExpr;

            // Sort names match case-sensitively. Any other value, including a missing one, sorts
            // by CategoryName.
            switch (sortExprStr)
            {
                case "Available": sortExpr = ShopModel.ProductBatch.SortExpresion.Available; break;
                case "CategoryName": sortExpr = ShopModel.ProductBatch.SortExpresion.CategoryName; break;
                case "Cost": sortExpr = ShopModel.ProductBatch.SortExpresion.Cost; break;
                case "Count": sortExpr = ShopModel.ProductBatch.SortExpresion.Count; break;
                case "DeliveryDate": sortExpr = ShopModel.ProductBatch.SortExpresion.DeliveryDate; break;
                case "DeliveryId": sortExpr = ShopModel.ProductBatch.SortExpresion.DeliveryId; break;
                case "PriceNetto": sortExpr = ShopModel.ProductBatch.SortExpresion.PriceNetto; break;
                case "ProductId": sortExpr = ShopModel.ProductBatch.SortExpresion.ProductId; break;
                case "ProductName": sortExpr = ShopModel.ProductBatch.SortExpresion.ProductName; break;
                default:
                    sortExpr = ShopModel.ProductBatch.SortExpresion.CategoryName; break;
            }

            string SortDirectionString = context.Request.QueryString["SortDirection"];
            SortDirection sortDir;
            // Direction defaults to Ascending for a missing or unknown value.
            switch (SortDirectionString)
            {
                case "Ascending":
                    sortDir = SortDirection.Ascending;
                    break;
                case "Descending":
                    sortDir = SortDirection.Descending;
                    break;
                default:
                    sortDir = SortDirection.Ascending;
                    break;
            }

            // Batches are fetched for the current language, with the fourth and fifth arguments
            // fixed at -1 and string.Empty.
            List<ProductBatch> ProductBatches =
                StorageManager.Instance.DeliveryProductsForStorage(
                CategoryID,
                sortExpr,
                sortDir,
                -1,
                string.Empty,
                CommonTools.CurrentLanguageID);

            _Report = new ReportDocument();
            _Report.Load(context.Server.MapPath("reports/StorageReport.rpt"));
            // The List of ProductBatch is bound directly as the data source, without a DataTable.
            _Report.SetDataSource(ProductBatches);
            _Report.SetParameterValue("CompanyName", ShopModel.Settings.CompanyName);
            //texts
            _Report.SetParameterValue("TStorageState", rm.GetString("StorageState"));
            _Report.SetParameterValue("TProductName", rm.GetString("ProductName"));
            _Report.SetParameterValue("TAvailable", rm.GetString("Available"));
            _Report.SetParameterValue("TLastDelivery", rm.GetString("LastDelivery"));
            _Report.SetParameterValue("TPage", rm.GetString("Page"));
            _Report.SetParameterValue("TOf", rm.GetString("Of"));

            ExportReport("StorageReport", _Report, context, context.Request["ExportType"] != null ? context.Request["ExportType"].ToString() : "PDF");
        }

        #endregion

        #region AdressCSV

        /// <summary>
        /// Method generates selected adress csv
        /// </summary>
        public void GenerateAdressCSV(ReportDocument _Report, HttpContext context)
        {
            List<Customer> customers = new List<Customer>();
            StringBuilder sB = new StringBuilder();

            // Nothing is written unless RealizationIDs yields at least one customer.
            if (context.Request["RealizationIDs"] != null)
            {
                string realizationsIDs = context.Request["RealizationIDs"];
                customers = OrderManager.Instance.GetCustomersByRealizartionIDs(realizationsIDs, CommonTools.CurrentLanguageID);
                if (customers.Count > 0)
                {
                    // The first line is the localised CmsReportViewCSVHeader text.
                    PrintCSVHeader(sB);
                    foreach (Customer customer in customers)
                    {
                        // Commas inside values become spaces so each row keeps its column count. A
                        // row reads: optional company, last name, first name, then street, zip,
                        // city, phone, 0, 0, total, x, four empty fields, the order label with ID
                        // and the number, and two empty fields, followed by a line feed.
                        sB.Append(String.IsNullOrEmpty(customer.CompanyName) ? "" : customer.CompanyName.Replace(',', ' ') + " ");
                        sB.Append(customer.RealizationAddress.LastName.Replace(',', ' '));
                        sB.Append(" ");
                        sB.Append(customer.RealizationAddress.FirstName.Replace(',', ' '));
                        sB.Append(",");
                        sB.Append(customer.RealizationAddress.Street.Replace(',', ' '));
                        sB.Append(",");
                        sB.Append(customer.RealizationAddress.ZipCode.Replace(',', ' '));
                        sB.Append(",");
                        sB.Append(customer.RealizationAddress.City.Replace(',', ' '));
                        sB.Append(",");
                        sB.Append(customer.RealizationAddress.Phone.Replace(',', ' '));
                        sB.Append(",0,0,");
                        // Each customer needs an extra OrderManager.GetRealizationDetails call to
                        // get the amount.
                        Realization rea = OrderManager.Instance.GetRealizationDetails(customer.RealizationID);
                        // The total is brutto plus shipment with two decimals. A comma separator
                        // is turned into a dot, so 115,50 under a comma-decimal culture becomes
                        // 115.50.
                        String cost = (rea.TotalAmountBrutto + rea.ShipmentCost).ToString("F2").Replace(",", ".");
                        sB.Append(cost);
                        sB.Append(",x,,,,,");                        
                        sB.Append(rm.GetString("OrderLower") + " ID");
                        sB.Append(customer.RealizationID.ToString());
                        sB.Append(",,\n");
                    }
                    string FileName = "attachment; filename=Poczta.csv";
                    // Writes to HttpContext.Current.Response rather than to the context argument.
                    // Clearing first means only the CSV is sent.
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.ClearHeaders();
                    HttpContext.Current.Response.ClearContent();
                    HttpContext.Current.Response.AddHeader("content-disposition", FileName);
                    HttpContext.Current.Response.ContentType = "text/csv";
                    HttpContext.Current.Response.AddHeader("Pragma", "public");
                    HttpContext.Current.Response.Write(sB.ToString());
                    HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("windows-1250");
                    // Response.End stops the request by throwing ThreadAbortException, so nothing
                    // after this call runs.
                    HttpContext.Current.Response.End();
                }
            }
        }

        /// <summary>
        /// Method that print Header to address CSV file
        /// </summary>
        /// <param name="sBuild"></param>
        private void PrintCSVHeader(StringBuilder sBuild)
        {
            sBuild.Append(rm.GetString("CmsReportViewCSVHeader") + "\n");
        }

        #endregion

        #region Export

        /// <summary>
        /// Method genrates current report with specific export format
        /// </summary>
        public static void ExportReport(string ExportName, ReportDocument _Report, HttpContext context, string _ExportType)
        {
            // A null or empty type means PDF.
            _ExportType = !string.IsNullOrEmpty(_ExportType) ? _ExportType : "PDF";

            try
            {
                // Type names are case-sensitive. An unrecognised type writes nothing, yet the
                // finally block still closes the report.
                switch (_ExportType)
                {
                    case "PDF":
                        // The last two arguments send the file inline, not as an attachment, named
                        // after ExportName.
                        _Report.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, context.Response, false, ExportName);
                        break;
                    case "MSExcel":
                        _Report.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.Excel, context.Response, false, ExportName);
                        break;
                    case "MSExcel_Data_only":
                        _Report.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.ExcelRecord, context.Response, false, ExportName);
                        break;
                    case "RTF":
                        _Report.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.RichText, context.Response, false, ExportName);
                        break;
                    case "MSWord":
                        _Report.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.WordForWindows, context.Response, false, ExportName);
                        break;
                    case "HTML":
                        // HTML is exported to a stream and written as raw bytes; the other formats
                        // let the library write the response itself.
                        System.IO.MemoryStream _MemoryStream = (System.IO.MemoryStream)_Report.ExportToStream(CrystalDecisions.Shared.ExportFormatType.HTML40);
                        context.Response.Clear();
                        context.Response.BinaryWrite(_MemoryStream.ToArray());
                        // Response.End throws ThreadAbortException, and the finally block still
                        // runs, so the report is closed and disposed.
                        context.Response.End();
                        break;
                }
            }
            finally
            {
                // After ExportReport returns, the caller's report is closed and disposed and
                // cannot be exported again.
                _Report.Close();
                _Report.Dispose();
            }
        }

        #endregion


        #endregion

        #region Content Settings

        /// <summary>
        /// Method gets variable containes list of settings
        /// </summary>
        /// <returns></returns>
        public bool GetSettings()
        {
            // Both settings calls pass CommonTools.NumberProvider to reportsDao and return its
            // bool unchanged.
            return reportsDao.GetSettings(CommonTools.NumberProvider);
        }

        /// <summary>
        /// Method updates variable containes list of settings
        /// </summary>
        /// <returns></returns>
        public bool SaveSettings()
        {
            return reportsDao.SaveSettings(CommonTools.NumberProvider);
        }

        #endregion

		#region ContentTemplates
		/// <summary>
		/// Works like GetNotificationTemplate, but reads the ContentTemplates files and returns the
		/// Content and Url of the element named ContentName.
		/// </summary>
		public ContentTemplate GetContentTemplate(string ContentName, int? LanguageID)
		{
			ContentTemplate content = new ContentTemplate();
			Language lang = reportsDao.GetLanguageByID(LanguageID);
			if (lang == null) lang = reportsDao.GetDefaultLanguage();
			string langDir = Settings.TemplatesDirectory + "/";
			try
			{
				XmlDocument XmlDoc = new XmlDocument();
				XmlDoc.XmlResolver = null;
				// The default language reads ContentTemplates.xml, and any other language reads
				// ContentTemplates.<Culture>.xml.
				if (lang.IsDefault)
					XmlDoc.Load(HttpContext.Current.Server.MapPath(langDir + "ContentTemplates.xml"));
				else
					XmlDoc.Load(HttpContext.Current.Server.MapPath(langDir + "ContentTemplates." + lang.Culture + ".xml"));
				foreach (XmlNode ContentTemplatesNode in XmlDoc["ContentTemplates"])
				{
					if (ContentTemplatesNode.Name == ContentName)
					{
						// Name is set only when a matching element exists; otherwise the object is
						// returned as constructed, including after a load failure.
						content.Name = ContentName;
						foreach (XmlNode Node in ContentTemplatesNode.ChildNodes)
						{
							if (Node.Name == "Content")
							{
								content.Content = (Node.ChildNodes.Count > 0) ? Node.ChildNodes[0].Value : string.Empty;
							}
							if (Node.Name == "Url")
							{
								content.Url = (Node.ChildNodes.Count > 0) ? Node.ChildNodes[0].Value : string.Empty;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError(ex);
			}
			return content;
		}

		#endregion

        #region Countries

        /// <summary>
        /// Gets all countries
        /// </summary>
        /// <param name="languageID"></param>
        /// <returns></returns>
        public List<CountryInfo> GetCountries(int? languageID)
        {
            return reportsDao.GetCountries(languageID);
        }

        /// <summary>
        /// Gets country info
        /// </summary>
        /// <param name="id"></param>
        /// <param name="languageID"></param>
        /// <returns></returns>
        public CountryInfo GetCountryNameById(int id, int? languageID)
        {
            return reportsDao.GetCountryNameById(id, languageID);
        }
        public List<int> GetUECountriesIDs()
        {
            // Forwards to reportsDao.GetUECountryIDs and returns its list unchanged.
            return reportsDao.GetUECountryIDs();
        }
        #endregion

        #region Users Online

        /// <summary>
        /// Method gets the users which are online for the current session
        /// </summary>
        /// <returns></returns>
        public List<Customer> GetUsersOnline(ref int pageNumber, int pageSize, out int Count)
        {
            // pageNumber is passed by ref, so reportsDao may change the caller's page number, and
            // Count receives whatever the DAO writes.
            return reportsDao.GetUsersOnline(ref pageNumber, pageSize, out Count);
        }
        
        /// <summary>
        /// Method updates last activity date for the user
        /// </summary>
        /// <returns></returns>
        public void UpdateLastActivityDate(string userName)
        {
            reportsDao.UpdateLastActivityDate(userName);
        }

        #endregion

        #region Polls

        /// <summary>
        /// Deletes Poll
        /// </summary>
        /// <param name="PollID"></param>
        /// <returns></returns>
        public bool DeletePoll(int PollID)
        {
            return pollDAO.DeletePoll(PollID);
        }

        /// <summary>
        /// Deletes Poll Answer
        /// </summary>
        /// <param name="PollAnswerID"></param>
        /// <returns></returns>
        public bool DeletePollAnswer(int PollAnswerID)
        {
            return pollDAO.DeletePollAnswer(PollAnswerID);
        }
        /// <summary>
        /// Saves Poll in DB
        /// </summary>
        /// <param name="PollToSave"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public int? SavePoll(Poll PollToSave, int LanguageID)
        {
            return pollDAO.SavePoll(PollToSave, LanguageID);
        }
        /// <summary>
        /// Saves poll answer
        /// </summary>
        /// <param name="Answer"></param>
        /// <param name="LanguageID"></param>
        public void SavePollAnswer(PollAnswer Answer, int LanguageID)
        {
            pollDAO.SavePollAnswer(Answer,LanguageID);
        }

        /// <summary>
        /// Method saves the poll answers
        /// </summary>
        /// <param name="PollID">PollID</param>
        /// <param name="Answers">Answers</param>
        public void SavePollAnswers(int PollID, List<PollAnswer> Answers, int LanguageID)
        {
            // Brings stored answers in line with Answers: stored answers whose ID is not in
            // Answers are deleted, then every given answer is saved with PollID set.
            List<PollAnswer> AnswerList = pollDAO.GetPollAnswers(PollID, LanguageID);
            PollAnswer OldAnswer;
            foreach (PollAnswer NewAnswer in Answers)
            {
                // Matching is by IDPollAnswer, and a matched stored answer is removed from
                // AnswerList, so what remains is the set to delete. Example: stored IDs 1, 2 and
                // 3, given 2, 3 and a new one, leave 1, which is deleted before the three are
                // saved.
                OldAnswer = AnswerList.Find(delegate(PollAnswer a) { return a.IDPollAnswer == NewAnswer.IDPollAnswer; });
                if (OldAnswer != null) AnswerList.Remove(OldAnswer);
            }
            // An empty Answers list deletes every stored answer of the poll in this language.
            foreach (PollAnswer Answer in AnswerList) pollDAO.DeletePollAnswer(Answer.IDPollAnswer);
            foreach (PollAnswer Answer in Answers)
            {
                // PollID is written onto each given answer before saving, so answers built without
                // it are attached to this poll.
                Answer.PollID = PollID;
                pollDAO.SavePollAnswer(Answer, LanguageID);
            }
        }
        /// <summary>
        /// Increases votes of answer
        /// </summary>
        /// <param name="PollAnswerID"></param>
        /// <returns></returns>
        public bool IncreaseVote(int PollAnswerID)
        {
            return pollDAO.IncreaseVote(PollAnswerID);
        }

        /// <summary>
        /// Gets poll with given ID or as category
        /// </summary>
        /// <param name="PollID"></param>
        /// <param name="CategoryID"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public Poll GetPoll(int? PollID, int? CategoryID, int LanguageID)
        {
            return pollDAO.GetPoll(PollID, CategoryID, LanguageID);
        }
        /// <summary>
        /// Gets all polls for specific language
        /// </summary>
        /// <param name="LangugeID"></param>
        /// <returns></returns>
        public List<Poll> GetPolls(int LangugeID)
        {
            return pollDAO.GetPolls(LangugeID);
        }
        /// <summary>
        /// Gets poll answers
        /// </summary>
        /// <param name="PollID"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        public List<PollAnswer> GetPollAnswers(int PollID, int LanguageID)
        {
            return pollDAO.GetPollAnswers(PollID, LanguageID);
        }

        #endregion

        #region Partners

        /// <summary>
        /// Method gets list of partners
        /// </summary>
        /// <returns></returns>
        public List<Partner> GetPartners(bool onlyActive)
        {
            // Every returned partner gets Directory set from Settings.BannersDirectory,
            // overwriting any value it had.
            string pDirectory = Settings.BannersDirectory;
            List<Partner> partners = partnersDao.GetPartners(onlyActive);
            foreach (Partner partner in partners)
            {
                partner.Directory = pDirectory;
            }
            return partners;
        }

        /// <summary>
        /// Method saves given partner
        /// </summary>
        /// <param name="partner"></param>
        /// <returns></returns>
        public bool SavePartner(Partner partner, byte[] picture, string pictureName)
        {
            string path = HttpContext.Current.Server.MapPath(Settings.BannersDirectory);
            // The picture is replaced only when bytes and a name are both given; otherwise only
            // the partner record is saved.
            if (picture.Length > 0 && !string.IsNullOrEmpty(pictureName))
            {
                // partner.Name still holds the old file name here, so this path targets the
                // previous banner, which is deleted before the new file is written.
                string fileNamepath = path + System.IO.Path.DirectorySeparatorChar + partner.Name;
                if (System.IO.File.Exists(fileNamepath)) System.IO.File.Delete(fileNamepath);
                // Name then takes the file name returned by ProductsManager.SaveFile, and that is
                // the name stored.
                partner.Name = ProductsManager.Instance.SaveFile(pictureName, picture, path);
            }
            return partnersDao.SavePartner(partner);
        }

        /// <summary>
        /// Method deletes partner with given ID
        /// </summary>
        /// <param name="PartnerId"></param>
        /// <returns></returns>
        public bool DeletePartner(int PartnerId)
        {
            // The partner is read before deletion so its file name is still known once the row is
            // gone.
            Partner thePartner = partnersDao.GetPartner(PartnerId);
            // The banner file is removed only when the database delete returns true, and a file
            // already missing is simply not deleted.
            if (partnersDao.DeletePartner(PartnerId))
            {
                string path = HttpContext.Current.Server.MapPath(Settings.BannersDirectory);
                string fileNamepath = path + System.IO.Path.DirectorySeparatorChar + thePartner.Name;
                if (System.IO.File.Exists(fileNamepath))
                {
                    System.IO.File.Delete(fileNamepath);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method gets partner with iven ID
        /// </summary>
        /// <param name="PartnerId"></param>
        /// <returns></returns>
        public Partner GetPartner(int PartnerId)
        {
            string pDirectory = Settings.BannersDirectory;
            Partner thePartner = partnersDao.GetPartner(PartnerId);
            // Same Directory assignment as GetPartners, for a single partner.
            thePartner.Directory = pDirectory;
            return thePartner;
        }

        #endregion

        #region Pass Recovery

        /// <summary>
        /// Gets information if given user and guid exsits in DB
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public bool ResetPass(Guid guid, string code)
        {
            // The three password-reset methods forward straight to passResetsDao and return its
            // result unchanged.
            return passResetsDao.ResetPass(guid, code);
        }

        /// <summary>
        /// Method returns email for given pass reset
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string GetPassReset(Guid guid)
        {
            return passResetsDao.GetPassReset(guid);
        }

        /// <summary>
        /// Method removes pass request information
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public bool FinishPassReset(Guid guid)
        {
            return passResetsDao.FinishPassReset(guid);
        }

        #endregion
    }
    #endregion
}
