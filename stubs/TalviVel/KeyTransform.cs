// Stands in for the maker's licence-key library (com.talvivel.licensekey.KeyTransform).
// It refuses every key: each getter returns null, so the licence check in InitWindow lets nothing pass.
using System.Text;

namespace com.talvivel.licensekey
{
    public static class KeyTransform
    {
        /// <summary>The key without separators and spaces: letters and digits only.</summary>
        public static string RemoveUnusedChar(string key)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in key ?? "")
                if (char.IsLetterOrDigit(c)) sb.Append(c);
            return sb.ToString();
        }

        public static string GetCustomerID(string key, int customerIdLength) { return null; }

        public static string GetProductID(string key, int customerIdLength, int productIdLength) { return null; }

        public static string GetSerialNumber(string key, int customerIdLength, int productIdLength) { return null; }
    }
}
