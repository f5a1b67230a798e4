using System;
using System.Collections.Specialized;
using System.IO;

namespace DraveRia
{
    /// <summary>
    /// Language strings. The files live beside the program in the Language folder:
    /// Language.ini lists the languages ([List] display names, [Language] display name = code),
    /// and one file a language code (0409.ini, ...) holds a section a window ("PanelForm",
    /// "Startup", ...) with ID = text. A string that is not there gives the caller's fallback.
    /// </summary>
    public class GuiService
    {
        static GuiService g_DefaultGuiService = null;

        string m_LanguageFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language");
        string m_LoadedCode = null;
        GetIniFile m_Strings = null;

        /// <summary>
        /// The new service becomes the default one (InitWindow makes it at start).
        /// </summary>
        public GuiService()
        {
            g_DefaultGuiService = this;
        }

        public static GuiService GetDefaultGuiService()
        {
            if (g_DefaultGuiService != null) return g_DefaultGuiService;
            return new GuiService();
        }

        /// <summary>
        /// Looks the ID up for the module in the file of the current language code
        /// (AppSetting.m_LanCode); the file is read again when the code changes.
        /// </summary>
        public string GetLanuageString(string id, string module, string fallback)
        {
            string code = AppSetting.GetDefaultSetting().m_LanCode;
            lock (this)
            {
                if (m_Strings == null || code != m_LoadedCode)
                {
                    m_Strings = new GetIniFile(Path.Combine(m_LanguageFolder, code + ".ini"));
                    m_LoadedCode = code;
                }
                return m_Strings.GetStrValue(module, id, fallback);
            }
        }

        /// <summary>
        /// A section of Language.ini; empty when it is missing.
        /// </summary>
        public NameValueCollection GetSection(string section)
        {
            return GetSection(section, Path.Combine(m_LanguageFolder, "Language.ini")) ?? new NameValueCollection();
        }

        /// <summary>
        /// A copy of a section of the given INI file, or null when the file or section is missing.
        /// </summary>
        public NameValueCollection GetSection(string section, string iniPath)
        {
            GetIniFile ini = new GetIniFile(iniPath);
            NameValueCollection nvc = ini.GetSection(section);
            return (nvc == null) ? null : new NameValueCollection(nvc);
        }

        /// <summary>
        /// The display name of a language code from the [Language] section, or the fallback.
        /// </summary>
        public string GetLanuageName(string langCode, string fallback)
        {
            NameValueCollection nvc = GetSection("Language");
            foreach (string name in nvc)
            {
                if (string.Equals(nvc[name], langCode, StringComparison.OrdinalIgnoreCase)) return name;
            }
            return fallback;
        }

        public string GetLanuageCode(string displayName)
        {
            return GetSection("Language")[displayName];
        }
    }
}
