/*
 * Cookie model that adds a verify flag and an admin key to SecureCookie. Its two checks read
 * shared state in SignUpController under OnlineLock. IsLogin looks for an unexpired activity
 * record for this user on this host, and IsAdmin matches the admin key to the signed-in user id.
 */
using Prop.UI.Areas.Services.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Prop.UI.Areas.Submit.Controllers
{
    public class MemberShipCook : SecureCookie
    {
        public bool IsVerify { get; set; }
        public Guid? AdminKey { get; set; }
        public bool IsLogin()
        {
            var caller = new Services.Controllers.XObjsCaller();
            var response = caller.Search(new XObjsFilter { i = 0, c = 1, Output = "TempClientActivity", p = "Users", s = UserId.ToString() });
            if (response != null && response.Count() > 0)
            {
                // Any failure, such as an empty p or remaining text that is not a number, drops to
                // the catch and the result is false.
                try
                {
                    // Strips this host's prefix, in which ':' is written as -&2p- and the prefix
                    // ends in -sp-. If Ut.Host() gives localhost:5000, the value
                    // localhost-&2p-5000-sp-N leaves N, which is parsed as DateTime ticks. A value
                    // written for another host keeps its -sp- and is rejected.
                    var remote = response.FirstOrDefault().p[0].ToString().Replace(Ut.Host().Replace(":", "-&2p-") + "-sp-", "");
                    if (remote.IndexOf("-sp-") == -1 && new DateTime(long.Parse(remote)) > DateTime.Now)
                    {

                        lock (Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineLock)
                        {
                            if (Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineAdministratorsKeys == null) Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineAdministratorsKeys = new System.Collections.Generic.Dictionary<string, string>();
                            // With a null AdminKey this reads UsrNSEPSPhost, because a null Guid?
                            // prints as an empty string; a value already present is not added
                            // again.
                            var current = "Usr" + UserId + "SEP" + AdminKey.ToString() + "SP" + Ut.Host();
                            if (!Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineAdministratorsKeys.Values.Contains(current))
                            {
                                Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineAdministratorsKeys.Add(Guid.NewGuid().ToString(), current);
                            }
                        }
                        return true;
                    }
                }
                catch
                {

                }
            }
            return false;
        }
        public bool IsAdmin()
        {
            MemberShipCook userCookie = new MemberShipCook().Get("User01");
            try
            {
                // A missing entry throws KeyNotFoundException, which the catch turns into false.
                // The key rebuilt here, AdminKey then SP then host, is the one SignIn stores.
                lock (Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineLock)
                if (this != null && userCookie.UserId > 0
                    && this.AdminKey.HasValue
                    && Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineAdministrators != null
                    && Prop.UI.Areas.Submit.Controllers.SignUpController.OnlineAdministrators[this.AdminKey + "SP" + Ut.Host().ToString()] == userCookie.UserId)
                {
                    return true;
                }
            }
            catch
            {

            }
            return false;
        }
    }
}
