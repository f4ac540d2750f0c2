using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class NewsDAO : DAOBase
    {
        public News GetNewsByID(int NewsID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public int SaveNews(News NewsToSave, int LaguageID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteNews(int NewsID)
        {
            throw new NotImplementedException();
        }

        public List<News> GetNews(int? LanguageID)
        {
            throw new NotImplementedException();
        }
    }
}
