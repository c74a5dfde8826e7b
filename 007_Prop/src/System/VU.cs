using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace System
{
    /// <summary>
    /// Factory of reusable checks; each method builds a fresh ValidateStruct, so callers can change
    /// one result without affecting others.
    /// </summary>
    public class VU
    {


        /// <summary>
        /// از متدهای ولیدیزشن استفاده می کند و همه مقادیر آن را یکباره بر میگرداند
        /// </summary>
        /// <param name="checks"></param>
        /// <returns></returns>
        public static List<ValidateStruct> Multi(params ValidateStruct[] checks)
        {
            // Keeps the order the checks were passed in; an empty call gives an empty list.
            return checks.ToList();
        }
        /// <summary>
        /// محدودیت طول رشته
        /// </summary>
        /// <param name="min">کمینه</param>
        /// <param name="max">بیشینه</param>
        /// <param name="Msg">پیغام</param>
        /// <returns></returns>
        public static ValidateStruct Length(int? min , int? max=null, bool checkNull = false, string msg = "")
        {
            // A null min counts as 0 and a null max is concatenated as nothing, so Length(null, 20)
            // yields the quantifier {0,20} and Length(3) yields {3,}.
            var vs = new ValidateStruct
            {
                HasValueChecked=checkNull,
                ServerRegex = "^(?!.*  )(?=.*[\\w-])[\\w -]{"+(min ?? 0)+","+max+"}$",
                ClientScript = "/^([a-zA-Z0-9_-]){" + (min ?? 0) + "," + max + "}$/"
            };
            // The caller's msg is used when given; otherwise the message names the bounds.
            vs.Message= msg != "" ? msg : min == null ? $"طول داده باید حداکثر {max}باشد" : max==null ? $"حداقل طول داده باید {min} باشد" : min == max ? $"طول داده باید {min} باشد" : $"طول داده باید از  {min}بزرگتر باشد و از{max}کوچکتر باشد";
            return vs;
        }

        /// <summary>
        /// تصاویر را بررسی می کند
        /// </summary>
        /// <typeparam name="img"></typeparam>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static ValidateStruct Image<img>(string msg = "اندازه عکس مناسب نیست") where img : Image
        {
            // HasValueChecked is set here, unlike Email and Range, which let a missing value
            // pass.
            var vs = new ValidateStruct
            {
                HasValueChecked = true,
                Message = msg
            };
            vs.CheckValidate += x =>
            {
                // The cast throws if the value is not an img, so this check must only be attached
                // to image inputs.
                var im = (img)x;
                // Both bounds are exclusive: a width of 50 or 500 fails, 51 to 499 passes; height
                // is not checked.
                return im.Width > 50 && im.Width < 500;
            };
            return vs;
        }

        /// <summary>
        /// فقط عدد دریافت کن
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static ValidateStruct OnlyNumber(string msg = "فقط عدد وارد کنید")
        {
            var vs = new ValidateStruct
            {
                HasValueChecked = true,
                Message = msg
            };
            // An empty string passes because All is true on no characters; only null fails.
            vs.CheckValidate += x => x != null && x.ToString().All(char.IsDigit);
            return vs;
        }

        /// <summary>
        /// فقط کاراکتر دریافت کن
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static ValidateStruct OnlyCharacter(string msg = "فقط حروف وارد کنید")
        {
            var vs = new ValidateStruct
            {
                HasValueChecked = true,
                Message = msg
            };
            // Spaces are removed first so multi-word names pass; as above, an empty or all-space
            // value passes.
            vs.CheckValidate += x => x != null && x.ToString().Replace(" ", "").All(char.IsLetter);
            return vs;
        }

        /// <summary>
        /// پر شود
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static ValidateStruct Empty(string msg = "حتما پر شود")
        {
            var vs = new ValidateStruct
            {
                HasValueChecked = true,
                Message = msg
            };
            // Whitespace-only input counts as filled.
            vs.CheckValidate += x => x != null && x.ToString() != "";
            return vs;
        }
        /// <summary>
        /// ایمل را بسنجد
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static ValidateStruct Email(string msg = "ایمیل شما نا معتبر است")
        {
            return new ValidateStruct
            {
                ServerRegex = "^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,6})+)$",
                ClientScript = "/^([\\w-]+(?:\\.[\\w-]+)*)@((?:[\\w-]+\\.)*\\w[\\w-]{0,66})\\.([a-z]{2,6}(?:\\.[a-z]{2})?)$/i",
                Message = msg
            };
        }

        /// <summary>
        /// محدوده
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static ValidateStruct Range(int? min, int? max, string msg = "مقدار خارج از محدوده است")
        {
            var vs = new ValidateStruct
            {
                ServerRegex = "^-?\\d+(\\.\\d+)?$",
                ClientScript = "/^-?\\d+(\\.\\d+)?$/",
                Message = msg
            };
            // The value must be a number from min to max; a null bound leaves that side open.
            vs.CheckValidate += x => decimal.TryParse(x.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) && (min == null || d >= min) && (max == null || d <= max);
            return vs;
        }
    }
}
