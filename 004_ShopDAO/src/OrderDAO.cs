using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class OrderDAO : DAOBase
    {
        public int NewOrder(string FirstName, string Surname, string Street, string City, string ZipCode, int CountryID, string Email, string Phone, int? PreferedLanguageID, string CompanyName, string CompanyNIP, string CompanyStreet, string CompanyCity, string CompanyZipCode, int PaymentID, int ShipmentID, decimal ShipmentCost, string BasketID, decimal TotalAmount, string Info, string UrlReferer, object UserID, bool CreateNewAccount, bool OtherAddress, int? VoucherID, bool NewsSubscription)
        {
            throw new NotImplementedException();
        }

        public List<Realization> GetDelayedPayments()
        {
            throw new NotImplementedException();
        }

        public bool SetPaymentNotificationSent(int RealizationID, bool Sent)
        {
            throw new NotImplementedException();
        }

        public bool CheckIfSpecimensMissing(int RealizationID)
        {
            throw new NotImplementedException();
        }

        public void CancelRealization(int RealizationID)
        {
            throw new NotImplementedException();
        }

        public bool UpdateRealization(int IDRealization, System.DateTime EndDate, string TransferID, int statusID, string Info, string UrlReferer, int PaymentID, decimal ShipmentCost, decimal ShipmentRealCost, bool PaymentNotificationSent, int ShipmentID, System.DateTime? InvoiceDate, System.DateTime? DelayedPaymentDate)
        {
            throw new NotImplementedException();
        }

        public void UpdateRealizationSetPaid(int RealizationID, int StatusID, string TransferID)
        {
            throw new NotImplementedException();
        }

        public void UpdateRealizationSetDelayedPayment(int realizationID)
        {
            throw new NotImplementedException();
        }

        public void UpdateRealizationSetSend(int RealizationID, int StatusID, System.DateTime EndDate, decimal ShipmentCost)
        {
            throw new NotImplementedException();
        }

        public void UpdateRealizationSetStatus(int realizationID, int StatusID)
        {
            throw new NotImplementedException();
        }

        public void UpdateRealizationSetFinished(int RealizationID)
        {
            throw new NotImplementedException();
        }

        public Realization GetRealizationDetails(int RealizationID)
        {
            throw new NotImplementedException();
        }

        public Realization GetRealizationAllDetails(int RealizationID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public Realization GetLastRealization()
        {
            throw new NotImplementedException();
        }

        public List<Realization> GetRealizationList(string Customer, string ID, string PaymentType, string StatusID, string OnlyActive, ref int pageNumber, int pageSize, out int orderCount, string ProductId)
        {
            throw new NotImplementedException();
        }

        public List<Realization> GetRealizationList(int StatusID, ref int pageNumber, int pageSize, out int orderCount, bool? IncludeMissing)
        {
            throw new NotImplementedException();
        }

        public List<Realization> GetRealizationListForCustomer(System.Guid userId, bool onlyActiv)
        {
            throw new NotImplementedException();
        }

        public List<Realization> GetRealizationsWithMissingProducts(int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<RealizationLog> GetRealizationLog(int RealizationID)
        {
            throw new NotImplementedException();
        }

        public bool UpdateRealizationAddress(int IDRealizationAddress, string FirstName, string Surname, string Street, string ZipCode, string City, int CountryID)
        {
            throw new NotImplementedException();
        }

        public List<int> GetAllStatusIDs()
        {
            throw new NotImplementedException();
        }

        public void AddProductToRealization(int RealizationID, int ProductID, int Count)
        {
            throw new NotImplementedException();
        }

        public void RemoveProductFromRealization(int RealizationID, int ProductID, int StatusID, int Count)
        {
            throw new NotImplementedException();
        }

        public void CancelOrderedProduct(int RealizationID, int ProductID, int StatusID, int Count)
        {
            throw new NotImplementedException();
        }

        public void ReturnOrderedProduct(int RealizationID, int ProductID, int StatusID, int Count)
        {
            throw new NotImplementedException();
        }

        public void UpdateRealizationMissingSpecimens(int RealizationID)
        {
            throw new NotImplementedException();
        }

        public void UptateOrderedProductPrice(int RealizationID, int ProductID, decimal NewPrice)
        {
            throw new NotImplementedException();
        }

        public List<ProductBatch> GetMissingProductsList(int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<ProductBatch> GetRealizationMissingProductsList(int RealizationID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<ProductBatch> GetRealizationOrderedProductsList(int RealizationID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public void IncludeVoucherDiscount(int RealizationID, int VoucherId)
        {
            throw new NotImplementedException();
        }
    }
}
