using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class NewsletterDAO : DAOBase
    {
        public Dictionary<int, Newsletter> GetNewsletterToSend()
        {
            throw new NotImplementedException();
        }

        public bool DeleteNewsletter(int NewsletterID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteNewsletterEmail(int NewsletterID, string Email)
        {
            throw new NotImplementedException();
        }

        public List<Newsletter> GetNewsletters(int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<NewsletterEmail> GetNewsletterMailingList(int NewsletterID, int Count)
        {
            throw new NotImplementedException();
        }

        public Newsletter GetNewsletter(int NewsletterID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public int SaveNewsletter(Newsletter NewsletterToSave, int LaguageID)
        {
            throw new NotImplementedException();
        }
    }
}
