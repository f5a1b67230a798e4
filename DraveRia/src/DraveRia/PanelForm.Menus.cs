/*
 * Handles the clicks and hover events from the panel window's toolbar images and menus, and turns
 * them into setting changes, server commands, browser launches and dialogs. Most image hover and
 * click events go to m_CurrentSceneController, which draws the toolbar for the active scene. The
 * conference button first checks the feature state, and ConfCtrl_Click switches between conference
 * control and an admin login. The volume and mute controls keep Volume_num, isMute, the slider and
 * the icons in step, and send SetAudioVolume and SetAudioMute to the playback controller through
 * m_CommandAssistant. The mirror menu items keep m_Setting, the saved attached display and
 * m_ScreenMirror in agreement, adding or removing a virtual monitor when extend mode is turned on
 * or off.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NSSModel;
using IxroVo;
using System.Windows.Media.Animation;
using System.Diagnostics;
using DraveRia;


namespace DraveRia
{
     public partial class PanelForm : Window
     {
         /// <summary>
         /// The hover handlers here pass the event straight to the active scene controller, which
         /// owns the image's look; the panel keeps no hover state of its own.
         /// </summary>
         private void imAnnotator_MouseLeave(object sender, MouseEventArgs e)
         {
             m_CurrentSceneController.imAnnotator_MouseLeave_Scene();
         }
         private void imAnnotator_MouseEnter(object sender, MouseEventArgs e)
         {
             m_CurrentSceneController.imAnnotator_MouseEnter_Scene();
         }
         /// <summary>
         /// Ignores the click when conference control is not allowed, when the joiner scene is
         /// active, or while the feature is Running or Suspended; only then does it start the
         /// conference-control toggle.
         /// </summary>
         private void imConference_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {
            if (isAllowConfCtrl == false)
                return;

            if (m_CurrentSceneController == m_ConferenceJoinerSceneController)
            {

                return;
            }

            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running ||
                m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            return;

            // The scheme value is written before ConfCtrl_Click runs, so it is already set while
            // the admin login or the mode switch is happening.
            m_Setting.m_AdmControlPanelScheme = 1;
            ConfCtrl_Click(sender, e); 

         }
         /// <summary>
         /// Uses the same three guards as the click handler, so the hover look does not change
         /// while a click would do nothing.
         /// </summary>
         private void imConference_MouseLeave(object sender, MouseEventArgs e)
         {
            if (isAllowConfCtrl == false)
                return;

            if (m_CurrentSceneController == m_ConferenceJoinerSceneController)
             {               
                 return;
             }

             if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running || 
                 m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
                 return;

             m_CurrentSceneController.imConference_MouseLeave_Scene();

         }
         /// <summary>
         /// Uses the same guards as the click and leave handlers; a hover highlight shows only when
         /// a click would act.
         /// </summary>
         private void imConference_MouseEnter(object sender, MouseEventArgs e)
         {
            if (isAllowConfCtrl == false)
                return;

            if (m_CurrentSceneController == m_ConferenceJoinerSceneController)
             {  
                 return;
             }

             if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running || 
                 m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
                 return;

             m_CurrentSceneController.imConference_MouseEnter_Scene();
         }
         /// <summary>
         /// The scene controller always gets the click, so its visual feedback runs even when
         /// AirView is turned off. Only isAllowAirView decides whether a browser opens.
         /// </summary>
         private void imAirView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {
             m_CurrentSceneController.imAirView_MouseLeftButtonDown_Scene();
             // Null sender and args can be passed because AirView_MouseLeftButtonDown reads
             // neither of them.
             if (isAllowAirView == true)
                AirView_MouseLeftButtonDown(null, null);
         }
         private void imAirView_MouseLeave(object sender, MouseEventArgs e)
         {
             m_CurrentSceneController.imAirView_MouseLeave_Scene();
         }
         private void imAirView_MouseEnter(object sender, MouseEventArgs e)
         {
             m_CurrentSceneController.imAirView_MouseEnter_Scene();
         }
         /// <summary>
         /// There are two paths. If the document-share panel is already visible, it is only
         /// restored from minimized, and the method returns before the scene handler runs and
         /// before the panel is moved. Otherwise the panel opens at this window's position and
         /// width, and the new-session alert is cleared.
         /// </summary>
         private void imDocShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {

             //Show Initwindow DocShare Panel if panel is visible
             if (InitWindow.IsDocumentSharePanelVisible() == true)
             {
                 if (InitWindow.IsDocumentSharePanelMin() == true)
                 {
                     InitWindow.SetDocumentShareNormal();
                     // The panel is reset to normal state first, and then shown with the fixed
                     // arguments given here instead of this window's geometry.
                     InitWindow.ShowDocumentSharePanel(0, 100000, 0, 0);//show in normal mode if it's originally in normal mode
                 }
                 // Returns whether or not the panel was minimized, so clicking a visible, normal
                 // panel does nothing.
                 return;
             }

             m_CurrentSceneController.imDocShare_MouseLeftButtonDown_Scene();

              // ActualWidth is the width as laid out now, so the panel matches this window's
              // current width and sits at its Top and Left.
              double width = this.ActualWidth;
              InitWindow.ShowDocumentSharePanel(0, width, Top, Left);
              // A count above zero means an opacity animation is drawing attention to the icon.
              // Passing null to BeginAnimation removes it, and zeroing the count makes the icon
              // wait for the next new session.
              if (m_UndiscoverNewShareSessionCount != 0)
              {
                  imDocShare.BeginAnimation(OpacityProperty, null);
                  m_UndiscoverNewShareSessionCount = 0;
              }
         }
         private void imDocShare_MouseLeave(object sender, MouseEventArgs e)
         {
             m_CurrentSceneController.imDocShare_MouseLeave_Scene();

         }
         private void imDocShare_MouseEnter(object sender, MouseEventArgs e)
         {
             m_CurrentSceneController.imDocShare_MouseEnter_Scene();
         }
         /// <summary>
         /// Shows or hides the attendee list. The arrow image switches to Collapse.png when the
         /// list opens and back to Drop.png when it closes, so the icon always shows what the next
         /// click will do.
         /// </summary>
         private void imDrop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {
             if (AttendeeList.Visibility == Visibility.Collapsed)
             {
                 AttendeeList.Visibility = Visibility.Visible;
                 // The image path is built from the application base directory, so it does not
                 // depend on the current working directory.
                 Uri imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Collapse.png", UriKind.Absolute);
                 ImageSource imgsource = new BitmapImage(imgurl);
                 imDrop.Source = imgsource;
             }
             else
             {

                 AttendeeList.Visibility = Visibility.Collapsed;
                 Uri imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Drop.png", UriKind.Absolute);
                 ImageSource imgsource = new BitmapImage(imgurl);
                 imDrop.Source = imgsource;

             }


         }

         #region Event Hnadlers: Sub Menu

         // Sub-Menu WEB Setting
         private void MenuAutoSave_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             // Flips AutoSave. AutoSaveOn_Click and AutoSaveOff_Click set the same setting to a
             // fixed value.
             if (m_Setting.AutoSave == true)
             {
                 m_Setting.AutoSave = false;
             }
             else
             {
                 m_Setting.AutoSave = true;
             }

         }
         /// <summary>
         /// An empty or null update URL shows a localized warning. Any other value starts the
         /// update check through the win_sparkle calls.
         /// </summary>
         private void MenuUpdate_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
                 if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                 {
                     // If Functions.ini is missing, the method returns without any message,
                     // because the message keys are read from that file.
                     if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                         return; 

                     GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                     // GetStrValue returns the language key from the PanelForm section of the ini
                     // file, or the given default. GetLanuageString then looks that key up and
                     // falls back to the English text in its last argument.
                     string lCaption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm","WARNING","WARNING"),
                                                                                            "PanelForm",
                                                                                            "Warning");
                    string lMsg  = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm", "MESSAGEBOX_SOFTWARE_UPDATE_WARNING", "SOFTWARE_UPDATE_WARNING"),
                                                                                      "PanelForm",
                                                                                      "No software update setting!");
                    ini.Dispose();
                    MessageBox.Show(lMsg,
                                    lCaption,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Hand);
                 }
                 else
                 {
                     // The startup path is passed to Utility.SetDllDirectory before any
                     // win_sparkle call. After that come three calls in a fixed order: set the
                     // appcast URL, init, then check for updates with UI.
                     DraveRia.Utility.SetDllDirectory(System.Windows.Forms.Application.StartupPath);
                     Utility.win_sparkle_set_appcast_url(m_Setting.m_strUpdateUrl);
                     Utility.win_sparkle_init();
                     Utility.win_sparkle_check_update_with_ui();
                 }
         }
        
         // About information
         private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {

             // Keeps at most one AboutForm in the af field. A second click closes the old window
             // and opens a new one, so the window always comes back fresh and in front.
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
        /// Opens the device's web page at the address in the current login record. isDefaultWebPage
        /// chooses setup.html when true and admin.html when false.
        /// </summary>
        private void webConfiguration_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
            IxroVo.BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            if (isDefaultWebPage == true)
            {
                System.Diagnostics.Process.Start("http://" + record.m_Address + "/remote/setup.html");
            }
            else
            {
                System.Diagnostics.Process.Start("http://" + record.m_Address + "/remote/admin.html");
            }
            
         }
         /// <summary>
         /// Opens the device's /remote page in the default browser, using the address in the
         /// current login record.
         /// </summary>
         private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             IxroVo.BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
             System.Diagnostics.Process.Start("http://" + record.m_Address + "/remote");
         }
         /// <summary>
         /// The device type of the current login record selects the URL. Receiver and Boomerang
         /// types use a configured or default AirView page, type 8 uses the /remote/AirView.html
         /// page, and every other type opens nothing.
         /// </summary>
         private void AirView_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             IxroVo.BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();

             int lDeviceType = record.m_DeviceType;
             if (lDeviceType == (int)NSSModel.BuyerType.RECEIVER || lDeviceType == (int)NSSModel.BuyerType.BOOMERANG)
             {
                 // A null or empty m_AirViewAddress means no AirView location was reported, and
                 // the fixed default is used.
                 bool isWebPath = false;
                 if (m_AirViewAddress != null && !(m_AirViewAddress.Equals("")))
                 {
                     isWebPath = true;
                 }
                 if (isWebPath)
                 {
                     Uri WebPath = new Uri(m_AirViewAddress);
                     System.Diagnostics.Process.Start(new Uri("http://" + record.m_Address + ":" + WebPath.Port + WebPath.LocalPath).ToString());
                 }
                 else
                 {
                     // Default when no AirView address is known: port 9090 with /AirView.html on
                     // the login address.
                     System.Diagnostics.Process.Start("http://" + record.m_Address + ":9090" + "/AirView.html");
                 }
             }
             else if (lDeviceType == 8)
             {
                 System.Diagnostics.Process.Start("http://" + record.m_Address + "/remote/AirView.html");
             }

         }

         /// <summary>
         /// Opens a fresh AdvancedOptions dialog every time. ShowDialog blocks until the user
         /// closes it, and the window is closed and dropped afterwards.
         /// </summary>
         private void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
         {
             AdvancedOptions af = new AdvancedOptions();
             // Disable USB back channel and cursor sync if RX is in USB back channel mode.
             if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
             {
                 // These two flags have to be set before ShowDialog, because the dialog reads them
                 // when it is shown.
                 af.isAllowUSBBackChannel = false;
                 af.isAllowRemoteCursor = false;
             }

             af.ShowDialog();
             af.Close();
             af = null;
         }

         #endregion Sub-Menu Event Functions

         #region Event Hnadlers: Root Menu

         /// <summary>
         /// Toggles conference control. When the server is already in conference-control mode, the
         /// mode is left and the main panel comes back. Otherwise the admin login window starts,
         /// either automatically or as a modal dialog, and the ViewShare host case runs a separate
         /// mode-change sequence after it.
         /// </summary>
         public void ConfCtrl_Click(object sender, RoutedEventArgs e)
         {

             if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl)
             {
                
                 // The attendee list is emptied before control is released, so no old names are
                 // left when conference mode is entered again.
                 AttendeeList.Items.Clear();

                 Hide();
                 m_Server.DisableConferenceControl();

                 InitWindow.MainPanel.Show();

             }
             else
             {
                // A new login window is made on every entry. It is centered on the primary screen;
                // for example, with a 1920-pixel screen and a 400-pixel window, Left is 960 - 200
                // = 760.
                AuthWin = new AdmAuthWinInSettings();
                 AuthWin.m_Server = m_Server;
                 AuthWin.Left = SystemParameters.PrimaryScreenWidth / 2 - AuthWin.Width / 2;
                 AuthWin.Top = SystemParameters.PrimaryScreenHeight / 2 - AuthWin.Height / 2;

                 AuthWin.pbPassword.Focus();
                 // In both branches this panel is hidden before login. With auto-login, AutoLogin
                 // is skipped here for a ViewShare host, because that case logs in further down
                 // after the startup window is shown.
                 if (isAllowAutoLoginAdmin)
                 {
                     Hide();
                     if(m_Setting.m_essmMode != Utility.eScreenShareMode.ViewShare || (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare &&  m_Setting.m_erRole != Utility.eRole.Host) )
                        AuthWin.AutoLogin();
                 }
                 else
                 {
                     Hide();
                     // ShowDialog blocks until the user closes the login window, so the ViewShare
                     // check below runs only after that.
                     AuthWin.ShowDialog();
                 }
                 // For a ViewShare host, the startup window shows a "changing mode" message. The
                 // login window is hidden before AutoLogin, so only the startup window is visible
                 // while it runs.
                 if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && m_Setting.m_erRole == Utility.eRole.Host)
                 {
                     InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_MODE", "Startup", "Changing mode.....");
                     InitWindow.StartupWindow.Show();
                     AuthWin.Hide();// Hide unnecessary authwin dialog.
                     AuthWin.AutoLogin();

                        if (m_Setting.m_erRole != Utility.eRole.None)
                        {
                            if (m_Setting.m_erRole == Utility.eRole.Host)
                            {
                                // The panel LEDs are refreshed only for the Host role, but the
                                // dongle LED calls below run for any role other than None.
                                RefreshLed();
                            }
                            // update dongle LED
                            DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_OFF);
                            // The order matters: the LED is turned off first and then the ring is
                            // turned on, leaving the ring state as the last command sent.
                            DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);
                        }
                 }       
             }

         }
         /// <summary>
         /// After a Yes, it opens the shared set-password window and hides this panel. The window
         /// is not modal, so this method returns at once. Any other answer leaves everything as it
         /// was.
         /// </summary>
         private void ChangePwd_Click(object sender, RoutedEventArgs e)
         {


             // A missing Functions.ini ends the method with no prompt and no password change.
             if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                 return;


             GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

             string lCaption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm","WARNING","WARNING"), 
                                                                                    "PanelForm",
                                                                                    "Warning");
             string lMsg = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm", "MESSAGEBOX_CHANGE_ADMIN_PASSWORD_WARNING", "CHANGE_ADMIN_PASSWORD_WARNING"),
                                                                                    "PanelForm",
                                                                                    "Do you want to change admin password?");
             ini.Dispose();
             MessageBoxResult lResult = MessageBox.Show(lMsg,
                 lCaption,
                 MessageBoxButton.YesNo,
                 MessageBoxImage.Question);
             if (lResult == MessageBoxResult.Yes)
             {
                 // InitWindow.SetPwdWindow is created once and reused on later calls. It is
                 // centered on the primary screen each time before it is shown.
                 if (InitWindow.SetPwdWindow == null)
                     InitWindow.SetPwdWindow = new SetAdmPwd();

                 InitWindow.SetPwdWindow.Left = SystemParameters.PrimaryScreenWidth / 2 - InitWindow.SetPwdWindow.Width / 2;
                 InitWindow.SetPwdWindow.Top = SystemParameters.PrimaryScreenHeight / 2 - InitWindow.SetPwdWindow.Height / 2;
                 InitWindow.SetPwdWindow.pbPassword.Focus();
                 InitWindow.SetPwdWindow.Show();
                 this.Hide();
             }
         }
         /// <summary>
         /// The reset request goes to the server only after a Yes. A missing Functions.ini or a No
         /// answer does nothing.
         /// </summary>
         private void ResetPwd_Click(object sender, RoutedEventArgs e)
         {


            if(File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                 return;

             GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

             string lCaption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm","WARNING","WARNING"), 
                                                                                "PanelForm",
                                                                                "Warning");
             string lMsg = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm", "MESSAGEBOX_RESET_ADMIN_PASSWORD_WARNING", "RESET_ADMIN_PASSWORD_WARNING"),
                                                                                    "PanelForm",
                                                                                    "Do you want to reset admin password?");
                                                                     
            ini.Dispose();
             MessageBoxResult lResult = MessageBox.Show(lMsg,
                 lCaption,
                 MessageBoxButton.YesNo,
                 MessageBoxImage.Question);
             if (lResult == MessageBoxResult.Yes)
                 m_Server.ResetAdminPassword();
         }
         /// <summary>
         /// AutoSaveOn_Click and AutoSaveOff_Click only store the flag; they send no notification,
         /// unlike the auto-adjust handlers.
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
         /// AutoAdj is stored first and then posted as PM_Desktop_Auto_Adjust with the new bool
         /// under VALUE. Listeners read the value from the message, so the setting and the
         /// notification always match.
         /// </summary>
         private void AutoAdjResOn_Click(object sender, RoutedEventArgs e)
         {
             m_Setting.AutoAdj = true;

             NotificationManagerManaged nMGR = NotificationManagerManaged.defaultNotificationManager();
             Dictionary<string, object> uInfo = new Dictionary<string, object>();
             uInfo.Add("VALUE", m_Setting.AutoAdj);
             nMGR.PostNotification("PM_Desktop_Auto_Adjust", uInfo);

         }

         /// <summary>
         /// The same notification as AutoAdjResOn_Click, but carrying false.
         /// </summary>
         private void AutoAdjResOff_Click(object sender, RoutedEventArgs e)
         {
             m_Setting.AutoAdj = false;

             NotificationManagerManaged nMGR = NotificationManagerManaged.defaultNotificationManager();
             Dictionary<string, object> uInfo = new Dictionary<string, object>();
             uInfo.Add("VALUE", m_Setting.AutoAdj);
             nMGR.PostNotification("PM_Desktop_Auto_Adjust", uInfo);
         }

         /// <summary>
         /// Turns on automatic aspect ratio and takes the ratio from GetTxAspectRatio. The stored
         /// AspectRatio is written only when it differs.
         /// </summary>
         private void AutoRatio_Click(object sender, RoutedEventArgs e)
         {
             m_Setting.AutoRatio = true;
             int txAspectRatio = GetTxAspectRatio();
             if (txAspectRatio != m_Setting.AspectRatio)
                 m_Setting.AspectRatio = txAspectRatio;

             // Applies the ratio only while the feature is Running. Thread.Sleep blocks the
             // calling UI thread, so the window does not respond for the two seconds before
             // setAspectRatio runs.
             if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
             {
                 System.Threading.Thread.Sleep(2000);
                 setAspectRatio(m_Setting.AspectRatio);
             }

         }
         /// <summary>
         /// The slider's value becomes Volume_num and is sent as the new volume. When the panel was
         /// muted, any slider release also unmutes. When it was not muted and the value is 1, the
         /// icon, tooltip and isMute flag switch to the muted state.
         /// </summary>
         private void VolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
         {
             double value = VolumeSlider.Value;
             Console.WriteLine("Slider value = {0}", value);
             // The cast to int truncates, so a slider value of 12.7 sends a volume of 12.
             Volume_num = (int)value;
             setAudioVolume(Volume_num);

             if (isMute)
             {
                 setAudioMute(0);
                 Uri imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", UriKind.Absolute);
                 isMute = false;
                 imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");
                 ImageSource imgsource = new BitmapImage(imgurl);
                 imMute.Source = imgsource;

             }
             else if (Volume_num == 1)
             {
                Uri imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", UriKind.Absolute);
                isMute = true;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
                ImageSource imgsource = new BitmapImage(imgurl);
                imMute.Source = imgsource;
             }

         }

         /// <summary>
         /// Shows the pressed image, then lowers the volume by one. The check (Volume_num - 1) &gt;
         /// 0 keeps the value at 1 or more: at 1 nothing changes and no command is sent.
         /// </summary>
         private void imVolumeDown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {
             ImageSource src = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeDown_P.png", UriKind.Absolute));
             imVolumeDown.Source = src;
             if ((Volume_num - 1) > 0)
             {
                 Volume_num--;
                 setAudioVolume(Volume_num);
             }
             Console.WriteLine("Volume = {0}", Volume_num);
         }

         /// <summary>
         /// Leaving the button puts back the normal image, which undoes the pressed or hover image.
         /// </summary>
         private void imVolumeDown_MouseLeave(object sender, MouseEventArgs e)
         {
             ImageSource src = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeDown.png", UriKind.Absolute));
             imVolumeDown.Source = src;
         }

         /// <summary>
         /// The _O image is the hover look, and _P is the pressed look used in the click handler.
         /// </summary>
         private void imVolumeDown_MouseEnter(object sender, MouseEventArgs e)
         {
             ImageSource src = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeDown_O.png", UriKind.Absolute));
             imVolumeDown.Source = src;
         }

         /// <summary>
         /// Raises the volume by one. The check (Volume_num + 1) &lt; 31 caps it at 30: at 30 the
         /// click only changes the image.
         /// </summary>
         private void imVolumeUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {
             ImageSource src = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeUp_P.png", UriKind.Absolute));
             imVolumeUp.Source = src;
             if ((Volume_num + 1) < 31)
             {
                 Volume_num++;
                 setAudioVolume(Volume_num);
             }
             Console.WriteLine("Volume = {0}", Volume_num);
         }

         private void imVolumeUp_MouseLeave(object sender, MouseEventArgs e)
         {
             ImageSource src = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeUp.png", UriKind.Absolute));
             imVolumeUp.Source = src;
         }

         private void imVolumeUp_MouseEnter(object sender, MouseEventArgs e)
         {
             ImageSource src = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeUp_O.png", UriKind.Absolute));
             imVolumeUp.Source = src;
         }

         /// <summary>
         /// Toggles mute. Unmuting moves the slider back to Volume_num. Muting sets the slider to 1
         /// but keeps Volume_num unchanged, so the next unmute restores the level the user had
         /// before.
         /// </summary>
         private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {
             Uri imgurl;
             if (isMute)
             {
                 setAudioMute(0);
                 imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", UriKind.Absolute);
                 isMute = false;
                 imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");
                VolumeSlider.Value = Volume_num;
             }
             else
             {
                 setAudioMute(1);
                 imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", UriKind.Absolute);
                 isMute = true;
                 imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
                 VolumeSlider.Value = 1;
             }

             ImageSource src = new BitmapImage(imgurl);
             imMute.Source = src;
         }

         /// <summary>
         /// Chooses the resting image from isMute, so the icon always shows the current mute state
         /// after the hover ends.
         /// </summary>
         private void imMute_MouseLeave(object sender, MouseEventArgs e)
         {
             Uri imgurl;
             if (isMute)
             {
                 imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", UriKind.Absolute);
             }
             else
             {
                 imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", UriKind.Absolute);
             }
             ImageSource src = new BitmapImage(imgurl);
             imMute.Source = src;
         }

         /// <summary>
         /// The hover image is chosen from isMute as well, so highlighting never shows the wrong
         /// state.
         /// </summary>
         private void imMute_MouseEnter(object sender, MouseEventArgs e)
         {
             Uri imgurl;
             if (isMute)
             {
                 imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute_O.png", UriKind.Absolute);
             }
             else
             {
                 imgurl = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume_O.png", UriKind.Absolute);
             }
             ImageSource src = new BitmapImage(imgurl);
             imMute.Source = src;
         }

         /// <summary>
         /// Sends SetAudioMute to the playback controller with the value under the Index key; 1
         /// mutes and 0 unmutes. A nonzero return from IssueTo is only written to the console, and
         /// the caller's icon and flag changes go ahead anyway.
         /// </summary>
         private void setAudioMute(Int32 rMute)
         {
             Dictionary<string, object> lParam = new Dictionary<string, object>();
             lParam["Index"] = rMute;

             if (m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                                            "SetAudioMute",
                                            lParam, 0, false, false) != 0)             
             {
                 Console.WriteLine("set audio mute failed!!!");
             }
         }
         /// <summary>
         /// Sends GetAudioMute with an empty parameter set. The reply comes back through
         /// OnReturnGetRes, not through the return value.
         /// </summary>
         private void getAudioMute(Int32 rMute)
         {

             Dictionary<string, object> lParam = new Dictionary<string, object>();


             if (m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                                            "GetAudioMute",
                                            lParam,
                                            OnReturnGetRes, 0, false, false) != 0)
             {
                 Console.WriteLine("get audio mute failed!!!");
             }



         }
         /// <summary>
         /// Sends GetAudioVolume with an empty parameter set. As with getAudioMute, the reply is
         /// handled in OnReturnGetRes.
         /// </summary>
         private void getAudioVolume(Int32 rVolume)
         {
             Dictionary<string, object> lParam = new Dictionary<string, object>();


             if (m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                                            "GetAudioVolume",
                                            lParam,
                                            OnReturnGetRes, 0, false, false) != 0)
             {
                 Console.WriteLine("get audio volume failed!!!");
             }
         }
         /// <summary>
         /// Sends SetAudioVolume with the level under Index. The volume buttons keep it between 1
         /// and 30, and the slider sends whatever value it has. A failure is only logged.
         /// </summary>
         private void setAudioVolume(Int32 rVolume)
         {

             Dictionary<string, object> lParam = new Dictionary<string, object>();

             lParam["Index"] = rVolume;

             if (m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                                            "SetAudioVolume",
                                            lParam, 0, false, false) != 0)
             {
                 Console.WriteLine("set audio volume failed!!!");
             }
         }
         #endregion


         /// <summary>
         /// Turns on extend mode after the user confirms with Yes. A virtual monitor is added
         /// before the extended display is attached, and it is removed again if attaching fails, so
         /// a failed attempt leaves no extra monitor behind.
         /// </summary>
         private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             // Without Functions.ini there is no prompt, so extend mode cannot be turned on from
             // here.
             if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                 return;

             GetIniFile ini = new GetIniFile(InitWindow.UiFolder +"\\Functions.ini");

             string lCaption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm","WARNING","WARNING"), 
                                                                                "PanelForm",
                 "Warning");
             string lMsg = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("PanelForm","MESSAGEBOX_USB_BACK_CHANNEL_WARNING","USB_BACK_CHANNEL_WARNING"), 
                                                                            "PanelForm",
                 "USB back channel control is not available in extend mode");
             ini.Dispose();
             MessageBoxResult lResult = MessageBox.Show(lMsg, lCaption, MessageBoxButton.YesNo,
                 MessageBoxImage.Question);
             if (lResult != MessageBoxResult.Yes)
                 return;
             ExtendedDisplayControllerManaged edc = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
             if (edc != null)
             {
                 AddVMonitor();
                 if (edc.AttachExtendedDisplay() == false)
                 {
                     MessageBox.Show("Create virtual display failed", "Error");
                     RemoveVMonitor();
                     return;
                 }
                 // The attached device name and target ID are saved only after attaching succeeds.
                 // The mirror settings below are changed only on this path, never on failure.
                 AppSetting.SaveAttachedDisplay(edc.AttachedDeviceName, edc.AttachedTargetID);
                 m_Setting.MirrorMode = (int)Utility.eSSMode.ExtendMode;

                 m_Setting.m_bUSBBackChannelEnable = false;// Disable back channel automatically in extend mode
                 m_Setting.m_bRemoteCursorEnable = false;// Remote cursor is disabled in extend mode; it can be enabled manually in other modes
                 
                 m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
                 //Add for mutil monitor
                 m_ScreenMirror.ExtendedDisplayName = edc.AttachedDeviceName;
             }

         }
         /// <summary>
         /// Switches to mirroring the main display. Any extended display is detached, its virtual
         /// monitor removed and the saved display cleared with an empty name and 0. The settings
         /// and m_ScreenMirror are updated even when no controller is returned.
         /// </summary>
         private void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             ExtendedDisplayControllerManaged edc = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
             if (edc != null)
             {
                 edc.DeattachExtendedDisplay();
                 RemoveVMonitor();
                 AppSetting.SaveAttachedDisplay("", 0);
             }
             m_Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;
             m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
             m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
             m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
         }
         /// <summary>
         /// The same teardown as MirrorMainDisplay_MouseLeftButtonDown, but it mirrors the second
         /// display and records the custom-display choice in settings.
         /// </summary>
         private void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             ExtendedDisplayControllerManaged edc = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
             if (edc != null)
             {
                 edc.DeattachExtendedDisplay();
                 RemoveVMonitor();
                 AppSetting.SaveAttachedDisplay("", 0);
             }
             m_Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;
             m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorCustomDisplay;
             m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
             m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_SecondDisplay;
         }

         /// <summary>
         /// Starts area mirroring only when it is not already running, so clicking again while
         /// active does nothing. A maximized selection form opens on the mirrored display and this
         /// panel hides behind it.
         /// </summary>
         private void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             if (m_ScreenMirror.isMirrorArea == false)
             {
                 m_ScreenMirror.StartMirrorArea();
                 BackToMirror.Visibility = Visibility.Visible;
                 MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

                 // A new selection form is made on every start. InstanceRef gives it a reference
                 // back to this panel.
                 DesktopAreaSelectionForm = new Form1(m_ScreenMirror);
                 DesktopAreaSelectionForm.InstanceRef = this;
                 DesktopAreaSelectionForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                 // The MirrorDisplay setting decides which screen the selection form covers. The
                 // main display starts at the virtual-screen origin 0,0.
                 if (m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)// Main display
                 {
                     DesktopAreaSelectionForm.Location = new System.Drawing.Point(0, 0);
                 }
                 else//extend display
                 {
                     // With MirrorDisplay 1 this uses the entry at index 1 in AllScreens, or the
                     // main display origin when only one screen is connected.
                     System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
                     DesktopAreaSelectionForm.Location = allScreens.Length > 1 ? allScreens[1].Bounds.Location : new System.Drawing.Point(0, 0);
                 }
                 DesktopAreaSelectionForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                 this.Hide();
                 DesktopAreaSelectionForm.Show();

                 // The stream, video and presentation mode items are hidden while area mirroring
                 // runs, if mode switching is allowed.
                 if (isAllowStreamModeSwitch == true)
                 {
                     MenuStreamMode.Visibility = Visibility.Collapsed;
                     MenuVideoMode.Visibility = Visibility.Collapsed;
                     MenuPresentationMode.Visibility = Visibility.Collapsed;

                 }

             }
         }

         /// <summary>
         /// Stops area mirroring and puts the menu back: BackToMirror is hidden and all three items
         /// return to black. It does nothing when area mirroring is not running.
         /// </summary>
         private void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             if (m_ScreenMirror.isMirrorArea == true)
             {
                 m_ScreenMirror.StopMirrorArea();
                 BackToMirror.Visibility = Visibility.Collapsed;
                 BackToMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                 MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                 MenuZoomIn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

             }
         }

         /// <summary>
         /// A command handler that ends area mirroring the same way as
         /// BackToMirror_MouseLeftButtonDown. It also shows MenuStreamMode again when stream mode
         /// switching is allowed.
         /// </summary>
         private void scEscZoomIn(object sender, ExecutedRoutedEventArgs e)
         {
             if (m_ScreenMirror.isMirrorArea == true)
             {
                 m_ScreenMirror.StopMirrorArea();
                 BackToMirror.Visibility = Visibility.Collapsed;
                 BackToMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                 MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                 MenuZoomIn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                 if (isAllowStreamModeSwitch == true)
                 {
                     MenuStreamMode.Visibility = Visibility.Visible;
                 }
             }
         }
         /// <summary>
         /// Flips AutoAdj and posts the same PM_Desktop_Auto_Adjust notification as the fixed on
         /// and off handlers, with the new value.
         /// </summary>
         private void MenuAutoAdj_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             if (m_Setting.AutoAdj == true)
             {
                 m_Setting.AutoAdj = false;
             }
             else
             {
                 m_Setting.AutoAdj = true;
             }

             NotificationManagerManaged nMGR = NotificationManagerManaged.defaultNotificationManager();
             Dictionary<string, object> uInfo = new Dictionary<string, object>();
             uInfo.Add("VALUE", m_Setting.AutoAdj);
             nMGR.PostNotification("PM_Desktop_Auto_Adjust", uInfo);
         }



         // Update resolution
         private void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             // Each resolution handler below passes one Resolution member, cast to int, to
             // setResolution. They differ only in that value.
             setResolution((int)Resolution.NTSC_60);

         }

         private void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.PAL_50);

         }

         private void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.SC720x480);

         }

         private void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.SC720x576);

         }

         private void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.HD720x1280_50p);
         }

         private void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.HD720x1280_60p);
         }

         private void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.HD1080x1920_50i);
         }

         private void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.HD1080x1920_60i);
         }

         private void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.HD1080x1920_50p);
         }

         private void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.HD1080x1920_60p);
         }

         private void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
         {
             setResolution((int)Resolution.CG_800x600);
         }
     }
}
