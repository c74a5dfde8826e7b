using System;
using System.Linq;
using Lorvebex.Resources;

namespace Models.Fetchers
{
    public class UserFetcher : FetchersBase<User>
    {
        public User GetUser(long id)
        {
            // Read through Set, so callers can change the user and save it on the same context.
            return Set.Where(x => x.User_ID == id).FirstOrDefault();
        }

        public User GetUser(string mobile, string password)
        {
            return Set.Where(x => x.User_MobileNumber == mobile && x.User_Password == password).FirstOrDefault();
        }

        public User GetUser(string mobile)
        {
            return Set.Where(x => x.User_MobileNumber == mobile).FirstOrDefault();
        }
    }
}
