/*
 * Holds the static state shared by every part of the PanelForm partial class: routed commands for
 * its shortcuts, private configuration key strings, key-press flags, a lock object, audio and
 * virtual-device flags, and the enum, delegate and struct used with a low-level keyboard hook. All
 * of these fields are static, so every PanelForm instance sees the same values.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Controls;
using System.Net.Http;
using System.Net.Sockets;
using System.Management;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.Media;
using System.Windows.Threading;
using Path = System.IO.Path;

using NAudio.CoreAudioApi;
using System.IO.Pipes;

using Screen = System.Windows.Forms.Screen;
using System.Security.Principal;
using System.Windows.Media.Effects;
using System.Security.Cryptography;


namespace DraveRia
{
    /// <summary>
    /// Interaction logic for PanelForm.xaml
    /// </summary>
    public partial class PanelForm : Window
    {
        #region init

        public static MultiCastPanel mMultiCastPanel = null;
        /// <summary>
        /// Each RoutedCommand here is created without a name, so command bindings match it by
        /// object identity.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        public static int hHook = 0;
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();

        public static RoutedCommand scShowFPSCommand = new RoutedCommand();
        public static RoutedCommand scShowInternalVerCommand = new RoutedCommand();

        private static string VSCONFIG_DEFAULT = "Default";
        private static string PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name";
        private static string PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";
        private static string DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";

        public static RoutedCommand scEscZoomInCommand = new RoutedCommand();
        public static RoutedCommand scChangeModeCommand = new RoutedCommand();
        public static RoutedCommand scSelfTestCommand = new RoutedCommand();

        /// <summary>
        /// Both key flags start false, so no key is treated as held until a key-down is recorded.
        /// </summary>
        private static bool bWinkeyDown = false;
        private static bool bPKeyDown = false;

        /// <summary>
        /// Being static, this lock is shared by all PanelForm instances.
        /// </summary>
        private static object _CheckCameraLock = new object();

        /// <summary>
        /// Stays null until an output device is assigned.
        /// </summary>
        private static NAudio.CoreAudioApi.MMDevice m_originalAudioOutDevice = null;
        private static bool _createVirtualSpeaker = false;
        private static bool _m_addVMonitor = false;

        /// <summary>
        /// Members are numbered 0 to 3 in declaration order: None, Preparing, Running, Stopping.
        /// </summary>
        public enum AudioInputOutputState
        {
            kAudioInputOutput_FeatureState_None = 0,
            kAudioInputOutput_FeatureState_Preparing,
            kAudioInputOutput_FeatureState_Running,
            kAudioInputOutput_FeatureState_Stopping
        }
        #endregion

        #region submodule class
        #region Window Management
        // call back
        /// <summary>
        /// Hook Key Down 
        /// </summary>
        public delegate int LowLevelKeyboardProcDelegate(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

        /// <summary>
        /// C# structs default to sequential layout, so the order and types of these fields decide
        /// how the marshaled data is read; reordering them changes which value lands in which
        /// field.
        /// </summary>
        public struct KBDLLHOOKSTRUCT
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }
        #endregion


        #endregion End submodule class
    }
}
