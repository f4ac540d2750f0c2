using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class InvoiceDAO : DAOBase
    {
        public int GetInvoiceNumber()
        {
            throw new NotImplementedException();
        }

        public void UpdateInvoiceNumber(int newInvoiceNumber)
        {
            throw new NotImplementedException();
        }

        public bool CreateInvoice(int RealizationID, bool RenewInvoiceNumber)
        {
            throw new NotImplementedException();
        }
    }
}
