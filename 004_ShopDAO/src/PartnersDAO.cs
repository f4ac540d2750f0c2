using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class PartnersDAO : DAOBase
    {
        public List<Partner> GetPartners(bool onlyActive)
        {
            throw new NotImplementedException();
        }

        public bool SavePartner(Partner partner)
        {
            throw new NotImplementedException();
        }

        public Partner GetPartner(int PartnerId)
        {
            throw new NotImplementedException();
        }

        public bool DeletePartner(int PartnerId)
        {
            throw new NotImplementedException();
        }
    }
}
