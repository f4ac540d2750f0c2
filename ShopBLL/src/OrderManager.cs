/*
 * A single shared business layer over six DAOs (orders, payments, customers, invoices, shipments
 * and vouchers), reached through Instance. Most methods pass their arguments straight to one DAO.
 * The logic kept here normalizes a customer's company fields before saving or ordering and derives
 * SameAddress when reading. It also merges a Membership user, its roles and its customer record
 * into a ShopUser. Payment type names are mapped to groups and to localized text, and
 * voucher-discounted basket prices are computed. NewOrder reads the session id from
 * HttpContext.Current, so it must run inside a web request that has session state.
 */
using System.Collections.Generic;
using ShopDAO;
using ShopModel;
using System.Web.Security;
using System.Web;
using System.Web.UI.WebControls;

namespace ShopBLL
{
    public class OrderManager
    {
        /// <summary>
        /// These DAOs are created once in the private constructor and shared by every caller of the
        /// singleton, so they are used from many requests at once.
        /// </summary>
        private OrderDAO orderDao;
        private PaymentDAO paymentDao;
        private CustomerDAO customerDao;
        private InvoiceDAO invoiceDao;
        private ShipmentDAO shipmentDao;
        private VoucherDAO voucherDao;
        /// <summary>
        /// Loaded once, when the type is first used. The payment-name methods below read their
        /// display strings from it, and ResourceManager.GetString returns null for any key the
        /// resource set lacks.
        /// </summary>
        static System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Resources.Language", System.Reflection.Assembly.Load("App_GlobalResources"));

        private static OrderManager _Instance;
        private OrderManager()
        {
            this.orderDao = new OrderDAO();
            this.paymentDao = new PaymentDAO();
            this.customerDao = new CustomerDAO();
            this.invoiceDao = new InvoiceDAO();
            this.shipmentDao = new ShipmentDAO();
            this.voucherDao = new VoucherDAO();
        }

        public static OrderManager Instance
        {
            get
            {
                // Same pattern as the basket manager: every read of Instance takes the type lock,
                // and only the first creates the object.
                lock (typeof(OrderManager))
                    if (_Instance == null)
                        _Instance = new OrderManager();

                return _Instance;
            }
        }


        public Customer GetRealizationCustomer(int RealizationID)
        {
            return customerDao.GetRealizationCustomer(RealizationID);
        }

        public List<Customer> GetCustomersByRealizartionIDs(string RealizationIDs, int? languageID)
        {
            return customerDao.GetCustomersByRealizartionIDs(RealizationIDs, languageID);
        }

        public bool AddCustomerToProfile(System.Guid profileId, Customer customer)
        {
            return customerDao.AddCustomerToProfile(profileId, customer);
        }

        public Customer GetCustomerByUserId(System.Guid userId, int? languageID)
        {
            // The DAO result can be null, and then no SameAddress is derived and null goes back to
            // the caller.
            Customer CustomerToDisplay = customerDao.GetCustomerByUserId(userId, languageID);
            if (CustomerToDisplay != null)
            {
                // SameAddress is true only when city, street and zip all match their company
                // counterparts. For example, the same street and zip but a different city gives
                // false. A customer whose private and company fields are all empty strings also
                // gets true.
                CustomerToDisplay.SameAddress = (CustomerToDisplay.City == CustomerToDisplay.CompanyCity &&
                    CustomerToDisplay.Street == CustomerToDisplay.CompanyStreet &&
                    CustomerToDisplay.ZipCode == CustomerToDisplay.CompanyZipCode);
            }

            return CustomerToDisplay;
        }

        public ShopUser GetUserByUserId(System.Guid userId, int? languageID)
        {
            ShopUser user = null;

            // When Membership finds no user, the method returns null. When a user exists but has
            // no customer record, Customer may be null while Roles is still filled.
            MembershipUser DefaultUser = Membership.GetUser(userId);

            if (DefaultUser != null)
            {
                user = new ShopUser(DefaultUser);
                user.Customer = this.GetCustomerByUserId(userId, languageID);
                user.Roles = Roles.GetRolesForUser(user.UserName);
            }

            return user;
        }

        public ShopUser GetUserByUserName(string userName, int? languageID)
        {
            ShopUser user = null;

            MembershipUser DefaultUser = Membership.GetUser(userName);

            if (DefaultUser != null)
            {
                user = new ShopUser(DefaultUser);
                // The cast expects the membership provider to use Guid user keys. A provider with
                // another key type would throw InvalidCastException here.
                user.Customer = this.GetCustomerByUserId((System.Guid)DefaultUser.ProviderUserKey, languageID);
                user.Roles = Roles.GetRolesForUser(userName);
            }

            return user;
        }

        /// <summary>
        /// Changes the passed object before saving. A company with SameAddress gets its private
        /// address copied into the company fields, and a non-company has every company field
        /// blanked. NewOrder applies the same rule, so the two branches should change together.
        /// </summary>
        public bool UpdateCustomer(Customer customer)
        {
            if (customer.IsCompany)
            {
                if(customer.SameAddress)
                {
                    customer.CompanyCity = customer.City;
                    customer.CompanyStreet = customer.Street;
                    customer.CompanyZipCode = customer.ZipCode;
                }
            }else
            {
                customer.CompanyName = string.Empty;
                customer.CompanyNIP = string.Empty;
                customer.CompanyCity = string.Empty;
                customer.CompanyStreet = string.Empty;
                customer.CompanyZipCode = string.Empty;
            }
            
            return customerDao.UpdateCustomer(customer);
        }

        public List<ShopUser> GetUsers(bool shopService, string lastName, string email, string address, bool accountApproved, bool accountLocked, int? languageID)
        {
            return customerDao.GetUsers(shopService, lastName, email, address, accountApproved, accountLocked, languageID);
        }

        public Dictionary<string, string> GetAllRoles()
        {
            return customerDao.GetAllRoles();
        }

        public Dictionary<string, string> GetAllServiceRoles()
        {
            return customerDao.GetAllServiceRoles();
        }

        /// <summary>
        /// order is passed by ref but is never reassigned here. Only its iCustomer is changed, and
        /// the caller sees those changes.
        /// </summary>
        public int NewOrder(ref Realization order, object userId, bool createNewAccount)
        {
            // A domestic order overwrites whatever country the customer chose with "Polska" and
            // CountryID -1 before anything is stored.
            if (!order.SendAbroad)
            {
                order.iCustomer.Country = "Polska";
                order.iCustomer.CountryID = -1;
            }

            // The same company-field normalization as UpdateCustomer, applied to the order's
            // customer so the DAO never receives stale company data for a private buyer.
            if (order.iCustomer.IsCompany)
            {
                if (order.iCustomer.SameAddress)
                {
                    order.iCustomer.CompanyCity = order.iCustomer.City;
                    order.iCustomer.CompanyStreet = order.iCustomer.Street;
                    order.iCustomer.CompanyZipCode = order.iCustomer.ZipCode;
                }
            }
            else
            {
                order.iCustomer.CompanyCity = string.Empty;
                order.iCustomer.CompanyName = string.Empty;
                order.iCustomer.CompanyNIP = string.Empty;
                order.iCustomer.CompanyStreet = string.Empty;
                order.iCustomer.CompanyZipCode = string.Empty;
            }

            // The amount passed is net goods plus shipping: for example, TotalAmountNetto 100 and
            // ShipmentCost 15 give 115. The voucher id is null when no voucher is attached. The
            // int returned is whatever OrderDAO.NewOrder produces.
            return orderDao.NewOrder(order.iCustomer.FirstName,
                                        order.iCustomer.Surname,
                                        order.iCustomer.Street,
                                        order.iCustomer.City,
                                        order.iCustomer.ZipCode,
                                        order.iCustomer.CountryID,
                                        order.iCustomer.Email,
                                        order.iCustomer.Phone,
                                        order.iCustomer.PreferedLanguageID,
                                        order.iCustomer.CompanyName,
                                        order.iCustomer.CompanyNIP,
                                        order.iCustomer.CompanyStreet,
                                        order.iCustomer.CompanyCity,
                                        order.iCustomer.CompanyZipCode,
                                        order.Payment.PaymentID,
                                        order.ShipmentID,
                                        order.ShipmentCost,
                                        HttpContext.Current.Session.SessionID,
                                        order.TotalAmountNetto + order.ShipmentCost,
                                        order.Info,
                                        order.UrlReferer,
                                        userId,
                                        createNewAccount,
                                        order.OtherAddress,
                                        (order.Voucher == null ? (int?)null : order.Voucher.IdVoucher),
                                        order.iCustomer.NewsSubscription);
        }

        public List<Realization> GetDelayedPayments()
        {
            return orderDao.GetDelayedPayments();
        }

        public bool SetPaymentNotificationSent(int RealizationID, bool Sent)
        {
            return orderDao.SetPaymentNotificationSent(RealizationID, Sent);
        }

        public bool CheckIfSpecimensMissing(int RealizationID)
        {
            return orderDao.CheckIfSpecimensMissing(RealizationID);
        }

        public void CancelRealization(int RealizationID)
        {
            orderDao.CancelRealization(RealizationID);
        }

        public bool UpdateRealization(int IDRealization, System.DateTime EndDate, string TransferID, string Info, string UrlReferer, int PaymentID, decimal ShipmentCost, decimal ShipmentRealCost, bool PaymentNotificationSent, int statusID, int ShipmentID, System.DateTime? InvoiceDate, System.DateTime? DelayedPaymentDate)
        {
            // The argument order differs from this method's signature: statusID moves to fourth
            // place in the DAO call. Reordering parameters here must keep that mapping.
            return orderDao.UpdateRealization(IDRealization, EndDate, TransferID, statusID, Info, UrlReferer, PaymentID, ShipmentCost, ShipmentRealCost, PaymentNotificationSent, ShipmentID, InvoiceDate, DelayedPaymentDate);
        }

        public void UpdateRealizationSetPaid(int RealizationID, RealizationStatus status, string TransferID)
        {
            // The status enum is stored by its integer value, so renumbering RealizationStatus
            // members changes what gets written.
            orderDao.UpdateRealizationSetPaid(RealizationID, (int)status, TransferID);
        }

        public void UpdateRealizationSetDelayedPayment(int realizationID)
        {
            orderDao.UpdateRealizationSetDelayedPayment(realizationID);
        }

        public void UpdateRealizationSetSend(int RealizationID, RealizationStatus status, System.DateTime EndDate, decimal ShipmentCost)
        {
            orderDao.UpdateRealizationSetSend(RealizationID, (int)status, EndDate, ShipmentCost);
        }

        public void UpdateRealizationSetStatus(int realizationID, RealizationStatus status)
        {
            orderDao.UpdateRealizationSetStatus(realizationID, (int)status);
        }

        public void UpdateRealizationSetFinished(int RealizationID)
        {
            orderDao.UpdateRealizationSetFinished(RealizationID);
        }

        public Realization GetRealizationDetails(int RealizationID)
        {
            return orderDao.GetRealizationDetails(RealizationID);
        }

        public Realization GetRealizationAllDetails(int RealizationID, int? LanguageID)
        {
            return orderDao.GetRealizationAllDetails(RealizationID, LanguageID);
        }

        public Realization GetLastRealization()
        {
            return orderDao.GetLastRealization();
        }

        public List<Realization> GetRealizationList(string Customer, string ID, string PaymentType, string StatusID, string OnlyActive, ref int pageNumber, int pageSize, out int orderCount, string ProductId)
        {
            return orderDao.GetRealizationList(Customer, ID, PaymentType, StatusID, OnlyActive, ref pageNumber, pageSize, out orderCount, ProductId);
        }

        public List<Realization> GetRealizationList(int StatusID, ref int pageNumber, int pageSize, out int orderCount, bool? IncludeMissing)
        {
            return orderDao.GetRealizationList(StatusID, ref pageNumber, pageSize, out orderCount, IncludeMissing);
        }

        public List<Realization> GetRealizationListForCustomer(System.Guid userId, bool onlyActiv)
        {
            return orderDao.GetRealizationListForCustomer(userId, onlyActiv);
        }

        public List<Realization> GetRealizationsWithMissingProducts(int? LanguageID)
        {
            return orderDao.GetRealizationsWithMissingProducts(LanguageID);
        }

        public List<RealizationLog> GetRealizationLog(int RealizationID)
        {
            return orderDao.GetRealizationLog(RealizationID);
        }

        public bool UpdateRealizationAddress(int IDRealizationAddress, string FirstName, string Surname, string Street, string ZipCode, string City, int CountryID)
        {
            return orderDao.UpdateRealizationAddress(IDRealizationAddress, FirstName, Surname, Street, ZipCode, City, CountryID);
        }

        public List<ListItem> GetAllRealizationStatus()
        {
            // Builds one ListItem per status id from the DAO. The text comes from
            // CommonTools.GetStatusString and the value is the id as a string, ready for binding
            // to a web list control.
            List<ListItem> lili = new List<ListItem>();

            foreach (int status in orderDao.GetAllStatusIDs())
            {
                lili.Add(new ListItem(CommonTools.GetStatusString(status), status.ToString()));
            }

            return lili;
        }

        public void AddProductToRealization(int RealizationID, int ProductID, int Count)
        {
            orderDao.AddProductToRealization(RealizationID, ProductID, Count);
        }

        public void RemoveProductFromRealization(int RealizationID, int ProductID, int StatusID, int Count)
        {
            orderDao.RemoveProductFromRealization(RealizationID, ProductID, StatusID, Count);
        }

        public void CancelOrderedProduct(int RealizationID, int ProductID, int StatusID, int Count)
        {
            orderDao.CancelOrderedProduct(RealizationID, ProductID, StatusID, Count);
        }

        public void ReturnOrderedProduct(int RealizationID, int ProductID, int StatusID, int Count)
        {
            orderDao.ReturnOrderedProduct(RealizationID, ProductID, StatusID, Count);
        }

        public void UpdateRealizationMissingSpecimens(int RealizationID)
        {
            orderDao.UpdateRealizationMissingSpecimens(RealizationID);
        }

        public void UptateOrderedProductPrice(int RealizationID, int ProductID, decimal NewPrice)
        {
            orderDao.UptateOrderedProductPrice(RealizationID, ProductID, NewPrice);
        }

        public List<ProductBatch> GetMissingProductsList(int? LanguageID)
        {
            return orderDao.GetMissingProductsList(LanguageID);
        }

        public List<ProductBatch> GetRealizationMissingProductsList(int RealizationID, int? LanguageID)
        {
            return orderDao.GetRealizationMissingProductsList(RealizationID, LanguageID);
        }

        public List<ProductBatch> GetRealizationOrderedProductsList(int RealizationID, int? LanguageID)
        {
            return orderDao.GetRealizationOrderedProductsList(RealizationID, LanguageID);
        }

        public void IncludeVoucherDiscount(int RealizationID, int VoucherId)
        {
            orderDao.IncludeVoucherDiscount(RealizationID, VoucherId);
        }

        public int GetInvoiceNumber()
        {
            return invoiceDao.GetInvoiceNumber();
            
        }

        public void UpdateInvoiceNumber(int newInvoiceNumber)
        {
            invoiceDao.UpdateInvoiceNumber(newInvoiceNumber);
        }

        public bool CreateInvoice(int RealizationID, bool RenewInvoiceNumber)
        {
            return invoiceDao.CreateInvoice(RealizationID, RenewInvoiceNumber);
        }

        public bool SavePaymentType(int id, string name, bool active, string type, string code, string icon, int? languageID)
        {
            return paymentDao.SavePaymentType(id, name, active, type, code, icon, languageID);
        }

        public bool DeletePaymentType(int id)
        {
            return paymentDao.DeletePaymentType(id);
        }

        public List<PaymentType> GetPaymentTypes(bool forClient, bool onlyActive, int? languageID)
        {
            return paymentDao.GetPaymentTypes(forClient, onlyActive, languageID);
        }

        public List<PaymentType> GetPaymentTypes(bool forClient, bool onlyActive, bool IncludeShipmentPossibilities, int? languageID)
        {
            // When IncludeShipmentPossibilities is set, each payment type triggers its own
            // shipment query. Five types mean five extra DAO calls.
            List<PaymentType> PaymentTypes = paymentDao.GetPaymentTypes(forClient, onlyActive, languageID);

            if (IncludeShipmentPossibilities)
            {
                foreach (PaymentType type in PaymentTypes)
                    type.ShipmentPosibilities = shipmentDao.GetShipmentPossibilities(type.PaymentID, languageID);
            }

            return PaymentTypes;
        }

        public PaymentGroups GetPaymentGroup(int PaymentID)
        {
            // Maps the stored type name to a group by exact, case-sensitive match. Any other name,
            // including null, falls back to Transfer.
            switch(paymentDao.GetPaymentTypeName(PaymentID))
            {
                case "Instalment":
                    return PaymentGroups.Instalments;
                case "Delivery":
                    return PaymentGroups.Delivery;
                case "Online":
                    return PaymentGroups.Online;
                case "Transfer":
                    return PaymentGroups.Transfer;
                case "Delayed":
                    return PaymentGroups.Delayed;
                case "PayPal":
                    return PaymentGroups.PayPal;
                default:
                    return PaymentGroups.Transfer;
            }
        }

        public string GetPaymentGroupString(PaymentGroups PaymentGroup)
        {
            // Returns the localized group label, or an empty string for an enum value not listed
            // here.
            switch (PaymentGroup)
            {
                case PaymentGroups.Delivery:
                    return rm.GetString("ShipmentWithPay");
                case PaymentGroups.Instalments:
                    return rm.GetString("Instalements");
                case PaymentGroups.Transfer:
                    return rm.GetString("Transfer");
                case PaymentGroups.Online:
                    return rm.GetString("OnlinePayment");
                    case PaymentGroups.Delayed:
                    return rm.GetString("DelayedPaymentStatus");
                    case PaymentGroups.PayPal:
                    return rm.GetString("PayPal");

                default:
                    return string.Empty;
            }
        }

        public PaymentType GetPaymentType(int PaymentID, int? languageID)
        {
            return paymentDao.GetPaymentType(PaymentID, languageID);
        }

        public string GetPaymentName(int paymentID)
        {
            // Uses the same name matching as GetPaymentGroup but returns the label directly.
            // Unknown names get the Transfer label, which agrees with GetPaymentGroup's fallback.
            string PaymentType = paymentDao.GetPaymentTypeName(paymentID);

            switch (PaymentType)
            {
                case "Instalment":
                    return rm.GetString("Instalements");
                case "Delivery":
                    return rm.GetString("ShipmentWithPay");
                case "Online":
                    return rm.GetString("OnlinePayment");
                case "Transfer" :
                    return rm.GetString("Transfer");
                case "Delayed":
                    return rm.GetString("DelayedPaymentStatus");
                case "PayPal":
                    return rm.GetString("PayPal");
            }

            return rm.GetString("Transfer"); ;
        }

        public bool SaveShipmentPossibility(int PaymentID, int ShipmentID)
        {
            return shipmentDao.SaveShipmentPossibility(PaymentID, ShipmentID);
        }

        public bool DeleteShipmentPossibility(int PaymentID, int ShipmentID)
        {
            return shipmentDao.DeleteShipmentPossibility(PaymentID, ShipmentID);
        }

        public List<ShipmentType> GetShipmentPossibilities(int PaymentID, int? languageID)
        {
            return shipmentDao.GetShipmentPossibilities(PaymentID, languageID);
        }

        public bool SaveShipmentType(int? ShipmentID, string Name, decimal CountryShipmentPrice, decimal EUShipmentPrice, decimal WorldShipmentPrice, int? languageID)
        {
            return shipmentDao.SaveShipmentType(ShipmentID, Name, CountryShipmentPrice, EUShipmentPrice, WorldShipmentPrice, languageID);
        }

        public bool DeleteShipmentType(int ShipmentID)
        {
            return shipmentDao.DeleteShipmentType(ShipmentID);
        }

        public List<ShipmentType> GetShipmentTypes(int? languageID)
        {
            return shipmentDao.GetShipmentTypes(languageID);
        }

        public ShipmentType GetShipmentType(int ShipmentID, int? languageID)
        {
            return shipmentDao.GetShipmentType(ShipmentID, languageID);
        }

        public bool CheckShipmentPossiblities(int shipmentID, int paymentId, int countryID)
        {
            // The DAO takes payment id before shipment id, the reverse of this method's
            // parameters, so callers must pass shipmentID first here.
            return shipmentDao.CheckShipmentPossiblities(paymentId, shipmentID, countryID);
        }

        public List<ListItem> GetAllVoucherTypes()
        {
            // Builds the voucher type list the same way as the status list: CommonTools supplies
            // the text and the numeric type id is the value.
            List<ListItem> lili = new List<ListItem>();

            foreach (int voucherType in voucherDao.GetAllVoucherTypesIDs())
            {
                lili.Add(new ListItem(CommonTools.GetVoucherTypeString(voucherType), voucherType.ToString()));
            }

            return lili;
        }

        public int SaveVoucher(Voucher Voucher)
        {
            return voucherDao.SaveVoucher(Voucher);
        }

        public List<Voucher> GetCustomerVouchers(int CustomerId)
        {
            return voucherDao.GetCustomerVouchers(CustomerId);
        }

        public Voucher GetGeneratedRealizationVoucher(int RealizationId)
        {
            return voucherDao.GetGeneratedRealizationVoucher(RealizationId);
        }

        public Voucher GetUsedRealizationVoucher(int RealizationId)
        {
            return voucherDao.GetUsedRealizationVoucher(RealizationId);
        }

        public Voucher GetVoucherByGuid(string VoucherCode, bool? Used)
        {
            // Dashes are removed and only the first 8 remaining characters are looked up. For
            // example, "ABCD-EFGH-1234" becomes "ABCDEFGH1234" and then "ABCDEFGH". Codes shorter
            // than 8 characters return null without a DAO call, and a null code throws.
            string code = VoucherCode.Replace("-", "");
            return code.Length < 8 ? null : voucherDao.GetVoucherByGuid(code.Substring(0, 8), Used);
        }

        public List<BasketItem> IncludeVoucherToOrder(List<BasketItem> basket, Voucher voucher)
        {
            // Always returns a new list and never changes the input items. The list is empty when
            // the basket or voucher is null, or when the voucher type is neither Percent nor
            // Value. voucher.Value must have a value, or reading .Value throws.
            List<BasketItem> NewBasket = new List<BasketItem>();
            if (basket != null && voucher != null)
            {

                switch (voucher.Type)
                {
                    case VoucherType.Percent:
                        foreach (BasketItem item in basket)
                        {
                            // Percent voucher: every price is cut by the same factor and Count is
                            // kept. For example, 20 off 50.00 gives 50 × 0.8 = 40.00.
                            NewBasket.Add(new BasketItem(item.ProductId, item.Name, item.PriceBrutto * (1 - voucher.Value.Value / 100), item.Count, item.VatRateValue));
                        }

                        break;
                    case VoucherType.Value:
                        int itemsCount = basket.Count;
                        // Value voucher: the amount is split evenly by the number of basket lines,
                        // not by units. A voucher of 30 over 3 lines takes 10 from each. An empty
                        // basket makes itemsCount zero, and the decimal division throws
                        // DivideByZeroException.
                        decimal totalSaldo = voucher.Value.Value / itemsCount;
                        decimal newPrice = 0;
                        decimal savedSaldo = 0;

                        foreach (BasketItem item in basket)
                        {
                            // Each line's share and any carried shortfall are taken from
                            // PriceBrutto before dividing by Count. For example, PriceBrutto 25,
                            // share 10, carry 0 and Count 3 give 5.
                            newPrice = (item.PriceBrutto - totalSaldo - savedSaldo) / item.Count;

                            // Prices are floored at 1. The amount by which the computed price fell
                            // below 1 is carried into the next line's subtraction. For example,
                            // PriceBrutto 8, share 10 and Count 1 give -2, so the price becomes 1
                            // and 3 is carried. A line that stays at or above 1 resets the carry
                            // to 0, and nothing is carried past the last line.
                            if (newPrice < 1)
                            {
                                // Because newPrice is below 1 here, the absolute value equals 1
                                // minus the computed price, which is the shortfall per unit of
                                // this line.
                                savedSaldo = System.Math.Abs(((item.PriceBrutto - totalSaldo - savedSaldo) / item.Count) - 1);

                                newPrice = 1;
                            }
                            else
                                savedSaldo = 0;

                            NewBasket.Add(new BasketItem(item.ProductId, item.Name, newPrice, item.Count, item.VatRateValue));
                        }

                        break;
                    default:
                        break;
                }
            }

            return NewBasket;
        }

        public List<Voucher> GetVouchers(ref int pageNumber, int pageSize, out int Count, bool used)
        {
            return voucherDao.GetVouchers(ref pageNumber, pageSize, out Count, used);
        }

        public bool GenerateVouchers(Voucher Voucher, int count)
        {
            return voucherDao.GenerateVouchers(Voucher, count);
        }

        public List<Voucher> GetVouchersByIDs(string IDs)
        {
            return voucherDao.GetVouchersByIDs(IDs);
        }

        public List<Voucher> GetLastGeneratedVouchers()
        {
            return voucherDao.GetLastGeneratedVouchers();
        }
    }
}
