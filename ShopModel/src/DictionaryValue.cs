/*
 * An ID and text pair, both set together by its only constructor.
 */
namespace ShopModel
{
    public class DictionaryValue
    {
        public int ID { get; set; }
        public string Value { get; set; }

        public DictionaryValue(int id, string value)
        {
            ID = id;
            Value = value;
        }
    }
}
