using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class ShipmentDAO : DAOBase
    {
        public bool SaveShipmentPossibility(int PaymentID, int ShipmentID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteShipmentPossibility(int PaymentID, int ShipmentID)
        {
            throw new NotImplementedException();
        }

        public List<ShipmentType> GetShipmentPossibilities(int PaymentID, int? languageID)
        {
            throw new NotImplementedException();
        }

        public bool SaveShipmentType(int? ShipmentID, string Name, decimal CountryShipmentPrice, decimal EUShipmentPrice, decimal WorldShipmentPrice, int? languageID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteShipmentType(int ShipmentID)
        {
            throw new NotImplementedException();
        }

        public List<ShipmentType> GetShipmentTypes(int? languageID)
        {
            throw new NotImplementedException();
        }

        public ShipmentType GetShipmentType(int ShipmentID, int? languageID)
        {
            throw new NotImplementedException();
        }

        public bool CheckShipmentPossiblities(int paymentId, int shipmentID, int countryID)
        {
            throw new NotImplementedException();
        }
    }
}
