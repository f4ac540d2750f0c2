using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class CustomerDAO : DAOBase
    {
        public Customer GetRealizationCustomer(int RealizationID)
        {
            throw new NotImplementedException();
        }

        public List<Customer> GetCustomersByRealizartionIDs(string RealizationIDs, int? languageID)
        {
            throw new NotImplementedException();
        }

        public bool AddCustomerToProfile(System.Guid profileId, Customer customer)
        {
            throw new NotImplementedException();
        }

        public Customer GetCustomerByUserId(System.Guid userId, int? languageID)
        {
            throw new NotImplementedException();
        }

        public bool UpdateCustomer(Customer customer)
        {
            throw new NotImplementedException();
        }

        public List<ShopUser> GetUsers(bool shopService, string lastName, string email, string address, bool accountApproved, bool accountLocked, int? languageID)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetAllRoles()
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetAllServiceRoles()
        {
            throw new NotImplementedException();
        }
    }
}
