/*
 * Converts a long to base-62 text, most significant digit first, and back again, so
 * FromBase62String(ToBase62String(n)) gives n for any n of zero or more.
 */
namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// Writes numbers in base 62 with the digits 0-9, a-z, A-Z.
    /// </summary>
    public class Base62Encoder
    {
        private const string Digits = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public string ToBase62String(long value)
        {
            string result = string.Empty;
            // The do-while writes at least one digit, so zero gives "0". For 125: 125 % 62 = 1
            // gives "1", then 125 / 62 = 2 gives "21".
            do
            {
                result = Digits[(int)(value % 62)] + result;
                value /= 62;
            } while (value > 0);
            return result;
        }

        public long FromBase62String(string value)
        {
            long result = 0;
            foreach (char c in value)
            {
                result = result * 62 + Digits.IndexOf(c);
            }
            return result;
        }
    }
}
