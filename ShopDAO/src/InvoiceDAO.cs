using System;
using ShopModel;

namespace ShopDAO
{
    public class InvoiceDAO : DAOBase
    {
        /// <summary>The number of the last invoice.</summary>
        public int GetInvoiceNumber()
        {
            // Throws when the setting is missing or is not a number.
            return int.Parse((string)Scalar("SELECT value FROM settings WHERE name = 'InvoiceNumber'"));
        }

        public void UpdateInvoiceNumber(int newInvoiceNumber)
        {
            Execute("UPDATE settings SET value = @p0 WHERE name = 'InvoiceNumber'", newInvoiceNumber.ToString());
        }

        /// <summary>
        /// Invoices the order with today's date: an order without an invoice number, or any order with RenewInvoiceNumber,
        /// gets the next number.
        /// </summary>
        public bool CreateInvoice(int RealizationID, bool RenewInvoiceNumber)
        {
            // The counter goes up in the same statement, only when the order exists and needs a
            // number. Example: with a counter of 41, an order without a number gets 42. Otherwise
            // the old number stays and only the date changes. Returns false for an unknown order.
            return Execute("WITH next AS (UPDATE settings SET value = (value::integer + 1)::text WHERE name = 'InvoiceNumber' " +
                "AND EXISTS (SELECT 1 FROM realizations WHERE realization_id = @p0 AND (invoice_number IS NULL OR @p1)) RETURNING value) " +
                "UPDATE realizations SET invoice_number = COALESCE((SELECT value FROM next), invoice_number), invoice_date = now() WHERE realization_id = @p0", RealizationID, RenewInvoiceNumber) > 0;
        }
    }
}
