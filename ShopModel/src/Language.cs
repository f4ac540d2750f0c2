/*
 * A language with its culture name and its default and active flags; LanguageID is nullable.
 */
namespace ShopModel
{
    public class Language
    {
        public int? LanguageID { get; set; }
        public string Name { get; set; }
        public string Culture { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
    }
}
