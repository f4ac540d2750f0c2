/*
 * Stores shipment types, each with a price per zone and a name in the texts store, and the
 * payment/shipment pairs that say which shipments a payment type allows. ShipmentSelect reads
 * names through Text with the language as @p0. SaveShipmentType writes the name through SaveText
 * once the row exists, and DeleteShipmentType removes the type together with its texts.
 * CheckShipmentPossiblities combines a pair, its prices and the country's zone in one query.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class ShipmentDAO : DAOBase
    {
        private static readonly string ShipmentSelect = "SELECT s.*, " + Text("shipment", "s.shipment_id", "name") + " AS name FROM shipment_types s ";

        private static ShipmentType ReadShipment(NpgsqlDataReader reader)
        {
            ShipmentType shipment = new ShipmentType();
            shipment.ShipmentID = Get<int>(reader, "shipment_id");
            shipment.Name = Get<string>(reader, "name");
            shipment.CountryShipmentPrice = Get<decimal>(reader, "country_price");
            shipment.EUShipmentPrice = Get<decimal>(reader, "eu_price");
            shipment.WorldShipmentPrice = Get<decimal>(reader, "world_price");
            return shipment;
        }

        public bool SaveShipmentPossibility(int PaymentID, int ShipmentID)
        {
            // Adding an existing pair does nothing and returns false instead of failing.
            return Execute("INSERT INTO shipment_possibilities (payment_id, shipment_id) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", PaymentID, ShipmentID) > 0;
        }

        public bool DeleteShipmentPossibility(int PaymentID, int ShipmentID)
        {
            return Execute("DELETE FROM shipment_possibilities WHERE payment_id = @p0 AND shipment_id = @p1", PaymentID, ShipmentID) > 0;
        }

        /// <summary>The shipment types the payment type allows.</summary>
        public List<ShipmentType> GetShipmentPossibilities(int PaymentID, int? languageID)
        {
            return Query<ShipmentType>(ShipmentSelect + "JOIN shipment_possibilities p ON p.shipment_id = s.shipment_id WHERE p.payment_id = @p1 ORDER BY s.shipment_id",
                ReadShipment, languageID, PaymentID);
        }

        /// <summary>Adds a shipment type (ShipmentID null) or changes one, with its prices for Poland, the EU and the world.</summary>
        public bool SaveShipmentType(int? ShipmentID, string Name, decimal CountryShipmentPrice, decimal EUShipmentPrice, decimal WorldShipmentPrice, int? languageID)
        {
            // An update changes only the prices. For an unknown id it returns false before any
            // name is written.
            if (ShipmentID.HasValue)
            {
                if (Execute("UPDATE shipment_types SET country_price = @p1, eu_price = @p2, world_price = @p3 WHERE shipment_id = @p0",
                    ShipmentID, CountryShipmentPrice, EUShipmentPrice, WorldShipmentPrice) == 0) return false;
            }
            else
                ShipmentID = (int)Scalar("INSERT INTO shipment_types (country_price, eu_price, world_price) VALUES (@p0, @p1, @p2) RETURNING shipment_id",
                    CountryShipmentPrice, EUShipmentPrice, WorldShipmentPrice);
            // The name is stored for languageID, against the updated id or the one RETURNING gave.
            SaveText("shipment", ShipmentID.Value, "name", languageID, Name);
            return true;
        }

        public bool DeleteShipmentType(int ShipmentID)
        {
            // The texts of the type are deleted in the same command.
            return Execute("DELETE FROM shipment_types WHERE shipment_id = @p0; DELETE FROM texts WHERE entity = 'shipment' AND entity_id = @p0", ShipmentID) > 0;
        }

        public List<ShipmentType> GetShipmentTypes(int? languageID)
        {
            return Query<ShipmentType>(ShipmentSelect + "ORDER BY s.shipment_id", ReadShipment, languageID);
        }

        public ShipmentType GetShipmentType(int ShipmentID, int? languageID)
        {
            return QueryOne<ShipmentType>(ShipmentSelect + "WHERE s.shipment_id = @p1", ReadShipment, languageID, ShipmentID);
        }

        /// <summary>
        /// Whether the payment allows the shipment to the country: Poland (countryID -1 or the country of zone None) always,
        /// a country of the EU (zone UE) or outside it (OutUE) when the shipment has a price for that zone.
        /// </summary>
        public bool CheckShipmentPossiblities(int paymentId, int shipmentID, int countryID)
        {
            // An id with no country row gets NULL as its zone, or 'None' when it is -1, and NULL
            // falls to ELSE false. A price of 0 therefore means the zone is not served. In every
            // case the payment/shipment pair must exist.
            return (bool)Scalar("SELECT EXISTS (SELECT 1 FROM shipment_possibilities p JOIN shipment_types s ON s.shipment_id = p.shipment_id " +
                "WHERE p.payment_id = @p0 AND p.shipment_id = @p1 AND CASE COALESCE((SELECT zone FROM countries WHERE country_id = @p2), CASE WHEN @p2 = -1 THEN 'None' END) " +
                "WHEN 'None' THEN true WHEN 'UE' THEN s.eu_price > 0 WHEN 'OutUE' THEN s.world_price > 0 ELSE false END)", paymentId, shipmentID, countryID);
        }
    }
}
