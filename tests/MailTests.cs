/*
 * Tests the mails the shop sends: order confirmation, dispatch notice, payment reminder, voucher
 * notice, account creation and activation, newsletters and sales reports. Each public fact hands a
 * private body to Shop.Run. Each body starts SmtpSink with a sender address, calls ReportsManager
 * methods and then reads SmtpSink.Messages by position, so every asserted index depends on how
 * many mails the calls above it produced. Orders, products, categories, languages and users come
 * from helpers in OrdersTests, ProductsTests, CategoriesTests and CustomersTests.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class MailTests
    {
        [Fact]
        public void OrderAndAccountNotificationsAreMailed()
        {
            // The second argument names the session; PlaceOrder uses
            // HttpContext.Current.Session.SessionID as the basket key.
            Shop.Run(NotificationsInSite, "mail-session", "");
        }

        private static void NotificationsInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            OrderManager orders = OrderManager.Instance;
            // With an empty sender address the sink is expected to record nothing, which the
            // Assert.Empty after the first confirmation checks.
            SmtpSink.Start("");
            // Seeds a bare order with a delayed-payment date and an empty address row, using a
            // PostgreSQL data-modifying CTE so both inserts share the generated realization_id.
            Shop.Scalar("WITH r AS (INSERT INTO realizations (email, delayed_payment_date) VALUES ('brak', now()) RETURNING realization_id) INSERT INTO realization_addresses (realization_id) SELECT realization_id FROM r");
            int category = CategoriesTests.NewCategory("Poczta", null, null);
            // One kettle at 80, plus two mugs at 12.50 added below, gives 80 + 25 = 105 of goods;
            // with the 15 shipment cost PlaceOrder sets, the mail total becomes the 120 asserted
            // later.
            int id = OrdersTests.PlaceOrder(ProductsTests.NewProduct("Czajnik", category, 80m), 1, OrdersTests.NewPayment("Transfer"), null, null);
            orders.AddProductToRealization(id, ProductsTests.NewProduct("Kubek", category, 12.5m), 2);
            // The full details are loaded after the mug is added so that the mails built from this
            // object see both rows and the delivery address.
            Realization order = orders.GetRealizationAllDetails(id, null);
            reports.SendOrderConfirmation(order);
            Assert.Empty(SmtpSink.Messages);

            // Restarting the sink with a sender enables mail, and Assert.Single below shows that
            // only mail sent after the restart is listed.
            SmtpSink.Start("sklep@example.com");
            reports.SendOrderConfirmation(order);
            string mail = Assert.Single(SmtpSink.Messages);
            Assert.Contains("Potwierdzenie zamówienia nr " + id, mail);
            // A row holds position, name, count and unit price with a comma decimal separator; the
            // kettle match stops before its row total, while the mug row includes 2 × 12.50 =
            // 25,00.
            Assert.Contains("<td>1</td><td>Czajnik</td><td>1</td><td>80,00</td>", mail);
            Assert.Contains("<td>2</td><td>Kubek</td><td>2</td><td>12,50</td><td>25,00</td>", mail);
            Assert.Contains("razem: 120,00 zł, płatność: Przelew", mail);

            reports.SendOrderSendConfirmation(order);
            Assert.Contains("zostało wysłane na adres: Polna 3, 00-950 Warszawa", SmtpSink.Messages[1]);
            orders.UpdateRealizationSetDelayedPayment(id);
            reports.SendPaymentNotifications();
            reports.SendPaymentNotifications();
            // Two reminder runs must give exactly one reminder for this order.
            Assert.Equal(1, SmtpSink.Messages.FindAll(delegate(string m) { return m.Contains("Przypomnienie o płatności za zamówienie nr " + id); }).Count);

            // SaveVoucher returns the new id, GetVouchersByIDs takes the ids as a string and
            // yields the generated Code, and GetVoucherByGuid reloads the voucher by that code.
            order.Voucher = orders.GetVoucherByGuid(orders.GetVouchersByIDs(orders.SaveVoucher(NewValueVoucher()).ToString())[0].Code, false);
            reports.SendVoucherCreatedNotification(order);
            // Index 3 comes after the confirmation, the dispatch notice and one reminder. The two
            // reminder runs together must therefore have added exactly one mail.
            Assert.Contains("bon Bon kwotowy o kodzie " + order.Voucher.Code + " (wartość 20,00, przy zamówieniu od 100,00 zł)", SmtpSink.Messages[3]);
            Voucher free = new Voucher();
            free.Type = VoucherType.FreeShipment;
            order.Voucher = orders.GetVouchersByIDs(orders.SaveVoucher(free).ToString())[0];
            reports.SendVoucherCreatedNotification(order);
            // For a free-shipment voucher the value slot shows a text instead of an amount.
            Assert.Contains("(wartość Darmowa wysyłka, przy", SmtpSink.Messages[4]);

            CustomersTests.NewUser("nowy", "Klient", false);
            MembershipUser user = Membership.GetUser("nowy");
            reports.SendAccountCreatedConfirmationEmail(user, HttpContext.Current);
            // The activation link carries the user's ProviderUserKey as the confirm parameter.
            Assert.Contains("confirm=" + user.ProviderUserKey + "\">Aktywuj konto</a>", SmtpSink.Messages[5]);
            reports.SendAccountActivatedConfirmationEmail(user, HttpContext.Current);
            Assert.Contains("Twoje konto (nowy@example.com) jest aktywne", SmtpSink.Messages[6]);
        }

        /// <summary>
        /// A value voucher worth 20 and accepted from 100, rendered in the mail as "wartość 20,00,
        /// przy zamówieniu od 100,00 zł".
        /// </summary>
        private static Voucher NewValueVoucher()
        {
            Voucher voucher = new Voucher();
            voucher.Type = VoucherType.Value;
            voucher.Value = 20m;
            voucher.AcceptValue = 100m;
            return voucher;
        }

        [Fact]
        public void NewsletterGoesToEachSubscriberInTheirLanguage()
        {
            Shop.Run(NewsletterInSite);
        }

        private static void NewsletterInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            SmtpSink.Start("sklep@example.com");
            int polish = reports.GetDefaultLanguage().LanguageID.Value;
            int english = CategoriesTests.AddInactiveLanguage("en-IE");
            // There are three direct subscribers: one in Polish, one with no language and one in
            // English.
            Shop.Scalar("INSERT INTO newsletter_subscribers VALUES ('ala@example.com', @p0), ('ola@example.com', NULL), ('john@example.com', @p1)", polish, english);
            Customer ewa = new Customer();
            ewa.Email = "ewa@example.com";
            ewa.PreferedLanguageID = english;
            ewa.NewsSubscription = true;
            // Ewa is subscribed through her customer profile with English as her preferred
            // language, not by a direct insert.
            OrderManager.Instance.AddCustomerToProfile(CustomersTests.NewUser("ewa", "Klient", false), ewa);
            Newsletter newsletter = new Newsletter();
            newsletter.Title = "Nowości";
            newsletter.Content = "<p>Nowe produkty</p>";
            int id = reports.SaveNewsletter(newsletter, polish);
            newsletter.Title = "News";
            // The same newsletter object is saved again with an English title. GetNewsletter(id,
            // english) then expects "News" under the first id, so this save stores a translation
            // rather than a new newsletter.
            reports.SaveNewsletter(newsletter, english);
            Assert.Equal("News", reports.GetNewsletter(id, english).Title);
            Assert.Equal("Nowości", reports.GetNewsletters(null)[0].Title);
            Assert.Equal(2, reports.GetNewsletterToSend().Count);
            // Only a lower bound is checked for the mailing list size.
            Assert.True(reports.GetNewsletterMailingList(id, 100).Count >= 3);

            reports.SendNewsletters();
            List<string> mails = SmtpSink.Messages;
            // The English subscriber gets the English title, while the subscriber with no language
            // gets the default Polish one.
            Assert.Contains(mails, delegate(string m) { return m.Contains("ewa@example.com") && m.Contains("Subject: News"); });
            Assert.Contains(mails, delegate(string m) { return m.Contains("ola@example.com") && m.Contains("Subject: Nowości"); });
            // After sending, the newsletter has no one left to mail and nothing is queued.
            Assert.Empty(reports.GetNewsletterMailingList(id, 100));
            Assert.Empty(reports.GetNewsletterToSend());
            Assert.True(reports.DeleteNewsletter(id));
            ewa.NewsSubscription = false;
            // Turning off the profile subscription removes her row from newsletter_subscribers.
            OrderManager.Instance.UpdateCustomer(ewa);
            Assert.Null(Shop.Scalar("SELECT 1 FROM newsletter_subscribers WHERE email = 'ewa@example.com'"));
            reports.DeleteLanguage(english);
        }

        [Fact]
        public void DueSalesReportsAreMailedOnce()
        {
            Shop.Run(ReportsInSite);
        }

        private static void ReportsInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            SmtpSink.Start("sklep@example.com");
            // Reports go to one configured addressee.
            Assert.Equal("raporty@example.com", Assert.Single(reports.GetReportAdresseeList()).Email);
            // This is the first day of the month two months back: on the 15th, AddDays(-14) gives
            // the 1st, and AddMonths(-2) moves it two months earlier.
            DateTime monthAgo = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-2);
            // The daily date three days back leads to reports for two days and one day back. The
            // monthly date leads to one report, for the month after it.
            Shop.Scalar("INSERT INTO settings VALUES ('DailyReport', @p0), ('MonthlyReport', @p1)", DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"), monthAgo.ToString("yyyy-MM-dd"));
            reports.SendReport();
            reports.SendReport();
            List<string> mails = SmtpSink.Messages;
            // Two SendReport calls give three mails in total, so no report already sent is mailed
            // again.
            Assert.Equal(3, mails.Count);
            Assert.Contains("Dzienny raport sprzedaży: " + DateTime.Today.AddDays(-2).ToShortDateString(), mails[0]);
            // The body header uses the ISO date, while the subject uses the short date format.
            Assert.Contains("<h1>DailyReport: " + DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd"), mails[0]);
            Assert.Contains("Miesięczny raport sprzedaży: " + monthAgo.AddMonths(1).Year + "-" + monthAgo.AddMonths(1).Month, mails[1]);
            Assert.Contains("Dzienny raport sprzedaży: " + DateTime.Today.AddDays(-1).ToShortDateString(), mails[2]);
        }
    }
}
