/*
 * Four property kinds: Text is set to 1 and the rest follow as 2, 3 and 4.
 */
namespace ShopModel
{
    public enum PropertyType
    {
        Text = 1,
        Dictionary,
        Numeric,
        MultiDictionary
    }
}
