/*
 * Handles the admin control panel's menu commands: software update, web pages, conference control,
 * password management, auto-save and auto-adjust settings, mirror/extend and area modes,
 * resolution, aspect ratio and stream mode. Most handlers write the choice into m_Setting and push
 * it to m_Server or m_ScreenMirror. Several handlers read a caption key from Functions.ini in
 * InitWindow.UiFolder and translate it through GuiService, with an English fallback; when that
 * file is missing they return without showing anything. FunctionSwitch loads the isAllow… flags
 * from the same file. ResetUI and the mode handlers then read those flags to show or hide menu
 * items, so FunctionSwitch has to run before those flags mean anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using SWF = System.Windows.Forms;
using SD = System.Drawing;
using IxroVo;
using System.Windows.Resources;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Microsoft.Win32;
using NSSModel;
using System.Windows.Threading;


namespace DraveRia
{
    public partial class AdminControlPanel : Window
    {

        #region Menu (File)

        /// <summary>
        /// With no update URL configured, it shows a localized error instead of checking. It stays
        /// silent if Functions.ini is missing. Otherwise it sets the DLL directory to the startup
        /// folder first, then sets the appcast URL, initialises, and runs the interactive check, in
        /// that order.
        /// </summary>
        private void MenuUpdate_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
            {
                if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
                {
                    return;
                }
                GetIniFile IniF = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                String sWarning = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
                String strMsg = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "MESSAGEBOX_SOFTWARE_UPDATE_WARNING", "SOFTWARE_UPDATE_WARNING"), "AdminControlPanel", "No software update setting!");
                IniF.Dispose();
                MessageBox.Show(strMsg, sWarning, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Utility.SetDllDirectory(SWF.Application.StartupPath);
            Utility.win_sparkle_set_appcast_url(m_Setting.m_strUpdateUrl);
            Utility.win_sparkle_init();
            Utility.win_sparkle_check_update_with_ui();
        }

        /// <summary>
        /// Any About window already open is closed and replaced, so at most one instance made here
        /// is alive. It is shown modelessly.
        /// </summary>
        private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.Show();
        }

        /// <summary>
        /// The device address comes from the current login record. isDefaultWebPage, loaded by
        /// FunctionSwitch, chooses between the setup page and the admin page under /remote.
        /// </summary>
        private void webConfiguration_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged Record = m_Server.GetCurrentLoginRecord();
            if (isDefaultWebPage)
                System.Diagnostics.Process.Start("http://" + Record.m_Address + "/remote/setup.html");
            else
                System.Diagnostics.Process.Start("http://" + Record.m_Address + "/remote/admin.html");
        }

        private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged belongingsRecord = m_Server.GetCurrentLoginRecord();
            System.Diagnostics.Process.Start("http://" + belongingsRecord.m_Address + "/remote");
        }

        /// <summary>
        /// The page opens only when the logged-in device's m_DeviceType is 8; for any other type
        /// the click does nothing.
        /// </summary>
        private void AirView_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged belongingsRecord = m_Server.GetCurrentLoginRecord();
            if (belongingsRecord.m_DeviceType == 8)
                System.Diagnostics.Process.Start("http://" + belongingsRecord.m_Address + "/remote/AirView.html");
        }

        /// <summary>
        /// When the server reports an Rx control back channel, the USB back channel and remote
        /// cursor options are turned off before the dialog opens. ShowDialog blocks until the user
        /// closes it.
        /// </summary>
        private void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
        {
            AdvancedOptions wAdvancedOptionsWindow = new AdvancedOptions();
            if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                wAdvancedOptionsWindow.isAllowUSBBackChannel = false;
                wAdvancedOptionsWindow.isAllowRemoteCursor = false;
            }
            wAdvancedOptionsWindow.ShowDialog();
            wAdvancedOptionsWindow.Close();
            wAdvancedOptionsWindow = null;
        }

        #endregion

        #region Menu (Conference Control)


        /// <summary>
        /// Calls eRole.None with LED_OFF first and then eRole.Host with LED_ON, so the last state
        /// set is the Host LED on.
        /// </summary>
        void RefreshLed()
        {
            DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_OFF);
            DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_ON);
        }

        /// <summary>
        /// Acts only while the server is in conference control mode; otherwise it does nothing. It
        /// stops and drops any running preview before clearing the attendees. It then hides this
        /// panel, disables conference control on the server and returns to the main panel. In
        /// ViewShare screen-share mode the dongle LEDs are also reset and the ring LED is turned
        /// off.
        /// </summary>
        private void ConfCtrl_Click(object sender, RoutedEventArgs e)
        {
            if (m_Server.CurrentControlMode == (int)MediaServerManaged.eMediaCommeuicationMode.enumConferenceControl)
            {
                if (m_CurrentPreviewer != null)
                {
                    m_CurrentPreviewer.StopPreview();
                    m_CurrentPreviewer = null;
                }
                AttendeeList.Items.Clear();
                this.Hide();
                m_Server.DisableConferenceControl();
                InitWindow.MainPanel.Show();
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    RefreshLed();
                    DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
                }
            }
        }
        /// <summary>
        /// The scheme value is stored even when ConfCtrl_Click does nothing because conference
        /// control is not active.
        /// </summary>
        private void MenuConfCtrl_BasicPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 0; // basic panel
            ConfCtrl_Click(sender, e);
        }

        private void MenuConfCtrl_AdminPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 1; // admin panel
            ConfCtrl_Click(sender, e);
        }

        /// <summary>
        /// Asks for confirmation with a localized Yes/No box; only Yes continues. The shared
        /// SetAdmPwd window is created once on InitWindow and reused. It is centred on the primary
        /// screen from its own Width and Height, and this panel is hidden while it is open.
        /// </summary>
        private void ChangePwd_Click(object sender, RoutedEventArgs e)
        {   
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            GetIniFile IniF = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            String sWarning = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            String strMsg = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "MESSAGEBOX_CHANGE_ADMIN_PASSWORD_WARNING", "CHANGE_ADMIN_PASSWORD_WARNING"), "AdminControlPanel", "Do you want to change admin password?");
            IniF.Dispose();
            if (MessageBox.Show(strMsg, sWarning, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (InitWindow.SetPwdWindow == null)
                {
                    InitWindow.SetPwdWindow = new SetAdmPwd();
                }
                InitWindow.SetPwdWindow.Left = SystemParameters.PrimaryScreenWidth / 2 - InitWindow.SetPwdWindow.Width / 2;
                InitWindow.SetPwdWindow.Top = SystemParameters.PrimaryScreenHeight / 2 - InitWindow.SetPwdWindow.Height / 2;
                InitWindow.SetPwdWindow.pbPassword.Focus();
                InitWindow.SetPwdWindow.Show();
                this.Hide();
            }
        }

        /// <summary>
        /// After a Yes confirmation the reset is left entirely to m_Server.ResetAdminPassword. No
        /// is a no-op, and so is a missing Functions.ini.
        /// </summary>
        private void ResetPwd_Click(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            GetIniFile IniF = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            String sWarning = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            String strMsg = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "MESSAGEBOX_RESET_ADMIN_PASSWORD_WARNING", "RESET_ADMIN_PASSWORD_WARNING"), "AdminControlPanel", "Do you want to reset admin password?");
            IniF.Dispose();
            if (MessageBox.Show(strMsg, sWarning, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                m_Server.ResetAdminPassword();
            }
        }

        #endregion

        #region Menu (Setting)

        /// <summary>
        /// Only the setting flag changes here. Nothing is sent to the server.
        /// </summary>
        private void AutoSaveOn_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = true;
        }

        private void AutoSaveOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = false;
        }

        /// <summary>
        /// Sets the flag and then broadcasts it as a "PM_Desktop_Auto_Adjust" notification whose
        /// "VALUE" entry holds the new bool. Other parts of the program learn of the change only
        /// through this notification.
        /// </summary>
        private void AutoAdjResOn_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoAdj = true;
            IxroVo.NotificationManagerManaged nm = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> useInfo = new Dictionary<string, object>();
            useInfo.Add("VALUE", m_Setting.AutoAdj);
            nm.PostNotification("PM_Desktop_Auto_Adjust", useInfo);
        }

        private void AutoAdjResOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoAdj = false;
            IxroVo.NotificationManagerManaged nm = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> useInfo = new Dictionary<string, object>();
            useInfo.Add("VALUE", m_Setting.AutoAdj);
            nm.PostNotification("PM_Desktop_Auto_Adjust", useInfo);
        }

        /// <summary>
        /// Turns automatic ratio on and replaces the stored ratio with the one derived from the
        /// mirrored screen's size. While playing, it blocks this thread for two seconds and then
        /// applies the stored ratio. Unlike the fixed-ratio items, it applies the ratio even when
        /// the value did not change.
        /// </summary>
        private void AutoRatio_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = true;
            int iRealAspectRatio = GetTxAspectRatio();
            if (iRealAspectRatio != m_Setting.AspectRatio)
            {
                m_Setting.AspectRatio = iRealAspectRatio;
            }
            if (m_Server.FeatureStatus == (int)MediaServerManaged.eMediaStatus.enumPlaying)
            {
                Thread.Sleep(2000);
                setAspectRatio(m_Setting.AspectRatio);
            }
        }

        #endregion

        #region Menu (Mode)

        /// <summary>
        /// A localized Yes/No warning about the USB back channel comes first, and any answer but
        /// Yes aborts. If the default controller is null, nothing changes after confirmation.
        /// </summary>
        private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            GetIniFile IniF = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            String sWarning = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            String strMsg = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "MESSAGEBOX_USB_BACK_CHANNEL_WARNING", "USB_BACK_CHANNEL_WARNING"), "AdminControlPanel", "USB back channel control is not available in extend mode");
            IniF.Dispose();
            if (MessageBox.Show(strMsg, sWarning, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            IxroVo.ExtendedDisplayControllerManaged ExtendedDisplayController = IxroVo.ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ExtendedDisplayController != null)
            {
                // If attaching the virtual display fails, an error box appears and no setting is
                // touched.
                if (!ExtendedDisplayController.AttachExtendedDisplay())
                {
                    MessageBox.Show("Create virtual display failed", "Error");
                    return;
                }
                // The attached device name and target ID are saved so the attachment is recorded
                // outside this session. Extend mode then turns off the USB back channel and the
                // remote cursor. The mirror is pointed at the new display by its device name.
                AppSetting.SaveAttachedDisplay(ExtendedDisplayController.AttachedDeviceName,
                    ExtendedDisplayController.AttachedTargetID);
                m_Setting.MirrorMode = (int)Utility.eSSMode.ExtendMode;
                m_Setting.m_bUSBBackChannelEnable = false;
                m_Setting.m_bRemoteCursorEnable = false;
                m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
                m_ScreenMirror.ExtendedDisplayName = ExtendedDisplayController.AttachedDeviceName;
            }
        }

        /// <summary>
        /// Detaches any extended display and clears the saved attachment with an empty name and ID
        /// 0. It then selects mirror mode on the main display in both m_Setting and m_ScreenMirror.
        /// </summary>
        private void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            
            IxroVo.ExtendedDisplayControllerManaged ExtendedDisplayController = IxroVo.ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ExtendedDisplayController != null)
            {
                ExtendedDisplayController.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }
            m_Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;
            m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
        }

        /// <summary>
        /// Same detach-and-clear steps as the main-display handler, but it mirrors the custom
        /// display, which maps to kSM_SecondDisplay.
        /// </summary>
        private void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            IxroVo.ExtendedDisplayControllerManaged ExtendedDisplayController = IxroVo.ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ExtendedDisplayController != null)
            {
                ExtendedDisplayController.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }
            m_Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;
            m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorCustomDisplay;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_SecondDisplay;
        }

        /// <summary>
        /// Acts only when area mirroring is not already running. It starts area mirroring, reveals
        /// the BackToMirror item and marks MirrorSpecificArea in red. It then opens a maximized
        /// Form1 on the mirrored display and hides this panel.
        /// </summary>
        private void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (!m_ScreenMirror.isMirrorArea)
            {
                m_ScreenMirror.StartMirrorArea();
                BackToMirror.Visibility = Visibility.Visible;
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Red);
                // The selection form gets m_ScreenMirror and a reference back to this panel.
                // Manual start position is what makes the Location set below take effect.
                DesktopAreaSelectionForm = new Form1(m_ScreenMirror);
                DesktopAreaSelectionForm.InstanceRef = this;
                DesktopAreaSelectionForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                // The selection form opens at the origin of the mirrored display. For the second
                // display it reads AllScreens[1], or uses the origin when only one screen exists.
                if (m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
                {
                    DesktopAreaSelectionForm.Location = new SD.Point(0, 0);
                }
                else
                {
                    SWF.Screen[] sA = SWF.Screen.AllScreens;
                    DesktopAreaSelectionForm.Location = sA.Length > 1 ? sA[1].Bounds.Location : new SD.Point(0, 0);
                }
                DesktopAreaSelectionForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                this.Hide();
                DesktopAreaSelectionForm.Show();
                // While an area is being mirrored, the stream, video and presentation mode items
                // are collapsed, but only when stream-mode switching is enabled.
                if (isAllowStreamModeSwitch)
                {
                    MenuStreamMode.Visibility = Visibility.Collapsed;
                    MenuVideoMode.Visibility = Visibility.Collapsed;
                    MenuPresentationMode.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Stops area mirroring, hides BackToMirror and resets the area-related items to black. It
        /// does nothing if no area is being mirrored. Unlike the Esc command, it does not bring
        /// back MenuStreamMode.
        /// </summary>
        private void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea)
            {
                m_ScreenMirror.StopMirrorArea();
                BackToMirror.Visibility = Visibility.Collapsed;
                BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Escape-key command doing the same as BackToMirror. It also makes MenuStreamMode visible
        /// again when stream-mode switching is allowed.
        /// </summary>
        private void scEscZoomIn(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea)
            {
                m_ScreenMirror.StopMirrorArea();
                BackToMirror.Visibility = Visibility.Collapsed;
                BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                if (isAllowStreamModeSwitch)
                {
                    MenuStreamMode.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Flips the auto-adjust flag and posts the same "PM_Desktop_Auto_Adjust" notification as
        /// the explicit on and off items.
        /// </summary>
        private void MenuAutoAdj_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.AutoAdj)
            {
                m_Setting.AutoAdj = false;
            }
            else
            {
                m_Setting.AutoAdj = true;
            }
            IxroVo.NotificationManagerManaged nm = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> useInfo = new Dictionary<string, object>();
            useInfo.Add("VALUE", m_Setting.AutoAdj);
            nm.PostNotification("PM_Desktop_Auto_Adjust", useInfo);
        }

        #endregion

        #region Menu (Resolution)

        /// <summary>
        /// Each resolution item passes its own fixed code to setResolution, numbered 1 to 15 in
        /// menu order from NTSC to 1366x768.
        /// </summary>
        private void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(1);
        }

        private void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(2);
        }

        private void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(3);
        }

        private void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(4);
        }

        private void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(5);
        }

        private void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(6);
        }

        private void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(7);
        }

        private void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(8);
        }

        private void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(9);
        }

        private void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(10);
        }

        private void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(11);
        }

        private void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(12);
        }

        private void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(13);
        }

        private void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(14);
        }

        private void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(15);
        }

        #endregion

        #region Menu (Aspect Ratio)

        /// <summary>
        /// Each fixed-ratio item turns automatic ratio off, so a later mirror change does not
        /// override it. The work is done only when the chosen ratio differs from the stored one.
        /// While playing, the thread waits two seconds before the new ratio is applied to the
        /// encoder; when not playing, only the setting is stored.
        /// </summary>
        private void Menu4_3_Letter_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)MediaEncoderManaged.eAspectRatio.source4_3_in_16_9_Letter)
            {
                m_Setting.AspectRatio = (int)MediaEncoderManaged.eAspectRatio.source4_3_in_16_9_Letter;
                if (m_Server.FeatureStatus == (int)MediaServerManaged.eMediaStatus.enumPlaying)
                {
                    Thread.Sleep(2000);
                    setAspectRatio((int)MediaEncoderManaged.eAspectRatio.source4_3_in_16_9_Letter);
                }
            }
        }

        private void Menu16_10_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)MediaEncoderManaged.eAspectRatio.source16_10_in_16_9)
            {
                m_Setting.AspectRatio = (int)MediaEncoderManaged.eAspectRatio.source16_10_in_16_9;
                if (m_Server.FeatureStatus == (int)MediaServerManaged.eMediaStatus.enumPlaying)
                {
                    Thread.Sleep(2000);
                    setAspectRatio((int)MediaEncoderManaged.eAspectRatio.source16_10_in_16_9);
                }
            }
        }

        private void Menu16_9_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)MediaEncoderManaged.eAspectRatio.source16_9_Full)
            {
                m_Setting.AspectRatio = (int)MediaEncoderManaged.eAspectRatio.source16_9_Full;
                if (m_Server.FeatureStatus == (int)MediaServerManaged.eMediaStatus.enumPlaying)
                {
                    Thread.Sleep(2000);
                    setAspectRatio((int)MediaEncoderManaged.eAspectRatio.source16_9_Full);
                }
            }
        }

        private void Menu4_3_Pan_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)MediaEncoderManaged.eAspectRatio.source4_3_in_16_9_Full)
            {
                m_Setting.AspectRatio = (int)MediaEncoderManaged.eAspectRatio.source4_3_in_16_9_Full;
                if (m_Server.FeatureStatus == (int)MediaServerManaged.eMediaStatus.enumPlaying)
                {
                    Thread.Sleep(2000);
                    setAspectRatio((int)MediaEncoderManaged.eAspectRatio.source4_3_in_16_9_Full);
                }
            }
        }

        #endregion

        #region Menu (Stream Mode)

        /// <summary>
        /// Command that toggles between the two stream modes. Presentation switches to video with
        /// the low-latency attribute set. Any other mode switches to presentation with the
        /// better-quality, higher-latency set. It does nothing without a screen mirror.
        /// </summary>
        private void scChangeMode(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_ScreenMirror == null)
            {
                return;
            }
            if (m_Setting.StreamingMode == (int)StreamMode.PresentationMode) // presentation mode
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.PM_LowLatency);
                m_Setting.StreamingMode = (int)StreamMode.VideoMode;
            }
            else
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.PM_BetterQualityHighLatency);
                m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
            }
        }

        /// <summary>
        /// Returns at once if presentation mode is already set. After switching, the zoom-in and
        /// area items are shown in black only when zoom-in is allowed and the mirror mode is not
        /// extend mode.
        /// </summary>
        private void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.PresentationMode)
            {
                return;
            }

            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.PM_BetterQualityHighLatency);
            m_Setting.StreamingMode = (int)StreamMode.PresentationMode;

            if (m_Setting.MirrorMode != (int)Utility.eSSMode.ExtendMode && isAllowZoomIn)
            {
                MenuZoomIn.Visibility = Visibility.Visible;
                MirrorSpecificArea.Visibility = Visibility.Visible;
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Switching to video mode hides the zoom-in menu item. Selecting video mode again is a
        /// no-op.
        /// </summary>
        private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.VideoMode)
            {
                return;
            }
            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.PM_LowLatency);
            m_Setting.StreamingMode = (int)StreamMode.VideoMode;
            MenuZoomIn.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Refresh Client List
        /// <summary>
        /// Rebuilds the attendee list from m_Server.Joiners. The list is cleared before the
        /// Functions.ini check, so with the file missing the list ends empty and the count label
        /// keeps its old text. The admin row is the one whose key matches the login record's owner
        /// ID, compared case-insensitively; it gets an " (Admin)" suffix and ends up selected.
        /// </summary>
        private void RefreshAttendeeList()
        {
            int nCnt = 0;
            string sAdm;
            int nAdmPos = -1; // for default select admin list

            AttendeeList.Items.Clear();
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            GetIniFile IniF = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            String strMsgJoiner = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "LABEL_JOINER", "JOINER"), "AdminControlPanel", "Joiner");
            String strMsgJoinerCount = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "LABEL_JOINERCOUNT", "JOINERS"), "AdminControlPanel", "Joiners");
            IniF.Dispose();
            // nCnt tracks the list index, since each joiner adds exactly one item. If several keys
            // match the owner ID, the last one sets nAdmPos.
            foreach (KeyValuePair<string, object> joiner in m_Server.Joiners)
            {
                string joinerKey = joiner.Key.ToLower();
                sAdm = (m_Server.GetCurrentLoginRecord()).m_OwnerID.ToLower();
                if (joinerKey == sAdm)
                {
                    // tell admin who he is 
                    string item = joiner.Key + " (Admin)";
                    NewAttendeeInfoForListBox atd = new NewAttendeeInfoForListBox();
                    atd.JoinerName = item;
                    atd.InfoPicPath = null;
                    if (getSubString(joiner.Key) == null)
                    {
                        atd.AttendListJoinerName = item;
                    }
                    else
                    {
                        atd.AttendListJoinerName = getSubString(item);
                    }
                    AttendeeList.Items.Add(atd);
                    nAdmPos = nCnt;
                    // The decorated name, including " (Admin)", is what gets remembered as the
                    // admin's list entry.
                    m_AdmNameInAttendeeList = item;
                }
                else
                {
                    NewAttendeeInfoForListBox atd = new NewAttendeeInfoForListBox();
                    atd.JoinerName = joiner.Key;
                    atd.InfoPicPath = null;
                    if (getSubString(joiner.Key) == null)
                    {
                        atd.AttendListJoinerName = joiner.Key;
                    }
                    else
                    {
                        atd.AttendListJoinerName = getSubString(joiner.Key);
                    }
                    AttendeeList.Items.Add(atd);
                }
                nCnt++;
            }

            // Exactly one joiner uses the singular caption; any other count, zero included, uses
            // the plural. When joinerCountType is true, the label shows only the number. Example:
            // 3 joiners with joinerCountType false gives "3 " followed by the plural caption.
            if (m_Server.Joiners.Count == 1)
            {
                lbJoinerCount.Content = "1";
                if (!joinerCountType)
                    lbJoinerCount.Content += " " + strMsgJoiner;
            }
            else
            {
                lbJoinerCount.Content = m_Server.Joiners.Count.ToString();
                if (!joinerCountType)
                    lbJoinerCount.Content += " " + strMsgJoinerCount;
            }
            if (nAdmPos >= 0)
                AttendeeList.SelectedIndex = nAdmPos;
        }

        /// <summary>
        /// Shortens a ViewShare joiner name to a one-letter role tag plus the rest of the name. It
        /// returns null when the string has no "ViewShare" marker or the role is not Host or
        /// ClientA to ClientD. Host is tested first, so a string containing both markers is treated
        /// as Host.
        /// </summary>
        public string getSubString(string str)
        {
            string stringAfter = null;
            string rolePrefix;
            string sub = null;
            if (str.IndexOf("ViewShare") >= 0) // viewshare mode
            {
                if (str.IndexOf("ViewShare_Host") >= 0)
                {    //"ViewShare_Host"
                    rolePrefix = "ViewShare_Host_";
                    sub = "H_";
                }
                else if (str.IndexOf("ViewShare_ClientA_") >= 0)
                {   //"ViewShare_ClientA_"
                    rolePrefix = "ViewShare_ClientA_";
                    sub = "A_";
                }
                else if (str.IndexOf("ViewShare_ClientB_") >= 0)
                {  //"ViewShare_ClientB_"
                    rolePrefix = "ViewShare_ClientB_";
                    sub = "B_";
                }
                else if (str.IndexOf("ViewShare_ClientC") >= 0)
                {       // "ViewShare_ClientC_"
                    rolePrefix = "ViewShare_ClientC_";
                    sub = "C_";
                }
                else if (str.IndexOf("ViewShare_ClientD") >= 0)
                {       // "ViewShare_ClientD_"
                    rolePrefix = "ViewShare_ClientD_";
                    sub = "D_";
                }
                else
                    return stringAfter;

                // The cut assumes the matched prefix starts the string, because it drops the first
                // rolePrefix.Length characters wherever IndexOf found the marker. Examples:
                // "ViewShare_ClientA_Bob" gives "A_Bob" and "ViewShare_Host_Ann" gives "H_Ann".
                stringAfter = sub + str.Substring(rolePrefix.Length, str.Length - rolePrefix.Length);
            }
            return stringAfter;
        }

        #endregion

        /// <summary>
        /// Resets the playback and menu state for the current control mode. A non-admin in
        /// conference control only gets the play button hidden and returns early. That early return
        /// skips the rest, including CheckMonitors. The stop button is disabled in every case.
        /// </summary>
        public void ResetUI()
        {            
            GetIniFile IniF = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            imStop.IsEnabled = false;

            if (m_Server.CurrentControlMode == (int)MediaServerManaged.eMediaCommeuicationMode.enumConferenceControl && !m_Server.isAdm)
            {
                imPlay.Visibility = Visibility.Collapsed;
                return;
            }
            else if (m_Server.CurrentControlMode == (int)MediaServerManaged.eMediaCommeuicationMode.enumConferenceControl && m_Server.isAdm)
            {
                MenuDisableConfCtrl.Visibility = Visibility.Visible;
                MenuConfCtrl.Visibility = Visibility.Collapsed;
                MenuAdmPwdManagement.Visibility = Visibility.Visible;
            }
            else if (m_Server.CurrentControlMode == (int)MediaServerManaged.eMediaCommeuicationMode.enumStreamingMode )
            {
                MenuDisableConfCtrl.Visibility = Visibility.Collapsed;
                MenuConfCtrl.Visibility = Visibility.Visible;
                MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
            }

            if (m_Server.CurrentControlMode == (int)MediaServerManaged.eMediaCommeuicationMode.enumConferenceControl)
            {
                imPlay.Visibility = Visibility.Visible;
            }

            // The play icon is loaded from a fixed path under the application's base directory.
            // The tooltip comes from Functions.ini and falls back to "Play".
            BitmapImage playBitmap2 = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute));
            imPlay.Source = playBitmap2;
            imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(IniF.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            imPlay.IsEnabled = true;

            // This only ever shows the advanced options item; it never hides it when the flag is
            // false.
            if (isAllowAdvanceSetting)
            {
                MenuAdvOptions.Visibility = Visibility.Visible;
            }

            MenuZoomIn.Visibility = Visibility.Collapsed;
            MirrorSpecificArea.Visibility = Visibility.Collapsed;
            BackToMirror.Visibility = Visibility.Collapsed;
            
            // With stream switching enabled, the mode menu is hidden and the stored mode is reset
            // to presentation, matching the state after a reset.
            if (isAllowStreamModeSwitch)
            {
                MenuStreamMode.Visibility = Visibility.Collapsed;
                m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
            }

            // PC2PC or PC2TV mode
            MenuCurrentMode.Visibility = Visibility.Collapsed;
            MenuPC2TVMode.Visibility = Visibility.Visible;

            CheckMonitors();
        }

        /// <summary>
        /// Loads the feature flags from the "Functions" section of Functions.ini. A missing file
        /// leaves every flag unchanged. Any nonzero number counts as true, and most missing keys
        /// default to off; WebConfiguration defaults to on.
        /// </summary>
        public void FunctionSwitch()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            GetIniFile IniF = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            try
            {
                isAllowSetResolution = Convert.ToBoolean(IniF.GetIntValue("Functions", "Resolution", 0));
                isWebPageSetup = Convert.ToBoolean(IniF.GetIntValue("Functions", "WebPage", 0));
                isDefaultWebPage = Convert.ToBoolean(IniF.GetIntValue("Functions", "DefaultWebPage", 0));
                isAllowAdvanceSetting = Convert.ToBoolean(IniF.GetIntValue("Functions", "Advance", 0));
                isAllowExtendMode = Convert.ToBoolean(IniF.GetIntValue("Functions", "ExtendMode", 0));
                // Extend mode is forced off when the screen mirror has no virtual display,
                // whatever the file says.
                if (!m_ScreenMirror.hasVirtualDisplay)
                {
                    isAllowExtendMode = false;
                }
                isAllowMirrorExtend = Convert.ToBoolean(IniF.GetIntValue("Functions", "MirrorExtend", 0));
                isAllowAutoSave = Convert.ToBoolean(IniF.GetIntValue("Functions", "AutoSave", 0));
                isAllowZoomIn = Convert.ToBoolean(IniF.GetIntValue("Functions", "ZoomIn", 0));
                isAllowStreamModeSwitch = Convert.ToBoolean(IniF.GetIntValue("Functions", "StreamModeSwitch", 0));
                isAllowAutoAdj = Convert.ToBoolean(IniF.GetIntValue("Functions", "AutoAdj", 0));
                isAllowAspectRatio = Convert.ToBoolean(IniF.GetIntValue("Functions", "AspectRatio", 0));
                isAllowWebConfig = Convert.ToBoolean(IniF.GetIntValue("Functions", "WebConfiguration", 1));
                isAllowUSBBackChannel = Convert.ToBoolean(IniF.GetIntValue("Functions", "USBBackChannel", 0));
                isAllowRemoteCursor = Convert.ToBoolean(IniF.GetIntValue("Functions", "RemoteCursor", 0));
                isAllowConfCtrl = Convert.ToBoolean(IniF.GetIntValue("Functions", "ConferenceControl", 0));
                AdminPreviewRefreshScheme = IniF.GetIntValue("Functions", "AdminPreviewRefreshScheme", 0);
                // A refresh scheme value of 2 is folded into 1, so 2 behaves like 1.
                if (AdminPreviewRefreshScheme == 2)
                {
                    AdminPreviewRefreshScheme = 1;
                }
                isAllowMenuCheckUpdate = Convert.ToBoolean(IniF.GetIntValue("Functions", "MenuCheckUpdate", 0));
                isAllowAirView = Convert.ToBoolean(IniF.GetIntValue("Functions", "AirView", 0));
                isAllowAutoLoginAdmin = Convert.ToBoolean(IniF.GetIntValue("Functions", "AutoLoginAdmin", 0));
            }
            catch { }
            IniF.Dispose();
        }

        /// <summary>
        /// Derives an encoder aspect-ratio value from the size of the display being mirrored. The
        /// primary monitor is used when mirroring the main display or when only one screen exists.
        /// Otherwise the second entry of AllScreens is used. The size is also kept in
        /// m_iScreenWidth and m_iScreenHeight.
        /// </summary>
        public int GetTxAspectRatio()
        {
            int iAspectRatio = 0;
            if (m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode && m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
            {
                m_iScreenWidth = SWF.SystemInformation.PrimaryMonitorSize.Width;
                m_iScreenHeight = SWF.SystemInformation.PrimaryMonitorSize.Height;
            }
            else
            {
                SWF.Screen[] screens = SWF.Screen.AllScreens;
                if (screens.Length == 1)
                {
                    m_iScreenWidth = SWF.SystemInformation.PrimaryMonitorSize.Width;
                    m_iScreenHeight = SWF.SystemInformation.PrimaryMonitorSize.Height;
                }
                else if (screens.Length > 1)
                {
                    m_iScreenHeight = SWF.SystemInformation.PrimaryMonitorSize.Height;
                    m_iScreenWidth = screens[1].Bounds.Width;
                    m_iScreenHeight = screens[1].Bounds.Height;
                }
            }
            // Integer division truncates before the multiply, so the width must divide evenly. For
            // example, 1024x768 gives 256*3 = 768, which is 4:3. 1280x800 gives 80*10 = 800, which
            // is 16:10. 1920x1080 and 1366x768 match neither test and fall through to 16:9 full.
            if ((m_iScreenWidth / 4 * 3) == m_iScreenHeight)
            {
                iAspectRatio = (int)MediaEncoderManaged.eAspectRatio.source4_3_in_16_9_Letter;
            }
            else if ((m_iScreenWidth / 16 * 10) == m_iScreenHeight)
            {
                iAspectRatio = (int)MediaEncoderManaged.eAspectRatio.source16_10_in_16_9;
            }
            else
            {
                iAspectRatio = (int)MediaEncoderManaged.eAspectRatio.source16_9_Full;
            }
            return iAspectRatio;
        }
    }
}
