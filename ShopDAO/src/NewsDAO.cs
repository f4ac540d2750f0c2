/*
 * Loads news items with their title and content in one language from the shared texts table, and
 * saves or deletes them. The news row itself holds only the ID and date. The texts are written per
 * language through SaveText, keyed by the entity name "news".
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class NewsDAO : DAOBase
    {
        /// <summary>
        /// Shared SELECT head; each query appends its own WHERE or ORDER BY after the trailing
        /// space.
        /// </summary>
        private static readonly string NewsSelect = "SELECT news_id, date, " + Text("news", "news_id", "title") + " AS title, " + Text("news", "news_id", "content") + " AS content FROM news ";

        private static News ReadNews(NpgsqlDataReader reader)
        {
            News news = new News();
            news.NewsID = Get<int>(reader, "news_id");
            news.Date = Get<DateTime>(reader, "date");
            news.Title = Get<string>(reader, "title");
            news.Content = Get<string>(reader, "content");
            return news;
        }

        public News GetNewsByID(int NewsID, int? LanguageID)
        {
            // The arguments bind to @p0 and @p1 in order, so the language goes first, leaving the
            // ID as @p1.
            return QueryOne<News>(NewsSelect + "WHERE news_id = @p1", ReadNews, LanguageID, NewsID);
        }

        /// <summary>Saves a new news item (NewsID null) or its texts in the language; returns its ID.</summary>
        public int SaveNews(News NewsToSave, int LaguageID)
        {
            // A new item gets its row first, so the texts below have an ID to attach to.
            if (NewsToSave.NewsID == null)
                NewsToSave.NewsID = (int)Scalar("INSERT INTO news DEFAULT VALUES RETURNING news_id");
            SaveText("news", NewsToSave.NewsID.Value, "title", LaguageID, NewsToSave.Title);
            SaveText("news", NewsToSave.NewsID.Value, "content", LaguageID, NewsToSave.Content);
            return NewsToSave.NewsID.Value;
        }

        public bool DeleteNews(int NewsID)
        {
            // The texts are removed as well, because they are keyed only by entity name and ID and
            // would otherwise stay behind.
            return Execute("DELETE FROM news WHERE news_id = @p0; DELETE FROM texts WHERE entity = 'news' AND entity_id = @p0", NewsID) > 0;
        }

        /// <summary>The news, the newest first.</summary>
        public List<News> GetNews(int? LanguageID)
        {
            return Query<News>(NewsSelect + "ORDER BY date DESC, news_id DESC", ReadNews, LanguageID);
        }
    }
}
