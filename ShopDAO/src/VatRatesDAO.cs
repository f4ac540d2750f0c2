/*
 * Reads and writes the vat_rates table. ReadVatRate maps one row to a VatRate for both queries,
 * SaveVatRate chooses between insert and update by the ID, and DeleteVatRate refuses a rate that a
 * product still uses.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class VatRatesDAO : DAOBase
    {
        private static VatRate ReadVatRate(NpgsqlDataReader reader)
        {
            VatRate vatRate = new VatRate();
            vatRate.VatRateID = Get<int>(reader, "vat_rate_id");
            vatRate.Name = Get<string>(reader, "name");
            vatRate.Value = Get<decimal>(reader, "value");
            return vatRate;
        }

        public VatRate GetVatRate(int VatRateID)
        {
            return QueryOne<VatRate>("SELECT * FROM vat_rates WHERE vat_rate_id = @p0", ReadVatRate, VatRateID);
        }

        public List<VatRate> GetVatRates()
        {
            return Query<VatRate>("SELECT * FROM vat_rates ORDER BY value", ReadVatRate);
        }

        /// <summary>Adds a new VAT rate (VatRateID 0) or changes one.</summary>
        public bool SaveVatRate(VatRate vatRate)
        {
            // Any ID above zero means an update, which gives false when no row has that ID. An ID
            // of 0 or below inserts a row and writes the returned ID back into the object.
            if (vatRate.VatRateID > 0)
                return Execute("UPDATE vat_rates SET name = @p1, value = @p2 WHERE vat_rate_id = @p0", vatRate.VatRateID, vatRate.Name, vatRate.Value) > 0;
            vatRate.VatRateID = (int)Scalar("INSERT INTO vat_rates (name, value) VALUES (@p0, @p1) RETURNING vat_rate_id", vatRate.Name, vatRate.Value);
            return true;
        }

        public bool DeleteVatRate(int VatRateID)
        {
            // While any product still points at the rate, nothing is deleted and the result is
            // false.
            return Execute("DELETE FROM vat_rates WHERE vat_rate_id = @p0 AND NOT EXISTS (SELECT 1 FROM products WHERE vat_rate_id = @p0)", VatRateID) > 0;
        }
    }
}
