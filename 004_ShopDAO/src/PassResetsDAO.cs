using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class PassResetsDAO : DAOBase
    {
        public bool ResetPass(Guid guid, string code)
        {
            throw new NotImplementedException();
        }

        public string GetPassReset(Guid guid)
        {
            throw new NotImplementedException();
        }

        public bool FinishPassReset(Guid guid)
        {
            throw new NotImplementedException();
        }
    }
}
