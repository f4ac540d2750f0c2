using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class DeliveryDAO : DAOBase
    {
        public List<Delivery> GetDeliveries()
        {
            throw new NotImplementedException();
        }

        public Delivery GetDeliveryById(int ID)
        {
            throw new NotImplementedException();
        }

        public bool SaveNewDelivery(Delivery delivery)
        {
            throw new NotImplementedException();
        }

        public List<Delivery> DeliveryBetweenDates(DateTime from, DateTime to)
        {
            throw new NotImplementedException();
        }

        public DateTime OldestDeliveryDate()
        {
            throw new NotImplementedException();
        }

        public List<Delivery> GetDeliveryByProductId(int productId, bool DeliveriesWithProductsLeft)
        {
            throw new NotImplementedException();
        }

        public bool SaveReturnDelivery(Delivery delivery)
        {
            throw new NotImplementedException();
        }
    }
}
