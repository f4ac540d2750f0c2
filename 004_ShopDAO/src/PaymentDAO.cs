using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class PaymentDAO : DAOBase
    {
        public bool SavePaymentType(int id, string name, bool active, string type, string code, string icon, int? languageID)
        {
            throw new NotImplementedException();
        }

        public bool DeletePaymentType(int id)
        {
            throw new NotImplementedException();
        }

        public List<PaymentType> GetPaymentTypes(bool forClient, bool onlyActive, int? languageID)
        {
            throw new NotImplementedException();
        }

        public PaymentType GetPaymentType(int PaymentID, int? languageID)
        {
            throw new NotImplementedException();
        }

        public string GetPaymentTypeName(int paymentID)
        {
            throw new NotImplementedException();
        }
    }
}
