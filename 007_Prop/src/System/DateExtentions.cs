using System.Globalization;
using System.Text;

namespace System
{
    public static class DateExtentions
    {
        /// <summary>
        /// The date in the Persian (Solar Hijri) calendar, yyyy/MM/dd, with HH:mm:ss when withTime.
        /// </summary>
        public static string ToPersian(this DateTime d, bool withTime)
        {
            var pc = new PersianCalendar();
            var s = string.Format("{0:0000}/{1:00}/{2:00}", pc.GetYear(d), pc.GetMonth(d), pc.GetDayOfMonth(d));
            return withTime ? s + d.ToString(" HH:mm:ss", CultureInfo.InvariantCulture) : s;
        }

        /// <summary>
        /// A code mixing n with the time t, in the given radix (2 to 36): the seconds since 2000
        /// as six digits, interleaved with the digits of n. Different n give different codes.
        /// </summary>
        public static string ConvertToTimeMixedEncript(this long n, DateTime t, int radix)
        {
            var time = ToRadix((long)(t - new DateTime(2000, 1, 1)).TotalSeconds, radix).PadLeft(6, '0');
            var number = ToRadix(n, radix);
            var sb = new StringBuilder();
            for (var i = 0; i < Math.Max(time.Length, number.Length); i++)
            {
                if (i < time.Length) sb.Append(time[i]);
                if (i < number.Length) sb.Append(number[i]);
            }
            return sb.ToString();
        }

        static string ToRadix(long n, int radix)
        {
            const string digits = "0123456789abcdefghijklmnopqrstuvwxyz";
            if (n < 0) return "-" + ToRadix(-n, radix);
            var s = "";
            do
            {
                s = digits[(int)(n % radix)] + s;
                n /= radix;
            } while (n > 0);
            return s;
        }
    }
}
