/*
 * Hooks callbacks into the XKeyBase pipeline. Each Initialize sets onReview and registers it with
 * AppendKey under a key from MemberShipKeys, so a callback has no effect until Initialize runs.
 * SignUpXKeyBase checks sign-up commands for TempUser, and ActionXKeyBase fills member and
 * activity values for ActUser. Each callback receives an object id and a command and returns that
 * command, possibly changed.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using Prop.UI.Areas.Services.Controllers;
using Prop.UI.Areas.Submit.Controllers;

namespace Prop.UI.Areas.Submit.Controllers
{
    public class SignUpXKeyBase : XKeyBase
    {
        public void Initialize()
        {
            onReview = new XKeySecurtyReviewHandle(
                (obj, com) =>
                {
                    // Command names not listed pass through unchanged.
                    switch (com.Name)
                    {
                        case "Start":
                            var cbUserIden = com.FirstOrDefault(x => x.Name == "UserIden");
                            if (cbUserIden != null)
                            {
                                // An existing Users row with this UserIden, or a null search
                                // result, blocks the sign-up.
                                var res = new XObjsCaller().Search(new XObjsFilter { i = 0, c = 10, Output = "UserIden", p = "Users", s = cbUserIden.Value.ToString() });
                                if (res == null || res.Count() != 0) throw new Exception("Please Type Other UserName.");
                            }
                            else throw new Exception("Please Type UserName.");
                            break;
                        case "BeforeSaveState":
                            break;
                        case "AfterSaveState":
                            // A positive id is the saved user, written to User01 to sign them in
                            // before the ActUser activity is recorded.
                            if (obj>0) new MemberShipCook { UserId = obj }.Create("User01");
                            new XObjsSetCaller().Action((int)SubmitAdActions.Save, new SubmitHelpers { ObjId = -1, Data = "{Key:" + MemberShipKeys.ActUser + "}", Append = true }).ToString();
                            break;
                        case "UserPass":
                            // Four characters or fewer fail: abcd is rejected and abcde passes.
                            if (com.Value.ToString().Length <=4) throw new Exception("Please Retype Pass largerthan 4 characters.");
                            // Values already containing !hash are kept as they are, so a password
                            // passed through again is not hashed twice; the stored result matches
                            // SignIn's passHash.
                            if (com.Value.ToString().IndexOf("!hash") == -1)
                            {
                                using (MD5 md5Hash = MD5.Create())
                                {
                                    // Convert the input string to a byte array and compute the hash. 
                                    com.Value = "!hash" + Ut.GetMd5Hash(md5Hash, com.Value.ToString());
                                }
                            }
                            
                            break;
                    }
                    return com;
                });
            AppendKey(Guid.Parse(MemberShipKeys.TempUser), onReview);
        }
    }
    public class ActionXKeyBase : XKeyBase
    {
        public void Initialize()
        {
            onReview = new XKeySecurtyReviewHandle(
                (obj, com) =>
                {
                    switch (com.Name)
                    {
                        case "RequestMember":
                            var mc = new MemberShipCook().Get("User01");
                            // Throws when User01 carries no positive user id.
                            if(mc.UserId>0)
                            {
                                com.Value = mc.UserId;
                            } else throw new Exception("No User Loged.");
                            break;
                        case "RequestActivity":
                            // Stamps the time one day ahead in ticks after this host, with ':'
                            // written as -&2p- and followed by -sp-. On localhost:5000 that reads
                            // {TempClientActivity:localhost-&2p-5000-sp-N}, the host-and-ticks
                            // form whose N MemberShipCook.IsLogin parses, so a sign-in stays valid
                            // for one day.
                            com.Value = "{TempClientActivity:" + Ut.Host().Replace(":", "-&2p-") + "-sp-" + DateTime.Now.AddDays(1).Ticks + "}";
                            break;
                    }
                    return com;
                });
            AppendKey(Guid.Parse(MemberShipKeys.ActUser), onReview);
        }
    }

    /// <summary>
    /// Guid strings naming account states and areas. They must remain valid Guid text, since
    /// Initialize passes ActUser and TempUser to Guid.Parse; SignIn compares them ignoring case.
    /// </summary>
    public static class MemberShipKeys
    {
        public static string ActUser = "B0D49AE7-80A0-45A3-961D-4DFF0E1F4777";
        public static string TempUser = "413EDB9D-B3A5-4397-B6CB-D592FC3C518A";
        public static string ApprovedUser="8E974AEA-5548-470E-A921-43D1CD9481A9";
        public static string BlackList = "C0CF1198-16A2-43C5-ADAB-0B1B199F5B24";
        public static string DeletedUser = "694D0E0C-0F24-49BD-95ED-C04BDB285A4C";
        public static string AdminAreaKey = "5FABFDD2-427D-4FE5-9D4F-40CA98BA1727";
    }
}
