/*
 * A message template split into Header and Body text.
 */
namespace ShopModel
{
    public class NotificationTemplate
    {
        public string Header { get; set; }
        public string Body { get; set; }
    }
}
