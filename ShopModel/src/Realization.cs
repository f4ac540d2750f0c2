/*
 * An order with its dates, invoice, status, totals, payment, shipment, customer, voucher and
 * ordered products. It has no constructor, so Payment, iCustomer, Voucher and OrderedProducts stay
 * null, and InvoiceDate and DelayedPaymentDate stay unset, until a caller fills them.
 */
using System;

using System.Collections.Generic;

namespace ShopModel
{
    public class Realization
    {
        public int IDRealization { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public string TransferID { get; set; }
        public int StatusID { get; set; }
        public string StatusString { get; set; }
        public decimal TotalAmountNetto { get; set; }
        public decimal TotalAmountBrutto { get; set; }
        public string Info { get; set; }
        public string UrlReferer { get; set; }
        public int PaymentID { get; set; }
        public PaymentType Payment { get; set; }
        public int ShipmentID { get; set; }
        public decimal ShipmentCost { get; set; }
        public decimal ShipmentRealCost { get; set; }
        public bool PaymentNotificationSent { get; set; }
        public DateTime? DelayedPaymentDate { get; set; }
        public bool SendAbroad { get; set; }
        public bool OtherAddress { get; set; }
        public Customer iCustomer { get; set; }
        public Voucher Voucher { get; set; }
        public List<ProductBatch> OrderedProducts { get; set; }
    }
}
