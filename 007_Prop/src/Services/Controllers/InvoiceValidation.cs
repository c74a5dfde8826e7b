/*
 * Static helpers with two jobs. The first computes a product's remaining quantity as the fetched
 * input count minus the output count. The second builds ValidateBase records, each pairing a
 * server-side regex, a client-side regex pattern and a message. The ValidateUtility factories
 * splice their length bounds straight into the regex quantifiers, so a caller picks a rule by
 * choosing the factory and passing the bounds.
 */
using Lorvebex.Resources;
using Models.Fetchers;

namespace Services.Controllers
{
    public class InvoiceValidation
    {


        /// <summary>
        /// A new fetcher is created on every call. With 10 units counted in and 4 counted out, the
        /// result is 6. It goes negative when more went out than came in.
        /// </summary>
        public static double CalculateAmountProduct(InvoiceDtl invoiceDtl)
        {
            InvoiceDtlFetcher fetcher = new InvoiceDtlFetcher();
            double input = fetcher.InputCountProduct(invoiceDtl);
            double output = fetcher.OutputCountProduct(invoiceDtl);

            return input - output;

        }

        /// <summary>
        /// Does the same subtraction as the invoice detail overload, but gathers the counts for a
        /// product detail record.
        /// </summary>
        public static double CalculateAmountProduct(ProductDtl productDtl)
        {
            InvoiceDtlFetcher fetcher = new InvoiceDtlFetcher();
            double input = fetcher.InputCountProduct(productDtl);
            double output = fetcher.OutputCountProduct(productDtl);

            return input - output;

        }

        public class ValidateBase
        {
            public string ServerRegex { get; set; }
            public string ClientRegex { get; set; }

            public string Message { get; set; }

        }

        public class ValidateUtility
        {

            public static ValidateBase Length(int min, int? max, string msg = "")
            {
                var result = new ValidateBase();

                // The lookahead (?!.*  ) rejects any double space, and (?=.*[\w-]) demands at
                // least one word character or hyphen. A null max concatenates as an empty string,
                // so Length(3, null) yields the quantifier {3,} with no upper limit.
                result.ServerRegex = @"'(?!.*  )(?=.*[\w-])[\w -]{" + min + "," + max + "}$";


                result.ClientRegex = @"/'([a-zA-Z0-9_-]){" + min + "," + max + "}$/";

                result.Message = "طول داده باید بین  " + min + " و " + max + "باشد";


                return result;

            }

            public static ValidateBase Empty(string msg = "حتما پر شود")
            {

                return new ValidateBase()
                {
                    ServerRegex = @"/'\s+$/",
                    ClientRegex = @"/'\s+$/",
                    Message = msg
                };


            }

            public static ValidateBase Email(string Email, string msg = "ایمیل شما نا معتبر است")
            {

                return new ValidateBase()
                {
                    ServerRegex =
                    @"'(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\'`\{\}\|~\w])*)(?<=[0-9a-z])@))" + "(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$",
                    ClientRegex = @"/'([\w-]+(?:\.[\w-]+)*)@((?:[\w-]+\.)*\w[\w-]{0,66})\.([a-z]{2,6}(?:\.[a-z]{2})?)$/i",
                    Message = msg
                };


            }


            public static ValidateBase MaxMin(int? min, int? max, string msg = "مقادیر با هم یکی نیستن")
            {
                var result = new ValidateBase();

                result.ServerRegex = @"'(?!.*  )(?=.*[\w-])[\w -]{" + min + "," + max + "}$";

                result.ClientRegex = "";

                result.Message = msg;


                return result;

            }


        }
    }
}
