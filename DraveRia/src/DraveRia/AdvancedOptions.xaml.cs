/*
 * Runs a WPF options window: it loads the settings object from AppSetting.GetDefaultSetting into
 * checkboxes, combo boxes and text boxes, and on each Apply button writes the user's choices back
 * into that object and posts them as dictionaries to the notification manager. The constructor
 * reads feature switches from Functions.ini. Window_Loaded then calls ChangeLocation (hide and
 * restack controls), ResetLanguage (captions and the preview-time unit) and FillAdvOptForm
 * (values), in that order. The Basic, Advanced, Encoder Options and FileShare Apply handlers each
 * update m_Setting, post their own notifications, show a localized notice when Functions.ini
 * exists, and close the window. Ctrl+A and Ctrl+E toggle two tabs, and selecting tab index 0
 * checks whether an MFX264 encoder is reported.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Text;
using System.IO;
using System.Windows.Controls;
using System.Windows.Forms;

namespace DraveRia
{
    /// <summary>
    /// AdvancedOptions.xaml 的互動邏輯
    /// </summary>
    public partial class AdvancedOptions : Window
    {
        /// <summary>
        /// Encoder and filter name posted when no specific hardware pipeline is chosen;
        /// PerformanceSettingApply and btnBasicApply_Click both fall back to it.
        /// </summary>
        static string VSCONFIG_DEFAULT = "Default";
        /// <summary>
        /// Bit masks OR'd into the uint posted as "PM_VS_VideoEncoder_Option_Flags"; each bit is
        /// set together with the option key it names. The SET2 and SET4 groups use distinct bits 0
        /// through 14, so they combine into one value without overlap. For example, Profile plus
        /// BitRate gives (1 &lt;&lt; 14) | (1 &lt;&lt; 1) = 16384 + 2 = 16386.
        /// </summary>
        static uint VSENCODER_OPTION_SET2_FLAG_BITRATE = (1 << 1);
        static uint VSENCODER_OPTION_SET2_FLAG_RATECONTROL = (1 << 0);
        static uint VSENCODER_OPTION_SET2_FLAG_QP = (1 << 2);
        static uint VSENCODER_OPTION_SET2_FLAG_IPRATIO = (1 << 3);
        static uint VSENCODER_OPTION_SET2_FLAG_PBRATIO = (1 << 4);
        static uint VSENCODER_OPTION_SET2_FLAG_INTRAREFRESH = (1 << 8);
        static uint VSENCODER_OPTION_SET2_FLAG_DEBLOCKING = (1 << 9);
        static uint VSENCODER_OPTION_SET4_FLAG_VBV_MAX_BITRATE = (1 << 7);
        static uint VSENCODER_OPTION_SET4_FLAG_VBV_BUFFERSIZE = (1 << 6);
        static uint VSENCODER_OPTION_SET4_FLAG_CRF = (1 << 5);
        static uint VSENCODER_OPTION_SET4_FLAG_PROFILE = (1 << 14);
        static uint VSENCODER_OPTION_SET4_FLAG_PRESET = (1 << 13);
        static uint VSENCODER_OPTION_SET4_FLAG_TUNE = (1 << 12);
        static uint VSENCODER_OPTION_SET4_FLAG_THREADNUM = (1 << 11);
        static uint VSENCODER_OPTION_SET4_FLAG_USESLICEDTHREAD = (1 << 10);

        /// <summary>
        /// Feature switches filled by FunctionSwitch from the "Functions" section of Functions.ini;
        /// all stay false when that file is missing. ChangeLocation uses them to collapse
        /// disallowed controls and to restack the allowed ones.
        /// </summary>
        public bool isAllowRemoteCursor = false;
        public bool isAllowUSBBackChannel = false;
        public bool isAllowPowerPointPresentationMode = false;
        public bool isAllowAutoSave = false;
        public bool isAllowAutoAdj = false;
        /// <summary>
        /// Raw SupportMode integer from Functions.ini, 0 when absent; it is only compared against
        /// eASM_iWCS, which gates the multicast checkbox and the discovery-mode write.
        /// </summary>
        public int SupportMode;
        public bool isAllowFileShare = false;
        public bool isAllowMultiLanguage = false;
        public bool isAutoPlay = false;
        public bool isAllowPreviewTime = false;
        /// <summary>
        /// Replaced in FillAdvOptForm by the "Language" section; its keys are display names that
        /// btnBasicApply_Click matches against the chosen language.
        /// </summary>
        public NameValueCollection lang_string_code_nvc = new NameValueCollection();
        /// <summary>
        /// Unit suffix joined to every preview-time entry. ResetLanguage replaces it with localized
        /// text before FillAdvOptForm builds the items, and btnBasicApply_Click rebuilds the same
        /// "value unit" string to find the selection, so it must not change in between.
        /// </summary>
        public string previewTimeUint = "Sec";
        /// <summary>
        /// The "PreviewTime" section as read in FillAdvOptForm, with its "Count" entry removed; it
        /// can be null.
        /// </summary>
        public NameValueCollection preview_time_nvc = new NameValueCollection();
        /// <summary>
        /// Settings object edited in place by every Apply handler and read by FillAdvOptForm to
        /// fill the controls.
        /// </summary>
        public AppSetting m_Setting;
        /// <summary>
        /// Handle returned by the property manager's AddObserver in tc_SelectionChanged; reassigned
        /// each time that registration runs.
        /// </summary>
        private object MFXObserverHandle;
        /// <summary>
        /// Names used by btnFileShareApply_Click. PM_FT_DefaultRootPath is used as the dictionary
        /// key under which the share folder is posted, not as a notification name.
        /// </summary>
        private string PM_DESKTOP_CONFIG_PASSWORD = "PM_Desktop_Password";
        private string PM_FT_DefaultRootPath = "root";
        private string PM_FT_RootPaths = "PM_FT_RootPaths";
        private string PM_FT_CONFIG_ENABLE = "PM_FT_Enable";
        private string PM_DESKTOP_CONFIG_ENABLE = "PM_Desktop_Enable";

        /// <summary>
        /// Notification names posted with a single "VALUE" entry: encoder name, filter name, Aero
        /// switch, hardware acceleration switch and FPS constraint.
        /// </summary>
        static string PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name";
        static string PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";
        static string DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";
        static string DESKTOP_WIN_OPTIONS_DISABLE_HWACCEL = "Desktop_Win_Options_HW_Accel";
        static string PM_FEATURE_VIDEO_FPS="PM_Feature_Video_FPS";
        /// <summary>
        /// Static, so every AdvancedOptions window shares these commands and their gesture lists;
        /// each constructor adds its own CommandBinding so the command reaches that instance's
        /// handlers.
        /// </summary>
        public static RoutedCommand scShowItemAdvancedSettingsCommand = new RoutedCommand();
        public static RoutedCommand scShowItemEncoderOptionsCommand = new RoutedCommand();

        /// <summary>
        /// Sets the style, hides the Account tab, wires the back-channel handlers and shortcuts,
        /// loads the settings object and reads the feature switches. Controls are filled later, in
        /// Window_Loaded, once the switches read here are known.
        /// </summary>
        public AdvancedOptions()
        {
            InitializeComponent();
            // Applies the shared font style only when the lookup returns a resource.
            object Resource = FindResource("GlobalFontStyle");
            if (Resource != null)
            {
                this.Style = (Style)Resource;
            }

            // The Account tab is disabled and hidden at construction; nothing in this class shows
            // it again, although ResetLanguage still sets its header.
            this.itmAccount.IsEnabled = false;
            this.itmAccount.Visibility = System.Windows.Visibility.Hidden;

            //註冊EVEMT HANDLER;
            cbUSBBackChannel.Checked += new System.Windows.RoutedEventHandler(cbUSBBackChannel_Checked);
            cbUSBBackChannel.Unchecked += new System.Windows.RoutedEventHandler(cbUSBBackChannel_Unchecked);

            //註冊 itmAdvancedSettings 事能開關(Ctrl + A)
            scShowItemAdvancedSettingsCommand.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
            // Each construction adds another Ctrl+A gesture to the static command; the binding
            // routes the command to this window's toggle handler.
            CommandBinding cm = new CommandBinding(scShowItemAdvancedSettingsCommand, scShowItemAdvancedSettings);
            this.CommandBindings.Add(cm);

            //註冊 itmEncoderOptions 事能開關 (Ctrl + E)
            scShowItemEncoderOptionsCommand.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
            CommandBinding cm2 = new CommandBinding(scShowItemEncoderOptionsCommand, scShowItemEncoderOptions);
            this.CommandBindings.Add(cm2);

            // Every fill and Apply method reads and writes this object directly rather than a copy
            // held by the window.
            m_Setting = AppSetting.GetDefaultSetting();

            // Posts DESKTOP_WIN_OPTIONS_DISABLE_HWACCEL with VALUE true on every construction of
            // this window, before the user makes any choice.
            IxroVo.NotificationManagerManaged nmObj = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("VALUE", true);
            nmObj.PostNotification(DESKTOP_WIN_OPTIONS_DISABLE_HWACCEL, info);

            // Must run before Window_Loaded: ChangeLocation and FillAdvOptForm read the is* flags
            // and SupportMode that this sets.
            FunctionSwitch();
        }

        /// <summary>
        /// Order matters: ChangeLocation enables cbRemoteCursor, and FillAdvOptForm then corrects
        /// that from the back-channel setting. ResetLanguage sets previewTimeUint before
        /// FillAdvOptForm builds the preview items with it.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ChangeLocation();

            ResetLanguage();
            FillAdvOptForm();
        }

        /// <summary>
        /// Remote cursor depends on the USB back channel: turning the channel off clears and locks
        /// the remote-cursor box, so btnBasicApply_Click then saves remote cursor as off.
        /// </summary>
        void cbUSBBackChannel_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.cbRemoteCursor.IsChecked = false;
            this.cbRemoteCursor.IsEnabled = false; 
        }

        /// <summary>
        /// Turning the channel back on only unlocks the remote-cursor box; it stays unchecked until
        /// the user checks it.
        /// </summary>
        void cbUSBBackChannel_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.cbRemoteCursor.IsEnabled = true; 
        }

        /// <summary>
        /// Copies m_Setting into the controls. Numeric fields stored as -1 mean no value and leave
        /// their text box untouched. Combo boxes take saved indices directly, so the saved numbers
        /// depend on the item order in the XAML.
        /// </summary>
        private void FillAdvOptForm()
        {
              
            // In extend mode the back-channel box is locked, but its checked state below still
            // follows the saved setting.
            if (m_Setting.MirrorMode == (int)Utility.eSSMode.ExtendMode)
            {
                this.cbUSBBackChannel.IsEnabled = false;
            }

            // Auto adjust is enabled unconditionally before its state is loaded, even when
            // ChangeLocation has already collapsed it.
            cbAutoAdjustResolution.IsEnabled = true; 
            if (m_Setting.AutoAdj == true)
            {
                this.cbAutoAdjustResolution.IsChecked = true;
            }
            else
            {
                this.cbAutoAdjustResolution.IsChecked = false;
            }

            // Setting IsChecked here can raise the back-channel Checked or Unchecked handler,
            // which may clear the remote cursor; the remote-cursor block that follows then
            // reapplies the saved value.
            if (m_Setting.m_bUSBBackChannelEnable == true)
            {
                this.cbUSBBackChannel.IsChecked = true;
                this.cbRemoteCursor.IsEnabled = true; 
            }
            else
            {
                this.cbUSBBackChannel.IsChecked = false;
                this.cbRemoteCursor.IsEnabled = false; 
            }

            if (m_Setting.m_bRemoteCursorEnable == true)
            {
                this.cbRemoteCursor.IsChecked = true;
            }
            else
            {
                this.cbRemoteCursor.IsChecked = false;
            }

            if (m_Setting.AutoSave == true)
            {
                this.cbAutoSave.IsChecked = true;
            }
            else
            {
                this.cbAutoSave.IsChecked = false;
            }

            // Display names for the language list; "Count" is removed so that only real entries
            // become items.
            NameValueCollection nvc = GuiService.GetDefaultGuiService().GetSection("List");

            // Its keys are the display names; on apply, GetLanuageCode turns the matched key back
            // into the stored code.
            lang_string_code_nvc = GuiService.GetDefaultGuiService().GetSection("Language"); 

            nvc.Remove("Count");
            // Name shown as the current language, looked up from the saved code with "English"
            // passed as the second argument.
            string default_lag_code =
                GuiService.GetDefaultGuiService().GetLanuageName(m_Setting.m_LanCode, "English");

            // The language items and the default selection are only filled when Functions.ini
            // exists; otherwise the combo stays empty.
            if (File.Exists(InitWindow.UiFolder + @"\Functions.ini") == true)
            {
                GetIniFile ini = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");

                foreach (string key in nvc)
                {
                    cbLanguage.Items.Add(nvc[key]);
                }

                //給予預設語言
                cbLanguage.Text = default_lag_code;

                ini.Dispose();
            }

            // A null result leaves the preview combo empty and stores null in preview_time_nvc,
            // which btnBasicApply then skips.
            NameValueCollection nvc_preview_time =
                GuiService.GetDefaultGuiService().GetSection("PreviewTime", InitWindow.UiFolder + @"\Functions.ini");

            // Built the same way as the items, so it selects the matching entry. For example,
            // PreviewTime 5 with unit "Sec" gives "5 Sec".
            string setting_preview_time = m_Setting.PreviewTime + " " + previewTimeUint;

            if (nvc_preview_time != null)
            {
                nvc_preview_time.Remove("Count");
                foreach (string key in nvc_preview_time)
                {
                    cbPreviewTime.Items.Add(nvc_preview_time[key] + " " + previewTimeUint);
                }
                //給予預設時間
                cbPreviewTime.Text = setting_preview_time;
            }

            // Stored even when null, so btnBasicApply_Click works from the same list the combo was
            // built from.
            preview_time_nvc = nvc_preview_time;

            if (m_Setting.m_bDisableAero == true)
            {
                cbDisableAero.IsChecked = true;
            }
            else
            {
                cbDisableAero.IsChecked = false;
            }

            if (m_Setting.m_bEnableHWEncoder == true)
            {
                cbHwEncoder.IsChecked = true;
            }
            else
            {
                cbHwEncoder.IsChecked = false;
            }
            // Saved indices go straight to SelectedIndex; a value of -1 leaves the combo with no
            // selection.
            cbHwEncoderSelection.SelectedIndex = m_Setting.m_iHWEncIdx;

            // -1 marks that no constraint is stored; PerformanceSettingApply writes -1 when the
            // box is empty or not a number.
            if (m_Setting.m_iFPSConstraint != -1)
            {
                this.tbFPS.Text = m_Setting.m_iFPSConstraint.ToString(); 
            }

            // The Advanced tab's own profile and bit rate, saved by EncoderOptionApply and kept
            // apart from m_iProfileIdx and m_iBitRate used by the Encoder Options tab.
            cbEO_Profile.SelectedIndex = m_Setting.m_iEO_ProfileIdx;
            if (m_Setting.m_iEO_BitRate != -1)
            {
                this.tbEO_BitRate.Text = m_Setting.m_iEO_BitRate.ToString();
            }

            // Encoder Options indices, saved by btnEncoderOptionsApply_Click even when N/A is
            // chosen.
            cbProfile.SelectedIndex = m_Setting.m_iProfileIdx;
            cbPreset.SelectedIndex = m_Setting.m_iPresetIdx;
            cbTune.SelectedIndex = m_Setting.m_iTuneIdx;
            cbModelSelection.SelectedIndex = m_Setting.m_iModeIdx;

            // These values are only replaced by btnEncoderOptionsApply_Click when a box parses, so
            // once stored, a value reappears here until a new number is applied.
            if (m_Setting.m_iBitRate != -1)
            {
                this.tbBitRate.Text = m_Setting.m_iBitRate.ToString();
            }
            if (m_Setting.m_iQP != -1)
            {
                this.tbQP.Text = m_Setting.m_iQP.ToString();
            }
            // Float fields are compared with -1 exactly; ToString uses the current culture, as
            // does the parse in btnEncoderOptionsApply_Click.
            if (m_Setting.m_fIpratio != -1)
            {
                this.tbIpratio.Text = m_Setting.m_fIpratio.ToString();
            }
            if (m_Setting.m_fPbratio != -1)
            {
                this.tbPbratio.Text = m_Setting.m_fPbratio.ToString();
            }
            if (m_Setting.m_iVBVMaxRate != -1)
            {
                this.tbVBVMaxRate.Text = m_Setting.m_iVBVMaxRate.ToString();
            }
            if (m_Setting.m_iVBVBufferSize != -1)
            {
                this.tbVBVBufferSize.Text = m_Setting.m_iVBVBufferSize.ToString();
            }
            if (m_Setting.m_fCRF != -1)
            {
                this.tbCRF.Text = m_Setting.m_fCRF.ToString();
            }

            if (m_Setting.m_iIntraRefresh != -1)
            {
                this.tbIntraRefresh.Text = m_Setting.m_iIntraRefresh.ToString();
            }
            if (m_Setting.m_iDeblocking != -1)
            {
                this.tbDeblocking.Text = m_Setting.m_iDeblocking.ToString();
            }
            if (m_Setting.m_iThreadNum != -1)
            {
                this.tbThread.Text = m_Setting.m_iThreadNum.ToString();
            }
            // Restored by index like the other encoder combos.
            cbUseSlicedThread.SelectedIndex = m_Setting.m_iUseSlicedThreadIdx;

            if (m_Setting.m_bDisableOverlayBlending == true)
            {
                this.cbDisableOverlay.IsChecked = true;
            }
            else 
            {
                this.cbDisableOverlay.IsChecked = false;
            }

            // The PIN and folder texts are only filled when sharing is enabled.
            if (m_Setting.m_bFileShareEnable == true)
            {
                this.cbFileShare.IsChecked = true;
                this.tbPinCode.Text = m_Setting.m_FileSharePinCode;
                this.tbShareFolder.Text = m_Setting.m_FileShareRootPath; 
            }
            else 
            {
                this.cbFileShare.IsChecked = false;
            }

            if (m_Setting.m_bAutoScaleDown == true)
            {
                this.cbAutoScaleDown.IsChecked = true;
            }
            else
            {
                this.cbAutoScaleDown.IsChecked = false;
            }

            if (m_Setting.m_bPowerPointPresentationMode == true)
            {
                this.cbPowerPointPresentationMode.IsChecked = true;
            }
            else
            {
                this.cbPowerPointPresentationMode.IsChecked = false;
            }

            if (m_Setting.m_psSetting.bAutoPlay == true)
            {
                cbAutoPlay.IsChecked = true;
            }
            else
            {
                cbAutoPlay.IsChecked = false;
            }

            // The multicast state is only loaded in iWCS mode, matching btnBasicApply_Click, which
            // only writes it in that mode.
            if (SupportMode == (int)Utility.eAxSupportMode.eASM_iWCS)
            {
                if (m_Setting.m_DiscoveryMode == (int)Utility.eDiscovery.eD_MultiCast)
                {
                    cbSupportMultiCastMode.IsChecked = true;
                }
                else
                {
                    cbSupportMultiCastMode.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Ctrl+A handler: toggles the Advanced tab between visible and collapsed.
        /// </summary>
        void scShowItemAdvancedSettings(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.itmAdvancedSettings.IsVisible == false)
            {
                this.itmAdvancedSettings.IsEnabled = true;
                this.itmAdvancedSettings.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.itmAdvancedSettings.IsEnabled = false;
                this.itmAdvancedSettings.Visibility = System.Windows.Visibility.Collapsed;
                // Moves back to the first tab so the tab control is not left on the tab that was
                // just collapsed.
                this.tc.SelectedIndex = 0; 
                
            }
        }

        /// <summary>
        /// Collapses controls whose feature switch is off and then, when Position.ini exists,
        /// stacks the allowed ones from top 15 in steps of 30. For example, with only AutoSave and
        /// USBBackChannel allowed, cbAutoSave sits at 15 and cbUSBBackChannel at 45.
        /// </summary>
        public void ChangeLocation()
        {
            if (this.isAllowPowerPointPresentationMode == false)
            {
                this.cbPowerPointPresentationMode.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (this.isAllowUSBBackChannel == false)
            {
                this.cbUSBBackChannel.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (this.isAllowRemoteCursor == false)
            {
                this.cbRemoteCursor.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (this.isAllowAutoAdj == false)
            {
                this.cbAutoAdjustResolution.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (this.isAllowAutoSave == false)
            {
                this.cbAutoSave.Visibility = System.Windows.Visibility.Collapsed;
            }

            // FileShare works the other way round: the tab is only made visible and enabled here,
            // and otherwise keeps whatever state it already has.
            if (this.isAllowFileShare == true)
            {
                this.itmFileShare.Visibility = System.Windows.Visibility.Visible;
                this.itmFileShare.IsEnabled = true;
            }

            if (this.isAllowMultiLanguage == false)
            {
                this.lbLanguage.Visibility = System.Windows.Visibility.Collapsed;
                this.cbLanguage.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (this.isAutoPlay == false)
            {
                this.cbAutoPlay.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (this.isAllowPreviewTime == false)
            {
                this.lbPreviewTime.Visibility = System.Windows.Visibility.Collapsed;
                this.cbPreviewTime.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Both branches collapse the multicast box, so it is hidden whatever SupportMode is.
            if (this.SupportMode == (int)Utility.eAxSupportMode.eASM_iWCS)
            {
                this.cbSupportMultiCastMode.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.cbSupportMultiCastMode.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Without Position.ini the method returns here, leaving the XAML positions in place
            // and skipping the remote-cursor enable below.
            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Position.ini") == false)
            {
                return;
            }

            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");

            //預設為開啟，須真正連線之後才能決定他的狀態。 
            cbRemoteCursor.IsEnabled = true;

            // Running top position for the stack; each allowed row takes the next slot, so the
            // order of these blocks is the on-screen order.
            int space = 30;
            int y = 15;       //起始Y的位置
            

            // Auto adjust takes the first slot when allowed: y starts at 15, so it sits at 15 and
            // the next row at 45.
            if (this.isAllowAutoAdj == true)
            {
                Canvas.SetTop(this.cbAutoAdjustResolution, y);
                y += space;
            }

            

            if (this.isAllowAutoSave == true)
            {
                Canvas.SetTop(this.cbAutoSave, y);
                y += space;
            }

           

            if (this.isAllowUSBBackChannel == true)
            {
                Canvas.SetTop(this.cbUSBBackChannel, y);
                y += space;
            }

            if (this.isAllowRemoteCursor == true)
            {
                Canvas.SetTop(this.cbRemoteCursor, y);
                y += space;
            }

            if (this.isAllowPowerPointPresentationMode == true)
            {
                Canvas.SetTop(this.cbPowerPointPresentationMode, y);
                y += space;
            }

            if (this.isAutoPlay == true)
            {
                Canvas.SetTop(this.cbAutoPlay, y);
                y += space;
            }

            // Label and combo share a row, so both get the same top.
            if (this.isAllowMultiLanguage == true)
            {
                Canvas.SetTop(this.lbLanguage, y);
                Canvas.SetTop(this.cbLanguage, y);
                y += space;
            }

            if (this.isAllowPreviewTime == true)
            {
                Canvas.SetTop(this.lbPreviewTime, y);
                Canvas.SetTop(this.cbPreviewTime, y);
                y += space;
            }

            // In iWCS mode the multicast box gets the next slot, although it was collapsed above.
            if (this.SupportMode == (int)Utility.eAxSupportMode.eASM_iWCS)
            {
                Canvas.SetTop(this.cbSupportMultiCastMode, y);
            }
        }

        /// <summary>
        /// Ctrl+E handler: the same toggle as scShowItemAdvancedSettings, applied to the Encoder
        /// Options tab.
        /// </summary>
        void scShowItemEncoderOptions(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.itmEncoderOptions.IsVisible == false)
            {
                this.itmEncoderOptions.IsEnabled = true;
                this.itmEncoderOptions.Visibility = System.Windows.Visibility.Visible;
            }
            else 
            {
                this.itmEncoderOptions.IsEnabled = false;
                this.itmEncoderOptions.Visibility = System.Windows.Visibility.Collapsed;
                this.tc.SelectedIndex = 0;
                
            }
        }

        /// <summary>
        /// Builds one option dictionary for the PMPlayer encoder option set. Each chosen combo item
        /// or parsed text box adds its key and sets its flag bit, and the combined flags go in
        /// last. For example, preset Ultrafast and QP 23 give Speed 1, QP 23 and flags (1 &lt;&lt;
        /// 13) | (1 &lt;&lt; 2) = 8196.
        /// </summary>
        private void btnEncoderOptionsApply_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Dictionary<String, Object> info = new Dictionary<string, object>();
            uint flags = 0;
            IxroVo.NotificationManagerManaged nmObj = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            //Profile
            m_Setting.m_iProfileIdx = cbProfile.SelectedIndex;
            // The index is saved first, even for N/A; only a real choice adds the key and the
            // flag. Items are compared by reference with the named ComboBoxItems, and the codes 1
            // to 4 follow the order of the if-chain.
            if (cbProfile.SelectedItem != itmProfile_None)
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_PROFILE; 
                if (cbProfile.SelectedItem == itmProfile_baseline)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 1);
                }
                else if (cbProfile.SelectedItem == itmProfile_main)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 2);
                }
                else if (cbProfile.SelectedItem == itmProfile_high)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 3);
                }
                else if (cbProfile.SelectedItem == itmProfile_high10)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 4);
                }
            }

            //Preset
            m_Setting.m_iPresetIdx = cbPreset.SelectedIndex;
            // Preset codes run from 1 for Ultrafast up to 5 for Fast.
            if (cbPreset.SelectedItem != itmPreset_None)
            {
                flags |=VSENCODER_OPTION_SET4_FLAG_PRESET ; 
                if (cbPreset.SelectedItem == itmPreset_ultrafast)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Speed", 1);
                }
                else if (cbPreset.SelectedItem == itmPreset_superfast)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Speed", 2);
                }
                else if (cbPreset.SelectedItem == itmPreset_veryfast)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Speed", 3);
                }
                else if (cbPreset.SelectedItem == itmPreset_faster)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Speed", 4);
                }
                else if (cbPreset.SelectedItem == itmPreset_fast)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Speed", 5);
                }
            }

            //Tune
            m_Setting.m_iTuneIdx = cbTune.SelectedIndex;
            // Tune codes 1 to 8 follow the chain below, starting with Film.
            if (cbTune.SelectedItem != itmTune_None)
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_TUNE; 
                if (cbTune.SelectedItem == itmTune_film)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 1);
                }
                else if (cbTune.SelectedItem == itmTune_animation)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 2);
                }
                else if (cbTune.SelectedItem == itmTune_grain)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 3);
                }
                else if (cbTune.SelectedItem == itmTune_stillimage)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 4);
                }
                else if (cbTune.SelectedItem == itmTune_psnr)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 5);
                }
                else if (cbTune.SelectedItem == itmTune_ssim)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 6);
                }
                else if (cbTune.SelectedItem == itmTune_fastdecode)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 7);
                }
                else if (cbTune.SelectedItem == itmTune_zerolatency)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Tune", 8);
                }
            }

            //Mode
            m_Setting.m_iModeIdx = cbModelSelection.SelectedIndex;
            // Rate-control codes are not in list order: CQP is 0, CRF is 1 and ABR is 2.
            // btnBasicApply_Click posts the same values 1 and 2.
            if (cbModelSelection.SelectedItem != itmRCMode_None)
            {
                flags |= VSENCODER_OPTION_SET2_FLAG_RATECONTROL; 
                if (cbModelSelection.SelectedItem == itmRCMode_CQP)
                {
                    info.Add("PM_VS_VideoEncoder_Option_RateControl", 0);
                }
                else if (cbModelSelection.SelectedItem == itmRCMode_ABR)
                {
                    info.Add("PM_VS_VideoEncoder_Option_RateControl", 2);
                }
                else if (cbModelSelection.SelectedItem == itmRCMode_CRF)
                {
                    info.Add("PM_VS_VideoEncoder_Option_RateControl", 1);
                }
            }

            // Text that is not a number in range leaves its option out, as an empty box does.
            if (int.TryParse(tbBitRate.Text, out int bitRate))//BitRate
            {
                flags |= VSENCODER_OPTION_SET2_FLAG_BITRATE; 
                // Parsed values go into both the posted dictionary and m_Setting, so
                // FillAdvOptForm shows them the next time the window opens.
                info.Add("PM_VS_VideoEncoder_Option_BitRate", bitRate);
                m_Setting.m_iBitRate = bitRate;
            }

            if (int.TryParse(this.tbQP.Text, out int qp))//QP
            {
                flags |= VSENCODER_OPTION_SET2_FLAG_QP; 
                info.Add("PM_VS_VideoEncoder_Option_QP", qp);
                m_Setting.m_iQP = qp;
            }

            // float.TryParse parses with the current culture, so the decimal separator follows
            // the user's locale, for example "1.4" or "1,4".
            if (float.TryParse(this.tbIpratio.Text, out float ipratio))//ipratio
            {
                flags |= VSENCODER_OPTION_SET2_FLAG_IPRATIO; 
                info.Add("PM_VS_VideoEncoder_Option_ip_factor", ipratio);
                m_Setting.m_fIpratio = ipratio;
            }

            if (float.TryParse(tbPbratio.Text, out float pbratio))//pbratio
            {
                flags |= VSENCODER_OPTION_SET2_FLAG_PBRATIO; 
                info.Add("PM_VS_VideoEncoder_Option_pb_factor", pbratio);
                m_Setting.m_fPbratio = pbratio; 
            }

            if (int.TryParse(tbVBVMaxRate.Text, out int vbvMaxRate))//VBV Max Rate
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_VBV_MAX_BITRATE; 
                info.Add("PM_VS_VideoEncoder_Option_vbv_max_bitrate", vbvMaxRate);
                m_Setting.m_iVBVMaxRate = vbvMaxRate;
            }

            if (int.TryParse(tbVBVBufferSize.Text, out int vbvBufferSize))//VBV Buffersize
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_VBV_BUFFERSIZE; 
                info.Add("PM_VS_VideoEncoder_Option_vbv_buffer_size", vbvBufferSize);
                m_Setting.m_iVBVBufferSize = vbvBufferSize;
            }

            if (float.TryParse(tbCRF.Text, out float crf))//CRF
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_CRF; 
                info.Add("PM_VS_VideoEncoder_Option_rf_constant", crf);
                m_Setting.m_fCRF = crf;
            }

            if (int.TryParse(tbIntraRefresh.Text, out int intraRefresh))//Intra Refresh;
            {
                flags |= VSENCODER_OPTION_SET2_FLAG_INTRAREFRESH; 
                info.Add("PM_VS_VideoEncoder_Option_intra_refresh", intraRefresh);
                m_Setting.m_iIntraRefresh = intraRefresh;
            }

            if (int.TryParse(tbDeblocking.Text, out int deblocking))//Deblocking;
            {
                flags |= VSENCODER_OPTION_SET2_FLAG_DEBLOCKING; 
                info.Add("PM_VS_VideoEncoder_Option_deblocking", deblocking);
                m_Setting.m_iDeblocking = deblocking;
            }

            if (int.TryParse(tbThread.Text, out int threadNum))//Thread#
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_THREADNUM; 
                info.Add("PM_VS_VideoEncoder_Option_nThread", threadNum);
                m_Setting.m_iThreadNum = threadNum;
            }

            // Sliced threading has three states: N/A adds nothing, Yes posts 1 and No posts 0, and
            // the flag is set for either of the last two.
            m_Setting.m_iUseSlicedThreadIdx = cbUseSlicedThread.SelectedIndex;
            if (cbUseSlicedThread.SelectedItem != itmSliceThread_None)//SliceThread;
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_USESLICEDTHREAD; 
                if (cbUseSlicedThread.SelectedItem == itmSliceThread_True)
                {
                    info.Add("PM_VS_VideoEncoder_Option_bSliceThread", 1);
                }
                else if (cbUseSlicedThread.SelectedItem == itmSliceThread_False)
                {
                    info.Add("PM_VS_VideoEncoder_Option_bSliceThread", 0);
                }
            }

            // Every key above is added at most once, since Dictionary.Add throws on a duplicate;
            // the flags entry is added last so that it covers all chosen options.
            info.Add("PM_VS_VideoEncoder_Option_Flags", flags);
            string name = "PM_VS_VideoEncoder_OptionSet_PMPlayer"; 
            nmObj.PostNotification(name, info); 

            // The notice is shown only when Functions.ini exists. Any failure while looking up the
            // text or showing it is swallowed, and the window closes either way.
            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == true)
            {
                GetIniFile ini =
                    new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                try
                {
                    string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "MESSAGEBOX_ADVANCED_ENCODER_OPTIONS_WARNING", "ADVANCED_ENCODER_OPTIONS_WARNING"), "AdvancedOptions", "Will take effect at next connection.");
                    string title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "WARNING", "WARNING"), "AdvancedOptions", "Warning");

                    System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                catch
                {
                }
                ini.Dispose();
            }
            Close();
        }

        /// <summary>
        /// Saves the Basic tab into m_Setting, then posts a reduced encoder setup chosen from the
        /// PowerPoint and hardware-encoder boxes, followed by the Aero switch.
        /// </summary>
        private void btnBasicApply_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Dictionary<String, Object> info;
            IxroVo.NotificationManagerManaged nmObj = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            // Each checkbox maps straight to its field; a null IsChecked counts as false because
            // the test is == true.
            if (this.cbAutoAdjustResolution.IsChecked == true)
            {
                this.m_Setting.AutoAdj = true;
            }
            else 
            {
                this.m_Setting.AutoAdj = false;
            }

            if (this.cbUSBBackChannel.IsChecked == true)
            {
                this.m_Setting.m_bUSBBackChannelEnable = true; 
            }
            else 
            {
                this.m_Setting.m_bUSBBackChannelEnable = false; 
            }

            if (this.cbRemoteCursor.IsChecked == true)
            {
                this.m_Setting.m_bRemoteCursorEnable = true;
            }
            else
            {
                this.m_Setting.m_bRemoteCursorEnable = false;
            }

            if (this.cbAutoSave.IsChecked == true)
            {
                this.m_Setting.AutoSave = true;
            }
            else
            {
                this.m_Setting.AutoSave = false;
            }


            // AutoPlay is stored in the nested m_psSetting rather than directly on m_Setting.
            this.m_Setting.m_psSetting.bAutoPlay = (bool)cbAutoPlay.IsChecked;

            // Discovery mode is only written in iWCS mode; in other modes the stored value is
            // kept.
            if (this.SupportMode == (int)Utility.eAxSupportMode.eASM_iWCS)
            {
                if (this.cbSupportMultiCastMode.IsChecked == true)
                {
                    this.m_Setting.m_DiscoveryMode = (int)Utility.eDiscovery.eD_MultiCast;
                }
                else
                {
                    this.m_Setting.m_DiscoveryMode = (int)Utility.DiscoveryMode.DiscoveryMode_Excluded;
                }
            }

            // The items are plain strings, so SelectedValue is the display name. It is matched
            // against the "Language" section keys. With no match, m_LanCode is left unchanged.
            string lang_code = Convert.ToString(cbLanguage.SelectedValue);

            //設定語言代碼
            foreach (string key in lang_string_code_nvc)
            {
                // Keys are compared with ==, so the match is exact and case-sensitive, and the
                // first match wins.
                if (key == lang_code)
                {
                    this.m_Setting.m_LanCode = GuiService.GetDefaultGuiService().GetLanuageCode(key);
                    break;
                }
            }

            //設定bannder時間
            string banner_time = Convert.ToString(cbPreviewTime.SelectedValue);
            // Matches the selected display text, for example "10 Sec", against each entry plus the
            // unit, then stores that entry as the integer 10. No match leaves PreviewTime
            // unchanged, and a null section skips the loop.
            if (preview_time_nvc != null)
            foreach (string key in preview_time_nvc)
            {
                if (preview_time_nvc[key] + " " + previewTimeUint == banner_time)
                {
                    this.m_Setting.PreviewTime = Convert.ToInt32(preview_time_nvc[key]);
                    break;
                }
            }

            // Only the rate-control bit is set here, so the software-path post carries just the
            // rate-control value.
            uint vsencoder_flags = 0;
            vsencoder_flags |= VSENCODER_OPTION_SET2_FLAG_RATECONTROL;

            bool isHwEncoderEnable = false; 
            string vSPFilter = VSCONFIG_DEFAULT;
            string vSVideoEncoder = VSCONFIG_DEFAULT;

            info = new Dictionary<string, object>();


            if (this.cbHwEncoder.IsChecked == true)
            {
                isHwEncoderEnable = true;
            }

            // PowerPoint mode also turns Aero off; the Aero value stored here is the one posted
            // below.
            if (this.cbPowerPointPresentationMode.IsChecked == true)// PowerPoint Presentation Mode
            {
                this.m_Setting.m_bPowerPointPresentationMode = true; 
                this.m_Setting.m_bDisableAero = true;

                // With the hardware encoder, the "VSP_Filter_IPPNV12" filter and
                // "VideoStream_Encoder_Video_MFX264" encoder names are chosen; without it, rate
                // control 2 is requested.
                if (isHwEncoderEnable)
                {
                    vSPFilter = "VSP_Filter_IPPNV12";
                    vSVideoEncoder = "VideoStream_Encoder_Video_MFX264";
                }
                else
                {
                    info.Add("PM_VS_VideoEncoder_Option_RateControl", 2);//VBR
                }
            }
            else
            {
                this.m_Setting.m_bPowerPointPresentationMode = false;
                this.m_Setting.m_bDisableAero = false;

                // Outside PowerPoint mode, the hardware path falls back to the default names and
                // the software path requests rate control 1.
                if (isHwEncoderEnable)
                {
                    vSPFilter = VSCONFIG_DEFAULT;
                    vSVideoEncoder = VSCONFIG_DEFAULT;
                }
                else
                {
                    info.Add("PM_VS_VideoEncoder_Option_RateControl", 1); //CRF
                }
            }

            // In the hardware branch no rate-control key was added, so info holds only VALUE when
            // the encoder name is posted, and a fresh dictionary carries the filter name. With the
            // hardware box unchecked, m_bEnableHWEncoder keeps its previous value.
            if (isHwEncoderEnable)
            {
                this.m_Setting.m_bEnableHWEncoder = true;

                
                info.Add("VALUE", vSVideoEncoder);
                nmObj.PostNotification(PM_VSP_CONFIG_VSVIDEOENCODER_NAME, info);
                info = new Dictionary<string, object>();
                info.Add("VALUE", vSPFilter);
                nmObj.PostNotification(PM_VSP_CONFIG_VSPFILTER_NAME, info);
            }
            else
            {
                info.Add("PM_VS_VideoEncoder_Option_Flags", vsencoder_flags);
                string name = "PM_VS_VideoEncoder_OptionSet_PMPlayer";
                nmObj.PostNotification(name, info);
            }

            // Posted in every case; it carries the Aero value set by the PowerPoint block, not the
            // state of cbDisableAero.
            info = new Dictionary<string, object>();
            info.Add("VALUE", this.m_Setting.m_bDisableAero);
            nmObj.PostNotification(DESKTOP_WIN_OPTIONS_DISABLE_AERO, info);

            // The same notice-then-close sequence as the other Apply buttons.
            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == true)
            {
                GetIniFile ini =
                    new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                try
                {
                    string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "MESSAGEBOX_ADVANCED_ENCODER_OPTIONS_WARNING", "ADVANCED_ENCODER_OPTIONS_WARNING"), "AdvancedOptions", "Will take effect at next connection.");
                    string title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "WARNING", "WARNING"), "AdvancedOptions", "Warning");

                    System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                catch
                {
                }
                ini.Dispose();
            }
            Close();
        }

        /// <summary>
        /// Reads the feature switches from the "Functions" section. Each integer becomes a bool
        /// through Convert.ToBoolean, so any nonzero value enables the switch: 2 gives true and 0
        /// gives false. With no file, every switch keeps its false default.
        /// </summary>
        public void FunctionSwitch()
        {
            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == false)
            {
                return;
            }

            GetIniFile ini =
                    new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            try
            {
                this.isAllowAutoSave = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoSave", 0));
                this.isAllowAutoAdj = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoAdj", 0));
                this.isAllowRemoteCursor = Convert.ToBoolean(ini.GetIntValue("Functions", "RemoteCursor", 0));
                this.isAllowUSBBackChannel = Convert.ToBoolean(ini.GetIntValue("Functions", "USBBackChannel", 0));
                this.isAllowPowerPointPresentationMode = Convert.ToBoolean(ini.GetIntValue("Functions", "PowerPointPresentationMode", 0));
                this.isAllowFileShare = Convert.ToBoolean(ini.GetIntValue("Functions", "FileShare", 0));
                this.isAllowMultiLanguage = Convert.ToBoolean(ini.GetIntValue("Functions", "MultiLanguage", 0));
                this.isAutoPlay = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoPlay", 0));
                this.isAllowPreviewTime = Convert.ToBoolean(ini.GetIntValue("Functions", "PreviewTime", 0));

                // Mirror mode overrides the file and turns the preview-time row off.
                if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
                {
                    this.isAllowPreviewTime = false;
                }

                // If any read above throws, the catch leaves the remaining switches and
                // SupportMode at their previous values.
                this.SupportMode = ini.GetIntValue("Functions", "SupportMode", 0);
            }
            catch
            {
            }
            ini.Dispose();
        }

        /// <summary>
        /// Sets the localized captions. Each line reads an id from the "AdvancedOptions" section by
        /// key, then asks GuiService for that id's text, passing the section and an English string
        /// as the last argument.
        /// </summary>
        public void ResetLanguage()
        {
            string ini_section = "AdvancedOptions";

            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == false)
            {
                return;
            }

            GetIniFile ini =
                new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");

            // A single try covers every assignment, so an exception stops the rest and leaves
            // those controls with their XAML text.
            try
            {
                // For the window title, the last argument is the product name from CustomerInfo
                // rather than a literal.
                this.Title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "WINDOW_TITLE", "TITLE"), ini_section, CustomerInfo.m_NssProductionName);
                this.itmBasic.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC", "BASIC"), ini_section, "Basic");
                this.btnBasicApply.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_BUTTON_APPLY", "APPLY"), ini_section, "Apply");
                this.cbAutoAdjustResolutionT.Text = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_ENABLE_AUTO_ADJUST_RESOLUTION", "ENABLE_AUTO_ADJUST_RESOLUTION"), ini_section, "Enable Auto Adjust Resolution");
                this.cbAutoSaveT.Text = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_ENABLE_AUTO_SAVE", "ENABLE_AUTO_SAVE"), ini_section, "Enable Auto Save");
                this.cbUSBBackChannel.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_USBBACKCHANNEL", "USBBACKCHANNEL"), ini_section, "USB Keyboard/Mouse Back Control");
                this.cbRemoteCursor.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_REMOTE_CURSOR", "REMOTE_CURSOR"), ini_section, "Enable Remote Cursor(Disable Computer Mouse Moving)");
                this.cbPowerPointPresentationModeT.Text = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_POWERPOINT_PRESENTATION_MODE", "POWERPOINT_PRESENTATION_MODE"), ini_section, "PowerPoint Presentation Mode"); 
                this.itmAdvancedSettings.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED", "ADVANCED"), ini_section, "Advanced");
                this.btnAdvancedApply.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_BUTTON_APPLY", "APPLY"), ini_section, "Apply");
                this.lbPerformance.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_LABEL_PERFORMANCE", "PERFORMANCE"), ini_section, "Performance");
                this.cbHwEncoder.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_CHECKBOX_HWENCODER", "HWENCODER"), ini_section, "Use Hardware Encoder :");
                this.itemHwEncoder_None.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_COBOBOXITEM_HWENCODER_NONE", "HWENCODER_NONE"), ini_section, "None");
                this.itemHwEncoder_Intel.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_COBOBOXITEM_HWENCODER_INTEL", "HWENCODER_INTEL"), ini_section, "Intel");
                this.cbDisableAero.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_CHECKBOX_DISABLEAERO", "DISABLEAERO"), ini_section, "Disable Win7 Aero");
                this.label1.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_LABEL_FBS_CONSTRAINT", "FBS_CONSTRAINT"), ini_section, "FPS Constraint :");
                this.label2.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_LABEL_FBS_CONSTRAINT_DESCRIPTION", "FBS_CONSTRAINT_DESCRIPTION"), ini_section, "(0 means ignore FPS constraint)");
                this.lbEncoderOptions.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_LABEL_ENCODER_OPTIONS", "ENCODER_OPTIONS"), ini_section, "Encoder Options");
                this.lbEO_Profile.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_LABEL_EO_PROFILE", "EO_PROFILE"), ini_section, "Profile :");
                this.itmEOProfile_None.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_COBOBOXITEM_EO_PROFILE_NONE", "EO_PROFILE_NONE"), ini_section, "N/A");
                this.itmEOProfile_Baseline.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_COBOBOXITEM_EO_PROFILE_BASELINE", "EO_PROFILE_BASELINE"), ini_section, "Baseline");
                this.itmEOProfile_Main.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_COBOBOXITEM_EO_PROFILE_MAIN", "EO_PROFILE_MAIN"), ini_section, "Main");
                this.itmEOProfile_High.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_COBOBOXITEM_EO_PROFILE_HIGH", "EO_PROFILE_HIGH"), ini_section, "High");
                this.itmEOProfile_High10.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_COBOBOXITEM_EO_PROFILE_HIGH10", "EO_PROFILE_HIGH10"), ini_section, "High10");
                this.lbEO_BitRate.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_LABEL_EO_BIT_RATE", "EO_BIT_RATE"), ini_section, "Bit Rate :");
                this.lbMisc.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_LABEL_MISC", "MISC"), ini_section, "Misc");
                this.cbDisableOverlay.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_CHECKBOX_DISABLE_OVERLAY_BLENDING", "DISABLE_OVERLAY_BLENDING"), ini_section, "Disable Overlay Blending");
                this.itmEncoderOptions.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS", "ADVANCED_ENCODER_OPTIONS"), ini_section, "Advanced Encoder Options");
                this.btnEncoderOptionsApply.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_BUTTON_APPLY", "APPLY"), ini_section, "Apply");
                this.lbMode.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_MODE", "MODE"), ini_section, "Mode :");
                this.itmRCMode_None.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_RCMODE_NONE", "RCMODE_NONE"), ini_section, "N/A");
                this.itmRCMode_CQP.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_RCMODE_CQP", "RCMODE_CQP"), ini_section, "CQP");
                this.itmRCMode_ABR.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_RCMODE_ABR", "CMODE_ABR"), ini_section, "ABR");
                this.itmRCMode_CRF.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_RCMODE_CRF", "CMODE_CRF"), ini_section, "CRF");
                this.lbBitRate.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_BIT_RATE", "BIT_RATE"), ini_section, "Bit Rate :");
                this.lbQP.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_QP", "QP"), ini_section, "QP:");
                this.lbipratio.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_IPRATIO", "IPRATIO"), ini_section, "ipratio :");
                this.lbpbratio.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_PBRATIO", "PBRATIO"), ini_section, "pbratio :");
                this.lbvbv_maxrate.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_VBV_MAX_RATE", "VBV_MAX_RATE"), ini_section, "VBV Max rate :");
                this.lbvbv_buffersize.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_VBV_BUFFERSIZE", "VBV_BUFFERSIZE"), ini_section, "VBV Buffer size:");
                this.lbCRF.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_CRF", "CRF"), ini_section, "CRF :");
                this.lbProfile.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_PROFILE", "PROFILE"), ini_section, "Profile :");
                this.itmProfile_None.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PROFILE_NONE", "PROFILE_NONE"), ini_section, "N/A");
                this.itmProfile_baseline.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PROFILE_BASELINE", "PROFILE_BASELINE"), ini_section, "Baseline");
                this.itmProfile_main.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PROFILE_MAIN", "PROFILE_MAIN"), ini_section, "Main");
                this.itmProfile_high.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PROFILE_HIGH", "PROFILE_HIGH"), ini_section, "High");
                this.itmProfile_high10.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PROFILE_HIGH10", "PROFILE_HIGH10"), ini_section, "High10");
                this.lbPreset.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_PRESET", "PRESET"), ini_section, "Preset :");
                this.itmPreset_None.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PRESET_NONE", "PRESET_NONE"), ini_section, "N/A");
                this.itmPreset_ultrafast.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PRESET_UITRAFAST", "PRESET_UITRAFAST"), ini_section, "Ultrafast");
                this.itmPreset_superfast.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PRESET_SUPERFAST", "PRESET_SUPERFAST"), ini_section, "Superfast");
                this.itmPreset_veryfast.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PRESET_VERYFAST", "PRESET_VERYFAST"), ini_section, "Veryfast");
                this.itmPreset_faster.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PRESET_FASTER", "PRESET_FASTER"), ini_section, "Faster");
                this.itmPreset_fast.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_PRESET_FAST", "PRESET_FAST"), ini_section, "Fast");
                this.label3.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_TUNE", "TUNE"), ini_section, "Tune :");
                this.itmTune_None.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_NONE", "TUNE_NONE"), ini_section, "N/A");
                this.itmTune_film.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_FILM", "TUNE_FILM"), ini_section, "Film");
                this.itmTune_animation.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_ANIMATION", "TUNE_ANIMATION"), ini_section, "Animation");
                this.itmTune_grain.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_GRAIN", "TUNE_GRAIN"), ini_section, "Grain");
                this.itmTune_stillimage.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_STILLIMAGE", "TUNE_STILLIMAGE"), ini_section, "Stillimage");
                this.itmTune_psnr.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_PSNR", "TUNE_PSNR"), ini_section, "psnr");
                this.itmTune_ssim.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_SSIM", "UNE_SSIM"), ini_section, "ssim");
                this.itmTune_fastdecode.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_FASTDECODE", "TUNE_FASTDECODE"), ini_section, "Fastdecode");
                this.itmTune_zerolatency.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_TUNE_ZEROLATENCY", "TUNE_ZEROLATENCY"), ini_section, "Zerolatency");
                this.lbIntraRefresh.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_INTRAR_EFRESH", "INTRAR_EFRESH"), ini_section, "IntraRefresh:");
                this.lbDeblocking.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_DEBLOCKING", "DEBLOCKING"), ini_section, "Deblocking :");
                this.lbThread.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_THREAD", "THREAD"), ini_section, "Thread #:");
                this.lbUseSlicedThread.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_LABEL_USESLICETHREAD", "USESLICETHREAD"), ini_section, "SliceThread:");
                this.itmSliceThread_None.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_SLICETHREAD_NONE", "SLICETHREAD_NONE"), ini_section, "N/A");
                this.itmSliceThread_True.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_SLICETHREAD_TRUE", "SLICETHREAD_TRUE"), ini_section, "Yes");
                this.itmSliceThread_False.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ADVANCED_ENCODER_OPTIONS_COMBOBOXITEM_SLICETHREAD_FALSE", "SLICETHREAD_FALSE"), ini_section, "No");
                this.cbAutoScaleDown.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_AUTO_SCALE_DOWN", "AUTO_SCALE_DOWN"), ini_section, "Enable Auto Scale Down");
                this.lbAutoScaleDownDescription.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_AUTO_SCALE_DOWN_DESCRIPTION", "AUTO_SCALE_DOWN_DESCRIPTION"), ini_section, "(Only affected when resolution over 1920x1080)"); 
                this.itmFileShare.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_FILE_SHARE", "FILE_SHARE"), ini_section, "FileShare");
                this.btnFileShareApply.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_FILE_SHARE_BUTTON_APPLY", "APPLY"), ini_section, "Apply");
                this.cbFileShare.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_FILE_SHARE_CHECKBOX_ENABLE_FILE_SHARE", "ENABLE_FILE_SHARE"), ini_section, "Enable File Share");
                this.label4.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_FILE_SHARE_LABEL_PIN_CODE", "PIN_CODE"), ini_section, "Pin Code :");
                this.label5.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_FILE_SHARE_LABEL_SHARE_FOLDER", "SHARE_FOLDER"), ini_section, "Share Folder :");
                this.itmAccount.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_ACCOUNT", "ACCOUNT"), ini_section, "Account");

                this.lbLanguage.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_LABEL_LANGUAGE", "LANGUAGE"), ini_section, "Language");
                this.lbPreviewTime.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_LABEL_ATTENDEE_PREVIEW", "ATTENDEE_PREVIEW"), ini_section, "Attendee Preview");
                // Not a caption: this is the preview-time unit used to build and match the preview
                // items, which is why this method must run before FillAdvOptForm.
                previewTimeUint = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_ATTENDEE_PREVIEW_UINT", "ATTENDEE_PREVIEW_UINT"), ini_section, "Sec");
                this.cbAutoPlayT.Text = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_AUTOPLAY", "AUTOPLAY"), ini_section, "Auto Play");
                this.cbSupportMultiCastMode.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(ini_section, "TABITEM_BASIC_CHECKBOX_MULTICAST", "MULTICAST"), ini_section, "Changing to MultiCast");
            }
            catch
            {
            }
            ini.Dispose();
        }


        /// <summary>
        /// Handles the performance part of the Advanced tab: stores the hardware encoder choice,
        /// posts the encoder and filter names, posts the Aero switch, and posts the FPS constraint
        /// when the box holds a number.
        /// </summary>
        private void PerformanceSettingApply()
        {

            string vSPFilter = VSCONFIG_DEFAULT;
            string vSVideoEncoder = VSCONFIG_DEFAULT;
            IxroVo.NotificationManagerManaged nmObj = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            // The selection index is saved in both branches, so the chosen encoder is remembered
            // even while the box is unchecked.
            if (cbHwEncoder.IsChecked == true)
            {
                this.m_Setting.m_bEnableHWEncoder = true;
                this.m_Setting.m_iHWEncIdx = cbHwEncoderSelection.SelectedIndex; 
                // None keeps the default names; Intel selects the "VSP_Filter_IPPNV12" filter and
                // the "VideoStream_Encoder_Video_MFX264" encoder.
                if (cbHwEncoderSelection.SelectedItem == itemHwEncoder_None)
                {
                    vSPFilter = VSCONFIG_DEFAULT;
                    vSVideoEncoder = VSCONFIG_DEFAULT;
                }
                else if (cbHwEncoderSelection.SelectedItem == itemHwEncoder_Intel)
                {
                    vSPFilter = "VSP_Filter_IPPNV12";
                    vSVideoEncoder = "VideoStream_Encoder_Video_MFX264";
                }
            }
            else
            {
                this.m_Setting.m_bEnableHWEncoder = false;
                this.m_Setting.m_iHWEncIdx = cbHwEncoderSelection.SelectedIndex; 

                vSPFilter = VSCONFIG_DEFAULT;
                vSVideoEncoder = VSCONFIG_DEFAULT; 
            }

            {
                // Both names are posted on every apply, so the default names are sent too when
                // hardware encoding is off.
                Dictionary<String, Object> info = new Dictionary<string, object>();
                info.Add("VALUE", vSVideoEncoder);
                nmObj.PostNotification(PM_VSP_CONFIG_VSVIDEOENCODER_NAME, info);
                info = new Dictionary<string, object>();
                info.Add("VALUE", vSPFilter);
                nmObj.PostNotification(PM_VSP_CONFIG_VSPFILTER_NAME, info);
            }

            {
                Dictionary<String, Object> info = new Dictionary<string, object>();
                // Here the Aero notification follows cbDisableAero directly, whereas
                // btnBasicApply_Click derives it from the PowerPoint box.
                if (this.cbDisableAero.IsChecked == true)
                {
                    info.Add("VALUE", true);
                    this.m_Setting.m_bDisableAero = true;
                }
                else
                {
                    info.Add("VALUE", false);
                    this.m_Setting.m_bDisableAero = false;
                }
                nmObj.PostNotification(DESKTOP_WIN_OPTIONS_DISABLE_AERO, info);
            }

            // An empty box, or text that is not a number in range, stores -1 and posts nothing.
            // "0" is posted as 0, which the label describes as ignoring the constraint.
            if (int.TryParse(this.tbFPS.Text, out int fps))
            {
                Dictionary<String, Object> info = new Dictionary<string, object>();
                info.Add("VALUE", fps);
                nmObj.PostNotification(PM_FEATURE_VIDEO_FPS, info);
                this.m_Setting.m_iFPSConstraint = fps;
            }
            else 
            {
                this.m_Setting.m_iFPSConstraint = -1; 
            }
        }


        /// <summary>
        /// Posts only profile and bit rate, to the OEM option set. An empty or non-numeric bit rate
        /// stores -1, so the box is empty when the window opens again.
        /// </summary>
        private void EncoderOptionApply()
        {
            Dictionary<String, Object> info = new Dictionary<string, object>();
            uint flags = 0;
            IxroVo.NotificationManagerManaged nmObj = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            // The index is saved before the N/A check, as in btnEncoderOptionsApply_Click, and the
            // profile codes are the same 1 to 4.
            this.m_Setting.m_iEO_ProfileIdx = cbEO_Profile.SelectedIndex;
            if(cbEO_Profile.SelectedItem != itmEOProfile_None)
            {
                flags |= VSENCODER_OPTION_SET4_FLAG_PROFILE; 
                if (cbEO_Profile.SelectedItem == itmEOProfile_Baseline)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 1);
                }
                else if (cbEO_Profile.SelectedItem == itmEOProfile_Main)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 2);
                }
                else if (cbEO_Profile.SelectedItem == itmEOProfile_High)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 3);
                }
                else if (cbEO_Profile.SelectedItem == itmEOProfile_High10)
                {
                    info.Add("PM_VS_VideoEncoder_Option_Profile", 4);
                }
            }

            if (int.TryParse(this.tbEO_BitRate.Text, out int eoBitRate))
            {
                this.m_Setting.m_iEO_BitRate = eoBitRate;
                flags |= VSENCODER_OPTION_SET2_FLAG_BITRATE; 
                info.Add("PM_VS_VideoEncoder_Option_BitRate", eoBitRate);
            }
            else 
            {
                this.m_Setting.m_iEO_BitRate = -1; 
            }

            // For example, Main profile with bit rate 4000 posts Profile 2, BitRate 4000 and flags
            // (1 << 14) | (1 << 1) = 16386.
            info.Add("PM_VS_VideoEncoder_Option_Flags", flags);
            string name = "PM_VS_VideoEncoder_OptionSet_OEM";
            nmObj.PostNotification(name, info);
        }

        /// <summary>
        /// Posts the overlay blending state and stores the auto scale down choice; the scale down
        /// choice is only saved, not posted.
        /// </summary>
        private void MiscSettingApply()
        {
            IxroVo.NotificationManagerManaged nmObj = IxroVo.NotificationManagerManaged.defaultNotificationManager();


            {
                Dictionary<String, Object> info = new Dictionary<string, object>();
                // The posted VALUE is the inverse of the checkbox: checked (disable) sends false,
                // and unchecked sends true.
                if (this.cbDisableOverlay.IsChecked == true)
                {
                    info.Add("VALUE", false);
                    this.m_Setting.m_bDisableOverlayBlending = true;
                }
                else
                {
                    info.Add("VALUE", true);
                    this.m_Setting.m_bDisableOverlayBlending = false;
                }
                nmObj.PostNotification("PM_Desktop_Config_Overlay_Blending", info);
            }

            if (this.cbAutoScaleDown.IsChecked == true)
            {
                this.m_Setting.m_bAutoScaleDown = true;
            }
            else
            {
                this.m_Setting.m_bAutoScaleDown = false;
            }
        }



        /// <summary>
        /// Applies the three parts in turn, and each builds and posts its own notifications, so
        /// every option on the tab is sent whether or not it changed.
        /// </summary>
        private void btnAdvancedApply_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PerformanceSettingApply();
            EncoderOptionApply();
            MiscSettingApply();

            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == true)
            {
                GetIniFile ini =
                    new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                try
                {
                    string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "MESSAGEBOX_ADVANCED_ENCODER_OPTIONS_WARNING", "ADVANCED_ENCODER_OPTIONS_WARNING"), "AdvancedOptions", "Will take effect at next connection.");
                    string title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "WARNING", "WARNING"), "AdvancedOptions", "Warning");

                    System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                catch
                {
                }
                ini.Dispose();
            }
            Close();
        }
        /// <summary>
        /// Saves and posts the file-share settings, starts or stops the PMPlayer service to match,
        /// shows the matching notice and closes.
        /// </summary>
        private void btnFileShareApply_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Dictionary<String, Object> info;
            IxroVo.NotificationManagerManaged nmObj = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            if (this.cbFileShare.IsChecked == true)
            {
                // The PIN is stored and posted exactly as typed, including when it is empty.
                this.m_Setting.m_FileSharePinCode = this.tbPinCode.Text;

                info = new Dictionary<string, object>();
                info.Add("VALUE", this.tbPinCode.Text);
                nmObj.PostNotification(PM_DESKTOP_CONFIG_PASSWORD, info);

                // An empty folder box skips the root-path post and keeps the previously stored
                // path. A non-empty path is posted under the PM_FT_DefaultRootPath key in the
                // PM_FT_RootPaths notification.
                if (this.tbShareFolder.Text != "")
                {
                    this.m_Setting.m_FileShareRootPath = this.tbShareFolder.Text;
                    info = new Dictionary<string, object>();
                    info.Add(PM_FT_DefaultRootPath, this.tbShareFolder.Text);
                    nmObj.PostNotification(PM_FT_RootPaths, info);
                }

                this.m_Setting.m_bFileShareEnable = true;
                info = new Dictionary<string, object>();
                info.Add("VALUE", true);
                nmObj.PostNotification(PM_FT_CONFIG_ENABLE, info);

            }
            else
            {
                this.m_Setting.m_bFileShareEnable = false;
                info = new Dictionary<string, object>();
                info.Add("VALUE", false);
                nmObj.PostNotification(PM_FT_CONFIG_ENABLE, info);
            }

            // Enabling file share also posts PM_Desktop_Enable as false before starting the
            // service. This branch returns early, so StopService below only runs when sharing is
            // off.
            if (this.cbFileShare.IsChecked == true)
            {
                info = new Dictionary<string, object>();
                info.Add("VALUE", false);
                nmObj.PostNotification(PM_DESKTOP_CONFIG_ENABLE, info);

                NSSModel.PMSystem.GetDefaultPMSystem().m_PMPlayer.StartService();

                if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == true)
                {
                    GetIniFile ini =
                        new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                    try
                    {
                        string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "MESSAGEBOX_ENABLED_FILE_SHARE_WARNING", "ENABLED_FILE_SHARE_WARNING"), "AdvancedOptions", "FileShare is enabled.");
                        string title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "WARNING", "WARNING"), "AdvancedOptions", "Warning");
                        System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    }
                    catch
                    {
                    }
                    ini.Dispose();
                }
                Close();
                return;
            }

            NSSModel.PMSystem.GetDefaultPMSystem().m_PMPlayer.StopService();

            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == true)
            {
                GetIniFile ini =
                    new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                try
                {
                    string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "MESSAGEBOX_DISABLED_FILE_SHARE_WARNING", "DISABLED_FILE_SHARE_WARNING"), "AdvancedOptions", "FileShare is disabled.");
                    string title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "WARNING", "WARNING"), "AdvancedOptions", "Warning");

                    System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                catch
                {
                }

                ini.Dispose();
            }

            Close();
        }

        /// <summary>
        /// When index 0 is selected, asks the property manager whether an MFX264 encoder is
        /// reported and disables the hardware encoder controls if it is not. The observer is added
        /// only when GetProperty succeeds, and it can re-enable those controls later.
        /// </summary>
        private void tc_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (tc.SelectedIndex == 0)
            {
                IxroVo.PropertyManagerManaged pmObj = IxroVo.PropertyManagerManaged.defaultPropertyManager();
                string key = "PM_Property_Encoder_HasMFX264";
                object value = false;
                if (pmObj.GetProperty(key, out value) == true)
                {
                    MFXObserverHandle = pmObj.AddObserver(key, OnMFXPropertyChanged);
                }

                // value comes from GetProperty's out parameter and is unboxed as bool, so the
                // property must hold a bool.
                if ((bool)value == false)
                {
                    this.cbHwEncoder.IsEnabled = false;
                    this.cbHwEncoderSelection.IsEnabled = false; 
                }

                // Major version 6 and above covers Windows Vista and later; below that the Aero
                // box is locked.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    cbDisableAero.IsEnabled = false;
                }

            }
        }

        /// <summary>
        /// Only ever enables the hardware encoder controls; a change back to false leaves them as
        /// they are. Both arguments are unboxed as bool.
        /// </summary>
        void OnMFXPropertyChanged(object oldValue, object NewValue)
        {
            bool orgValue = (bool)oldValue;
            bool newValue = (bool)NewValue;

            if (newValue == true)
            {
                this.cbHwEncoder.IsEnabled = true;
                this.cbHwEncoderSelection.IsEnabled = true; 
            }
        }

        /// <summary>
        /// The PIN and folder boxes can be edited only while sharing is checked.
        /// </summary>
        private void cbFileShare_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.tbPinCode.IsEnabled = true;
            this.tbShareFolder.IsEnabled = true;
        }

        private void cbFileShare_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.tbPinCode.IsEnabled = false;
            this.tbShareFolder.IsEnabled = false;
        }

        /// <summary>
        /// Lets the user pick the share folder, with a localized description when Functions.ini
        /// exists. Cancelling keeps the current text.
        /// </summary>
        private void btnSelectFolder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            if (System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini") == true)
            {
                GetIniFile ini =
                    new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                try
                {
                    dialog.Description = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdvancedOptions", "MESSAGEBOX_FILE_SHARE_SELECT_FOLDER_WARNING", "FILE_SHARE_SELECT_FOLDER_WARNING"), "AdvancedOptions", "Select the directory that you want to use as the default.");
                }
                catch
                {
                }
                ini.Dispose();
            }

            dialog.ShowNewFolderButton = false;
            // Browsing starts at My Computer, and the dialog shows no new-folder button.
            dialog.RootFolder = Environment.SpecialFolder.MyComputer;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only the text box changes here; the path is saved and posted when the FileShare
                // Apply button runs.
                this.tbShareFolder.Text = dialog.SelectedPath;
            }
       }
       
}
}
