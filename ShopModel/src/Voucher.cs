/*
 * A voucher as VoucherDAO.ReadVoucher fills it. IdVoucher 0 means new, and Code is set only when
 * VoucherDAO inserts the voucher, from a new Guid.
 */
using System;

namespace ShopModel
{
    public class Voucher
    {
        public int IdVoucher { get; set; }
        public string Code { get; set; }
        public VoucherType Type { get; set; }
        public string TypeString { get; set; }
        public DateTime Date { get; set; }
        public decimal? Value { get; set; }
        public decimal AcceptValue { get; set; }
        public int? CustomerId { get; set; }
        public bool Used { get; set; }
        public int? GeneratedRealizationId { get; set; }
        public int? UsedRealizationId { get; set; }
    }
}
