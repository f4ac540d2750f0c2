/*
 * Starts an ASP.NET application domain over the site folder named by the first argument and drives
 * the shop's managers from inside it, as a page request would. Main runs in the launching domain
 * and Run in the hosted one, reached through a proxy, which is why the class derives from
 * MarshalByRefObject. Run first builds a hand-made HttpContext with an in-process session and
 * makes it current. Only after that does it save a category, two products and a delivery, list the
 * category tree, fill a basket keyed by the session ID, and register a payment type before placing
 * an order and printing it.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using ShopBLL;
using ShopModel;

namespace ShopExample
{
    /// <summary>
    /// Hosts the shop library as the web shop does (an ASP.NET application domain over the site folder given as the argument,
    /// with this program's assemblies in its bin folder) and, on an empty shop, fills the catalogue and places an order.
    /// </summary>
    public class Program : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            // With no argument, args[0] throws IndexOutOfRangeException before any domain exists.
            // The cast works because CreateApplicationHost creates the given type in the new
            // domain and returns a remoting proxy to it.
            Program host = (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", Path.GetFullPath(args[0]));
            host.Run();
        }

        public void Run()
        {
            HttpContext context = new HttpContext(new SimpleWorkerRequest("default.aspx", "", Console.Out));
            // The session gets the ID "example-session", a 20-minute timeout, cookie mode,
            // in-process storage and read-write access. This makes context.Session.SessionID, used
            // as the basket key below, "example-session".
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("example-session",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Set as current so that code on this thread reading HttpContext.Current finds this
            // context and its session.
            HttpContext.Current = context;

            Category category = new Category();
            category.Name = "Komputery";
            category.IsActive = true;
            int categoryId = ProductsManager.Instance.SaveCategory(category, null);
            int laptop = SaveProduct("Laptop", categoryId, 2999m);
            int mouse = SaveProduct("Mysz", categoryId, 49.90m);
            Delivery delivery = new Delivery();
            delivery.Supplier = "Hurtownia";
            delivery.Products.Add(Batch(laptop, 5, 2100m));
            delivery.Products.Add(Batch(mouse, 10, 20m));
            StorageManager.Instance.SaveNewDelivery(delivery);

            Console.WriteLine("Kategorie:");
            // Prints the Text of each list item that FillCategoryTree returns for the tree read
            // from parent 0. The new DropDownList is never added to a page.
            foreach (ListItem item in CommonTools.FillCategoryTree(ProductsManager.Instance.GetChildernTreeCategories(0, true, null), new DropDownList(), true))
                Console.WriteLine("  " + item.Text);

            string basket = context.Session.SessionID;
            BasketManager.Instance.AddToBasket(basket, laptop, null);
            BasketManager.Instance.AddToBasket(basket, mouse, null);
            BasketManager.Instance.AddToBasket(basket, mouse, null);
            decimal total = 0;
            Console.WriteLine("Koszyk:");
            foreach (BasketItem item in BasketManager.Instance.GetBasket(basket, null))
            {
                Console.WriteLine("  {0} x {1} po {2:F2} zł", item.Name, item.Count, item.PriceBrutto);
                // Each line adds its gross unit price times its count, so a line of 2 at 49.90
                // adds 99.80.
                total += item.PriceBrutto * item.Count;
            }
            Console.WriteLine("  Razem: {0:F2} zł", total);

            OrderManager.Instance.SavePaymentType(0, "Przelew", true, "Transfer", null, null, null);
            Realization order = new Realization();
            // Index 0 assumes the list holds at least one entry, such as the one saved just above.
            order.Payment = OrderManager.Instance.GetPaymentTypes(true, true, null)[0];
            order.iCustomer = new Customer();
            order.iCustomer.FirstName = "Jan";
            order.iCustomer.Surname = "Kowalski";
            order.iCustomer.Street = "Długa 1";
            order.iCustomer.ZipCode = "00-001";
            order.iCustomer.City = "Warszawa";
            order.iCustomer.Email = "jan@example.com";
            int id = OrderManager.Instance.NewOrder(ref order, null, false);
            Realization placed = OrderManager.Instance.GetRealizationDetails(id);
            Console.WriteLine("Zamówienie {0}: {1}, {2:F2} zł", id, placed.StatusString, placed.TotalAmountBrutto);
            // Casting StatusID to OrderedProductStatus prints the enum member's name, or the bare
            // number when no member has that value.
            foreach (ProductBatch product in OrderManager.Instance.GetRealizationOrderedProductsList(id, null))
                Console.WriteLine("  {0} x {1} ({2})", product.ProductName, product.Count, (OrderedProductStatus)product.StatusID);
        }

        private static int SaveProduct(string name, int categoryId, decimal price)
        {
            Products product = new Products();
            product.Name = name;
            product.CategoryID = categoryId;
            product.PriceBrutto = price;
            // Divides the gross price by 1.23 and rounds to two places with banker's rounding:
            // 2999 gives 2438.21 and 49.90 gives 40.57.
            product.PriceNetto = decimal.Round(price / 1.23m, 2);
            product.Visible = true;
            product.IsActive = true;
            SaveProductStatus status;
            return ProductsManager.Instance.SaveProduct(product, null, out status);
        }

        private static ProductBatch Batch(int productId, int count, decimal cost)
        {
            ProductBatch batch = new ProductBatch();
            batch.ProductId = productId;
            batch.Count = count;
            batch.Cost = cost;
            return batch;
        }
    }
}
