using System;
using ShopModel;

namespace ShopDAO
{
    public class PassResetsDAO : DAOBase
    {
        /// <summary>Records a password reset with the code for the user guid; false when there is no such user.</summary>
        public bool ResetPass(Guid guid, string code)
        {
            // Selecting from users inserts nothing for an unknown guid, which gives false. There
            // is one reset per user: a new one replaces the code and restarts the date.
            return Execute("INSERT INTO pass_resets (user_id, code) SELECT user_id, @p1 FROM users WHERE user_id = @p0 " +
                "ON CONFLICT (user_id) DO UPDATE SET code = EXCLUDED.code, date = now()", guid, code) > 0;
        }

        /// <summary>The email of the user whose password reset is open, or null.</summary>
        public string GetPassReset(Guid guid)
        {
            // The code is not checked here.
            return (string)Scalar("SELECT u.email FROM pass_resets r JOIN users u ON u.user_id = r.user_id WHERE r.user_id = @p0", guid);
        }

        public bool FinishPassReset(Guid guid)
        {
            return Execute("DELETE FROM pass_resets WHERE user_id = @p0", guid) > 0;
        }
    }
}
