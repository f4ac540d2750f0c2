// Stand-in for the web site's role service (the SQL Server role provider of ASP.NET), which can't be had here:
// a role provider over the shop database's role tables with just what Roles.GetRolesForUser reaches.
// Every other member throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Web.Security;
using Npgsql;

namespace ShopMembership
{
    public class ShopRoleProvider : RoleProvider
    {
        /// <summary>
        /// The user name is not checked and roles are not filtered by application, unlike
        /// SqlRoleProvider, which throws on a null or empty user name.
        /// </summary>
        public override string[] GetRolesForUser(string username)
        {
            List<string> roles = new List<string>();
            using (NpgsqlConnection connection = new NpgsqlConnection())
            using (NpgsqlDataReader reader = ShopMembershipProvider.Command(connection, "SELECT r.role_name FROM users_in_roles r JOIN users u ON u.user_id = r.user_id " +
                "WHERE u.user_name = @p0 ORDER BY r.role_name", username).ExecuteReader())
            {
                while (reader.Read()) roles.Add(reader.GetString(0));
            }
            return roles.ToArray();
        }

        public override string ApplicationName { get { return "/"; } set { throw new NotSupportedException(); } }
        public override void AddUsersToRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
        public override void CreateRole(string roleName) { throw new NotSupportedException(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
        public override string[] GetAllRoles() { throw new NotSupportedException(); }
        public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
        public override bool IsUserInRole(string username, string roleName) { throw new NotSupportedException(); }
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
        public override bool RoleExists(string roleName) { throw new NotSupportedException(); }
    }
}
