using System.Windows;
using IxroVo;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// The about box: this program's version and, for the receiver logged in to, its radio band
    /// (as the receiver last reported it), address and name. A closed window cannot be shown
    /// again, so callers build a new one each time.
    /// </summary>
    public partial class AboutForm : Window
    {
        public AboutForm()
        {
            InitializeComponent();

            object resource = FindResource("GlobalFontStyle");
            if (resource != null)
                Style = (Style)resource;

            lbVersionNum.Content = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lbRadioBand.Content = AppSetting.GetDefaultSetting().m_RadioBand;
            BelongingsRecordManaged record = NSSServer.GetDefaultNSSServer().GetCurrentLoginRecord();
            if (record != null)
            {
                lbIPAddress.Content = record.m_Address;
                lbSSIDName.Content = record.m_Name;
            }
        }
    }
}
