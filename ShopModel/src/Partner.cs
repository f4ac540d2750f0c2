/*
 * A partner's name, Url, active flag and Directory, held as plain properties.
 */
namespace ShopModel
{
    public class Partner
    {
        public int PartnerID { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public bool IsActive { get; set; }
        public string Directory { get; set; }
    }
}
