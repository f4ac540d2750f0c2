using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class ProducerDAO : DAOBase
    {
        public List<Producer> GetProducers(bool GetProductsCount, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<Producer> GetProducersWithCategories(int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public int SaveProducer(int IDproducer, string Name, int LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteProducer(int ID)
        {
            throw new NotImplementedException();
        }

        public bool CheckIfProducerProductExist(int ProducerId)
        {
            throw new NotImplementedException();
        }

        public List<Producer> GetProducersByCategory(int _categoryId, int? LanguageID)
        {
            throw new NotImplementedException();
        }
    }
}
