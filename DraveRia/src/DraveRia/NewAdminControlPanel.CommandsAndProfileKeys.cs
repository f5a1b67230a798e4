/*
 * Declares three routed commands held in static fields and four string constants used as profile
 * keys. It is part of the admin panel window class. No handlers or bindings are attached in this
 * part.
 */
using System.Windows.Input;
using System.Windows.Threading;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

using NSSModel;



namespace DraveRia
{
    /// <summary>
    /// NewAdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NewAdminControlPanel : System.Windows.Window
    {
        #region commands
        /// <summary>
        /// These fields are static but not readonly. One instance is shared by every window, and
        /// any code can replace it.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        public static RoutedCommand scSelfTestCommand = new RoutedCommand();
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        #endregion

        #region profile of PMPlayer.VSP
        /// <summary>
        /// Holds the literal value "Default". The other three constants hold key names.
        /// </summary>
        private static string VSCONFIG_DEFAULT = "Default";
        private static string PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name";
        private static string PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";
        private static string DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";
        #endregion
    }
}
