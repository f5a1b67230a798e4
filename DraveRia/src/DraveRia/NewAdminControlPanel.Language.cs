/*
 * Reloads the visible text of the admin control panel window from a Functions.ini file in the UI
 * folder. The single method, ResetLanguage, opens the ini once. For each control it reads a key
 * from the AdminControlPanel section with GetStrValue, then passes that value, the section name
 * and an English text to GetLanuageString. The result becomes the window title, a tooltip, a
 * label's Content or a menu item's Header. The controls must already exist when the method is
 * called, because every line dereferences one of them, and the ini reader is disposed only after
 * the last assignment.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace DraveRia
{
/// <summary>
/// Interaction logic for NewAdminControlPanel.xaml
/// </summary>
    public partial class NewAdminControlPanel : System.Windows.Window
    {
        /// <summary>
        /// The Refresh function.
        /// </summary>
        public void ResetLanguage()
        {
            // The path is built by plain concatenation with a backslash, so a UiFolder of C:\Ui
            // yields C:\Ui\Functions.ini.
            string l_IniFile = InitWindow.UiFolder + "\\Functions.ini";
            // When the file is missing, the method returns before creating the reader or touching
            // any control, so every text keeps whatever it last held: the XAML value or one set by
            // an earlier call.
            if (!File.Exists(l_IniFile))
                return;
            // One reader serves every lookup below and stays open until the Dispose call at the
            // end of the method.
            GetIniFile oIF = new GetIniFile(l_IniFile);
            // Every key is read from this one section, and the same name is also handed to
            // GetLanuageString as its second argument on each line.
            String l_Section = "AdminControlPanel";
            // The title is the only entry whose last argument comes from
            // CustomerInfo.m_NssProductionName instead of a literal English text.
            Title = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "WINDOW_TITLE", "TITLE"), l_Section, CustomerInfo.m_NssProductionName);
            // Each line follows one pattern: a key under the section and a second string go to
            // GetStrValue, then that result, the section and an English text go to
            // GetLanuageString. Image buttons receive the result as their ToolTip.
            imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_MIN", "MINIMIZE"), l_Section, "Minimize");
            imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_ABOUT", "ABOUT"), l_Section, "About");
            imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_CLOSE", "CLOSE"), l_Section, "Close");
            imStop.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_STOP", "STOP"), l_Section, "Stop");
            imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_PLAY", "PLAY"), l_Section, "Play");
            imSetup.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_MENU", "MENU"), l_Section, "Menu");
            imAnnotator.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_ANNOTATOR", "ANNOTATOR"), l_Section, "Annotator");
            // The volume slider gets its tooltip through the same pattern as the image buttons.
            VolumeSlider.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "SLIDE_VOLUMESLIDE", "VOLUME"), l_Section, "Volume");
            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_MUTE", "MUTE"), l_Section, "Mute");
            // Labels take the result as Content rather than ToolTip, so the text is shown directly
            // in the panel instead of on hover.
            lbUserList.Content = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "LABEL_USERLIST", "USERLIST"), l_Section, "User List");
            lbJoinerCount.Content = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "LABEL_JOINERCOUNT", "JOINERS"), l_Section, "Joiners");
            imRefresh.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_REFRESH", "REFRESH"), l_Section, "Refresh");
            // This tooltip reads the same key and second string, MENUITEM_DISABLE_CONF_CONTROL and
            // DISABLE_CONFERENCE_MODE, as the MenuDisableConfCtrl header further down, so both
            // controls are fed from one ini entry.
            imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), l_Section, "Disable Conference Mode");
            // From here most controls are menu items and take the text as their Header.
            MenuCurrentMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_CURRENT_MODE", "MIRROR_MAIN"), l_Section, "Mirror Main");
            MenuPC2TVMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_PC2TV_MODE", "DISPLAY_MODE"), l_Section, "Display Mode");
            MenuMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_MIRROR_MODE", "MIRROR_MODE"), l_Section, "Mirror Mode");
            MirrorMainDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_MIRROR_MAIN_DISPLAY", "MAIN_DISPLAY"), l_Section, "Main Display");
            MirrorExtendDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_MIRROR_EXTEND_DISPLAY", "EXTEND_DISPLAY"), l_Section, "Extend Display");
            MenuExtend.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_EXTEND_MODE", "EXTEND_MODE"), l_Section, "Extend Mode");
            MenuStreamMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_STREAMING_MODE", "STREAMING_MODE"), l_Section, "Streaming Mode");
            MenuPresentationMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_PRESENTATION_MODE", "PRESENTATION_MODE"), l_Section, "Presentation Mode");
            MenuVideoMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_VIDEO_MODE", "VIDEO_MODE"), l_Section, "Video Mode");
            MenuZoomIn.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ZOOM_IN", "ZOOM_IN"), l_Section, "Zoom In");
            // Key text such as MENUITEM_MIRROR_SPECCIFIC_AREA is the identifier shared with the
            // ini, so changing it here means the entry under the old text is no longer the one
            // read.
            MirrorSpecificArea.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_MIRROR_SPECCIFIC_AREA", "SPECCIFIC_AREA"), l_Section, "Specific Area");
            BackToMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_BACK_TO_MIRROR", "BACK_TO_MIRROR"), l_Section, "Back to Mirror");
            MenuHDMIResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HDMI_RESOLUTION", "HDMI_RESOLUTION"), l_Section, "HDMI Resolution");
            // NTSC through 1080P 60Hz label the HDMI output resolution choices. The key suffix,
            // second string and English text all name the same mode, as in MENUITEM_HR_720P_50Hz,
            // 720P_50Hz and "720P 50Hz".
            r_NTSC.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_NTSC", "NTSC"), l_Section, "NTSC");
            r_PAL.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_PAL", "PAL"), l_Section, "PAL");
            r_480P.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_480P", "480P"), l_Section, "480P");
            r_576P.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_576P", "576P"), l_Section, "576P");
            r_720P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_720P_50Hz", "720P_50Hz"), l_Section, "720P 50Hz");
            r_720P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_720P_60Hz", "720P_60Hz"), l_Section, "720P 60Hz");
            r_1080i_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_1080I_50Hz", "1080I_50Hz"), l_Section, "1080I 50Hz");
            r_1080i_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_1080I_60Hz", "1080I_60Hz"), l_Section, "1080I 60Hz");
            r_1080P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_1080P_50Hz", "1080P_50Hz"), l_Section, "1080P 50Hz");
            r_1080P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_HR_1080P_60Hz", "1080P_60Hz"), l_Section, "1080P 60Hz");
            MenuVGAResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_VGA_RESOLUTION", "VGA_RESOLUTION"), l_Section, "VGA Resolution");
            // The VGA resolution items use keys of the form MENUITEM_VR_width_X_height, for
            // example MENUITEM_VR_1280_X_800 paired with the English text "1280 X 800".
            r_800X600.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_VR_800_X_600", "800_X_600"), l_Section, "800 X 600");
            r_1024X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_VR_1024_X_768", "1024_X_768"), l_Section, "1024 X 768");
            r_1280X800.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_VR_1280_X_800", "1280_X_800"), l_Section, "1280 X 800");
            r_1280X1024.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_VR_1280_X_1024", "1280_X_1024"), l_Section, "1280 X 1024");
            r_1366X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_VR_1366_X_768", "1366_X_768"), l_Section, "1366 X 768");
            MenuAspectRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ASPECT_RATI", "ASPECT_RATIO"), l_Section, "Aspect Ratio");
            AutoRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ASPECT_RATIO_AUTO", "AUTO"), l_Section, "Auto");
            // The aspect-ratio keys and second strings contain colons, as in
            // MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3, and are passed to GetStrValue exactly as
            // written.
            Menu4_3_Pan.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3", "PAN_SCAN_4:3"), l_Section, "Pan Scan 4:3");
            Menu4_3_Letter.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ASPECT_RATIO_LETTER_BOX_4:3", "LETTER_BOX_4:3"), l_Section, "Letter Box 4:3");
            Menu16_10.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ASPECT_RATIO_16:10", "16:10"), l_Section, "16:10");
            Menu16_9.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ASPECT_RATIO_16:9", "16:9"), l_Section, "16:9");
            MenuWebPage.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_WEB_PAGE", "WEB_PAGE"), l_Section, "Web Page");
            MenuAdvOptions.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_SETTING", "SETTING"), l_Section, "Settings");        
            // Only these two assignments are wrapped. Any exception from them is discarded and the
            // method carries on with the next header, whereas an exception from any other line
            // ends the method at that point.
            try{
                MenuConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), l_Section, "Enable Conference Mode");
                MenuDisableConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), l_Section, "Disable Conference Mode");
            }catch {
            }
            // The basic and admin panel entries, the password management items and software update
            // continue the same Header pattern.
            MenuConfCtrl_BasicPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_CONF_CONTROL_BASIC_PANEL", "BASIC_CONTROL_PANEL"), l_Section, "Basic Control Panel");
            MenuConfCtrl_AdminPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_CONF_CONTROL_ADMIN_PANEL", "ADMIN_CONTROL_PANEL"), l_Section, "Admin Control Panel");
            MenuAdmPwdManagement.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_PASSWORD_MANAGEMENT", "PASSWORD_MANAGEMENT"), l_Section, "Password Management");
            MenuChangeAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_CHANGE_PASSWORD", "CHANGE_PASSWORD"), l_Section, "Change Password");
            MenuResetAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_RESET_PASSWORD", "RESET_PASSWORD"), l_Section, "Reset Password");
            MenuCheckUpdate.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_SOFTWARE_UPDATE", "SOFTWARE_UPDATE"), l_Section, "Software Update");
            MenuExit.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_EXIT", "EXIT"), l_Section, "Exit");
            // LoginCode takes the result as Content, like the user list and joiner count labels.
            LoginCode.Content = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "LABEL_LOGIN_CODE", "LOGIN_CODE"), l_Section, "Login Code");
            MenuAirView.Header = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), l_Section, "AirView");
            // The last three assignments return to image tooltips, for the stop-all, full-screen
            // and document-share buttons.
            imStopAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_STOPALL", "STOPALL"), l_Section, "Stop All");
            imFullScreen.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_FULLSCREEN", "FULLSCREEN"), l_Section, "Full Screen");
            imDocShare.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(oIF.GetStrValue(l_Section, "IMAGE_DOCSHARE", "DOCSHARE"), l_Section, "Document Share");

            // Reached only when no exception escaped from the assignments above. An earlier throw
            // leaves the method before the reader is released, and the early return for a missing
            // file never creates one.
            oIF.Dispose();
        }

    }
}
