/*
 * Reads the application settings when the App is constructed and, if they name a font family, adds
 * a Window style that applies that font to the application resources under the key
 * GlobalFontStyle.
 */
using System.Windows;
using System.Windows.Controls;

namespace DraveRia
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            AppSetting _setting = AppSetting.GetDefaultSetting();

            // LoadSetting fills the object obtained above, so m_FontFamily must be read only after
            // this call.
            AppSetting.LoadSetting(_setting);

            if (_setting.m_FontFamily != null)
            {
                Style globalFontStyle = new Style(typeof(Window));
                globalFontStyle.Setters.Add(new Setter(Control.FontFamilyProperty, new System.Windows.Media.FontFamily(_setting.m_FontFamily)));
                Resources.Add("GlobalFontStyle", globalFontStyle);
            }
        }
    }
}
