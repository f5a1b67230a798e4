/*
 * Loads the admin control panel's captions and tooltips from the Functions.ini file in the UI
 * folder and applies them to the window's controls. It is the AdminControlPanel partial that holds
 * the language code. One ini reader is opened, and every control reads its entry from the
 * "AdminControlPanel" section. Each value passes through the default GuiService's GetLanuageString
 * together with the section name and a display text. The reader is released once all assignments
 * are done. Nothing happens if the ini file does not exist.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using NAudio.CoreAudioApi;
using WINFORM = System.Windows.Forms;

namespace DraveRia
{
    public partial class AdminControlPanel : Window
    {
        /// <summary>
        /// Reassigns every localizable caption on the panel, so it can be called again after the
        /// language changes and the controls will take the new text. Each step does the same thing:
        /// GetStrValue reads the key from the section, with a second token supplied alongside it.
        /// That value, the section name and a literal display string then go to GetLanuageString,
        /// and the result goes into the control's Title, ToolTip, Content or Header. If the file is
        /// absent, the controls keep whatever text they already had.
        /// </summary>
        public void ResetLanguage()
        {
            // The path is built by concatenating UiFolder with a backslash and the file name. If
            // the file is missing, the method returns before any control is touched, so no caption
            // is partially updated.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            // A single reader serves all the lookups below. It is disposed explicitly near the end
            // of the method rather than through a using block.
            var iniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // This same string is both the ini section that GetStrValue reads from and the section
            // argument passed to GetLanuageString. Renaming it affects both lookups.
            string section = "AdminControlPanel";
            // The window title is the only entry whose last argument comes from
            // CustomerInfo.m_NssProductionName rather than a literal. The title text can therefore
            // depend on that product-name field.
            Title = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "WINDOW_TITLE", "TITLE"), section, CustomerInfo.m_NssProductionName);
            // Toolbar images get their text as ToolTip, because images have no caption of their
            // own. Every entry's key must match an entry in the ini section exactly as spelled
            // here.
            imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_MIN", "MINIMIZE"), section, "Minimize");
            imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_ABOUT", "ABOUT"), section, "About");
            imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_CLOSE", "CLOSE"), section, "Close");
            imStop.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_STOP", "STOP"), section, "Stop");
            imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_PLAY", "PLAY"), section, "Play");
            imSetup.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_MENU", "MENU"), section, "Menu");
            imAnnotator.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_ANNOTATOR", "ANNOTATOR"), section, "Annotator");
            VolumeSlider.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "SLIDE_VOLUMESLIDE", "VOLUME"), section, "Volume");
            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_MUTE", "MUTE"), section, "Mute");
            // Labels are assigned through Content, so the returned string replaces whatever the
            // label currently displays.
            lbUserList.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "LABEL_USERLIST", "USERLIST"), section, "User List");
            lbJoinerCount.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "LABEL_JOINERCOUNT", "JOINERS"), section, "Joiners");
            imRefresh.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_REFRESH", "REFRESH"), section, "Refresh");
            // The conference image tooltip uses the same ini key and texts as MenuDisableConfCtrl
            // further down. Both therefore show the same string, and editing that one entry
            // changes both.
            imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), section, "Disable Conference Mode");
            // Menu items receive their text as Header. The mode entries here are ordered to follow
            // the menu structure of mirror, extend, streaming, presentation and video modes.
            MenuCurrentMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_CURRENT_MODE", "MIRROR_MAIN"), section, "Mirror Main");
            MenuPC2TVMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_PC2TV_MODE", "DISPLAY_MODE"), section, "Display Mode");
            MenuMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_MIRROR_MODE", "MIRROR_MODE"), section, "Mirror Mode");
            MirrorMainDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_MIRROR_MAIN_DISPLAY", "MAIN_DISPLAY"), section, "Main Display");
            MirrorExtendDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_MIRROR_EXTEND_DISPLAY", "EXTEND_DISPLAY"), section, "Extend Display");
            MenuExtend.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_EXTEND_MODE", "EXTEND_MODE"), section, "Extend Mode");
            MenuStreamMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_STREAMING_MODE", "STREAMING_MODE"), section, "Streaming Mode");
            MenuPresentationMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_PRESENTATION_MODE", "PRESENTATION_MODE"), section, "Presentation Mode");
            MenuVideoMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_VIDEO_MODE", "VIDEO_MODE"), section, "Video Mode");
            MenuZoomIn.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ZOOM_IN", "ZOOM_IN"), section, "Zoom In");
            MirrorSpecificArea.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_MIRROR_SPECCIFIC_AREA", "SPECCIFIC_AREA"), section, "Specific Area");
            BackToMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_BACK_TO_MIRROR", "BACK_TO_MIRROR"), section, "Back to Mirror");
            MenuHDMIResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HDMI_RESOLUTION", "HDMI_RESOLUTION"), section, "HDMI Resolution");
            // The HDMI output resolution choices under MenuHDMIResolution take labels that are
            // often just the format name, such as NTSC or 1080P 60Hz. Only the displayed text
            // changes here, not the resolution each item selects.
            r_NTSC.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_NTSC", "NTSC"), section, "NTSC");
            r_PAL.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_PAL", "PAL"), section, "PAL");
            r_480P.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_480P", "480P"), section, "480P");
            r_576P.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_576P", "576P"), section, "576P");
            r_720P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_720P_50Hz", "720P_50Hz"), section, "720P 50Hz");
            r_720P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_720P_60Hz", "720P_60Hz"), section, "720P 60Hz");
            r_1080i_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_1080I_50Hz", "1080I_50Hz"), section, "1080I 50Hz");
            r_1080i_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_1080I_60Hz", "1080I_60Hz"), section, "1080I 60Hz");
            r_1080P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_1080P_50Hz", "1080P_50Hz"), section, "1080P 50Hz");
            r_1080P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_HR_1080P_60Hz", "1080P_60Hz"), section, "1080P 60Hz");
            MenuVGAResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_VGA_RESOLUTION", "VGA_RESOLUTION"), section, "VGA Resolution");
            // The VGA resolution items follow the same pattern, with keys and defaults written as
            // width_X_height, for example 1024_X_768 for the "1024 X 768" item.
            r_800X600.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_VR_800_X_600", "800_X_600"), section, "800 X 600");
            r_1024X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_VR_1024_X_768", "1024_X_768"), section, "1024 X 768");
            r_1280X800.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_VR_1280_X_800", "1280_X_800"), section, "1280 X 800");
            r_1280X1024.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_VR_1280_X_1024", "1280_X_1024"), section, "1280 X 1024");
            r_1366X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_VR_1366_X_768", "1366_X_768"), section, "1366 X 768");
            MenuAspectRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ASPECT_RATI", "ASPECT_RATIO"), section, "Aspect Ratio");
            AutoRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ASPECT_RATIO_AUTO", "AUTO"), section, "Auto");
            // The aspect-ratio keys include colons, such as PAN_SCAN_4:3. They are passed
            // unchanged, so the ini entries must carry the same colon-containing names.
            Menu4_3_Pan.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3", "PAN_SCAN_4:3"), section, "Pan Scan 4:3");
            Menu4_3_Letter.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ASPECT_RATIO_LETTER_BOX_4:3", "LETTER_BOX_4:3"), section, "Letter Box 4:3");
            Menu16_10.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ASPECT_RATIO_16:10", "16:10"), section, "16:10");
            Menu16_9.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ASPECT_RATIO_16:9", "16:9"), section, "16:9");
            MenuWebPage.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_WEB_PAGE", "WEB_PAGE"), section, "Web Page");
            MenuAdvOptions.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_SETTING", "SETTING"), section, "Settings");
            // Any exception from these two assignments is swallowed so that the remaining captions
            // are still applied. If the first line throws, the second is skipped and both headers
            // keep their previous text. If only the second throws, the enable item is updated and
            // the disable item is not.
            try
            {
                MenuConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), section, "Enable Conference Mode");
                MenuDisableConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), section, "Disable Conference Mode");
            }
            catch { }
            // The sub-items for the basic and admin panels sit below the conference control
            // entries and are assigned outside the try block.
            MenuConfCtrl_BasicPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_CONF_CONTROL_BASIC_PANEL", "BASIC_CONTROL_PANEL"), section, "Basic Control Panel");
            MenuConfCtrl_AdminPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_CONF_CONTROL_ADMIN_PANEL", "ADMIN_CONTROL_PANEL"), section, "Admin Control Panel");
            // The password management menu and its change and reset children are labelled here.
            // Each of the three reads its own key.
            MenuAdmPwdManagement.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_PASSWORD_MANAGEMENT", "PASSWORD_MANAGEMENT"), section, "Password Management");
            MenuChangeAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_CHANGE_PASSWORD", "CHANGE_PASSWORD"), section, "Change Password");
            MenuResetAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_RESET_PASSWORD", "RESET_PASSWORD"), section, "Reset Password");
            MenuCheckUpdate.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_SOFTWARE_UPDATE", "SOFTWARE_UPDATE"), section, "Software Update");
            MenuExit.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_EXIT", "EXIT"), section, "Exit");
            // LoginCode is a label, so its text is set through Content like the user list and
            // joiner labels.
            LoginCode.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "LABEL_LOGIN_CODE", "LOGIN_CODE"), section, "Login Code");
            MenuAirView.Header = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), section, "AirView");
            // The last group of image tooltips belongs to the stop-all, full screen and document
            // share buttons.
            imStopAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_STOPALL", "STOPALL"), section, "Stop All");
            imFullScreen.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_FULLSCREEN", "FULLSCREEN"), section, "Full Screen");
            imDocShare.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue(section, "IMAGE_DOCSHARE", "DOCSHARE"), section, "Document Share");

            // The reader is released only after every assignment above has run. Any caption added
            // later must be placed before this line, while the reader is still open.
            iniFile.Dispose();
        }
    }
}
