/*
 * A poll question, optionally tied to a category. Answers is null until a caller sets it.
 */
using System.Collections.Generic;

namespace ShopModel
{
    public class Poll
    {
        public int? PollID { get; set; }
        public string Question { get; set; }
        public int? CategoryID { get; set; }
        public bool IsActive { get; set; }
        public List<PollAnswer> Answers { get; set; }
    }
}
