/*
 * Tests site settings, online users, news, password resets, polls, partner banners and
 * language-dependent page templates through the reports manager and the shared tools. Each body
 * runs through Shop.Run. Several bodies seed data with helpers from CategoriesTests and
 * CustomersTests, and some delete the language they added before finishing. Partner banners are
 * checked as files on disk under the mapped banners directory, and template choice depends on the
 * language ID stored in the HTTP session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class ContentTests
    {
        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            Shop.Run(SettingsInSite);
        }

        private static void SettingsInSite()
        {
            Settings.CompanyName = "Sklep Sp. z o.o.";
            // The value is parsed with the shop's number format, which reads '22,5' as 22.5, and
            // SaveSettings stores it as the text '22,5' in the settings table.
            Settings.ShipmentVatRateValue = decimal.Parse("22,5", CommonTools.NumberProvider);
            Settings.ShowNews = true;
            Settings.DefaultCountry = 1;
            Assert.True(ReportsManager.Instance.SaveSettings());
            Assert.Equal("22,5", Shop.Scalar("SELECT value FROM settings WHERE name = 'ShipmentVatRateValue'"));
            // Blanking the static settings first shows that GetSettings reloads them from the
            // database instead of keeping them in memory.
            Settings.CompanyName = "";
            Settings.ShipmentVatRateValue = 0m;
            Settings.ShowNews = false;
            Assert.True(ReportsManager.Instance.GetSettings());
            Assert.Equal("Sklep Sp. z o.o.", Settings.CompanyName);
            Assert.Equal(22.5m, Settings.ShipmentVatRateValue);
            Assert.True(Settings.ShowNews);
        }

        [Fact]
        public void UsersOnlineNewsAndPasswordResets()
        {
            Shop.Run(UsersNewsAndResetsInSite);
        }

        private static void UsersNewsAndResetsInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            Guid user = CustomersTests.NewUser("aktywny", "Klient", false);
            // Moves every user's last activity back a day, so the first online list is empty and
            // only the user touched by UpdateLastActivityDate appears afterwards.
            Shop.Scalar("UPDATE users SET last_activity_date = now() - interval '1 day'");
            int pageNumber = 1;
            int count;
            Assert.Empty(reports.GetUsersOnline(ref pageNumber, 10, out count));
            reports.UpdateLastActivityDate("aktywny");
            Assert.Equal("aktywny@example.com", Assert.Single(reports.GetUsersOnline(ref pageNumber, 10, out count)).Email);

            int english = CategoriesTests.AddInactiveLanguage("en-US");
            News news = new News();
            news.Title = "Promocja";
            news.Content = "Rabaty";
            // The news is created in the default language and its ID kept. Saving the same object
            // with the English ID stores a translation, which reads back with the new title and
            // the unchanged content, while the default-language list keeps the original title.
            int id = reports.SaveNews(news, reports.GetDefaultLanguage().LanguageID.Value);
            news.Title = "Sale";
            reports.SaveNews(news, english);
            Assert.Equal("Sale", reports.GetNews(id, english).Title);
            Assert.Equal("Rabaty", reports.GetNews(id, english).Content);
            Assert.Equal("Promocja", reports.GetNews(null)[0].Title);
            Assert.True(reports.DeleteNews(id));
            Assert.Null(reports.GetNews(id, null));
            // Removes the language that was added for this check.
            reports.DeleteLanguage(english);

            // A reset can be started only for an existing user. GetPassReset returns that user's
            // e-mail until FinishPassReset clears it.
            Assert.True(reports.ResetPass(user, "k0d"));
            Assert.False(reports.ResetPass(Guid.NewGuid(), "k0d"));
            Assert.Equal("aktywny@example.com", reports.GetPassReset(user));
            Assert.True(reports.FinishPassReset(user));
            Assert.Null(reports.GetPassReset(user));
        }

        [Fact]
        public void PollGetsAnswersAVoteAndLosesAnAnswer()
        {
            Shop.Run(PollInSite);
        }

        private static void PollInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            int polish = reports.GetDefaultLanguage().LanguageID.Value;
            Poll poll = new Poll();
            poll.Question = "Jak oceniasz sklep?";
            poll.CategoryID = CategoriesTests.NewCategory("Ankiety", null, null);
            poll.IsActive = true;
            // SavePoll returns the new poll ID as a nullable; .Value throws if the save gave none.
            int id = reports.SavePoll(poll, polish).Value;
            List<PollAnswer> answers = new List<PollAnswer>();
            foreach (string text in new string[] { "Dobrze", "Średnio", "Źle" })
            {
                PollAnswer answer = new PollAnswer();
                answer.Answer = text;
                answers.Add(answer);
            }
            // SavePollAnswers fills each answer's IDPollAnswer, which IncreaseVote then uses.
            // Saving again without the third answer removes that answer from the poll.
            reports.SavePollAnswers(id, answers, polish);
            Assert.True(reports.IncreaseVote(answers[0].IDPollAnswer));
            answers.RemoveAt(2);
            reports.SavePollAnswers(id, answers, polish);

            // Reading by category with a null poll ID finds the poll. The first answer holds the
            // one vote and the second has none.
            Poll read = reports.GetPoll(null, poll.CategoryID, polish);
            Assert.Equal("Jak oceniasz sklep?", read.Question);
            Assert.Equal(new int[] { 1, 0 }, new int[] { read.Answers[0].Votes, read.Answers[1].Votes });
            Assert.Equal(2, reports.GetPollAnswers(id, polish).Count);
            Assert.Contains(reports.GetPolls(polish), delegate(Poll p) { return p.PollID == id; });
            // Deleting one answer leaves one. After the poll itself is deleted, the lookup by ID
            // returns null.
            Assert.True(reports.DeletePollAnswer(answers[1].IDPollAnswer));
            Assert.Single(reports.GetPoll(id, null, polish).Answers);
            Assert.True(reports.DeletePoll(id));
            Assert.Null(reports.GetPoll(id, null, polish));
        }

        [Fact]
        public void PartnersBannerIsReplacedAndDeleted()
        {
            Shop.Run(PartnerInSite);
        }

        private static void PartnerInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            // Physical banner directory with a trailing slash, so file names can be appended
            // directly.
            string banners = HttpContext.Current.Server.MapPath(Settings.BannersDirectory) + "/";
            Partner partner = new Partner();
            partner.Url = "http://partner.example.com";
            partner.IsActive = true;
            // Saving the same partner with a new file replaces its banner: the old file is removed
            // from disk and the new name is recorded.
            Assert.True(reports.SavePartner(partner, new byte[] { 1 }, "baner.gif"));
            Assert.True(reports.SavePartner(partner, new byte[] { 2 }, "nowy.gif"));
            Assert.False(File.Exists(banners + "baner.gif"));
            Assert.True(File.Exists(banners + "nowy.gif"));
            Assert.Equal("nowy.gif", reports.GetPartner(partner.PartnerID).Name);
            Assert.Equal(Settings.BannersDirectory, reports.GetPartners(true).Find(delegate(Partner p) { return p.PartnerID == partner.PartnerID; }).Directory);
            // Deleting the partner also deletes its banner file.
            Assert.True(reports.DeletePartner(partner.PartnerID));
            Assert.False(File.Exists(banners + "nowy.gif"));
            Assert.DoesNotContain(reports.GetPartners(false), delegate(Partner p) { return p.PartnerID == partner.PartnerID; });
        }

        [Fact]
        public void PageTemplatesComeInTheSessionsLanguage()
        {
            Shop.Run(TemplatesInSite);
        }

        private static void TemplatesInSite()
        {
            // With no language in the session, the title tag comes from the default language's
            // template.
            Assert.Equal("<title>Sklep internetowy</title>", CommonTools.GenerateTitleTag());
            int english = CategoriesTests.AddInactiveLanguage("en-GB");
            // The session entry selects the template language for the footer, and the English
            // TitleTag template has the Url '~/'.
            HttpContext.Current.Session[CommonTools.LANGUAGE_KEY_SESSION] = english;
            Assert.Equal("Online shop - all rights reserved", CommonTools.GeneratePageFooter());
            Assert.Equal("~/", ReportsManager.Instance.GetContentTemplate("TitleTag", english).Url);
            ReportsManager.Instance.DeleteLanguage(english);
        }
    }
}
