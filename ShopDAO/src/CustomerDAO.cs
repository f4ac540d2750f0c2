/*
 * Maps customer records, the customer data stored with each order, and user accounts with their
 * roles to model objects. Writes bind the customer fields positionally through Values, in the
 * column order of CustomerColumns. The newsletter statement reads three of those positions, so it
 * can run in the same parameter array as the insert or the update. Reads share ReadCustomer, which
 * every query feeding it satisfies by also selecting a country name column. Each query opens its
 * own connection, and GetUsers issues one more query per user for its roles.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class CustomerDAO : DAOBase
    {
        private const string CustomerColumns = "first_name, surname, street, city, zip_code, country_id, email, phone, prefered_language_id, is_company, " +
            "company_name, company_nip, company_street, company_city, company_zip_code, news_subscription";

        /// <summary>Reads the customer columns; country is the name of the customer's country.</summary>
        internal static Customer ReadCustomer(NpgsqlDataReader reader)
        {
            // The reader must contain every column read below, country included; a NULL column
            // gives null, 0 or false through Get.
            Customer customer = new Customer();
            customer.FirstName = Get<string>(reader, "first_name");
            customer.Surname = Get<string>(reader, "surname");
            customer.Street = Get<string>(reader, "street");
            customer.City = Get<string>(reader, "city");
            customer.ZipCode = Get<string>(reader, "zip_code");
            customer.CountryID = Get<int>(reader, "country_id");
            customer.Country = Get<string>(reader, "country");
            customer.Email = Get<string>(reader, "email");
            customer.Phone = Get<string>(reader, "phone");
            customer.PreferedLanguageID = Get<int?>(reader, "prefered_language_id");
            customer.IsCompany = Get<bool>(reader, "is_company");
            customer.CompanyName = Get<string>(reader, "company_name");
            customer.CompanyNIP = Get<string>(reader, "company_nip");
            customer.CompanyStreet = Get<string>(reader, "company_street");
            customer.CompanyCity = Get<string>(reader, "company_city");
            customer.CompanyZipCode = Get<string>(reader, "company_zip_code");
            customer.NewsSubscription = Get<bool>(reader, "news_subscription");
            return customer;
        }

        private static object[] Values(Customer customer)
        {
            // Sixteen values, @p0 to @p15; callers append the user or customer ID as @p16.
            return new object[] { customer.FirstName, customer.Surname, customer.Street, customer.City, customer.ZipCode, customer.CountryID, customer.Email,
                customer.Phone, customer.PreferedLanguageID, customer.IsCompany, customer.CompanyName, customer.CompanyNIP, customer.CompanyStreet,
                customer.CompanyCity, customer.CompanyZipCode, customer.NewsSubscription };
        }

        /// <summary>Puts the customer's email (@p6) with the language (@p8) among the newsletter's subscribers, or takes it off, as news_subscription (@p15) says.</summary>
        private const string Subscription = "INSERT INTO newsletter_subscribers (email, language_id) SELECT @p6, @p8 WHERE @p15 AND @p6::varchar IS NOT NULL " +
            "ON CONFLICT (email) DO UPDATE SET language_id = excluded.language_id; DELETE FROM newsletter_subscribers WHERE email = @p6 AND NOT @p15";

        private static readonly string CustomerSelect = "SELECT c.*, " + Text("country", "c.country_id", "name") + " AS country FROM customers c ";

        /// <summary>The customer of the order as ordered, with the order's delivery address.</summary>
        public Customer GetRealizationCustomer(int RealizationID)
        {
            // The single ID goes through the same list parsing as the plural method, with a null
            // language.
            List<Customer> customers = GetCustomersByRealizartionIDs(RealizationID.ToString(), null);
            return customers.Count > 0 ? customers[0] : null;
        }

        /// <summary>The customers of the orders of the comma-separated ID list (what is not a number is left out).</summary>
        public List<Customer> GetCustomersByRealizartionIDs(string RealizationIDs, int? languageID)
        {
            // r.* supplies the customer columns, and the a_ aliases keep the address fields from
            // colliding with same-named customer columns. An ID list with no numbers becomes an
            // empty array, which matches no order and gives an empty list.
            return Query<Customer>("SELECT r.*, " + Country("r.country_id") + " AS country, a.address_id, a.first_name AS a_first_name, a.last_name, a.street AS a_street, " +
                "a.zip_code AS a_zip_code, a.city AS a_city, a.country_id AS a_country_id, " + Country("a.country_id") + " AS a_country, a.phone AS a_phone " +
                "FROM realizations r JOIN realization_addresses a ON a.realization_id = r.realization_id WHERE r.realization_id = ANY(@p1) ORDER BY r.realization_id",
                delegate(NpgsqlDataReader reader)
                {
                    Customer customer = ReadCustomer(reader);
                    customer.RealizationID = Get<int>(reader, "realization_id");
                    customer.RealizationAddress = new RealizationAddress();
                    customer.RealizationAddress.IDRealizationAddress = Get<int>(reader, "address_id");
                    customer.RealizationAddress.FirstName = Get<string>(reader, "a_first_name");
                    customer.RealizationAddress.LastName = Get<string>(reader, "last_name");
                    customer.RealizationAddress.Street = Get<string>(reader, "a_street");
                    customer.RealizationAddress.ZipCode = Get<string>(reader, "a_zip_code");
                    customer.RealizationAddress.City = Get<string>(reader, "a_city");
                    customer.RealizationAddress.CountryID = Get<int>(reader, "a_country_id");
                    customer.RealizationAddress.Country = Get<string>(reader, "a_country");
                    // A missing phone number becomes an empty string rather than null.
                    customer.RealizationAddress.Phone = Get<string>(reader, "a_phone") ?? string.Empty;
                    return customer;
                }, languageID, IDs(RealizationIDs));
        }

        /// <summary>SQL of the name of a country; -1 is Poland, as OrderManager.NewOrder sets it.</summary>
        private static string Country(string column)
        {
            return Text("country", "CASE WHEN " + column + " = -1 THEN 1 ELSE " + column + " END", "name");
        }

        /// <summary>Adds the customer data to the profile of the user profileId.</summary>
        public bool AddCustomerToProfile(System.Guid profileId, Customer customer)
        {
            // Copied to a list so that user_id can be appended as @p16.
            List<object> values = new List<object>(Values(customer));
            values.Add(profileId);
            // The insert and the newsletter statement run as one command on one parameter array;
            // Scalar returns the first column of the first row, which is the new customer_id.
            customer.IDCustomer = (int)Scalar("INSERT INTO customers (" + CustomerColumns + ", user_id) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, " +
                "@p10, @p11, @p12, @p13, @p14, @p15, @p16) RETURNING customer_id; " + Subscription, values.ToArray());
            return true;
        }

        public Customer GetCustomerByUserId(System.Guid userId, int? languageID)
        {
            // The language goes in @p0 for the country name and the user ID in @p1; no customer
            // for the user gives null.
            return QueryOne<Customer>(CustomerSelect + "WHERE user_id = @p1", delegate(NpgsqlDataReader reader)
            {
                Customer customer = ReadCustomer(reader);
                customer.IDCustomer = Get<int>(reader, "customer_id");
                return customer;
            }, languageID, userId);
        }

        public bool UpdateCustomer(Customer customer)
        {
            List<object> values = new List<object>(Values(customer));
            values.Add(customer.IDCustomer);
            // If no customer row has that ID, nothing else runs, the newsletter stays untouched,
            // and false is returned.
            if (Execute("UPDATE customers SET (" + CustomerColumns + ") = (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15) " +
                "WHERE customer_id = @p16", values.ToArray()) == 0)
                return false;
            // Runs separately on the same array; @p16 is not used by this statement.
            Execute(Subscription, values.ToArray());
            return true;
        }

        /// <summary>
        /// The shop's staff (users in a service role) or its customers, whose last name, email and address (street, zip code
        /// or city) contain the given texts, approved and locked as asked.
        /// </summary>
        public List<ShopUser> GetUsers(bool shopService, string lastName, string email, string address, bool accountApproved, bool accountLocked, int? languageID)
        {
            // With shopService true, @p1 = EXISTS keeps users holding any service role; with false
            // it keeps those holding none. COALESCE turns missing customer fields into empty
            // strings, so a user without a customer row matches only empty text filters. The
            // address filter searches street, zip code and city joined by spaces, and u.email is
            // aliased because c.* also has an email column.
            List<ShopUser> users = Query<ShopUser>("SELECT u.user_id, u.user_name, u.email AS user_email, u.is_approved, u.is_locked_out, c.*, " + Text("country", "c.country_id", "name") + " AS country " +
                "FROM users u LEFT JOIN customers c ON c.user_id = u.user_id " +
                "WHERE @p1 = EXISTS (SELECT 1 FROM users_in_roles ur JOIN roles r ON r.role_name = ur.role_name WHERE ur.user_id = u.user_id AND r.is_service) " +
                "AND COALESCE(c.surname, '') ILIKE '%' || @p2 || '%' AND COALESCE(u.email, '') ILIKE '%' || @p3 || '%' " +
                "AND COALESCE(c.street, '') || ' ' || COALESCE(c.zip_code, '') || ' ' || COALESCE(c.city, '') ILIKE '%' || @p4 || '%' " +
                "AND u.is_approved = @p5 AND u.is_locked_out = @p6 ORDER BY u.user_name", delegate(NpgsqlDataReader reader)
                {
                    ShopUser user = new ShopUser();
                    user.ProviderUserKey = Get<Guid>(reader, "user_id");
                    user.UserName = Get<string>(reader, "user_name");
                    user.Email = Get<string>(reader, "user_email");
                    user.IsApproved = Get<bool>(reader, "is_approved");
                    user.IsLockedOut = Get<bool>(reader, "is_locked_out");
                    // A user without a customer row gets a NULL customer_id from the left join,
                    // and Customer stays unset.
                    if (!(reader["customer_id"] is DBNull))
                    {
                        user.Customer = ReadCustomer(reader);
                        user.Customer.IDCustomer = Get<int>(reader, "customer_id");
                    }
                    return user;
                }, languageID, shopService, lastName ?? "", email ?? "", address ?? "", accountApproved, accountLocked);
            // One extra query per listed user fills its role names.
            foreach (ShopUser user in users)
                user.Roles = Query<string>("SELECT role_name FROM users_in_roles WHERE user_id = @p0 ORDER BY role_name", ReadString, user.ProviderUserKey).ToArray();
            return users;
        }

        private static string ReadString(NpgsqlDataReader reader)
        {
            return reader.GetString(0);
        }

        /// <summary>The roles: name and description.</summary>
        public Dictionary<string, string> GetAllRoles()
        {
            return Roles("WHERE true");
        }

        /// <summary>The roles of the shop's staff: name and description.</summary>
        public Dictionary<string, string> GetAllServiceRoles()
        {
            return Roles("WHERE is_service");
        }

        private Dictionary<string, string> Roles(string condition)
        {
            Dictionary<string, string> roles = new Dictionary<string, string>();
            // COALESCE falls back to the role name when a role has no description; Dictionary.Add
            // throws if a role name came back twice.
            foreach (string[] role in Query<string[]>("SELECT role_name, COALESCE(description, role_name) FROM roles " + condition + " ORDER BY role_name",
                delegate(NpgsqlDataReader reader) { return new string[] { reader.GetString(0), reader.GetString(1) }; }))
                roles.Add(role[0], role[1]);
            return roles;
        }
    }
}
