/*
 * Tests user, customer, payment, shipment, country and voucher handling in the order manager and
 * the reports manager, each body run through Shop.Run. NewUser writes a user, a role and the link
 * between them straight into the database and is shared with other test classes. Customer profiles
 * and vouchers are built on top of such users. The payment test creates shipment types, links them
 * to a payment type, prices them by country and removes them. The voucher test generates codes,
 * pages through them, ties a voucher to an order and applies vouchers to a basket.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class CustomersTests
    {
        /// <summary>
        /// Inserts a user whose e-mail is the user name plus a fixed domain, creates the role only
        /// if no role of that name exists, and adds the user to it. serviceRole marks the role as a
        /// service role, and the new user ID is returned. ON CONFLICT DO NOTHING makes reusing a
        /// role name harmless.
        /// </summary>
        internal static Guid NewUser(string userName, string role, bool serviceRole)
        {
            Guid id = Guid.NewGuid();
            Shop.Scalar("INSERT INTO users (user_id, user_name, email) VALUES (@p0, @p1, @p1 || '@example.com')", id, userName);
            Shop.Scalar("INSERT INTO roles (role_name, is_service) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", role, serviceRole);
            Shop.Scalar("INSERT INTO users_in_roles VALUES (@p0, @p1)", id, role);
            return id;
        }

        [Fact]
        public void UsersAndCustomersAreReadFilteredAndChanged()
        {
            Shop.Run(UsersInSite);
        }

        private static void UsersInSite()
        {
            OrderManager orders = OrderManager.Instance;
            // A user with a service role is added so the service-only filter below has something
            // to return.
            NewUser("sprzedawca1", "Sprzedawca", true);
            Guid clientId = NewUser("klient1", "Klient", false);
            Customer customer = new Customer();
            customer.FirstName = "Jan";
            customer.Surname = "Kowalski";
            customer.Street = "Długa 1";
            customer.ZipCode = "00-001";
            customer.City = "Warszawa";
            customer.CountryID = 1;
            // The company address fields equal the personal ones, so the profile reads back with
            // SameAddress true.
            customer.IsCompany = true;
            customer.CompanyName = "Kowalski sp. z o.o.";
            customer.CompanyStreet = "Długa 1";
            customer.CompanyZipCode = "00-001";
            customer.CompanyCity = "Warszawa";
            Assert.True(orders.AddCustomerToProfile(clientId, customer));

            ShopUser user = orders.GetUserByUserId(clientId, null);
            Assert.Equal("klient1", user.UserName);
            Assert.Equal(new string[] { "Klient" }, user.Roles);
            Assert.True(user.Customer.SameAddress);
            Assert.Equal("Polska", user.Customer.Country);
            // ProviderUserKey holds the user ID as a Guid; an unknown user name gives null.
            Assert.Equal(clientId, (Guid)orders.GetUserByUserName("klient1", null).ProviderUserKey);
            Assert.Null(orders.GetUserByUserName("nikt", null));

            // Clearing IsCompany and updating stores the company name as an empty string.
            user.Customer.IsCompany = false;
            Assert.True(orders.UpdateCustomer(user.Customer));
            Assert.Equal(string.Empty, orders.GetCustomerByUserId(clientId, null).CompanyName);

            // With the first flag true, every returned user has the service role.
            Assert.True(orders.GetUsers(true, "", "", "", true, false, null).TrueForAll(delegate(ShopUser u) { return Array.IndexOf(u.Roles, "Sprzedawca") >= 0; }));
            // The surname, e-mail and city filters match fragments regardless of case, so 'kowal'
            // and 'warszawa' find the one customer.
            ShopUser found = Assert.Single(orders.GetUsers(false, "kowal", "klient1@", "warszawa", true, false, null));
            Assert.Equal("Jan", found.Customer.FirstName);
            Assert.Empty(orders.GetUsers(false, "kowal", "", "", true, true, null));
            // GetAllRoles maps the role name to the same text, and the customer role is not among
            // the service roles.
            Assert.Equal("Klient", orders.GetAllRoles()["Klient"]);
            Assert.False(orders.GetAllServiceRoles().ContainsKey("Klient"));
        }

        [Fact]
        public void PaymentsAllowShipmentsPricedForTheCountrysZone()
        {
            Shop.Run(PaymentsInSite);
        }

        /// <summary>
        /// SaveShipmentType with a null ID creates a shipment without returning its ID, so the ID
        /// is looked up by name. The three prices fill the poland, eu and world parameters.
        /// </summary>
        private static int NewShipment(string name, decimal poland, decimal eu, decimal world)
        {
            OrderManager.Instance.SaveShipmentType(null, name, poland, eu, world, null);
            return OrderManager.Instance.GetShipmentTypes(null).Find(delegate(ShipmentType s) { return s.Name == name; }).ShipmentID;
        }

        private static void PaymentsInSite()
        {
            OrderManager orders = OrderManager.Instance;
            // Both payment types are created with ID 0. The one typed Delayed is left out when
            // both flags of GetPaymentTypes are true.
            Assert.True(orders.SavePaymentType(0, "Przelew bankowy", true, "Transfer", "TR", "przelew.png", null));
            Assert.True(orders.SavePaymentType(0, "Odroczona", true, "Delayed", "OD", null, null));
            int transfer = orders.GetPaymentTypes(false, false, null).Find(delegate(PaymentType p) { return p.Name == "Przelew bankowy"; }).PaymentID;
            Assert.DoesNotContain(orders.GetPaymentTypes(true, true, null), delegate(PaymentType p) { return p.Type == "Delayed"; });
            // GetPaymentName returns 'Przelew', not the name saved for the type.
            Assert.Equal(PaymentGroups.Transfer, orders.GetPaymentGroup(transfer));
            Assert.Equal("Przelew", orders.GetPaymentName(transfer));
            Assert.Equal("Płatność online", orders.GetPaymentGroupString(PaymentGroups.Online));
            // Saving with the existing ID updates the type: its group becomes Online and, with the
            // third argument now false, it no longer appears when the second flag of
            // GetPaymentTypes is true.
            Assert.True(orders.SavePaymentType(transfer, "Przelew", false, "Online", "TR", null, null));
            Assert.Equal(PaymentGroups.Online, orders.GetPaymentGroup(orders.GetPaymentType(transfer, null).PaymentID));
            Assert.DoesNotContain(orders.GetPaymentTypes(false, true, null), delegate(PaymentType p) { return p.PaymentID == transfer; });

            // Courier prices are 15, 50 and 0; post prices are 10, 30 and 60.
            int courier = NewShipment("Kurier", 15m, 50m, 0m);
            int post = NewShipment("Poczta", 10m, 30m, 60m);
            Assert.True(orders.SaveShipmentPossibility(transfer, courier));
            Assert.True(orders.SaveShipmentPossibility(transfer, post));
            PaymentType withShipments = orders.GetPaymentTypes(false, false, true, null).Find(delegate(PaymentType p) { return p.PaymentID == transfer; });
            Assert.Equal(2, withShipments.ShipmentPosibilities.Count);
            // Country -1 is accepted. Country 20, which appears in the EU list below, is accepted
            // for courier. Country 32 is refused for courier, whose third price is 0, and accepted
            // for post, whose third price is 60.
            Assert.True(orders.CheckShipmentPossiblities(courier, transfer, -1));
            Assert.True(orders.CheckShipmentPossiblities(courier, transfer, 20));
            Assert.False(orders.CheckShipmentPossiblities(courier, transfer, 32));
            Assert.True(orders.CheckShipmentPossiblities(post, transfer, 32));
            // Once the post link is deleted, that combination is refused even for country 1, and
            // one possibility remains.
            Assert.True(orders.DeleteShipmentPossibility(transfer, post));
            Assert.False(orders.CheckShipmentPossiblities(post, transfer, 1));
            Assert.Single(orders.GetShipmentPossibilities(transfer, null));

            // Updating the post shipment raises its home price from 10 to 12.
            Assert.True(orders.SaveShipmentType(post, "Poczta Polska", 12m, 30m, 60m, null));
            Assert.Equal(12m, orders.GetShipmentType(post, null).CountryShipmentPrice);
            Assert.True(orders.DeleteShipmentType(post));
            Assert.Null(orders.GetShipmentType(post, null));
            Assert.True(orders.DeletePaymentType(transfer));

            ReportsManager reports = ReportsManager.Instance;
            // Expects 32 countries, with ID 20 named 'Niemcy' and in the EU list, and ID 28
            // outside it.
            Assert.Equal(32, reports.GetCountries(null).Count);
            Assert.Equal("Niemcy", reports.GetCountryNameById(20, null).Name);
            Assert.Contains(20, reports.GetUECountriesIDs());
            Assert.DoesNotContain(28, reports.GetUECountriesIDs());
        }

        [Fact]
        public void VouchersAreGeneratedFoundAndIncludedInTheBasket()
        {
            Shop.Run(VouchersInSite);
        }

        private static void VouchersInSite()
        {
            OrderManager orders = OrderManager.Instance;
            // Index 2 of the voucher type list is expected to carry the value voucher's text.
            Assert.Equal("Bon kwotowy", orders.GetAllVoucherTypes()[2].Text);
            Voucher percent = new Voucher();
            percent.Type = VoucherType.Percent;
            percent.Value = 90m;
            // Generates ten 90% vouchers, each with a distinct code.
            Assert.True(orders.GenerateVouchers(percent, 10));
            List<Voucher> generated = orders.GetLastGeneratedVouchers();
            Assert.Equal(10, generated.Count);
            Assert.NotEqual(generated[0].Code, generated[1].Code);
            // Lookup by code ignores case. With the second argument true the unused voucher is not
            // found, and codes such as '%%%%%%%%' or 'ab-c' return null.
            Assert.Equal(generated[3].IdVoucher, orders.GetVoucherByGuid(generated[3].Code.ToUpper(), false).IdVoucher);
            Assert.Null(orders.GetVoucherByGuid(generated[3].Code, true));
            Assert.Null(orders.GetVoucherByGuid("%%%%%%%%", false));
            Assert.Null(orders.GetVoucherByGuid("ab-c", false));
            // The ID list is filtered before use, so the 'x' entry is skipped and two vouchers
            // come back.
            Assert.Equal(2, orders.GetVouchersByIDs(generated[0].IdVoucher + ",x," + generated[1].IdVoucher).Count);

            // A page number past the end is pulled back to the last page. With 10 vouchers and 4
            // per page, pageNumber becomes (10 + 3) / 4 = 3, and that page holds 10 - 2 * 4 = 2
            // vouchers.
            int pageNumber = 100;
            int count;
            List<Voucher> page = orders.GetVouchers(ref pageNumber, 4, out count, false);
            Assert.Equal((count + 3) / 4, pageNumber);
            Assert.Equal(count - (pageNumber - 1) * 4, page.Count);

            // An empty realization row serves as the order that both generates and then uses the
            // value voucher.
            object order = Shop.Scalar("INSERT INTO realizations DEFAULT VALUES RETURNING realization_id");
            Voucher value = new Voucher();
            value.Type = VoucherType.Value;
            value.Value = 30m;
            value.GeneratedRealizationId = (int)order;
            Customer owner = new Customer();
            // AddCustomerToProfile fills owner.IDCustomer, which ties the voucher to that
            // customer.
            orders.AddCustomerToProfile(NewUser("klient2", "Klient", false), owner);
            value.CustomerId = owner.IDCustomer;
            // SaveVoucher returns the new ID. The second save on the same object marks it as used
            // in the same order.
            int valueId = orders.SaveVoucher(value);
            Assert.Equal(valueId, orders.GetGeneratedRealizationVoucher((int)order).IdVoucher);
            value.Used = true;
            value.UsedRealizationId = (int)order;
            orders.SaveVoucher(value);
            Assert.True(orders.GetUsedRealizationVoucher((int)order).Used);
            Assert.Equal(valueId, Assert.Single(orders.GetCustomerVouchers(owner.IDCustomer)).IdVoucher);

            // The basket is in the order C, A, B, with gross prices 5, 100 and 50.
            List<BasketItem> basket = new List<BasketItem> { new BasketItem(3, "C", 5m, 1, 23m), new BasketItem(1, "A", 100m, 1, 23m), new BasketItem(2, "B", 50m, 1, 23m) };
            // The 90% voucher leaves 10% of each price: 0.5, 10 and 5, in basket order.
            List<BasketItem> discounted = orders.IncludeVoucherToOrder(basket, percent);
            Assert.Equal(new decimal[] { 0.5m, 10m, 5m }, new decimal[] { discounted[0].PriceBrutto, discounted[1].PriceBrutto, discounted[2].PriceBrutto });
            // The value voucher takes 4, 16 and 10 off, 30 in all, giving 1, 84 and 40. These
            // start from the original prices, so the first call left the basket unchanged.
            discounted = orders.IncludeVoucherToOrder(basket, value);
            Assert.Equal(new decimal[] { 1m, 84m, 40m }, new decimal[] { discounted[0].PriceBrutto, discounted[1].PriceBrutto, discounted[2].PriceBrutto });
        }
    }
}
