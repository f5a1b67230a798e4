/*
 * Handles the toolbar icons and menu items of the conference control panel window. Each icon's
 * mouse enter, leave and click handler first forwards to m_CurrentSceneController for its visual
 * state; the click handlers then act, for example by launching or raising the annotator process,
 * stopping all streams, toggling full screen for the server or the selected joiner, leaving
 * conference control, or opening the document share panel. Menu handlers change flags in m_Setting
 * and pass them on to m_Server, m_ScreenMirror, the extended display controller or the
 * notification manager. Several handlers read localized warning text from Functions.ini under
 * InitWindow.UiFolder, and they return silently when that file is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Interop;
using IxroVo;
using NSSModel;
using NAudio.Wave;
using System.Windows.Media.Media3D;
using System.Net.Http;
using Object = System.Object;

namespace DraveRia
{
    public partial class NewAdminControlPanel : Window
    {
        /// <summary>
        /// Annotator icon click: notifies the scene controller, runs DoEvents to process queued
        /// WinForms messages, then either starts the annotator executable or brings already running
        /// copies of it to the front.
        /// </summary>
        void imAnnotator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();
            // Without Functions.ini the handler returns here, so the annotator can never be
            // launched from this icon when that file is absent.
            string uiPath = InitWindow.UiFolder + @"\Functions.ini";
            if (!File.Exists(uiPath))
            {
                return;
            }
            GetIniFile setting = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            // Each localized string uses the key read from the ini file (the third argument is its
            // default), passed with the section name and an English fallback text to
            // GetLanuageString.
            string defaultWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "WARNING", "WARNING"),
                                "AdminControlPanel", "Warning");
            string defaultAnnotatorUnavailableWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "MESSAGEBOX_ANNOTATOR_UNAVAILABLE_WARNING", "ANNOTATOR_UNAVAILABLE_WARNING"),
                                "AdminControlPanel", "Annotator.exe is not available");
            string defaultAnnotatorRunningWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "MESSAGEBOX_ANNOTATOR_RUNNING_WARNING", "ANNOTATOR_RUNNING_WARNING"),
                                "AdminControlPanel", "Annotator.exe is running");

            setting.Dispose();

            // Convert.ToBoolean maps any nonzero "type" value to true, which selects the
            // configurable path and name; the default 0 selects the fixed PMAnnotator.exe in the
            // startup folder.
            bool enableExcutionType = Convert.ToBoolean(setting.GetIntValue("Annotator", "type", 0));

            Process[] instances;
            String path = Convert.ToString(setting.GetStrValue("Annotator", "path", ""));
            String fileName = Convert.ToString(setting.GetStrValue("Annotator", "name", "PMAnnotator"));
            ProcessStartInfo PSInfo = new ProcessStartInfo();

            if (enableExcutionType)
            {
                instances = Process.GetProcessesByName(fileName);
                // The path is plain concatenation: with path "" and name "Ann" the result is
                // StartupPath\Ann.exe, and with path "\tools" it is StartupPath\tools\Ann.exe, so
                // a configured subfolder needs its own leading backslash.
                PSInfo.FileName = System.Windows.Forms.Application.StartupPath + path + @"\" + fileName + @".exe";
            }
            else
            {
                // fileName is overwritten so that the name comparison in the running-instance loop
                // below uses the fixed name.
                fileName = "PMAnnotator";
                instances = Process.GetProcessesByName("PMAnnotator");
                PSInfo.FileName = System.Windows.Forms.Application.StartupPath + @"\PMAnnotator.exe";
            }

            // A new process is started only when no process with that name exists and the
            // executable file is present; the started process is kept in AnnotatorProcess.
            if (instances.Length == 0)
            {
                if (File.Exists(PSInfo.FileName))
                {
                    AnnotatorProcess = Process.Start(PSInfo);
                }
                else
                {
                    MessageBox.Show(defaultAnnotatorUnavailableWarning, defaultWarning);
                }
            }
            else
            {
                // Every returned instance whose ProcessName equals fileName is raised in turn, so
                // with several running copies each one is brought forward.
                foreach (Process proc in instances)
                {
                    if (proc.ProcessName == fileName)
                    {
                        NewAdminControlPanel.HandleRunningInstance(proc);
                    }
                }

            }
        }

        /// <summary>
        /// Shows the process's main window through ShowWindowAsync with show command 1 and then
        /// asks Windows to make it the foreground window.
        /// </summary>
        public static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, 1);
            SetForegroundWindow(instance.MainWindowHandle);
        }   


        void imAnnotator_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeave_Scene();
        }

        void imAnnotator_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseEnter_Scene();
        }

        /// <summary>
        /// Stop-all click: the icon is disabled for the duration of the synchronous stopAll call
        /// and enabled again afterwards; if stopAll throws, the icon stays disabled.
        /// </summary>
        void imStopAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();

            imStopAll.IsEnabled = false;
            stopAll();
            imStopAll.IsEnabled = true;
        }

        void imStopAll_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseLeave_Scene();
        }

        void imStopAll_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseEnter_Scene();
        }

        void imFullScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();

            // With no attendee selected (SelectedIndex -1) the click does nothing beyond the scene
            // notification.
            if (AttendeeList.SelectedIndex == -1)
            {
                return;
            }

            int ret = 0;
            int status = 0;
            // A null m_SelectedJoiner means the server's own display is the target; otherwise the
            // selected joiner's full screen state is toggled through the server.
            if (m_SelectedJoiner == null)
            {
                status = m_Server.FullScreenStatus;
                // Status Nomal starts full screen and Full stops it; any other status leaves ret
                // at 0, so nothing is sent and no error is shown.
                if (status == (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal)
                {
                    ret = m_Server.StartFullScreen();
                }
                else if (status == (int)FullScreenState.kNSSServer_FullScreenStatus_Full)
                {
                    ret = m_Server.StopFullScreen();
                }
            }
            else
            {
                status = m_SelectedJoiner.FullScreenStatus;
                if (status == (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal)
                {
                    ret = m_Server.StartJoinerFullScreen(m_SelectedJoiner);
                }
                else if (status == (int)FullScreenState.kNSSServer_FullScreenStatus_Full)
                {
                    ret = m_Server.StopJoinerFullScreen(m_SelectedJoiner);
                }
            }

            // Only a negative result code is reported through ShowNSSError; zero and positive
            // results are silent.
            if (ret < 0)
            {
                ShowNSSError(ret);
            }
        }

        void imFullScreen_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseLeave_Scene();
        }

        void imFullScreen_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseEnter_Scene();
        }

        void imConference_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseLeave_Scene();
        }

        void imConference_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseEnter_Scene();
        }

        /// <summary>
        /// Conference icon click: asks for confirmation before leaving conference mode. Only on Yes
        /// is the scene controller notified and ConfCtrl_Click called with a null event argument; a
        /// missing Functions.ini returns before asking, so conference mode cannot be left from this
        /// icon in that case.
        /// </summary>
        void imConference_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string uiPath = InitWindow.UiFolder + @"\Functions.ini";
            if (!File.Exists(uiPath))
            {
                return;
            }
            GetIniFile setting = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string defaultWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "WARNING", "WARNING"),
                                "AdminControlPanel", "Warning");
            string defaultDisableConferenceWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"),
                                "AdminControlPanel", "Do you really want to disable conference mode?");
 
            setting.Dispose();


            // MessageBoxResult.Yes is given as the default result, so the Yes button is
            // preselected.
            if (MessageBox.Show(defaultDisableConferenceWarning, defaultWarning, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                m_CurrentSceneController.imConference_MouseLeftButtonDown_Scene();
                ConfCtrl_Click(this, null);
            }
            
        }

        void imDocShare_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseLeave_Scene();
        }

        void imDocShare_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseEnter_Scene();
        }

        /// <summary>
        /// Document share click: does nothing while the panel is already visible, so repeated
        /// clicks do not reopen it or notify the scene controller again.
        /// </summary>
        void imDocShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (InitWindow.IsDocumentSharePanelVisible())
            {
                return;
            }
            m_CurrentSceneController.imDocShare_MouseLeftButtonDown_Scene();
            InitWindow.ShowDocumentSharePanel(0, 100000.0, 0.0, 0.0);

            // A nonzero count of undiscovered share sessions is cleared here; BeginAnimation with
            // null removes the running opacity animation from the icon, so its opacity returns to
            // the base value.
            if (m_UndiscoverNewShareSessionCount != 0)
            {
                imDocShare.BeginAnimation(OpacityProperty, null);
                m_UndiscoverNewShareSessionCount = 0;
            }
        }

        /// <summary>
        /// Flips AutoSave; AutoSaveOn_Click and AutoSaveOff_Click set it to a fixed value instead.
        /// </summary>
        void MenuAutoSave_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.AutoSave)
            {
                m_Setting.AutoSave = false;
            }
            else
            {
                m_Setting.AutoSave = true;
            }
        }

        void MenuUpdate_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // A null or empty update URL shows a warning and stops; if Functions.ini is missing,
            // the handler returns without any message.
            if (String.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
            {
                string uiPath = InitWindow.UiFolder + @"\Functions.ini";
                if (!File.Exists(uiPath))
                {
                    return;
                }
                // Load functions.ini 
                GetIniFile setting = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                string defaultWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "WARNING", "WARNING"),
                                    "AdminControlPanel", "Warning");
                string defaultUpdateDisable = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "MESSAGEBOX_SOFTWARE_UPDATE_WARNING", "SOFTWARE_UPDATE_WARNING"),
                                    "AdminControlPanel", "No software update setting!");

                setting.Dispose();
                MessageBox.Show(defaultUpdateDisable, defaultWarning, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // The native DLL search folder is set to the startup path before the WinSparkle calls,
            // and the appcast URL is set before win_sparkle_init; init runs again on every click
            // before the update check with UI.
            Utility.SetDllDirectory(System.Windows.Forms.Application.StartupPath);
            Utility.win_sparkle_set_appcast_url(m_Setting.m_strUpdateUrl);
            Utility.win_sparkle_init();
            Utility.win_sparkle_check_update_with_ui();
        }

        void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Any existing About form is closed and replaced, so at most one is held in af; Show
            // opens it without blocking.
            if (null == af)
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

        void webConfiguration_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged loginRec = m_Server.GetCurrentLoginRecord();
            // isDefaultWebPage chooses between setup.html and admin.html under /remote on the
            // current login record's address, over plain http.
            if (isDefaultWebPage)
            {
                Process.Start("http://" + loginRec.m_Address + "/remote/setup.html");
            }
            else
            {
                Process.Start("http://" + loginRec.m_Address + "/remote/admin.html");
            }
        }

        void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged loginRec = m_Server.GetCurrentLoginRecord();
            Process.Start("http://" + loginRec.m_Address + "/remote");
        }

        void AirView_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged loginRec = m_Server.GetCurrentLoginRecord();

            int selectDevice = loginRec.m_DeviceType;

            // Only device types 4 and 10 open the AirView page; any other device type makes the
            // click do nothing.
            if (selectDevice == 4 || selectDevice == 10)
            {
                bool hasAirViewAddress = false;

                // A null or empty m_AirViewAddress counts as no address.
                if (m_AirViewAddress != null && !m_AirViewAddress.Equals(""))
                {
                    hasAirViewAddress = true;
                }

                if (hasAirViewAddress)
                {
                    Uri uri = new Uri(m_AirViewAddress);
                    Process.Start(new Uri("http://" + loginRec.m_Address + ":" + uri.Port + uri.LocalPath).ToString());
                }
                else
                {
                    // Without a stored AirView address, a fixed port and page on the login address
                    // are used.
                    Process.Start("http://" + loginRec.m_Address + ":9090/AirView.html");
                }
            }
        }

        void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
        {
            AdvancedOptions advOptions = new AdvancedOptions();
            // When the receiver controls the back channel, the dialog is opened with the USB back
            // channel and remote cursor options disallowed.
            if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                advOptions.isAllowUSBBackChannel = false;
                advOptions.isAllowRemoteCursor = false;
            }
            // ShowDialog blocks until the dialog closes; Close and the null assignment then
            // release it.
            advOptions.ShowDialog();
            advOptions.Close();
            advOptions = null;
        }

        /// <summary>
        /// Switches the LED off for role None first and then on for the Host role.
        /// </summary>
        private void RefreshLed()
        {
            DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_OFF);
            DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_ON);
        }

        /// <summary>
        /// Leaves conference control only when the server is in conference control mode; in any
        /// other mode the call does nothing. The previewer is stopped, the attendee list cleared
        /// and this window hidden before the server disables conference control, and only then is
        /// the main panel shown.
        /// </summary>
        void ConfCtrl_Click(object sender, RoutedEventArgs e)
        {
            if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl)
            {
                if (m_CurrentPreviewer != null)
                {
                    m_CurrentPreviewer.StopPreview();
                    m_CurrentPreviewer = null;
                }

                AttendeeList.Items.Clear();
                Hide();
                m_Server.DisableConferenceControl();
                InitWindow.MainPanel.Show();
                // In ViewShare mode the LEDs are also reset: RefreshLed runs first and the ring
                // LED is switched off afterwards.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    RefreshLed();
                    DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
                }
            }
           
        }

        void MenuConfCtrl_BasicPanel_Click(object sender, RoutedEventArgs e)
        {
            // Stores panel scheme 0 (1 in the admin variant below) in m_Setting before leaving
            // conference control; this handler does not itself open the chosen panel.
            m_Setting.m_AdmControlPanelScheme = 0;
            ConfCtrl_Click(sender, e);
        }

        void MenuConfCtrl_AdminPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 1;
            ConfCtrl_Click(sender, e);
        }

        void ChangePwd_Click(object sender, RoutedEventArgs e)
        {
            string uiPath = InitWindow.UiFolder + @"\Functions.ini";
            if (!File.Exists(uiPath))
            {
                return;
            }
            GetIniFile setting = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string defaultWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "WARNING", "WARNING"),
                                "AdminControlPanel", "Warning");
            string defaultChangePswWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "MESSAGEBOX_CHANGE_ADMIN_PASSWORD_WARNING", "CHANGE_ADMIN_PASSWORD_WARNING"),
                                "AdminControlPanel", "Do you want to change admin password?");

            setting.Dispose();
            // Show message box
            if (MessageBox.Show(defaultChangePswWarning, defaultWarning, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The password window is created once and reused through InitWindow.SetPwdWindow.
                if (null == InitWindow.SetPwdWindow)
                {
                    InitWindow.SetPwdWindow = new SetAdmPwd();
                }

                // Centers the window on the primary screen: with a screen 1920 wide and a window
                // 400 wide, Left is 960 − 200 = 760; the same formula gives Top from the heights.
                InitWindow.SetPwdWindow.Left = System.Windows.SystemParameters.PrimaryScreenWidth / 2.0 - InitWindow.SetPwdWindow.Width / 2.0;
                InitWindow.SetPwdWindow.Top = System.Windows.SystemParameters.PrimaryScreenHeight / 2.0 - InitWindow.SetPwdWindow.Height / 2.0;
                InitWindow.SetPwdWindow.pbPassword.Focus();
                InitWindow.SetPwdWindow.Show();
                // This panel is hidden only after the password window is shown.
                Hide();
            }
        }

        void ResetPwd_Click(object sender, RoutedEventArgs e)
        {
            string uiPath = InitWindow.UiFolder + @"\Functions.ini";
            if (!File.Exists(uiPath))
            {
                return;
            }
            GetIniFile setting = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string defaultWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "WARNING", "WARNING"),
                                "AdminControlPanel", "Warning");
            string defaultResetPswWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "MESSAGEBOX_RESET_ADMIN_PASSWORD_WARNING", "RESET_ADMIN_PASSWORD_WARNING"),
                                "AdminControlPanel", "Do you want to reset admin password?");

            setting.Dispose();
            // Show message box
            if (MessageBox.Show(defaultResetPswWarning, defaultWarning, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The result of ResetAdminPassword is not checked, so no success or failure
                // message follows.
                m_Server.ResetAdminPassword();
            }
        }

        void AutoSaveOn_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = true;
        }

        void AutoSaveOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = false;
        }

        /// <summary>
        /// After the setting changes, "PM_Desktop_Auto_Adjust" is posted with the new boolean under
        /// "VALUE"; the off and toggle handlers post the same notification.
        /// </summary>
        void AutoAdjResOn_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoAdj = true;
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<String, Object> parameter = new Dictionary<string, object>();
            parameter.Add("VALUE", m_Setting.AutoAdj);
            notificationManager.PostNotification("PM_Desktop_Auto_Adjust", parameter);
        }

        void AutoAdjResOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoAdj = false;
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<String, Object> parameter = new Dictionary<string, object>();
            parameter.Add("VALUE", m_Setting.AutoAdj);
            notificationManager.PostNotification("PM_Desktop_Auto_Adjust", parameter);
        }

        /// <summary>
        /// Turns automatic aspect ratio on and copies the ratio from GetTxAspectRatio into the
        /// setting when they differ. Only while the feature is running is it applied, after a
        /// two-second Thread.Sleep that blocks the UI thread; otherwise only the setting is stored.
        /// </summary>
        void AutoRatio_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = true;
            int txAspect = GetTxAspectRatio();
            if ( txAspect != m_Setting.AspectRatio)
            {
                m_Setting.AspectRatio = txAspect;
            }
            if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                Thread.Sleep(2000);
                setAspectRatio(m_Setting.AspectRatio);
            }
        }

        /// <summary>
        /// Switching to extend mode requires a Yes answer to the USB back channel warning; without
        /// Functions.ini or with a null controller, nothing changes.
        /// </summary>
        void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            string uiPath = InitWindow.UiFolder + @"\Functions.ini";
            if (!File.Exists(uiPath))
            {
                return;
            }

            // Load functions.ini 
            GetIniFile setting = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string defaultWarning = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "WARNING", "WARNING"),
                                "AdminControlPanel", "Warning");
            string defaultExtendDisable = GuiService.GetDefaultGuiService().GetLanuageString(setting.GetStrValue("AdminControlPanel", "MESSAGEBOX_USB_BACK_CHANNEL_WARNING", "USB_BACK_CHANNEL_WARNING"),
                                "AdminControlPanel", "USB back channel control is not available in extend mode");

            setting.Dispose();

            MessageBoxResult result = MessageBox.Show(defaultExtendDisable, defaultWarning, MessageBoxButton.YesNo, 
                                                        MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            ExtendedDisplayControllerManaged controller = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (controller != null)
            {
                // The virtual monitor is added before attaching; if attaching fails, an error is
                // shown and none of the settings below are changed.
                InitWindow.MainPanel.AddVMonitor();
                if (!controller.AttachExtendedDisplay())
                {
                    MessageBox.Show("Create virtual display failed", "Error");
                    return;
                }
                // On success the attached device name and target ID are persisted, mirror mode
                // becomes extend, USB back channel and remote cursor are turned off, and the
                // screen mirror switches to extended mode on the attached device.
                AppSetting.SaveAttachedDisplay(controller.AttachedDeviceName, controller.AttachedTargetID);
                m_Setting.MirrorMode = (int)Utility.eSSMode.ExtendMode;
                m_Setting.m_bUSBBackChannelEnable = false;
                m_Setting.m_bRemoteCursorEnable = false;
                m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
                m_ScreenMirror.ExtendedDisplayName = controller.AttachedDeviceName;
            }
        }

        /// <summary>
        /// Detaches any extended display, removes the virtual monitor and clears the saved display
        /// (empty name, ID 0), then selects mirroring of the main display; the mode fields are set
        /// even when no controller exists.
        /// </summary>
        void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            ExtendedDisplayControllerManaged controller = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (controller != null)
            {
                controller.DeattachExtendedDisplay();
                InitWindow.MainPanel.RemoveVMonitor();
                AppSetting.SaveAttachedDisplay("", 0);
            }

            m_Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;
            m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
        }

        /// <summary>
        /// Same detach and clearing as for the main display, but the mirror targets the second
        /// display ID.
        /// </summary>
        void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            ExtendedDisplayControllerManaged controller = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (controller != null)
            {
                controller.DeattachExtendedDisplay();
                InitWindow.MainPanel.RemoveVMonitor();
                AppSetting.SaveAttachedDisplay("", 0);
            }

            m_Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;
            m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorCustomDisplay;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_SecondDisplay;
        }

        /// <summary>
        /// Starts area mirroring only when it is not already active: the back-to-mirror item is
        /// shown, this item turns red and a maximized Form1 selection form, holding a reference to
        /// this window, replaces this panel on screen.
        /// </summary>
        void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea != true)
            {
                m_ScreenMirror.StartMirrorArea();
                BackToMirror.Visibility = Visibility.Visible;
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Red);
                DesktopAreaSelectionForm = new Form1(m_ScreenMirror);
                DesktopAreaSelectionForm.InstanceRef = this;
                DesktopAreaSelectionForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                // The form's Location is set before it is maximized so that it maximizes on the
                // chosen screen: the origin for the main display, otherwise the second entry of
                // Screen.AllScreens.
                if (m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
                {
                    DesktopAreaSelectionForm.Location = new System.Drawing.Point(0, 0);
                }
                else
                {
                    System.Windows.Forms.Screen[] sc;
                    sc = System.Windows.Forms.Screen.AllScreens;
                    // Places the selection form on the second entry of Screen.AllScreens, or at the
                    // origin when only one screen exists.
                    DesktopAreaSelectionForm.Location = sc.Length > 1 ? sc[1].Bounds.Location : new System.Drawing.Point(0, 0);
                }
                DesktopAreaSelectionForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                this.Hide();
                DesktopAreaSelectionForm.Show();
                // When stream mode switching is allowed, the stream, video and presentation mode
                // items are hidden while an area is mirrored.
                if (isAllowStreamModeSwitch == true)
                {
                    MenuStreamMode.Visibility = Visibility.Collapsed;
                    MenuVideoMode.Visibility = Visibility.Collapsed;
                    MenuPresentationMode.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Stops area mirroring and resets the item colors; unlike the Esc command below, it does
        /// not show the stream mode item again.
        /// </summary>
        void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea == true)
            {
                m_ScreenMirror.StopMirrorArea();

                BackToMirror.Visibility = Visibility.Collapsed;
                BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Esc command handler: same stop and color reset as the back-to-mirror item, and when
        /// switching is allowed it shows MenuStreamMode again, but not the video or presentation
        /// items.
        /// </summary>
        void scEscZoomIn(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea == true)
            {
                m_ScreenMirror.StopMirrorArea();

                BackToMirror.Visibility = Visibility.Collapsed;
                BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                if (isAllowStreamModeSwitch == true)
                {
                    MenuStreamMode.Visibility = Visibility.Visible;
                }                
            }
        }

        /// <summary>
        /// Flips AutoAdj and always posts the new value in the same notification as the explicit on
        /// and off handlers.
        /// </summary>
        void MenuAutoAdj_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.AutoAdj)
            {
                m_Setting.AutoAdj = false;
            }
            else
            {
                m_Setting.AutoAdj = true;
            }
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<String, Object> parameter = new Dictionary<string, object>();
            parameter.Add("VALUE", m_Setting.AutoAdj);
            notificationManager.PostNotification("PM_Desktop_Auto_Adjust", parameter);
        }

        /// <summary>
        /// Each resolution item passes its own fixed code to setResolution, from 1 for this item
        /// through 15 for the last one.
        /// </summary>
        void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(1);
        }

        void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(2);
        }

        void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(3);
        }

        void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(4);
        }

        void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(5);
        }

        void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(6);
        }

        void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(7);
        }

        void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(8);
        }

        void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(9);
        }

        void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(10);
        }

        void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(11);
        }

        void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(12);
        }

        void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(13);
        }

        void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(14);
        }

        void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(15);
        }

        /// <summary>
        /// Each aspect-ratio item turns automatic ratio off. Only when the stored ratio differs is
        /// it replaced, and only while the feature is running is it applied after a two-second
        /// UI-thread sleep. Choosing the current ratio again just turns off auto ratio.
        /// </summary>
        void Menu4_3_Letter_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)AspectRatio.FOURTHREE_LETTERBOX)
            {
                m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    Thread.Sleep(2000);
                    // setAspectRatio receives a literal code, not the enum value just stored: 2
                    // here, 3 for 16:10, 4 for 16:9 and 1 for 4:3 pan and scan.
                    setAspectRatio(2);
                }
            }
        }

        void Menu16_10_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)AspectRatio.SIXTEENTEN)
            {
                m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
                if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    Thread.Sleep(2000);
                    setAspectRatio(3);
                }
            }
        }

        void Menu16_9_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)AspectRatio.SIXTEENNINE)
            {
                m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    Thread.Sleep(2000);
                    setAspectRatio(4);
                }
            }
        }

        void Menu4_3_Pan_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)AspectRatio.FOURTHREE_PAN_SCAN)
            {
                m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_PAN_SCAN;
                if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    Thread.Sleep(2000);
                    setAspectRatio(1);
                }
            }
        }

        /// <summary>
        /// Toggles the stream mode from the command binding: presentation mode switches to video
        /// mode, and any other stored mode switches to presentation mode. Without a screen mirror
        /// it returns.
        /// </summary>
        void scChangeMode(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_ScreenMirror == null)
            {
                return;
            }

            if (m_Setting.StreamingMode == (int)StreamMode.PresentationMode)
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kVideoMode);
                m_Setting.StreamingMode = (int)StreamMode.VideoMode;
            }
            else
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kPresentationMode);
                m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
            }

        }

        /// <summary>
        /// Ignored when already in presentation mode. After switching, the zoom-in and area items
        /// are shown and reset to black only outside extend mode and when zoom-in is allowed.
        /// </summary>
        void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.PresentationMode)
            {
                return;
            }

            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kPresentationMode);
            m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
            if ((m_Setting.MirrorMode != (int)Utility.eSSMode.ExtendMode) && (isAllowZoomIn == true))
            {
                MenuZoomIn.Visibility = Visibility.Visible;
                MirrorSpecificArea.Visibility = Visibility.Visible;
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Ignored when already in video mode; after switching, only the zoom-in item is hidden,
        /// and the specific-area item keeps its visibility.
        /// </summary>
        void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.VideoMode)
            {
                return;
            }
            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kVideoMode);
            m_Setting.StreamingMode = (int)StreamMode.VideoMode;
            MenuZoomIn.Visibility = Visibility.Collapsed;
        }
    }
}
