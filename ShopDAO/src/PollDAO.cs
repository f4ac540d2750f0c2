/*
 * Keeps polls and their answers; question and answer texts are stored per language through
 * SaveText and read back through Text. Reads pass the language ID first so it binds to @p0, and
 * the filter arguments follow from @p1. GetPoll finds one poll and then loads its answers with
 * GetPollAnswers. Vote counts are raised in the database by IncreaseVote.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class PollDAO : DAOBase
    {
        private static readonly string PollSelect = "SELECT poll_id, category_id, is_active, " + Text("poll", "poll_id", "question") + " AS question FROM polls ";

        private static Poll ReadPoll(NpgsqlDataReader reader)
        {
            Poll poll = new Poll();
            poll.PollID = Get<int>(reader, "poll_id");
            poll.CategoryID = Get<int?>(reader, "category_id");
            poll.IsActive = Get<bool>(reader, "is_active");
            poll.Question = Get<string>(reader, "question");
            return poll;
        }

        public bool DeletePoll(int PollID)
        {
            // The question texts stored under entity 'poll' are removed along with the row.
            return Execute("DELETE FROM polls WHERE poll_id = @p0; DELETE FROM texts WHERE entity = 'poll' AND entity_id = @p0", PollID) > 0;
        }

        public bool DeletePollAnswer(int PollAnswerID)
        {
            return Execute("DELETE FROM poll_answers WHERE answer_id = @p0; DELETE FROM texts WHERE entity = 'poll_answer' AND entity_id = @p0", PollAnswerID) > 0;
        }

        /// <summary>Saves a new poll (PollID null) or changes one, its question in the language; returns its ID.</summary>
        public int? SavePoll(Poll PollToSave, int LanguageID)
        {
            // A null PollID means a new poll; the generated ID is set on the object before the
            // question text is saved under it.
            if (PollToSave.PollID == null)
                PollToSave.PollID = (int)Scalar("INSERT INTO polls (category_id, is_active) VALUES (@p0, @p1) RETURNING poll_id", PollToSave.CategoryID, PollToSave.IsActive);
            else
                Execute("UPDATE polls SET category_id = @p1, is_active = @p2 WHERE poll_id = @p0", PollToSave.PollID, PollToSave.CategoryID, PollToSave.IsActive);
            SaveText("poll", PollToSave.PollID.Value, "question", LanguageID, PollToSave.Question);
            return PollToSave.PollID;
        }

        /// <summary>Adds the answer (IDPollAnswer 0) to its poll or changes its text in the language.</summary>
        public void SavePollAnswer(PollAnswer Answer, int LanguageID)
        {
            // Any ID of zero or less inserts a new answer row for the poll, and the generated ID
            // is set on the answer before its text is saved.
            if (Answer.IDPollAnswer <= 0)
                Answer.IDPollAnswer = (int)Scalar("INSERT INTO poll_answers (poll_id) VALUES (@p0) RETURNING answer_id", Answer.PollID);
            SaveText("poll_answer", Answer.IDPollAnswer, "answer", LanguageID, Answer.Answer);
        }

        public List<PollAnswer> GetPollAnswers(int PollID, int LanguageID)
        {
            return Query<PollAnswer>("SELECT answer_id, poll_id, votes, " + Text("poll_answer", "answer_id", "answer") + " AS answer FROM poll_answers WHERE poll_id = @p1 ORDER BY answer_id",
                delegate(NpgsqlDataReader reader)
                {
                    PollAnswer answer = new PollAnswer();
                    answer.IDPollAnswer = Get<int>(reader, "answer_id");
                    answer.PollID = Get<int>(reader, "poll_id");
                    answer.Votes = Get<int>(reader, "votes");
                    answer.Answer = Get<string>(reader, "answer");
                    return answer;
                }, LanguageID, PollID);
        }

        public bool IncreaseVote(int PollAnswerID)
        {
            // The increment happens in the database, so two votes at once each add one instead of
            // one overwriting the other.
            return Execute("UPDATE poll_answers SET votes = votes + 1 WHERE answer_id = @p0", PollAnswerID) > 0;
        }

        /// <summary>The poll PollID, or else the newest active poll of the category, with its answers.</summary>
        public Poll GetPoll(int? PollID, int? CategoryID, int LanguageID)
        {
            // A given PollID matches only that poll. With PollID null, the active polls of the
            // category qualify, and the casts give the null parameters the type the IS NULL test
            // needs. IS NOT DISTINCT FROM lets a null CategoryID match polls with no category.
            // Ordering by poll_id descending puts the highest, newest ID first.
            Poll poll = QueryOne<Poll>(PollSelect + "WHERE poll_id = @p1 OR (@p1::int IS NULL AND is_active AND category_id IS NOT DISTINCT FROM @p2::int) ORDER BY poll_id DESC",
                ReadPoll, LanguageID, PollID, CategoryID);
            if (poll != null) poll.Answers = GetPollAnswers(poll.PollID.Value, LanguageID);
            return poll;
        }

        public List<Poll> GetPolls(int LangugeID)
        {
            return Query<Poll>(PollSelect + "ORDER BY poll_id", ReadPoll, LangugeID);
        }
    }
}
