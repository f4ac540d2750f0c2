using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class SpecimenDAO : DAOBase
    {
        public List<ProductBatch> DeliveryProductForHistory(int deliveryId, bool isReturn, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<ProductBatch> DeliveryProductForStorage(int categoryId, ProductBatch.SortExpresion sortExpression, bool Ascending, int productId, string ProductName, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<ProductBatch> DeliveryProductInStock(int ProductID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<Specimen> GetRealizationOrderedSpecimens(int RealizationID, int ProductID, int LanguageID)
        {
            throw new NotImplementedException();
        }
    }
}
