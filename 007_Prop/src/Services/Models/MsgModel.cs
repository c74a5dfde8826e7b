/*
 * Supplies user-facing texts for login, mobile entry, cart and product registration, and name
 * fields as static read-only properties. Each getter calls Utility.SecondLanguage() on every read.
 * It returns the Persian text when that call is false and the English text otherwise, so the
 * result follows the language setting at the moment of access.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;

using System.Web.Mvc;
using Prop.Common;
namespace Services.Models
{
    public class MsgModel
    {
        public static string MemberLoginForContinue { get { return (Utility.SecondLanguage() == false) ? "برای ادامه باید وارد برنامه بشوید" : "Login For Continue"; } } 
        public static string MemberSentMsg { get { return (Utility.SecondLanguage() == false) ? "پیام برای شما ارسال شد" : "Message Have Been Sent You"; } } 
        public static string MemberSentMsgAgain { get { return (Utility.SecondLanguage() == false) ? "شما قبلا ثبت نام کرده اید. پیام دوباره برای شما ارسال شد" : "You Have Registerd.We'll Send You Again"; } } 
        /// <summary>
        /// The two variants differ: the Persian text speaks of the password and offers sending it
        /// by SMS or email, while the English text speaks of the user name and of email or mobile.
        /// </summary>
        public static string MemberIncorrectPassword { get { return (Utility.SecondLanguage() == false) ? "کلمه عبور شما اشتباه است.آیا مایلید کلمه عبور شما پیامک یا ایمیل شود؟" : "Incorrect User Name,Whould You Like Send It To Your Email Or Mobile"; } } 
        /// <summary>
        /// Same Persian text as IncorrectUserTxtMsg; only the English wording differs.
        /// </summary>
        public static string MemberIncorrectMsg { get { return (Utility.SecondLanguage() == false) ? "کد وارد شده معتبر نمی باشد" : "Incorrect Logged Code"; } } 


        /// <summary>
        /// Prompts asking the user to fill the password and mobile fields or to enter a received
        /// code.
        /// </summary>
        public static string EnterPassword { get { return (Utility.SecondLanguage() == false) ? "کلمه عبور را پر کنید" : "Fill The Password"; } } 
        public static string EnterMobileNumber { get { return (Utility.SecondLanguage() == false) ? "موبایل خود را پر کنید" : "Fill Your Mobile"; } } 
        public static string EnterNumberMobileNumber { get { return (Utility.SecondLanguage() == false) ? "برای موبایل فقط عدد وارد کنید" : "Enter Number For Mobile"; } } 
        /// <summary>
        /// Message for a mobile number whose length is not 11 characters.
        /// </summary>
        public static string Enter11CharsForMobile { get { return (Utility.SecondLanguage() == false) ? "طول موبایل باید 11 تا باشد" : "Enter 11 Number For Mobile"; } } 
        public static string EnterReceivedMessage { get { return (Utility.SecondLanguage() == false) ? "پیام دریافتی را وارد کنید" : "Enter Received Message"; } } 
        public static string IncorrectUserTxtMsg { get { return (Utility.SecondLanguage() == false) ? "کد وارد شده معتبر نمی باشد" : "Incorrect Entry Code"; } } 
        public static string ThisProductExisted { get { return (Utility.SecondLanguage() == false) ? "این کالا قبلا در سبد خرید شما ثبت شده است" : "This Product Is Already In Your Cart"; } }
        /// <summary>
        /// The Persian text here begins with a space, unlike its neighbours.
        /// </summary>
        public static string OutOfProduct { get { return (Utility.SecondLanguage() == false) ? " این کالا موجود نیست" : "This Product Is Finished"; } } 
        public static string InsertedProductSuccessful{ get { return (Utility.SecondLanguage() == false) ? "کالا با موفقیت ثبت شد" : "This Product Has Been Registed"; } } 
        public static string ErrorInRegisterProduct{ get { return (Utility.SecondLanguage() == false) ? "خطا در ثبت کالا" : "Error On Register Product"; } } 

        public static string EnterFirstName { get { return (Utility.SecondLanguage() == false) ? "نام خود را پر کنید" : "Enter Your Name"; } }
        public static string EnterFamiliyName { get { return (Utility.SecondLanguage() == false) ? "نام خانوادگی خود را پر کنید" : "Enter Your Family Name"; } }

    }
}
