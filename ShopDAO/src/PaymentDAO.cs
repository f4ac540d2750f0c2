/*
 * Keeps payment types: the name lives in the shared texts per language, and the other fields sit
 * in payment_types. PaymentSelect pulls the name in through Text. Each query built on it passes
 * the language ID first, so it binds to @p0 and the filters use @p1 onward. Saving writes the row
 * first and then the name text under the same ID.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class PaymentDAO : DAOBase
    {
        private static readonly string PaymentSelect = "SELECT payment_id, active, type, code, icon, " + Text("payment", "payment_id", "name") + " AS name FROM payment_types ";

        private static PaymentType ReadPayment(NpgsqlDataReader reader)
        {
            PaymentType payment = new PaymentType();
            payment.PaymentID = Get<int>(reader, "payment_id");
            payment.Name = Get<string>(reader, "name");
            payment.Active = Get<bool>(reader, "active");
            payment.Type = Get<string>(reader, "type");
            payment.Code = Get<string>(reader, "code");
            payment.Icon = Get<string>(reader, "icon");
            return payment;
        }

        /// <summary>Adds a payment type (id 0) or changes one; the name is kept in the language.</summary>
        public bool SavePaymentType(int id, string name, bool active, string type, string code, string icon, int? languageID)
        {
            if (id > 0)
            {
                // An ID that matches no row returns false before any text is written, so no name
                // is stored for a missing type.
                if (Execute("UPDATE payment_types SET active = @p1, type = @p2, code = @p3, icon = @p4 WHERE payment_id = @p0", id, active, type, code, icon) == 0) return false;
            }
            else
                id = (int)Scalar("INSERT INTO payment_types (active, type, code, icon) VALUES (@p0, @p1, @p2, @p3) RETURNING payment_id", active, type, code, icon);
            // Runs for inserts and updates alike; after an insert, id holds the generated
            // payment_id.
            SaveText("payment", id, "name", languageID, name);
            return true;
        }

        public bool DeletePaymentType(int id)
        {
            // The name texts under entity 'payment' are removed along with the row.
            return Execute("DELETE FROM payment_types WHERE payment_id = @p0; DELETE FROM texts WHERE entity = 'payment' AND entity_id = @p0", id) > 0;
        }

        /// <summary>The payment types; for clients without the delayed payment, which the shop's staff gives.</summary>
        public List<PaymentType> GetPaymentTypes(bool forClient, bool onlyActive, int? languageID)
        {
            // forClient true drops the 'Delayed' type and onlyActive true drops inactive ones.
            // Each flag set to false makes its test true, so it filters nothing.
            return Query<PaymentType>(PaymentSelect + "WHERE (NOT @p1 OR type <> 'Delayed') AND (NOT @p2 OR active) ORDER BY payment_id", ReadPayment, languageID, forClient, onlyActive);
        }

        public PaymentType GetPaymentType(int PaymentID, int? languageID)
        {
            return QueryOne<PaymentType>(PaymentSelect + "WHERE payment_id = @p1", ReadPayment, languageID, PaymentID);
        }

        /// <summary>The type of the payment type (Instalment, Delivery, Online, Transfer, Delayed, PayPal).</summary>
        public string GetPaymentTypeName(int paymentID)
        {
            return (string)Scalar("SELECT type FROM payment_types WHERE payment_id = @p0", paymentID);
        }
    }
}
