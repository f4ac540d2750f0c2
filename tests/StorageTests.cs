/*
 * Exercises stock and basket handling inside the site domain. NewDelivery builds a delivery from
 * flat triples, and StatisticsTests also uses it to stock products. DeliveriesInSite moves stock
 * through a delivery, returns, a second delivery and assignment to an order, checking counts after
 * each step. BasketInSite adds, changes and clears lines across two basket keys. Each test builds
 * its own category and products, so the category-filtered checks see only its own rows in the
 * shared database.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using ShopBLL;
using ShopModel;
using Xunit;

namespace ShopTests
{
    public class StorageTests
    {
        /// <summary>
        /// Arguments come in triples of product id, count and cost, so (mouse, 5, 10, keyboard, 3,
        /// 20) makes two batches. A length that is not a multiple of three throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal static Delivery NewDelivery(params int[] productIdCountCost)
        {
            Delivery delivery = new Delivery();
            delivery.Supplier = "Hurtownia";
            for (int i = 0; i < productIdCountCost.Length; i += 3)
            {
                ProductBatch batch = new ProductBatch();
                batch.ProductId = productIdCountCost[i];
                batch.Count = productIdCountCost[i + 1];
                batch.Cost = productIdCountCost[i + 2];
                delivery.Products.Add(batch);
            }
            return delivery;
        }

        [Fact]
        public void DeliveriesAndReturnsChangeTheStock()
        {
            Shop.Run(DeliveriesInSite);
        }

        private static void DeliveriesInSite()
        {
            StorageManager storage = StorageManager.Instance;
            int category = CategoriesTests.NewCategory("Magazyn", null, null);
            int mouse = ProductsTests.NewProduct("Mysz", category, 50m);
            int keyboard = ProductsTests.NewProduct("Klawiatura", category, 90m);
            Delivery delivery = NewDelivery(mouse, 5, 10, keyboard, 3, 20);
            Assert.True(storage.SaveNewDelivery(delivery));
            Assert.Equal(2, storage.GetDeliveryById(delivery.DeliveryId).Products.Count);

            Delivery giveBack = NewDelivery(mouse, 2, 0);
            // Returning 2 of 5 mice succeeds and leaves 3 available; returning 4 keyboards when
            // only 3 are in stock returns false.
            Assert.True(storage.SaveReturnDelivery(giveBack));
            Assert.False(storage.SaveReturnDelivery(NewDelivery(keyboard, 4, 0)));
            Assert.Equal(2, Assert.Single(storage.DeliveryProductsForHistory(giveBack.DeliveryId, true, null)).Count);

            List<ProductBatch> state = storage.DeliveryProductsForStorage(category, ProductBatch.SortExpresion.ProductName, SortDirection.Ascending, -1, "", null);
            Assert.Equal(new string[] { "Klawiatura", "Mysz" }, new string[] { state[0].ProductName, state[1].ProductName });
            Assert.Equal(3, state[0].Available);
            // The mouse batch keeps its delivered count of 5, while Available drops to 3 after the
            // return.
            Assert.Equal(5, state[1].Count);
            Assert.Equal(3, state[1].Available);
            Assert.Equal("Magazyn", state[1].CategoryName);
            // The text filter ysz matches only Mysz, leaving one row with cost 10.
            state = storage.DeliveryProductsForStorage(category, ProductBatch.SortExpresion.Cost, SortDirection.Descending, -1, "ysz", null);
            Assert.Equal(10m, Assert.Single(state).Cost);
            Assert.Single(storage.DeliveryProductsForStorage(-1, ProductBatch.SortExpresion.Available, SortDirection.Ascending, keyboard, "", null));

            ProductBatch inStock = Assert.Single(storage.DeliveryProductInStock(mouse, null));
            Assert.Equal(delivery.DeliveryId, inStock.DeliveryId);
            Assert.Equal(3, inStock.Available);
            Assert.Contains(storage.GetDeliveries(), delegate(Delivery d) { return d.DeliveryId == giveBack.DeliveryId && d.IsReturn; });
            // The id filter drops older deliveries from other tests, so only this run's delivery
            // and its return are counted.
            Assert.Equal(2, storage.DeliveryBetweenDates(DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5)).FindAll(delegate(Delivery d) { return d.DeliveryId >= delivery.DeliveryId; }).Count);
            Assert.True(storage.OldestDeliveryDate() <= DateTime.Now);
            Delivery second = NewDelivery(mouse, 2, 12);
            storage.SaveNewDelivery(second);
            Delivery named = NewDelivery(mouse, 1, 0);
            // Setting DeliveryId on the batch ties the return to the second delivery, whose batch
            // of 2 drops to 1.
            named.Products[0].DeliveryId = second.DeliveryId;
            Assert.True(storage.SaveReturnDelivery(named));
            Assert.Equal(1, storage.DeliveryProductInStock(mouse, null)[1].Available);

            // A bare realization row is inserted, and every keyboard specimen is assigned to it
            // directly in SQL.
            object order = Shop.Scalar("INSERT INTO realizations DEFAULT VALUES RETURNING realization_id");
            Shop.Scalar("UPDATE specimens SET realization_id = @p0 WHERE product_id = @p1", order, keyboard);
            // With true, no delivery is listed once every keyboard is assigned; with false, the
            // delivery still appears, and the realization holds all 3 specimens.
            Assert.Empty(storage.GetDeliveryByProductId(keyboard, true));
            Assert.Single(storage.GetDeliveryByProductId(keyboard, false));
            Assert.Equal(3, storage.GetRealizationOrderedSpecimens((int)order, keyboard, 1).Count);
        }

        [Fact]
        public void BasketLinesAreAddedChangedRemovedAndCleared()
        {
            Shop.Run(BasketInSite);
        }

        private static void BasketInSite()
        {
            BasketManager baskets = BasketManager.Instance;
            VatRate vat = new VatRate();
            vat.Name = "23%";
            vat.Value = 23m;
            ProductsManager.Instance.SaveVatRate(vat);
            int category = CategoriesTests.NewCategory("Koszyk", null, null);
            Products lamp = ProductsManager.Instance.GetProduct(ProductsTests.NewProduct("Lampa", category, 120m), null);
            lamp.VatRateID = vat.VatRateID;
            SaveProductStatus status;
            ProductsManager.Instance.SaveProduct(lamp, null, out status);
            int bulb = ProductsTests.NewProduct("Żarówka", category, 5m);

            // Adding the same product twice under one basket key merges into a single line with
            // count 2.
            baskets.AddToBasket("basket-a", lamp.IDproduct, null);
            BasketItem line = baskets.AddToBasket("basket-a", lamp.IDproduct, null);
            Assert.Equal(2, line.Count);
            Assert.Equal("Lampa", line.Name);
            Assert.Equal(120m, line.PriceBrutto);
            Assert.Equal(23m, line.VatRateValue);
            baskets.AddToBasket("basket-a", bulb, null);
            Assert.Equal(6, baskets.UpdateBasketItem("basket-a", bulb, 6, null).Count);
            baskets.AddToBasket("basket-b", bulb, null);
            Assert.Equal(2, baskets.GetBasket("basket-a", null).Count);
            // The total across baskets sums both keys: 6 bulbs in basket-a plus 1 in basket-b
            // gives 7.
            Assert.Equal(7, baskets.GetAllBasketsItems(null).Find(delegate(BasketItem i) { return i.ProductId == bulb; }).Count);

            // The returned Count is 2, the lamp line's quantity, and basket-a keeps only the bulb
            // line.
            Assert.Equal(2, baskets.RemoveFromBasket("basket-a", lamp.IDproduct, null).Count);
            Assert.Equal(bulb, Assert.Single(baskets.GetBasket("basket-a", null)).ProductId);
            Assert.True(baskets.ClearBasket("basket-a"));
            Assert.Empty(baskets.GetBasket("basket-a", null));
            Assert.True(baskets.ClearAllBaskets());
            Assert.Empty(baskets.GetAllBasketsItems(null));
            // The lamp still uses this rate when deletion is tried, and the call returns false.
            Assert.False(ProductsManager.Instance.DeleteVatRate(vat.VatRateID));
        }
    }
}
