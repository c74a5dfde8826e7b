/*
 * Sign-in flow over three process-wide collections guarded by OnlineLock. Index records a one-time
 * key that SignIn must present and consumes. SignIn checks the password hash and account state,
 * writes the User01 cookie and registers an online key; for admins it also writes an Admin01
 * cookie and an OnlineAdministrators entry. Index and Panel route users according to
 * MemberShipCook.IsLogin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;

using Prop.UI.Areas.Services.Controllers;

namespace Prop.UI.Areas.Submit.Controllers
{
    public class SignUpController : Controller
    {
        /// <summary>
        /// One-time keys from Index; SignIn removes each one it accepts, so a key works only once.
        /// </summary>
        public static List<Guid> MyKeys { get; set; } = new List<Guid>();
        /// <summary>
        /// Maps asKey + "SP" + host to an account id; it is created on the first admin sign-in and
        /// read by MemberShipCook.IsAdmin.
        /// </summary>
        public static Dictionary<string,long> OnlineAdministrators { get; set; }
        public static Dictionary<string, string> OnlineAdministratorsKeys { get; set; } = new Dictionary<string, string>();
        // requests share MyKeys, OnlineAdministrators and OnlineAdministratorsKeys: reach them under this lock
        public static readonly object OnlineLock = new object();

        public ActionResult Index(Guid? key)
        {
            if (key != null) lock (OnlineLock) MyKeys.Add(key.Value);
            MemberShipCook userCookie = new MemberShipCook().Get("User01");
            if (userCookie != null && userCookie.UserId != 0 && userCookie.IsLogin()) return RedirectToAction("Panel");
            return View();
        }

        public ActionResult Out()
        {
            try
            {
                // The Data names ActUser, the key under which ActionXKeyBase registers its
                // handler; any failure here is ignored so sign-out still proceeds.
                new XObjsSetCaller().Action((int)SubmitAdActions.Save, new SubmitHelpers { ObjId = -1, Data = "{Key:" + MemberShipKeys.ActUser + "}", Append = true }).ToString();
            }
            catch
            {

            }
            try
            {
                // Overwrites both cookies. User id 0 fails the checks in Index, Panel and IsAdmin,
                // and the new random AdminKey replaces the one an OnlineAdministrators entry was
                // built from.
                new MemberShipCook { UserId = 0 }.Create("User01");
                new MemberShipCook { AdminKey = Guid.NewGuid() }.Create("Admin01");
            }
            catch
            {

            }
            return RedirectToAction("Index");
        }

        public ActionResult SignIn(string user, string pass, Guid ikey)
        {
            lock (OnlineLock)
            {
                // The check and the removal share one lock, so two requests carrying the same key
                // cannot both pass.
                if (!MyKeys.Contains(ikey)) return Content("try again after 5 sec!");
                MyKeys.Remove(ikey);
            }
            
            var c = new XObjsCaller();
            var passHash = "";
            var strc = "user > ";
            bool isadmin = false;
            // An Admin prefix asks for admin sign-in and is removed before hashing, so Adminsecret
            // hashes secret.
            if (pass.StartsWith("Admin"))
            {
                isadmin = true;
                pass = pass.Substring("Admin".Length);
                strc += " admin check > ";
            }
            Guid ipass = Guid.Empty;
            // Produces the same "!hash" plus MD5 form that the UserPass handler in SignUpXKeyBase
            // stores, so the two strings compare equal.
            using (MD5 md5Hash = MD5.Create())
            {
                // Convert the input string to a byte array and compute the hash. 
                passHash = "!hash" + Ut.GetMd5Hash(md5Hash, pass.ToString());
            }

            var response = new Prop.Models.XObject.XOE().GetUser(user).ToList();
            if (response == null || !response.Any(x => (x.UserPass == ipass.ToString() || x.UserPass == passHash) && x.UserIden == user)) throw new Exception("User Is not Available!");
            var account = response.Where(x => x.UserPass == passHash && x.UserIden == user).FirstOrDefault();
            // Only accounts whose Key equals ApprovedUser or TempUser, compared as lower-case
            // strings, go on.
            if (account.Key.ToString().ToLower() != MemberShipKeys.ApprovedUser.ToString().ToLower() 
                && account.Key.ToString().ToLower() != MemberShipKeys.TempUser.ToString().ToLower()) throw new Exception("User Is not Approved!");

            var cookie = new MemberShipCook();
            
            cookie.UserId = long.Parse(account.Id.ToString());
            // IsVerify holds when a stored verify code exists and equals the code that was sent.
            cookie.IsVerify = account.Verify != null && account.Verify == account.SendVCode;

            cookie.Create("User01");

            // One Guid g serves as the online-key id, appears inside its value, and for admins
            // becomes the Admin01 cookie key. For user 42 on host h this gives
            // OnlineAdministratorsKeys[g] = Usr42SEPgSPh and OnlineAdministrators[gSPh] = 42.
            var asKey = Guid.NewGuid();
            lock (OnlineLock)
            {
                if (OnlineAdministratorsKeys == null) OnlineAdministratorsKeys = new System.Collections.Generic.Dictionary<string, string>();
                OnlineAdministratorsKeys.Add(asKey.ToString(), "Usr" + cookie.UserId + "SEP" + asKey.ToString() + "SP" + Ut.Host());
            }

            // Admin rights need both the Admin prefix and an AdministratorKey equal to
            // AdminAreaKey, ignoring case.
            if (isadmin && account.AdministratorKey != null && (account.AdministratorKey.ToString().ToLower() == MemberShipKeys.AdminAreaKey.ToString().ToLower()))
            {
                new Prop.UI.Areas.Submit.Controllers.MemberShipCook { UserId = 0, AdminKey = asKey }.Create("Admin01");
                lock (OnlineLock)
                {
                    if (OnlineAdministrators == null) OnlineAdministrators = new Dictionary<string, long>();
                    OnlineAdministrators.Add(asKey.ToString() + "SP" + Ut.Host(), account.Id);
                }
                strc += " admin ";
            }

            // Unlike in Out, a failure here propagates and no success reply is sent.
            new XObjsSetCaller().Action((int)SubmitAdActions.Save, new SubmitHelpers { ObjId = -1, Data = "{Key:" + MemberShipKeys.ActUser + "}", Append = true }).ToString();

            return Content("success");
        }

        public ActionResult Panel()
        {
            MemberShipCook userCookie = new MemberShipCook().Get("User01");
            // IsLogin also needs an unexpired activity record, so a valid User01 cookie alone does
            // not reach the view.
            if (userCookie == null || userCookie.UserId == 0 || !userCookie.IsLogin()) return RedirectToAction("Index");
            return View();
        }
    }
}
