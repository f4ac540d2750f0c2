/*
 * Manages newsletters, their per-language texts and a mailing list per newsletter in
 * newsletter_emails. Creating a newsletter copies the current subscribers into its mailing list in
 * the same statement. GetNewsletterToSend picks the lowest newsletter ID still on that list.
 * GetNewsletterMailingList reads recipients in batches and DeleteNewsletterEmail removes one. Once
 * all of a newsletter's emails are deleted, it is no longer picked.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class NewsletterDAO : DAOBase
    {
        private static readonly string NewsletterSelect = "SELECT newsletter_id, date, " + Text("newsletter", "newsletter_id", "title") + " AS title, " +
            Text("newsletter", "newsletter_id", "content") + " AS content FROM newsletters ";

        private static Newsletter ReadNewsletter(NpgsqlDataReader reader)
        {
            Newsletter newsletter = new Newsletter();
            newsletter.NewsID = Get<int>(reader, "newsletter_id");
            newsletter.Date = Get<DateTime>(reader, "date");
            newsletter.Title = Get<string>(reader, "title");
            newsletter.Content = Get<string>(reader, "content");
            return newsletter;
        }

        /// <summary>The oldest newsletter that has recipients left, in each language it is written in (key: the language's ID).</summary>
        public Dictionary<int, Newsletter> GetNewsletterToSend()
        {
            Dictionary<int, Newsletter> newsletters = new Dictionary<int, Newsletter>();
            // min over the mailing list table gives the lowest newsletter ID that still has
            // recipients.
            object id = Scalar("SELECT min(newsletter_id) FROM newsletter_emails");
            if (id != null)
                foreach (int languageId in Query<int>("SELECT language_id FROM texts WHERE entity = 'newsletter' AND field = 'title' AND entity_id = @p0", ReadInt, id))
                    newsletters.Add(languageId, GetNewsletter((int)id, languageId));
            return newsletters;
        }

        public bool DeleteNewsletter(int NewsletterID)
        {
            return Execute("DELETE FROM newsletters WHERE newsletter_id = @p0; DELETE FROM texts WHERE entity = 'newsletter' AND entity_id = @p0", NewsletterID) > 0;
        }

        /// <summary>Takes the email off the newsletter's mailing list.</summary>
        public bool DeleteNewsletterEmail(int NewsletterID, string Email)
        {
            // Removes one recipient row, so the result says whether that email was still on the
            // list.
            return Execute("DELETE FROM newsletter_emails WHERE newsletter_id = @p0 AND email = @p1", NewsletterID, Email) > 0;
        }

        public List<Newsletter> GetNewsletters(int? LanguageID)
        {
            return Query<Newsletter>(NewsletterSelect + "ORDER BY date DESC, newsletter_id DESC", ReadNewsletter, LanguageID);
        }

        /// <summary>The first Count recipients left on the newsletter's mailing list.</summary>
        public List<NewsletterEmail> GetNewsletterMailingList(int NewsletterID, int Count)
        {
            // Ordered by email, so calls made while the list is unchanged return the same batch;
            // Count binds to LIMIT as @p1.
            return Query<NewsletterEmail>("SELECT * FROM newsletter_emails WHERE newsletter_id = @p0 ORDER BY email LIMIT @p1", delegate(NpgsqlDataReader reader)
            {
                NewsletterEmail email = new NewsletterEmail();
                email.NewsID = Get<int>(reader, "newsletter_id");
                email.Email = Get<string>(reader, "email");
                email.PrefferedLanguageID = Get<int>(reader, "language_id");
                return email;
            }, NewsletterID, Count);
        }

        public Newsletter GetNewsletter(int NewsletterID, int? LanguageID)
        {
            // The language binds as @p0 for the texts in NewsletterSelect, and the ID as @p1.
            return QueryOne<Newsletter>(NewsletterSelect + "WHERE newsletter_id = @p1", ReadNewsletter, LanguageID, NewsletterID);
        }

        /// <summary>Saves a new newsletter (NewsID null; the subscribers make its mailing list) or its texts in the language; returns its ID.</summary>
        public int SaveNewsletter(Newsletter NewsletterToSave, int LaguageID)
        {
            if (NewsletterToSave.NewsID == null)
                NewsletterToSave.NewsID = (int)Scalar("WITH n AS (INSERT INTO newsletters DEFAULT VALUES RETURNING newsletter_id), " +
                    "e AS (INSERT INTO newsletter_emails (newsletter_id, email, language_id) SELECT n.newsletter_id, s.email, s.language_id FROM n, newsletter_subscribers s) " +
                    "SELECT newsletter_id FROM n");
            // Texts are saved only in the given language; other languages keep what they had.
            SaveText("newsletter", NewsletterToSave.NewsID.Value, "title", LaguageID, NewsletterToSave.Title);
            SaveText("newsletter", NewsletterToSave.NewsID.Value, "content", LaguageID, NewsletterToSave.Content);
            return NewsletterToSave.NewsID.Value;
        }
    }
}
