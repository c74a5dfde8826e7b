/*
 * Web API controller for User records. Detail and Action read users through UserFetcher, and
 * Action switches on UserAction to check or change sign-in state, insert a user, or look one up by
 * mobile number. Insert, Update and Remove write through an EF repository, and every method that
 * reaches storage opens its own ProductsEntities context. UserObjectCaller binds this controller
 * to ApiFace, and UserActionHelper carries the ids and login model that the actions read.
 */
using Lorvebex.Resources;
using Models.Fetchers;
using Services.Controllers;
using Services.Enums;
using Services.Models;
using System;
using System.Web;
using System.Web.Http;
using Ut = Ralvito.Ut;

namespace Services.Controllers
{
    public class UserController : ApiBaseController<User, Nan, UserActionHelper, UserAction, long>
    {
        protected override User Detail(long Id)
        {
            var ctx = new ProductsEntities();
            // With lazy loading off, navigation properties stay as the fetcher loaded them and are
            // not queried later, for example during serialization.
            ctx.Configuration.LazyLoadingEnabled = false;
            var repository = ctx.Users.EFRepository();
            var entity = repository.Fetch<UserFetcher>().GetUser(Id);
            // Null when no user has that Id.
            return entity != null ? entity : null;
        }
        protected override object Action(UserAction action, UserActionHelper helper)
        {
            switch (action)
            {
                case UserAction.IsLogin:
                    {
                                        var ctx = new ProductsEntities();
        var user = new User();
        // helper.IsLogin holds the id of the user to check.
        user = ctx.Users.EFRepository().Fetch<UserFetcher>().GetUser(helper.IsLogin);
        
        // A missing user, a guest, or a user not signed in gives false.
        if (user == null || user.User_IsGuest || !user.User_IsSingIn)
        return false;
        
        // Any user left here is a signed-in non-guest, so this returns true.
        if (!user.User_IsGuest && user.User_IsSingIn)
        return true;

        if(user.User_ClientKey=="ClientKey")
        return true;

        return false;

                    }
                case UserAction.LogOut:
                    {
                    var ctx = new ProductsEntities();
                    var user = new User();
                    user = ctx.Users.EFRepository().Fetch<UserFetcher>().GetUser(helper.LogOut);
                    // An unknown LogOut id throws instead of returning.
                    if (user == null) throw new Exception("Object not found.");

                    user.User_IsSingIn = false;
                    // Save runs through a repository built over the same ctx that loaded user.
                    ctx.Users.EFRepository().Save("Save Changes");
                    }
                    // LogOut falls through to the final return null.
                    break;
                case UserAction.Insert:
                    {
                        // Maps the login model to a new User and reuses Insert, whose result is
                        // dropped, so the action returns null.
                        var entity = helper.Login.To(new User());
                        Insert(entity);
                    }
                    break;
                case UserAction.Login:
                    {

                        var ctx = new ProductsEntities();
                        ctx.Configuration.LazyLoadingEnabled = false;
                        // Matches on mobile number and password together. A match is flagged
                        // signed in and saved before it is returned; otherwise null is returned.
                        var entity = ctx.Users.EFRepository().Fetch<UserFetcher>().GetUser(helper.Login.User_MobileNumber, helper.Login.User_Password);
                        if (entity != null)
                        {
                            entity.User_IsSingIn = true;
                            ctx.Users.EFRepository().Save("Save Changes");
                        }
                        return entity;
                    }
                case UserAction.Loginmobile:
                    {

                        var ctx = new ProductsEntities();
                        ctx.Configuration.LazyLoadingEnabled = false;
                        // Matches on mobile number alone and blanks User_Password on the returned
                        // object only, since nothing is saved.
                        var entity = ctx.Users.EFRepository().Fetch<UserFetcher>().GetUser(helper.Login.User_MobileNumber);
                        if (entity != null) entity.User_Password = null;
                        return entity;
                    }
            }

            // Reached by LogOut, Insert and any value without a case, each returning null.
            return null;
        }
        protected override object Insert(User model)
        {
            var ctx = new ProductsEntities();
            // Inserts the passed User itself and returns that same object after the save.
            ctx.Users.EFRepository()
                    .Insert(model, "Error Insert")
                    .Save("Save Changes");
            return model;
        }
        protected override object Remove(long id)
        {
            var entity = new User();
            // The lookup, delete and save share one context, which the using block disposes. The
            // response is a fixed message object rather than the deleted user.
            using (var ctx = new ProductsEntities())
            {
                var r = ctx.Users.EFRepository();
                entity = r.Fetch<UserFetcher>().GetUser(id);
                r.Delete(entity, "Error Delete");
                r.Save("Save Changes");
            }
            return new { Message = "حذف کاربر" };
        }
        protected override object Update(long id, User model)
        {
            var ctx = new ProductsEntities();
            var r = ctx.Users.EFRepository();
            // Only the listed properties go to rows whose User_ID equals id, so fields such as
            // sign-in state and client key are never changed here.
            r.Update(x => x.User_ID == id, new
            {
                model.User_Address,
                model.User_Birthday,
                model.User_Company,
                model.User_CompanyAddress,
                model.User_CompanyPhone,
                model.User_CompanyPostalCode,
                model.User_EconomicCode,
                model.User_Email,
                model.User_FirstName,
                model.User_Gender,
                model.User_LastName,
                model.User_Legalnfo,
                model.User_Password,
                model.User_Phone,
                model.User_MobileNumber,
                model.User_PostalCode,
                model.User_RegistrationNumber,
                model.User_IsGuest,
                model.User_NationalID,
            }, "Error Update(s)");
            r.Save("Save Changes");
            // Returns the incoming model, not a reloaded row.
            return model;
        }


    }
    /// <summary>
    /// Binds UserController and its type arguments to ApiFace and adds no members.
    /// </summary>
    public class UserObjectCaller : ApiFace<UserController, User, Nan, UserActionHelper, UserAction, long>
    {

    }

    public class UserActionHelper
    {
        /// <summary>
        /// Login carries credentials for the Login and Loginmobile actions and the new user for
        /// Insert. IsLogin and LogOut hold the user ids for those actions.
        /// </summary>
        public UserModel Login { get; set; }
        public long IsLogin { get; set; }
        public long LogOut { get; set; }
    }
    public class LoginStruct
    {
        public string User_PhoneNumber { get; set; }
        public string User_Password { get; set; }
        public bool IsGuest { get; set; }
        public bool IsSignIn { get; set; }

        public string User_FirstName { get; set; }
        public string User_LastName { get; set; }
        public string User_Email { get; set; }
        public bool User_Gender { get; set; }
        public string User_Phone { get; set; }
        public string User_Birthday { get; set; }
        public bool User_Legalnfo { get; set; }

    }

    public class Validation
    {

    }



}
