/*
 * A payment method with its name, type, code and icon. ShipmentPosibilities has no initializer, so
 * it is null until a caller sets it.
 */
using System.Collections.Generic;

namespace ShopModel
{
    public class PaymentType
    {
        public int PaymentID { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string Icon { get; set; }
        public List<ShipmentType> ShipmentPosibilities { get; set; }
    }
}
