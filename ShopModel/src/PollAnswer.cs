/*
 * One answer of a poll with the number of its votes.
 */
namespace ShopModel
{
    public class PollAnswer
    {
        public int IDPollAnswer { get; set; }
        public int PollID { get; set; }
        public string Answer { get; set; }
        public int Votes { get; set; }
    }
}
