/*
 * Tests order processing through OrderManager: placing an order from a session basket, stock
 * shortfalls filled by later deliveries, status changes, cancellation, invoice numbering, per-item
 * edits, vouchers, delayed payments and order list queries. PlaceOrder and NewPayment are also
 * called by MailTests. PlaceOrder fills the basket keyed by the current session id and submits a
 * fixed Warsaw customer, so the session name given to Shop.Run decides which basket later checks
 * read. Stock comes from StorageTests.NewDelivery and products from ProductsTests.NewProduct. The
 * asserted stock counts depend on the order of deliveries, orders and cancellations above them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class OrdersTests
    {
        /// <summary>Orders count units of the product from the basket of the current session, as a customer from Warsaw.</summary>
        internal static int PlaceOrder(int productId, int count, int paymentId, Voucher voucher, object userId)
        {
            // The session id is the basket key, so the order takes whatever this session's basket
            // holds, and OrderInSite then expects that basket to be empty.
            string basket = HttpContext.Current.Session.SessionID;
            BasketManager.Instance.AddToBasket(basket, productId, null);
            // AddToBasket puts the product in; UpdateBasketItem then sets the quantity to count.
            BasketManager.Instance.UpdateBasketItem(basket, productId, count, null);
            Realization order = new Realization();
            order.iCustomer = new Customer();
            order.iCustomer.FirstName = "Anna";
            order.iCustomer.Surname = "Nowak";
            order.iCustomer.Street = "Polna 3";
            order.iCustomer.ZipCode = "00-950";
            order.iCustomer.City = "Warszawa";
            order.iCustomer.Email = "anna@example.com";
            order.iCustomer.Phone = "600100200";
            // With the subscription flag set, placing the order is expected to add the customer
            // email to newsletter_subscribers.
            order.iCustomer.NewsSubscription = true;
            order.Payment = new PaymentType();
            order.Payment.PaymentID = paymentId;
            // The shipment cost is kept out of TotalAmountBrutto: the mail total of 120 includes
            // it, while the 300 and 850 asserted here do not.
            order.ShipmentCost = 15m;
            order.Voucher = voucher;
            // The order is passed by ref and its new id is returned; userId is null for guest
            // orders and a membership Guid in AdministrationInSite.
            return OrderManager.Instance.NewOrder(ref order, userId, false);
        }

        internal static int NewPayment(string type)
        {
            // Id 0 asks for a new payment type named after type with " test". FindLast then picks
            // the newest entry with that Type, so repeated calls return the latest row; with no
            // match, FindLast yields null and .PaymentID throws.
            OrderManager.Instance.SavePaymentType(0, type + " test", true, type, null, null, null);
            return OrderManager.Instance.GetPaymentTypes(false, false, null).FindLast(delegate(PaymentType p) { return p.Type == type; }).PaymentID;
        }

        [Fact]
        public void OrderWithMissingUnitsIsFilledPaidSentFinishedAndInvoiced()
        {
            Shop.Run(OrderInSite, "order-session", "");
        }

        private static void OrderInSite()
        {
            OrderManager orders = OrderManager.Instance;
            int product = ProductsTests.NewProduct("Monitor 24", CategoriesTests.NewCategory("Zamówienia", null, null), 100m);
            // Two units are delivered before three are ordered, so one unit is missing.
            StorageManager.Instance.SaveNewDelivery(StorageTests.NewDelivery(product, 2, 60));
            Voucher voucher = new Voucher();
            voucher.Type = VoucherType.FreeShipment;
            // The voucher is saved first so that its Code is set before PlaceOrder looks it up.
            orders.SaveVoucher(voucher);
            int payment = NewPayment("Transfer");

            int id = PlaceOrder(product, 3, payment, orders.GetVoucherByGuid(voucher.Code, false), null);
            Realization order = orders.GetRealizationDetails(id);
            Assert.Equal((int)RealizationStatus.ToApprove, order.StatusID);
            Assert.Equal("Do akceptacji", order.StatusString);
            // 3 units × 100 = 300.
            Assert.Equal(300m, order.TotalAmountBrutto);
            Assert.Empty(BasketManager.Instance.GetBasket("order-session", null));
            Assert.True(orders.GetUsedRealizationVoucher(id).Used);
            Assert.Equal("anna@example.com", Shop.Scalar("SELECT email FROM newsletter_subscribers"));

            Assert.True(orders.CheckIfSpecimensMissing(id));
            // 3 ordered − 2 in stock = 1 missing unit, in a single batch.
            Assert.Equal(1, Assert.Single(orders.GetRealizationMissingProductsList(id, null)).Count);
            Assert.Contains(orders.GetMissingProductsList(null), delegate(ProductBatch b) { return b.ProductId == product; });
            Assert.Contains(orders.GetRealizationsWithMissingProducts(null), delegate(Realization r) { return r.IDRealization == id; });
            Assert.Equal(2, StorageManager.Instance.GetRealizationOrderedSpecimens(id, product, 1).Count);
            StorageManager.Instance.SaveNewDelivery(StorageTests.NewDelivery(product, 5, 60));
            // After five more units arrive, this call assigns stock to the missing unit, so 3
            // specimens are then ordered for the order.
            orders.UpdateRealizationMissingSpecimens(id);
            Assert.False(orders.CheckIfSpecimensMissing(id));
            Assert.Equal(3, StorageManager.Instance.GetRealizationOrderedSpecimens(id, product, 1).Count);

            orders.UpdateRealizationSetPaid(id, RealizationStatus.ToSend, "T-1");
            orders.UpdateRealizationSetSend(id, RealizationStatus.ToSend, DateTime.Today, 12m);
            orders.UpdateRealizationSetFinished(id);
            List<int> statuses = orders.GetRealizationLog(id).ConvertAll(delegate(RealizationLog l) { return l.StatusID; });
            // Three log entries are expected, with status ids 1, 3 and 4, after the paid, send and
            // finished calls.
            Assert.Equal(new List<int> { 1, 3, 4 }, statuses);

            int second = PlaceOrder(product, 2, payment, null, null);
            Assert.Equal(second, orders.GetLastRealization().IDRealization);
            // 2 + 5 = 7 units delivered, minus 3 for the first order and 2 for this one, leaves 2.
            // Cancelling brings it back to 4.
            Assert.Equal(2, StorageManager.Instance.DeliveryProductInStock(product, null)[0].Available);
            orders.CancelRealization(second);
            Assert.Equal(4, StorageManager.Instance.DeliveryProductInStock(product, null)[0].Available);

            int number = orders.GetInvoiceNumber();
            // Invoice numbering runs as follows: the first invoice gets number + 1 and the second
            // order number + 2. Repeating with false keeps number + 1, while true assigns a new
            // number, number + 3.
            Assert.True(orders.CreateInvoice(id, false));
            Assert.True(orders.CreateInvoice(second, false));
            Assert.True(orders.CreateInvoice(id, false));
            Assert.Equal((number + 1).ToString(), orders.GetRealizationDetails(id).InvoiceNumber);
            Assert.True(orders.CreateInvoice(id, true));
            Assert.Equal((number + 3).ToString(), orders.GetRealizationDetails(id).InvoiceNumber);

            Realization whole = orders.GetRealizationAllDetails(id, null);
            Assert.Equal("Warszawa", whole.iCustomer.RealizationAddress.City);
            // The country is expected to default to "Polska", since PlaceOrder never sets one.
            Assert.Equal("Polska", whole.iCustomer.RealizationAddress.Country);
            Assert.Equal(3, Assert.Single(whole.OrderedProducts).Count);
            Assert.Equal(VoucherType.FreeShipment, whole.Voucher.Type);
            // The non-numeric "x" in the id list is skipped, leaving the two orders' customers.
            Assert.Equal(2, orders.GetCustomersByRealizartionIDs(id + "," + second + ",x", null).Count);
            Assert.Contains(ProductsManager.Instance.GetBestsellers(100), delegate(Products p) { return p.IDproduct == product; });
        }

        [Fact]
        public void OrderedProductsAndOrdersAreAdministered()
        {
            Shop.Run(AdministrationInSite, "admin-session", "");
        }

        private static void AdministrationInSite()
        {
            OrderManager orders = OrderManager.Instance;
            int category = CategoriesTests.NewCategory("Administracja", null, null);
            int chair = ProductsTests.NewProduct("Krzesło", category, 200m);
            int desk = ProductsTests.NewProduct("Biurko", category, 500m);
            StorageManager.Instance.SaveNewDelivery(StorageTests.NewDelivery(chair, 4, 100));
            Guid user = CustomersTests.NewUser("kupujacy", "Klient", false);
            // The order of four chairs is tied to a membership user and uses a Delayed payment
            // type.
            int id = PlaceOrder(chair, 4, NewPayment("Delayed"), null, user);

            orders.AddProductToRealization(id, desk, 2);
            // Cancel and return each take one OK chair, and remove takes one of the two missing
            // desks, since desks have no stock.
            orders.CancelOrderedProduct(id, chair, (int)OrderedProductStatus.OK, 1);
            orders.ReturnOrderedProduct(id, chair, (int)OrderedProductStatus.OK, 1);
            orders.RemoveProductFromRealization(id, desk, (int)OrderedProductStatus.Missing, 1);
            orders.UptateOrderedProductPrice(id, desk, 450m);
            Dictionary<string, int> counts = new Dictionary<string, int>();
            // Counts are keyed by name plus status id, for example "Krzesło" with status 2 becomes
            // "Krzesło2".
            foreach (ProductBatch b in orders.GetRealizationOrderedProductsList(id, null)) counts[b.ProductName + b.StatusID] = b.Count;
            Assert.Equal(new Dictionary<string, int> { { "Biurko1", 1 }, { "Krzesło2", 2 }, { "Krzesło3", 1 }, { "Krzesło4", 1 } }, counts);
            // 4 delivered − 4 ordered + 1 cancelled + 1 returned = 2 available.
            Assert.Equal(2, StorageManager.Instance.DeliveryProductInStock(chair, null)[0].Available);
            Assert.Equal(850m, orders.GetRealizationDetails(id).TotalAmountBrutto);
            // Net is 2 × round(200/1.23) = 2 × 162.60 = 325.20 for the chairs, plus
            // round(450/1.23) = 365.85 for the desk at its updated price, giving 691.05.
            Assert.Equal(691.05m, orders.GetRealizationDetails(id).TotalAmountNetto);

            Voucher percent = new Voucher();
            percent.Type = VoucherType.Percent;
            percent.Value = 20m;
            orders.IncludeVoucherDiscount(id, orders.SaveVoucher(percent));
            // A 20% voucher on 850 gives 680 and marks the voucher as used.
            Assert.Equal(680m, orders.GetRealizationDetails(id).TotalAmountBrutto);
            Assert.True(orders.GetVoucherByGuid(percent.Code, true).Used);

            Realization order = orders.GetRealizationAllDetails(id, null);
            Assert.True(orders.UpdateRealizationAddress(order.iCustomer.RealizationAddress.IDRealizationAddress, "Ewa", "Lis", "Krótka 1", "30-001", "Kraków", 1));
            Assert.Equal("Kraków", orders.GetRealizationCustomer(id).RealizationAddress.City);
            // Only the info text is checked afterwards.
            Assert.True(orders.UpdateRealization(id, DateTime.MinValue, "T-9", "pilne", "", order.PaymentID, 20m, 18m, false, 2, 0, null, null));
            Assert.Equal("pilne", orders.GetRealizationDetails(id).Info);

            orders.UpdateRealizationSetDelayedPayment(id);
            // The delayed list carries the customer, whose surname comes from PlaceOrder.
            Realization delayed = orders.GetDelayedPayments().Find(delegate(Realization r) { return r.IDRealization == id; });
            Assert.Equal("Nowak", delayed.iCustomer.Surname);
            Assert.Equal(PaymentGroups.Delayed, orders.GetPaymentGroup(delayed.PaymentID));
            Assert.True(orders.SetPaymentNotificationSent(id, true));
            Assert.True(orders.GetRealizationDetails(id).PaymentNotificationSent);

            int pageNumber = 1;
            int count;
            // pageNumber is passed by ref and count is filled with the total number of matches.
            Assert.Equal(id, Assert.Single(orders.GetRealizationList("nowak", id.ToString(), "", "3", "true", ref pageNumber, 10, out count, chair.ToString())).IDRealization);
            Assert.Empty(orders.GetRealizationList("kowalski", "", "", "-1", "false", ref pageNumber, 10, out count, ""));
            orders.UpdateRealizationSetStatus(id, RealizationStatus.Returned);
            // Once the status is Returned, the same search no longer finds the order.
            Assert.Empty(orders.GetRealizationList("nowak", id.ToString(), "", "", true.ToString(), ref pageNumber, 10, out count, ""));
            Assert.Single(orders.GetRealizationListForCustomer(user, false));
            // The customer has one order, and none when the flag is true.
            Assert.Empty(orders.GetRealizationListForCustomer(user, true));
            Assert.Contains(orders.GetRealizationList((int)RealizationStatus.Returned, ref pageNumber, 5, out count, true), delegate(Realization r) { return r.IDRealization == id; });
            // The status list is expected to hold the Returned label at position 6.
            Assert.Equal("Zwrócone", orders.GetAllRealizationStatus()[6].Text);
            orders.UpdateInvoiceNumber(100);
            // UpdateInvoiceNumber sets the counter that GetInvoiceNumber reads back.
            Assert.Equal(100, orders.GetInvoiceNumber());
        }
    }
}
