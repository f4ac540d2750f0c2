// Stand-in for the web site's sign-in service (the SQL Server membership provider of ASP.NET), which can't be had
// here: a membership provider over the shop database's users table with just what Membership.GetUser(Guid) and
// Membership.GetUser(string) reach. Every other member throws NotSupportedException.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.Security;
using Npgsql;

namespace ShopMembership
{
    public class ShopMembershipProvider : MembershipProvider
    {
        public override void Initialize(string name, NameValueCollection config)
        {
            // Hands the base an empty collection, so every configured attribute is dropped, and
            // the connection string is always "ShopConnectionString". SqlMembershipProvider
            // instead reads connectionStringName and applicationName from config and throws on
            // unknown attributes.
            base.Initialize(name, new NameValueCollection());
        }

        internal static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object parameter)
        {
            connection.ConnectionString = ConfigurationManager.ConnectionStrings["ShopConnectionString"].ConnectionString;
            connection.Open();
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            command.Parameters.AddWithValue("p0", parameter);
            return command;
        }

        private MembershipUser Find(string condition, object parameter)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection())
            using (NpgsqlDataReader reader = Command(connection, "SELECT * FROM users WHERE " + condition, parameter).ExecuteReader())
            {
                if (!reader.Read()) return null;
                DateTime lastActivity = (DateTime)reader["last_activity_date"];
                // Comment and password question are null, last login equals last activity, and the
                // password-change and lockout dates are DateTime.MinValue, where
                // SqlMembershipProvider returns the stored values.
                return new MembershipUser(Name, (string)reader["user_name"], reader["user_id"], reader["email"] as string, null, null,
                    (bool)reader["is_approved"], (bool)reader["is_locked_out"], (DateTime)reader["creation_date"], lastActivity, lastActivity,
                    DateTime.MinValue, DateTime.MinValue);
            }
        }

        /// <summary>
        /// userIsOnline is ignored and the key is not checked. SqlMembershipProvider updates the
        /// last activity date when userIsOnline is true and throws for a null or non-Guid key.
        /// </summary>
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            return Find("user_id = @p0", providerUserKey);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            return Find("user_name = @p0", username);
        }

        public override string ApplicationName { get { return "/"; } set { throw new NotSupportedException(); } }
        public override bool EnablePasswordReset { get { throw new NotSupportedException(); } }
        public override bool EnablePasswordRetrieval { get { throw new NotSupportedException(); } }
        public override int MaxInvalidPasswordAttempts { get { throw new NotSupportedException(); } }
        public override int MinRequiredNonAlphanumericCharacters { get { throw new NotSupportedException(); } }
        public override int MinRequiredPasswordLength { get { throw new NotSupportedException(); } }
        public override int PasswordAttemptWindow { get { throw new NotSupportedException(); } }
        public override MembershipPasswordFormat PasswordFormat { get { throw new NotSupportedException(); } }
        public override string PasswordStrengthRegularExpression { get { throw new NotSupportedException(); } }
        public override bool RequiresQuestionAndAnswer { get { throw new NotSupportedException(); } }
        public override bool RequiresUniqueEmail { get { throw new NotSupportedException(); } }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
        public override bool ValidateUser(string username, string password) { throw new NotSupportedException(); }
    }
}
