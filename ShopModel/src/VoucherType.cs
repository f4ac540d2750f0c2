namespace ShopModel
{
    public enum VoucherType
    {
        /// <summary>
        /// Percent and Value take 2 and 3 implicitly after this 1.
        /// </summary>
        FreeShipment = 1,
        /// <summary>Wartoœæ procentowa od wartoœci koszyka</summary>
        Percent,
        /// <summary>Wartoœæ w z³otówkach do odjêcia od wartoœci koszyka</summary>
        Value
    }
}
