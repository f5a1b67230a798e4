/*
 * Keeps the panel window's visible state in step with the server and settings. It removes departed
 * attendees from the list and moves the selection to the administrator entry when the presenter
 * leaves. It sends a resolution command to the playback controller and then posts a notification
 * with the same index. It picks button and background images from the server's feature state, the
 * sharing settings and each control's current visibility. It fills menu headers, tooltips and
 * labels with text looked up through Functions.ini. LoadImage reads the Visibility of several
 * controls, so those must already be set when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using NSSModel;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Timers;
using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Only the dictionary's keys are used, as attendee display names; the values are ignored.
        /// Each key is removed from AttendeeList. If a removed name is the one shown in
        /// lbPresenterName, the selection moves to the administrator's entry. If no administrator
        /// entry exists, the selection is left as it was.
        /// </summary>
        private void RemoveJoiners(Dictionary<String, Object> changeList)
        {
            // The dictionary is only read here, never changed, so walking it with its enumerator
            // while removing list items does not touch the collection being enumerated.
            Dictionary<String, Object>.Enumerator em = changeList.GetEnumerator();
            while (em.MoveNext())
            {
                // Removal matches the key against the list items themselves, so this works only
                // when the items are the same strings that appear as keys.
                AttendeeList.Items.Remove(em.Current.Key);
                // The presenter label's text is compared with the departing name by string
                // equality. A match means the current presenter is the one leaving.
                if (lbPresenterName.Content.ToString() == em.Current.Key)
                {
                    //select Administrator
                    for (int i = AttendeeList.Items.Count - 1; i >= 0; i--)
                    {
                        // Administrator entries are formatted as the admin name plus " (Admin)".
                        // For example, AdminName "Host" matches the item text "Host (Admin)".
                        // Items are compared through ToString.
                        if (AttendeeList.Items[i].ToString() == AdminName + " (Admin)")
                        {
                            // Setting SelectedIndex changes the list's selection and raises its
                            // SelectionChanged event; the break then stops the scan at the first
                            // match found.
                            AttendeeList.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        //For set Resolution
        private void setResolution(int rRes)
        {
            // The command is identified by this name plus a single "Index" argument carrying the
            // caller's resolution index unchanged.
            string szIssuedCommand = "SetResolution";
            Dictionary<string, object> cmdArgs = new Dictionary<string, object>();
            cmdArgs["Index"] = rRes;

            // The call counts as failed when it returns anything other than PM_SYSTEM_NO_ERROR. A
            // failure is only written to the console; nothing is retried and the method does not
            // return early.
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, szIssuedCommand, cmdArgs, 0, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
            {
                Console.WriteLine("SetResolution failed!!!");
            }

            // The notification is posted whether or not the command above succeeded, so listeners
            // receive the requested index even after a failed SetResolution.
            SendRTD1185Res(rRes);
        }

        /// <summary>
        /// Posts a "PM_Desktop_RTD1185_Res" notification through the default notification manager.
        /// Its argument dictionary holds one entry, "VALUE", set to the given index. Because it is
        /// public, it can also be called on its own without issuing the SetResolution command.
        /// </summary>
        public void SendRTD1185Res(int iRes)
        {
            Dictionary<String, Object> mesgArgs = new Dictionary<String, Object>(); 
            mesgArgs.Add("VALUE", iRes);
            String notifyName = "PM_Desktop_RTD1185_Res";
            NotificationManagerManaged.defaultNotificationManager().PostNotification(notifyName, mesgArgs);
        }


        /*------------------------------------------------------------------------------------
         * To reset all labels'font size to make them readable no matter which language is set.
         -------------------------------------------------------------------------------------*/
        public void ChangeFontSize()
        {
            // WPF FontSize is in device-independent units of 1/96 inch. These fixed values
            // overwrite whatever size the labels had from markup or from earlier language text.
            lbAddress.FontSize = 12;
            lbServerName.FontSize = 12;
            lbServerStatus.FontSize = 10;
            lbStatus.FontSize = 10;
            lbTimeNow.FontSize = 9;
        }

        /// <summary>
        /// Every image path is built from the application's base directory plus a fixed relative
        /// path under UI\Default.
        /// </summary>
        public void LoadImage()
        {
            // The outer catch swallows every exception, so a failure in any unguarded load stops
            // all later assignments without an error. Images set before the failure keep their new
            // sources. Only Drop, the logo and the volume group have their own try blocks, so only
            // those can fail without skipping the rest.
            try
            {
                Uri uri;
                ImageSource imgsource;

                // Three cases decide the background and connection images. Not running:
                // Background.png, plus Disconnect_logo.png if imConnectStatus is visible. Running
                // with imConnectStatus visible: Connecting_logo.png, and the background is left
                // unchanged. Running with it hidden: Background_Play.png.
                if (m_Server.FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Background.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imBackground.Source = imgsource;

                    if (imConnectStatus.Visibility == Visibility.Visible)
                    {
                        uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                        imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                        imConnectStatus.Source = imgsource;
                    }
                }
                else if (imConnectStatus.Visibility == Visibility.Visible)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connecting_logo.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imConnectStatus.Source = imgsource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Background_Play.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imBackground.Source = imgsource;
                }


                // Drop.png loads in its own try, so if it fails the play, setup and other button
                // images are still assigned.
                try
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Drop.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imDrop.Source = imgsource;
                }
                catch { }

                // Uses the same feature-state test as above. Play.png is shown while the feature
                // is not running and Pause.png while it is running.
                if (m_Server.FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imPlay.Source = imgsource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imPlay.Source = imgsource;
                }

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Setup.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imSetup.Source = imgsource;

                // The highlighted "_O" variant is chosen when any one of the three sharing
                // settings is on. For example, only SpeakerPhone true with the other two false
                // still selects WConference_O.png. All three false selects the plain image.
                if (m_Setting.CameraCapture || m_Setting.ScreenShare || m_Setting.SpeakerPhone)
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\WConference_O.png", UriKind.Absolute);
                else
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\WConference.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imWConference.Source = imgsource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Multicast.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imMulticast.Source = imgsource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imAbout.Source = imgsource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imMin.Source = imgsource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imClose.Source = imgsource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\annotator.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imAnnotator.Source = imgsource;

                // Conference and DocShare get a new image only while they are visible; hidden
                // controls keep their previous source.
                if (imConference.Visibility == Visibility.Visible)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Conference.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imConference.Source = imgsource;
                }

                if (imDocShare.Visibility == Visibility.Visible)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\DocShare.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imDocShare.Source = imgsource;
                }

                // Unlike Conference and DocShare, AirView always receives an image: the normal one
                // when visible and the "_D" variant when hidden.
                if (imAirView.Visibility == Visibility.Visible)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\AirView.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imAirView.Source = imgsource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\AirView_D.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imAirView.Source = imgsource;
                }

                // The stop button always gets Stop_D.png here, whatever the feature state.
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_D.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imStop.Source = imgsource;

                try
                {
                    // The logo loads in its own try, so a failure to load it does not skip the
                    // volume images that follow.
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Company_logo.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imLogo.Source = imgsource;
                }
                catch { }

                try
                {
                    // The three volume images share one try. If Volume.png fails, VolumeUp and
                    // VolumeDown are skipped too, but nothing else is lost because this is the
                    // last step.
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imMute.Source = imgsource;

                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imVolumeUp.Source = imgsource;

                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown.png", UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    imVolumeDown.Source = imgsource;
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Each caption below is looked up in two steps. GetStrValue reads a key from the
        /// "PanelForm" section of Functions.ini, with a second identifier also passed in.
        /// GetLanuageString then turns that result into display text, with an English string as its
        /// last argument. Calling this again after a language change overwrites every caption it
        /// sets.
        /// </summary>
        public void ResetLanguage()
        {
            //load language
            if (!System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                // Without Functions.ini, the method exits before touching any control, so all
                // captions keep their current text.
                return;
            }

            // The INI reader is created only after the existence check, and one instance serves
            // every lookup below.
            GetIniFile iniLanguage = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            // The same name is used both as the INI section and as the section passed to
            // GetLanuageString.
            String Section = "PanelForm";
            // For example, the status label reads key "STATUS" with "SERVER_STATUS" as the second
            // identifier, and "Server Status" as the final argument.
            lbStatus.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "STATUS", "SERVER_STATUS"), Section, "Server Status");
            lbServerStatus.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "DISCONNECT", "DISCONNECT"), Section, "Disconnected");
            // The window title's last argument is the product name from CustomerInfo rather than a
            // literal, unlike every other caption here.
            Title = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "WINDOW_TITLE", "TITLE"), Section, CustomerInfo.m_NssProductionName);

            imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_MIN", "MINIMIZE"), Section, "Minimize");
            imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_ABOUT", "ABOUT"), Section, "About");
            imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_CLOSE", "CLOSE"), Section, "Close");
            imStop.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_STOP", "STOP"), Section, "Stop");
            imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_PLAY", "PLAY"), Section, "Play");
            imSetup.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_MENU", "MENU"), Section, "Menu");
            imAnnotator.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_ANNOTATOR", "ANNOTATOR"), Section, "Annotator");
            // The conference image's tooltip uses the same key as the MenuConfCtrl header further
            // down, so both show the same text.
            imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), Section, "Enable Conference Mode");
            VolumeSlider.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "SLIDE_VOLUMESLIDE", "VOLUME"), Section, "Volume");
            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_MUTE", "MUTE"), Section, "Mute");

            // From here on, menu item headers are filled. The aligned assignments follow the same
            // key, identifier and English-text pattern as above.
            MenuCurrentMode.Header                  = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_CURRENT_MODE", "MIRROR_MAIN"), Section, "Mirror Main");
            MenuPC2TVMode.Header                    = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_PC2TV_MODE", "DISPLAY_MODE"), Section, "Display Mode");
            MenuMirror.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_MIRROR_MODE", "MIRROR_MODE"), Section, "Mirror Mode");
            MirrorMainDisplay.Header                = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_MIRROR_MAIN_DISPLAY", "MAIN_DISPLAY"), Section, "Main Display");
            MirrorExtendDisplay.Header              = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_MIRROR_EXTEND_DISPLAY", "EXTEND_DISPLAY"), Section, "Extend Display");
            MenuExtend.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_EXTEND_MODE", "EXTEND_MODE"), Section, "Extend Mode");
            MenuStreamMode.Header                   = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_STREAMING_MODE", "STREAMING_MODE"), Section, "Streaming Mode");
            MenuPresentationMode.Header             = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_PRESENTATION_MODE", "PRESENTATION_MODE"), Section, "Presentation Mode");
            MenuVideoMode.Header                    = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_VIDEO_MODE", "VIDEO_MODE"), Section, "Video Mode");
            MenuZoomIn.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ZOOM_IN", "ZOOM_IN"), Section, "Zoom In");
            MirrorSpecificArea.Header               = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_MIRROR_SPECCIFIC_AREA", "SPECCIFIC_AREA"), Section, "Specific Area");
            BackToMirror.Header                     = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_BACK_TO_MIRROR", "BACK_TO_MIRROR"), Section, "Back to Mirror");
            MenuHDMIResolution.Header               = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HDMI_RESOLUTION", "HDMI_RESOLUTION"), Section, "HDMI Resolution");
            // The HDMI and VGA resolution captions come only from this lookup. Nothing here links
            // them to the index passed to setResolution.
            r_NTSC.Header                           = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_NTSC", "NTSC"), Section, "NTSC");
            r_PAL.Header                            = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_PAL", "PAL"), Section, "PAL");
            r_480P.Header                           = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_480P", "480P"), Section, "480P");
            r_576P.Header                           = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_576P", "576P"), Section, "576P");
            r_720P_50.Header                        = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_720P_50Hz", "720P_50Hz"), Section, "720P 50Hz");
            r_720P_60.Header                        = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_720P_60Hz", "720P_60Hz"), Section, "720P 60Hz");
            r_1080i_50.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_1080I_50Hz", "1080I_50Hz"), Section, "1080I 50Hz");
            r_1080i_60.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_1080I_60Hz", "1080I_60Hz"), Section, "1080I 60Hz");
            r_1080P_50.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_1080P_50Hz", "1080P_50Hz"), Section, "1080P 50Hz");
            r_1080P_60.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_HR_1080P_60Hz", "1080P_60Hz"), Section, "1080P 60Hz");
            MenuVGAResolution.Header                = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_VGA_RESOLUTION", "VGA_RESOLUTION"), Section, "VGA Resolution");
            r_800X600.Header                        = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_VR_800_X_600", "800_X_600"), Section, "800 X 600");
            r_1024X768.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_VR_1024_X_768", "1024_X_768"), Section, "1024 X 768");
            r_1280X800.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_VR_1280_X_800", "1280_X_800"), Section, "1280 X 800");
            r_1280X1024.Header                      = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_VR_1280_X_1024", "1280_X_1024"), Section, "1280 X 1024");
            r_1366X768.Header                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_VR_1366_X_768", "1366_X_768"), Section, "1366 X 768");
            MenuAspectRatio.Header                  = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ASPECT_RATI", "ASPECT_RATIO"), Section, "Aspect Ratio");
            AutoRatio.Header                        = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ASPECT_RATIO_AUTO", "AUTO"), Section, "Auto");
            // The aspect-ratio keys and identifiers contain a colon, as in "PAN_SCAN_4:3", and are
            // passed to the INI reader exactly as written.
            Menu4_3_Pan.Header                      = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3", "PAN_SCAN_4:3"), Section, "Pan Scan 4:3");
            Menu4_3_Letter.Header                   = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ASPECT_RATIO_LETTER_BOX_4:3", "LETTER_BOX_4:3"), Section, "Letter Box 4:3");
            Menu16_10.Header                        = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ASPECT_RATIO_16:10", "16:10"), Section, "16:10");
            Menu16_9.Header                         = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ASPECT_RATIO_16:9", "16:9"), Section, "16:9");
            MenuWebPage.Header                      = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_WEB_PAGE", "WEB_PAGE"), Section, "Web Page");
            MenuAdvOptions.Header                   = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_SETTING", "SETTING"), Section, "Settings");
            // Only these two headers are guarded. If the first assignment throws, the second is
            // skipped as well, and the method continues with the basic panel header.
            try
            {
                MenuConfCtrl.Header             = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), Section, "Enable Conference Mode");
                MenuDisableConfCtrl.Header      = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), Section, "Disable Conference Mode");
            }
            catch { }
            MenuConfCtrl_BasicPanel.Header          = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_CONF_CONTROL_BASIC_PANEL", "BASIC_CONTROL_PANEL"), Section, "Basic Control Panel");
            MenuConfCtrl_AdminPanel.Header          = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_CONF_CONTROL_ADMIN_PANEL", "ADMIN_CONTROL_PANEL"), Section, "Admin Control Panel");
            MenuAdmPwdManagement.Header             = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_PASSWORD_MANAGEMENT", "PASSWORD_MANAGEMENT"), Section, "Password Management");
            MenuChangeAdmPwd.Header                 = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_CHANGE_PASSWORD", "CHANGE_PASSWORD"), Section, "Change Password");
            MenuResetAdmPwd.Header                  = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_RESET_PASSWORD", "RESET_PASSWORD"), Section, "Reset Password");
            MenuCheckUpdate.Header                  = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_SOFTWARE_UPDATE", "SOFTWARE_UPDATE"), Section, "Software Update");
            MenuExit.Header                         = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_EXIT", "EXIT"), Section, "Exit");
            MenuAirView.Header                      = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), Section, "AirView");
            // LoginCode is a label, so its Content is set rather than a header or tooltip.
            LoginCode.Content                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "LABEL_LOGIN_CODE", "LOGIN_CODE"), Section, "Login Code");

            imDocShare.ToolTip                      = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "IMAGE_DOCSHARE", "DOCSHARE"), Section, "Document Share");
            // The AirView image tooltip reuses the same key as the MenuAirView header, so the menu
            // item and the image show identical text.
            imAirView.ToolTip                       = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), Section, "AirView");
            imWConference.ToolTip                   = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "WIRELESS_CONFERENCE", "WIRELESS_CONFERENCE"), Section, "Wireless Conference Settings");
            imMulticast.ToolTip                     = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "MULTICAST_ENABLE", "MULTICAST_ENABLE"), Section, "Enable the Multicast");
            // The three sharing controls and the apply control get their text through Content, not
            // ToolTip, so the localized string is displayed on the control itself.
            imWebcamSharing.Content                 = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "WEBCAM_SHARING", "WEBCAM_SHARING"), Section, "Webcam Sharing");
            imSpeakerPhoneSharing.Content           = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "SPEAKERPHONE_SHARING", "SPEAKERPHONE_SHARING"), Section, "Speakerphone Sharing");
            imScreenSharing.Content                 = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "SCREENVIEW_SHARING", "SCREENVIEW_SHARING"), Section, "ScreenView Sharing");
            imApplyButton.Content                   = GuiService.GetDefaultGuiService().GetLanuageString(iniLanguage.GetStrValue(Section, "APPLY", "APPLY"), Section, "Apply");
        }
    }

}
