using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class VoucherDAO : DAOBase
    {
        public List<int> GetAllVoucherTypesIDs()
        {
            throw new NotImplementedException();
        }

        public int SaveVoucher(Voucher Voucher)
        {
            throw new NotImplementedException();
        }

        public List<Voucher> GetCustomerVouchers(int CustomerId)
        {
            throw new NotImplementedException();
        }

        public Voucher GetGeneratedRealizationVoucher(int RealizationId)
        {
            throw new NotImplementedException();
        }

        public Voucher GetUsedRealizationVoucher(int RealizationId)
        {
            throw new NotImplementedException();
        }

        public Voucher GetVoucherByGuid(string Code, bool? Used)
        {
            throw new NotImplementedException();
        }

        public List<Voucher> GetVouchers(ref int pageNumber, int pageSize, out int Count, bool used)
        {
            throw new NotImplementedException();
        }

        public bool GenerateVouchers(Voucher Voucher, int count)
        {
            throw new NotImplementedException();
        }

        public List<Voucher> GetVouchersByIDs(string IDs)
        {
            throw new NotImplementedException();
        }

        public List<Voucher> GetLastGeneratedVouchers()
        {
            throw new NotImplementedException();
        }
    }
}
