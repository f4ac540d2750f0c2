/*
 * A shop user's account data, roles and customer record.
 */
using System.Web.Security;

namespace ShopModel
{
    public class ShopUser
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public object ProviderUserKey { get; set; }
        public bool IsApproved { get; set; }
        public bool IsLockedOut { get; set; }
        public Customer Customer { get; set; }
        public string[] Roles { get; set; }

        public ShopUser()
        {
        }

        /// <summary>
        /// Copies five account values from the membership user. Customer and Roles stay null, and a
        /// null user throws a NullReferenceException.
        /// </summary>
        public ShopUser(MembershipUser user)
        {
            UserName = user.UserName;
            Email = user.Email;
            ProviderUserKey = user.ProviderUserKey;
            IsApproved = user.IsApproved;
            IsLockedOut = user.IsLockedOut;
        }
    }
}
