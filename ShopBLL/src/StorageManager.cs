/*
 * Business-layer singleton that hands storage requests for deliveries, product batches and
 * specimens to two data-access objects. Callers reach it only through Instance. The private
 * constructor creates both data-access objects once, and every call reuses them. Each method
 * returns the data-access result unchanged. The one exception is the sort direction, which becomes
 * a bool before it is passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ShopDAO;
using ShopModel;
using System.Web.UI.WebControls;

namespace ShopBLL
{
    public class StorageManager
    {
        private DeliveryDAO deliveryDao;
        private SpecimenDAO specimenDao;

        /// <summary>
        /// Holds the single shared object; it stays null until Instance is first read.
        /// </summary>
        private static StorageManager _Instance;
        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private StorageManager()
        {
            deliveryDao = new DeliveryDAO();
            specimenDao = new SpecimenDAO();
        }

        public static StorageManager Instance
        {
            get
            {
                // Locking on the type object makes the null check and the creation one atomic
                // step, so concurrent first reads build only one instance; every later read still
                // takes the lock.
                lock (typeof(StorageManager))
                    if (_Instance == null)
                        _Instance = new StorageManager();

                return _Instance;
            }
        }



        //Delivery

        public List<Delivery> GetDeliveries()
        {
            return deliveryDao.GetDeliveries();
        }

        public Delivery GetDeliveryById(int ID)
        {
            return deliveryDao.GetDeliveryById(ID);
        }

        public bool SaveNewDelivery(Delivery delivery)
        {
            return deliveryDao.SaveNewDelivery(delivery);
        }

        //ProductBatch

        public List<ProductBatch> DeliveryProductsForHistory(int deliveryId, bool isReturn, int? LanguageID)
        {
            return specimenDao.DeliveryProductForHistory(deliveryId, isReturn, LanguageID);
        }
        public List<ProductBatch> DeliveryProductsForStorage(int categoryId, ProductBatch.SortExpresion sortExpression, SortDirection direction, int productId, string ProductName, int? LanguageID)
        {

            // Ascending maps to true and Descending to false; any other SortDirection value would
            // also become false.
            return specimenDao.DeliveryProductForStorage(categoryId, sortExpression, direction == SortDirection.Ascending, productId, ProductName, LanguageID);
        }
        public List<ProductBatch> DeliveryProductInStock(int ProductID, int? LanguageID)
        {

            return specimenDao.DeliveryProductInStock(ProductID, LanguageID);
        }

        public List<Delivery> DeliveryBetweenDates(DateTime from, DateTime to)
        {
            return deliveryDao.DeliveryBetweenDates(from, to);
        }

        public DateTime OldestDeliveryDate()
        {
            return deliveryDao.OldestDeliveryDate();
        }

        public List<Delivery> GetDeliveryByProductId(int productId, bool DeliveriesWithProductsLeft)
        {
            // The flag goes straight to the data-access call, so any filtering of deliveries by
            // remaining stock happens there, not in this class.
            return deliveryDao.GetDeliveryByProductId(productId, DeliveriesWithProductsLeft);
        }

        public bool SaveReturnDelivery(Delivery delivery)
        {
            return deliveryDao.SaveReturnDelivery(delivery);
        }

        public List<Specimen> GetRealizationOrderedSpecimens(int RealizationID, int ProductID, int LanguageID)
        {
            return specimenDao.GetRealizationOrderedSpecimens(RealizationID, ProductID, LanguageID);
        }
    }

}
