using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    /// <summary>
    /// Reads and writes vouchers. Each voucher's code is a GUID string made on insert.
    /// </summary>
    public class VoucherDAO : DAOBase
    {
        /// <summary>
        /// The inner join leaves out any voucher whose type has no row in voucher_types.
        /// </summary>
        private const string VoucherSelect = "SELECT v.*, t.name AS type_name FROM vouchers v JOIN voucher_types t ON t.type_id = v.type ";

        private static Voucher ReadVoucher(NpgsqlDataReader reader)
        {
            Voucher voucher = new Voucher();
            voucher.IdVoucher = Get<int>(reader, "voucher_id");
            voucher.Code = Get<string>(reader, "code");
            // The type column holds the VoucherType value as an int.
            voucher.Type = (VoucherType)Get<int>(reader, "type");
            voucher.TypeString = Get<string>(reader, "type_name");
            voucher.Date = Get<DateTime>(reader, "date");
            voucher.Value = Get<decimal?>(reader, "value");
            voucher.AcceptValue = Get<decimal>(reader, "accept_value");
            voucher.CustomerId = Get<int?>(reader, "customer_id");
            voucher.Used = Get<bool>(reader, "used");
            voucher.GeneratedRealizationId = Get<int?>(reader, "generated_realization_id");
            voucher.UsedRealizationId = Get<int?>(reader, "used_realization_id");
            return voucher;
        }

        public List<int> GetAllVoucherTypesIDs()
        {
            return Query<int>("SELECT type_id FROM voucher_types ORDER BY type_id", ReadInt);
        }

        /// <summary>Adds the voucher (IdVoucher 0; it gets a code of its own) or changes it; returns its ID.</summary>
        public int SaveVoucher(Voucher Voucher)
        {
            return Save(Voucher, null);
        }

        private int Save(Voucher voucher, int? generation)
        {
            // Each @pN is values[N]. Index 8 (generation) and index 9 (the new code) are used only
            // by the insert, so an update never changes either.
            object[] values = new object[] { voucher.IdVoucher, (int)voucher.Type, voucher.Value, voucher.AcceptValue, voucher.CustomerId, voucher.Used,
                voucher.GeneratedRealizationId, voucher.UsedRealizationId, generation, Guid.NewGuid().ToString() };
            // An IdVoucher of 0 or below inserts a new row.
            if (voucher.IdVoucher > 0)
                Execute("UPDATE vouchers SET type = @p1, value = @p2, accept_value = @p3, customer_id = @p4, used = @p5, generated_realization_id = @p6, " +
                    "used_realization_id = @p7 WHERE voucher_id = @p0", values);
            else
            {
                // The code is written back to the object before the insert. It is Guid.ToString():
                // 32 lowercase hex digits with four dashes.
                voucher.Code = (string)values[9];
                voucher.IdVoucher = (int)Scalar("INSERT INTO vouchers (type, value, accept_value, customer_id, used, generated_realization_id, used_realization_id, generation, code) " +
                    "VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9) RETURNING voucher_id", values);
            }
            return voucher.IdVoucher;
        }

        public List<Voucher> GetCustomerVouchers(int CustomerId)
        {
            return Query<Voucher>(VoucherSelect + "WHERE v.customer_id = @p0 ORDER BY v.voucher_id", ReadVoucher, CustomerId);
        }

        /// <summary>The voucher that the order generated.</summary>
        public Voucher GetGeneratedRealizationVoucher(int RealizationId)
        {
            return QueryOne<Voucher>(VoucherSelect + "WHERE v.generated_realization_id = @p0", ReadVoucher, RealizationId);
        }

        /// <summary>The voucher that the order used.</summary>
        public Voucher GetUsedRealizationVoucher(int RealizationId)
        {
            return QueryOne<Voucher>(VoucherSelect + "WHERE v.used_realization_id = @p0", ReadVoucher, RealizationId);
        }

        /// <summary>The voucher whose code, without dashes, starts with the given characters; used or not as asked (null: either).</summary>
        public Voucher GetVoucherByGuid(string Code, bool? Used)
        {
            // The code is lowercased because Guid.ToString gives lowercase hex. Dashes are
            // stripped on the column side, so callers may type the code with or without them. An
            // empty code matches every voucher. A null code throws here.
            return QueryOne<Voucher>(VoucherSelect + "WHERE starts_with(replace(v.code, '-', ''), @p0) AND (@p1::bool IS NULL OR v.used = @p1)", ReadVoucher, Code.ToLower(), Used);
        }

        /// <summary>One page of the used or unused vouchers, the newest first; Count is the number of all of them.</summary>
        public List<Voucher> GetVouchers(ref int pageNumber, int pageSize, out int Count, bool used)
        {
            // Count covers all vouchers with this used flag, not just the page. It is taken first
            // because PageClause needs it and may change pageNumber.
            Count = Convert.ToInt32(Scalar("SELECT count(*) FROM vouchers WHERE used = @p0", used));
            return Query<Voucher>(VoucherSelect + "WHERE v.used = @p0 ORDER BY v.voucher_id DESC" + PageClause(ref pageNumber, pageSize, Count), ReadVoucher, used);
        }

        /// <summary>Makes count vouchers like the given one, each with a code of its own.</summary>
        public bool GenerateVouchers(Voucher Voucher, int count)
        {
            // The batch number is one above the highest so far, or 1 on an empty table. It is
            // taken even when count is 0 or less, and then no voucher gets it.
            int generation = Convert.ToInt32(Scalar("SELECT COALESCE(max(generation), 0) + 1 FROM vouchers"));
            for (int i = 0; i < count; i++)
            {
                // IdVoucher is reset so every Save inserts. Afterwards the passed object holds the
                // ID and code of the last voucher made.
                Voucher.IdVoucher = 0;
                Save(Voucher, generation);
            }
            return true;
        }

        /// <summary>The vouchers of the comma-separated ID list; what is not a number is left out.</summary>
        public List<Voucher> GetVouchersByIDs(string IDs)
        {
            // DAOBase.IDs turns the text into the list that ANY(@p0) matches.
            return Query<Voucher>(VoucherSelect + "WHERE v.voucher_id = ANY(@p0) ORDER BY v.voucher_id", ReadVoucher, DAOBase.IDs(IDs));
        }

        /// <summary>The vouchers of the last GenerateVouchers call.</summary>
        public List<Voucher> GetLastGeneratedVouchers()
        {
            // Vouchers from SaveVoucher have a null generation, so they never count as the last
            // batch.
            return Query<Voucher>(VoucherSelect + "WHERE v.generation = (SELECT max(generation) FROM vouchers) ORDER BY v.voucher_id", ReadVoucher);
        }
    }
}
