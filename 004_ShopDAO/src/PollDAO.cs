using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class PollDAO : DAOBase
    {
        public bool DeletePoll(int PollID)
        {
            throw new NotImplementedException();
        }

        public bool DeletePollAnswer(int PollAnswerID)
        {
            throw new NotImplementedException();
        }

        public int? SavePoll(Poll PollToSave, int LanguageID)
        {
            throw new NotImplementedException();
        }

        public void SavePollAnswer(PollAnswer Answer, int LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<PollAnswer> GetPollAnswers(int PollID, int LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool IncreaseVote(int PollAnswerID)
        {
            throw new NotImplementedException();
        }

        public Poll GetPoll(int? PollID, int? CategoryID, int LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<Poll> GetPolls(int LangugeID)
        {
            throw new NotImplementedException();
        }
    }
}
