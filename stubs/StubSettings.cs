// Not a stand-in itself: reads the small settings files of the stand-ins in this folder (lines "key=value" under
// optional "[section]" headers, ';' starts a comment line, keys may repeat).
using System.Collections.Generic;
using System.IO;

namespace Stubs
{
    internal static class StubSettings
    {
        /// <summary>Each entry is { section, key, value }, in file order.</summary>
        public static List<string[]> Read(string path)
        {
            List<string[]> entries = new List<string[]>();
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';')
                    continue;
                if (line[0] == '[')
                {
                    section = line.Trim('[', ']');
                    continue;
                }
                int i = line.IndexOf('=');
                if (i > 0)
                    entries.Add(new[] { section, line.Substring(0, i).Trim(), line.Substring(i + 1).Trim() });
            }
            return entries;
        }
    }
}
