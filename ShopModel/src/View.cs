/*
 * A view whose ViewID is null until ViewDAO.SaveView inserts it.
 */
namespace ShopModel
{
    public class View
    {
        public int? ViewID { get; set; }
        public string Name { get; set; }
    }
}
