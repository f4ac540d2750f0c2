using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class VatRatesDAO : DAOBase
    {
        public VatRate GetVatRate(int VatRateID)
        {
            throw new NotImplementedException();
        }

        public List<VatRate> GetVatRates()
        {
            throw new NotImplementedException();
        }

        public bool SaveVatRate(VatRate vatRate)
        {
            throw new NotImplementedException();
        }

        public bool DeleteVatRate(int VatRateID)
        {
            throw new NotImplementedException();
        }
    }
}
