/*
 * Three codes fixed at 1 to 3, so the default value 0 matches no member.
 */
namespace ShopModel
{
    /// <summary>"UE" || "OutUE" || "None"</summary>
    public enum AbroadSend
    {
        UE = 1,
        OutUE = 2,
        None = 3
    }
}
