using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace DraveRia
{
    /// <summary>
    /// Reads an INI file the way the Windows private-profile functions do: section and key names
    /// are matched without case, spaces around names and values are dropped, one pair of quotes
    /// around a value is removed, and the first match wins. A missing file, section or key gives
    /// the caller's default; nothing here throws for them.
    /// </summary>
    public class GetIniFile : IDisposable
    {
        List<KeyValuePair<string, NameValueCollection>> m_Sections = new List<KeyValuePair<string, NameValueCollection>>();

        public GetIniFile(string path)
        {
            if (!File.Exists(path)) return;

            NameValueCollection section = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.IndexOf(']') > 0)
                {
                    string name = line.Substring(1, line.IndexOf(']') - 1).Trim();
                    // A repeated section is kept apart; lookups find the first one only.
                    section = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
                    m_Sections.Add(new KeyValuePair<string, NameValueCollection>(name, section));
                    continue;
                }
                int eq = line.IndexOf('=');
                if (section == null || eq <= 0 || line.StartsWith(";")) continue;

                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                    value = value.Substring(1, value.Length - 2);
                if (section[key] == null) section[key] = value;
            }
        }

        /// <summary>
        /// The keys and values of a section in file order, or null when there is no such section.
        /// </summary>
        public NameValueCollection GetSection(string section)
        {
            foreach (KeyValuePair<string, NameValueCollection> s in m_Sections)
            {
                if (string.Equals(s.Key, section, StringComparison.OrdinalIgnoreCase)) return s.Value;
            }
            return null;
        }

        public string GetStrValue(string section, string key, string defaultValue)
        {
            NameValueCollection s = GetSection(section);
            string value = (s == null) ? null : s[key];
            return (value == null) ? defaultValue : value;
        }

        /// <summary>
        /// As GetPrivateProfileInt: the leading number of the value (decimal, or hex after 0x),
        /// 0 when the value does not start with one.
        /// </summary>
        public int GetIntValue(string section, string key, int defaultValue)
        {
            string value = GetStrValue(section, key, null);
            if (value == null) return defaultValue;

            int i = 0, sign = 1, radix = 10;
            long result = 0;
            if (i < value.Length && (value[i] == '-' || value[i] == '+')) sign = (value[i++] == '-') ? -1 : 1;
            if (i + 1 < value.Length && value[i] == '0' && (value[i + 1] == 'x' || value[i + 1] == 'X')) { radix = 16; i += 2; }
            for (; i < value.Length; i++)
            {
                int digit = Uri.IsHexDigit(value[i]) ? Convert.ToInt32(value[i].ToString(), 16) : 99;
                if (digit >= radix) break;
                result = (result * radix + digit) & 0xFFFFFFFF;
            }
            return unchecked((int)(sign * result));
        }

        public void Dispose()
        {
            // Nothing is held open, and callers still read after Dispose: the sections stay.
        }
    }
}
