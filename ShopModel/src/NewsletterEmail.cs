/*
 * Ties an email address and its language ID to a NewsID.
 */
namespace ShopModel
{
    public class NewsletterEmail
    {
        public int NewsID { get; set; }
        public string Email { get; set; }
        public int PrefferedLanguageID { get; set; }
    }
}
