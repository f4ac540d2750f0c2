/*
 * Checks the shop's sales reports and printouts against three orders with known totals.
 * OrdersInSite runs inside the site and places the orders once per site domain, caching their ids
 * in static fields there. It writes the first and third order ids to the response, which is how
 * the test domain learns them. Both tests read those same orders through further Run calls, so
 * they see identical data whichever runs first.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CrystalDecisions.CrystalReports.Engine;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class StatisticsTests
    {
        /// <summary>
        /// These are set by PlaceOrders inside the site domain; in the test domain they keep their
        /// defaults.
        /// </summary>
        private static int transfer, cash, category, producer, laptop;
        private static string orders;

        /// <summary>Three orders in March 2020: 2 laptops (100, cost 60) and 1 mouse (30, cost 20) by transfer on the 10th, 3 mice by cash on the 11th.</summary>
        private static void OrdersInSite()
        {
            // Because of the cache, a second call, even from the other test, places no new orders
            // and returns the same ids. A domain restart clears the cache and places a fresh set.
            if (orders == null) orders = PlaceOrders();
            HttpContext.Current.Response.Write(orders);
        }

        private static string PlaceOrders()
        {
            category = CategoriesTests.NewCategory("Statystyki", null, null);
            producer = ProductsManager.Instance.SaveProducer(0, "Lenovo", 1);
            // The product is created at price 100, reloaded, and saved again with the producer
            // set; laptop holds the id that this save returns.
            Products product = ProductsManager.Instance.GetProduct(ProductsTests.NewProduct("Laptop", category, 100m), null);
            product.ProducerID = producer;
            SaveProductStatus status;
            laptop = ProductsManager.Instance.SaveProduct(product, null, out status);
            int mouse = ProductsTests.NewProduct("Myszka", category, 30m);
            // Stocks 2 laptops at cost 60 and 4 mice at cost 20, so every ordered item has a known
            // cost.
            StorageManager.Instance.SaveNewDelivery(StorageTests.NewDelivery(laptop, 2, 60, mouse, 4, 20));
            transfer = OrdersTests.NewPayment("Transfer");
            cash = OrdersTests.NewPayment("Delivery");
            int first = OrdersTests.PlaceOrder(laptop, 2, transfer, null, null);
            int second = OrdersTests.PlaceOrder(mouse, 1, transfer, null, null);
            int third = OrdersTests.PlaceOrder(mouse, 3, cash, null, null);
            // The start dates are moved onto two days of one month so the month queries find the
            // orders. Order one loses its phone, and order three gets a company name and another
            // country for the printouts.
            Shop.Scalar("UPDATE realizations SET start_date = '2020-03-10 12:00' WHERE realization_id IN (@p0, @p1); UPDATE realization_addresses SET phone = NULL WHERE realization_id = @p0", first, second);
            Shop.Scalar("UPDATE realizations SET start_date = '2020-03-11 12:00', company_name = 'Firma' WHERE realization_id = @p0; UPDATE realization_addresses SET country_id = 20 WHERE realization_id = @p0", third);
            return first + "," + third;
        }

        private static readonly DateTime March = new DateTime(2020, 3, 1);

        [Fact]
        public void SalesStatisticsAreSortedByProfitBothWays()
        {
            Shop.Run(OrdersInSite, "statistics", "");
            Shop.Run(StatisticsInSite);
        }

        private static void StatisticsInSite()
        {
            ReportsManager reports = ReportsManager.Instance;
            DateTime end = March.AddMonths(1);
            List<TransactionStatistics> byPayment = reports.GetTransactionStatistics(March, end, null, SortExpresion.TotalProfit, true);
            // Transfer sells 2×100 + 30 = 230 at cost 2×60 + 20 = 140, a profit of 90 over 2
            // orders. Cash sells 3×30 = 90 at cost 60, a profit of 30. Ascending by profit gives
            // 30 then 90, and descending puts the 230 group first.
            Assert.Equal(new decimal[] { 30m, 90m }, new decimal[] { byPayment[0].TotalProfit, byPayment[1].TotalProfit });
            Assert.Equal(2, byPayment[1].TransactionCount);
            Assert.Equal(230m, reports.GetTransactionStatistics(March, end, null, SortExpresion.TotalProfit, false)[0].TotalAmount);
            CategoryStatistics byCategory = Assert.Single(reports.GetCategoryStatistics(March, end, null, SortExpresion.CategoryName, true));
            // All six items share one category: amount 230 + 90 = 320, profit 90 + 30 = 120, count
            // 2 + 1 + 3 = 6.
            Assert.Equal(new decimal[] { 320m, 120m, 6 }, new decimal[] { byCategory.TotalAmount, byCategory.TotalProfit, byCategory.ProductCount });
            Assert.Equal("Lenovo", reports.GetProducerStatistics(March, end, null, SortExpresion.ProducerProfit, false)[0].ProducerName);

            List<ProductStatistics> byProduct = reports.GetProductStatistics(March, end, null, SortExpresion.Profit, false);
            // Laptop profit is 200 − 120 = 80. The two mouse lines combine to 4 items: price 4×30
            // = 120, cost 4×20 = 80, profit 40.
            Assert.Equal(new string[] { "Laptop", "Myszka" }, new string[] { byProduct[0].Name, byProduct[1].Name });
            Assert.Equal(new decimal[] { 120m, 80m, 40m, 4 }, new decimal[] { byProduct[1].Price, byProduct[1].Cost, byProduct[1].Profit, byProduct[1].Count });
            Assert.Equal("Myszka", reports.GetProductStatistics(March, end, null, SortExpresion.Profit, true)[0].Name);
            Assert.Equal(3, Assert.Single(reports.GetProductStatisticsByPaymentType(March, end, cash, null, SortExpresion.Name, true)).Count);
            Assert.Equal(2, reports.GetProductStatisticsByCategory(March, end, category, null, SortExpresion.Count, true).Count);
            Assert.Equal("Laptop", Assert.Single(reports.GetProductStatisticsByProducer(March, end, producer, null, SortExpresion.Price, true)).Name);

            Assert.Equal(new List<int> { 10, 11 }, reports.GetProductSellDays(3, 2020));
            Assert.Equal(2, reports.GetDaySellStatistics(3, 2020, null)[0].Count);
            // With false, the later day counts only the one cash order; with true, the amount is
            // 320, the total of all three orders.
            Assert.Equal(1, reports.GetDaySummaryStatistics(new DateTime(2020, 3, 11), false).TransactionCount);
            Assert.Equal(320m, reports.GetDaySummaryStatistics(new DateTime(2020, 3, 11), true).TotalAmount);
            Assert.Equal("Myszka", reports.GetProductSmallStatistics(new DateTime(2020, 3, 20), true, null)[0].Name);
            // Other tests share the database and may place orders too, so only a lower bound
            // holds.
            Assert.True(reports.GetSummaryStatistics().TransactionCount >= 3);
        }

        [Fact]
        public void PrintoutsReachTheResponse()
        {
            string ids = Shop.Run(OrdersInSite, "printouts", "");
            string invoice = Shop.Run(InvoiceInSite, "printouts", "RealizationIDs=" + ids + "&ExportType=PDF");
            Assert.Contains("Report: MultiInvoice.rpt", invoice);
            Assert.Contains("Realization: realization_id=" + ids.Split(',')[1], invoice);
            Assert.Contains("name=Myszka; count=3", invoice);
            string stickers = Shop.Run(StickersInSite, "printouts", "RealizationIDs=" + ids + "&Offset=2&ExportType=HTML");
            Assert.Contains("<p>Report: AdressSticker.rpt</p>", stickers);
            // HtmlDecode turns the HTML export back into plain text before order three's company,
            // name and address lines are matched.
            Assert.Contains("Name=Firma\nAnna Nowak; Adress=Polna 3\n00-950 Warszawa\nNIEMCY; RealizationID=ID" + ids.Split(',')[1], HttpUtility.HtmlDecode(stickers));
            Assert.Contains("Warszawa; RealizationID=ID" + ids.Split(',')[0], stickers);
            // Splitting on the empty sticker text gives three pieces, so the output holds exactly
            // two empty stickers, alongside Offset=2.
            Assert.Equal(3, stickers.Split(new string[] { "Name=; Adress=;" }, StringSplitOptions.None).Length);
            string csv = Shop.Run(AddressCsvInSite, "printouts", "RealizationIDs=" + ids);
            Assert.StartsWith("Adresat,Ulica", csv);
            Assert.Contains("Nowak Anna,Polna 3,00-950,Warszawa,,0,0,215.00,x,,,,,zamówienie ID" + ids.Split(',')[0], csv);
            string blank = Shop.Run(TransferBlankInSite, "printouts", "RealizationID=" + ids.Split(',')[0] + "&ExportType=RTF");
            Assert.Contains("AmountAsText: dwieście  zł. zero gr.", blank);
            string storage = Shop.Run(StorageReportInSite, "printouts", "SortExpression=ProductName&SortDirection=Descending&ExportType=MSWord");
            Assert.True(storage.IndexOf("ProductName=Myszka") < storage.IndexOf("ProductName=Laptop"));
            Assert.Contains("TLp: Lp.", Shop.Run(AddressListInSite, "printouts", "RealizationIDs=" + ids + "&ExportType=MSExcel"));
            // The inner Run saves a voucher and writes its id to the response; that id becomes the
            // IDs parameter of the outer request.
            string vouchers = Shop.Run(VouchersInSite, "printouts", "IDs=" + Shop.Run(NewVoucherInSite) + "&ExportType=MSExcel_Data_only");
            Assert.Contains("Report: Vouchers.rpt", vouchers);
            Assert.Contains("TypeString=Darmowa wysyłka", vouchers);
        }

        private static void InvoiceInSite()
        {
            // InvoiceFooter is a static setting in the site domain, so this value stays set for
            // later runs in that domain.
            Settings.InvoiceFooter = "?companyName";
            HttpRequest request = HttpContext.Current.Request;
            ReportsManager.Instance.GenerateMultiInvoice(null, HttpContext.Current, request["RealizationIDs"], "Invoice", request["ExportType"], false);
            Assert.Equal("application/pdf", HttpContext.Current.Response.ContentType);
        }

        private static void StickersInSite()
        {
            ReportsManager.Instance.GenerateAdressSticker(null, HttpContext.Current);
        }

        private static void AddressCsvInSite()
        {
            ReportsManager.Instance.GenerateAdressCSV(null, HttpContext.Current);
        }

        private static void TransferBlankInSite()
        {
            ReportsManager.Instance.GenerateTransferBlank(null, HttpContext.Current);
        }

        private static void StorageReportInSite()
        {
            ReportsManager.Instance.GenerateStorageReport(null, HttpContext.Current);
        }

        private static void AddressListInSite()
        {
            ReportsManager.Instance.GenerateAdressList(null, HttpContext.Current);
            Assert.Equal("application/vnd.ms-excel", HttpContext.Current.Response.ContentType);
        }

        private static void NewVoucherInSite()
        {
            Voucher voucher = new Voucher();
            voucher.Type = VoucherType.FreeShipment;
            HttpContext.Current.Response.Write(OrderManager.Instance.SaveVoucher(voucher));
        }

        private static void VouchersInSite()
        {
            ReportsManager.Instance.GenerateVouchers(null, HttpContext.Current);
        }
    }
}
