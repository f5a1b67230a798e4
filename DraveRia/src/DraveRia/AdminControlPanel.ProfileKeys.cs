/*
 * Adds four static string values to the admin panel window class, with one copy shared by every
 * instance of the window.
 */
using System.Windows;

namespace DraveRia
{
    // Admin Control Panel
    public partial class AdminControlPanel : Window
    {
        private static string VSCONFIG_DEFAULT = "Default";
        private static string PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name";
        private static string PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";
        private static string DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";
    }
}
