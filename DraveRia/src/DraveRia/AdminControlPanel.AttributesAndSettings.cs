/*
 * Keeps the admin panel's controls in step with player attributes and settings.
 * OnReturnGetPlayerAttributes and OnInitRatio read a dictionary of attribute keys, move the work
 * onto the UI thread with Dispatcher.Invoke at ApplicationIdle priority, and write the results
 * into m_Setting, the mute state and the volume slider. A Res value also picks an aspect ratio
 * when AutoRatio is on, and is then passed to SendRTD1185Res. The m_Setting_*Changed handlers
 * paint the chosen menu item red and the others black. GetRoleEnumValue and GetJoinerIndex convert
 * between attendee list entries, joiner names and eRole values by searching for " (Admin)" and
 * "_Client" markers, and LoadImage fills the panel's Image controls from PNG files under the
 * application's UI\Default folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using static DraveRia.Utility;

namespace DraveRia
{
    public partial class AdminControlPanel : Window
    {
        /// <summary>
        /// Applies every key in InData to the panel's state and controls. OutData is not used. The
        /// whole loop runs inside one Dispatcher.Invoke, so all the UI writes happen on the
        /// dispatcher thread, and the caller blocks until that idle-priority work has finished.
        /// </summary>
        void OnReturnGetPlayerAttributes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            this.Dispatcher.Invoke(new Action(() => {

                // Keys other than Type, Mute, Volume, RadioBand and Res are only logged. Keys are
                // handled in the dictionary's enumeration order, so a Mute key seen earlier in the
                // same dictionary changes how a later Volume key is applied.
                foreach (KeyValuePair<string, object> kvp in InData)
                {
                    Console.WriteLine("Key = {0}, Value = {1}", kvp.Key, kvp.Value);
                    if (kvp.Key == "Type") continue;
                    else if (kvp.Key == "Mute")
                    {
                        // The value is unboxed with a direct (int) cast, so it must be a boxed
                        // int. Any other type, such as a long, throws InvalidCastException. The
                        // same holds for RadioBand and Res. Volume goes through Convert.ToInt32
                        // instead and accepts other numeric types.
                        if ((int)kvp.Value == 0) {
                            isMute = false;
                            // Not muted: the icon shows the volume image and the tooltip offers to
                            // mute. The branch below does the reverse for any non-zero value.
                            ImageSource imageSource = 
                               new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume.png", UriKind.Absolute));
                            imMute.Source = imageSource;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                        }
                        else {
                            isMute = true;
                            ImageSource imageSource =
                               new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute));
                            imMute.Source = imageSource;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                        }
                    }
                    else if (kvp.Key == "Volume") {
                        // The volume is always stored in Volume_num, but the slider only moves
                        // while unmuted. While muted the slider keeps its value and Volume_num
                        // holds the player's level.
                        Volume_num = Convert.ToInt32(kvp.Value);
                        if (!isMute) {
                            VolumeSlider.Value = Volume_num;
                        }
                    }
                    else if (kvp.Key == "RadioBand")
                    {
                        // The codes 0, 2 and 5 map to fixed text. For example, 2 gives "2.4 GHz".
                        // Any other code is resolved through Functions.ini in the else branch.
                        if ((int)kvp.Value == 0)
                            m_Setting.m_RadioBand = "Not available";
                        else if ((int)kvp.Value == 2)
                            m_Setting.m_RadioBand = "2.4 GHz";
                        else if ((int)kvp.Value == 5)
                            m_Setting.m_RadioBand = "5 GHz";
                        else
                        {
                            // This return leaves the whole dispatched action, not just this key.
                            // When the file is missing, the keys after RadioBand in the same
                            // dictionary are not processed.
                            if (!System.IO.File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                                return;

                            GetIniFile TagIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                            // The string read from Functions.ini is passed as the first argument
                            // to GetLanuageString, together with "PanelForm" and "Station Mode",
                            // and the result becomes the displayed band.
                            m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(TagIni.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
                            TagIni.Dispose();
                        }
                    }
                    else if (kvp.Key == "Res")
                    {
                        // With AutoRatio on, the resolution code picks the aspect ratio before
                        // ResolutionIndex is stored. For example, code 13 (WXGA) gives SIXTEENTEN
                        // and code 12 (XGA) gives FOURTHREE_LETTERBOX. Codes not listed, such as 0
                        // or 16, leave AspectRatio unchanged.
                        if (m_Setting.AutoRatio)
                        {
                            switch ((int)kvp.Value)
                            {
                                case 1: //480I
                                case 2: //576I
                                case 3: //480P
                                case 4: //576P
                                case 5: //720P@50Hz
                                case 6: //720P@60Hz
                                case 7: //1080I@50Hz
                                case 8: //1080I@60Hz
                                case 9: //1080P@50Hz
                                case 10: //1080P@60Hz
                                case 15: //1366x768
                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                                    break;
                                case 11: //SVGA
                                case 12: //XGA
                                case 14: //SXGA
                                    m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                                    break;
                                case 13://WXGA
                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
                                    break;
                            }
                        }
                        // The resolution index is stored and sent to SendRTD1185Res whether or not
                        // AutoRatio is set, and whether or not the code matched a case above.
                        m_Setting.ResolutionIndex = (int)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);
                    }
                }
            }), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Handles only the Res key of InData, with the same aspect-ratio mapping and resolution
        /// steps as the Res branch of OnReturnGetPlayerAttributes. Unlike that method, it runs on
        /// the caller's thread and dispatches each step separately.
        /// </summary>
        void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                if (kvp.Key == "Res")
                {
                    if (m_Setting.AutoRatio)
                    {
                        // This is a synchronous Invoke. The aspect ratio is set before the second
                        // Invoke below stores the resolution, which keeps the same order as in
                        // OnReturnGetPlayerAttributes.
                        this.Dispatcher.Invoke(new Action(() => 
                        {
                            // Each case and its label match the mapping in
                            // OnReturnGetPlayerAttributes. Any change to one table has to be made
                            // in both.
                            switch ((int)kvp.Value)
                            {
                                case 1: //480I
                                case 2: //576I
                                case 3: //480P
                                case 4: //576P
                                case 5: //720P@50Hz
                                case 6: //720P@60Hz
                                case 7: //1080I@50Hz
                                case 8: //1080I@60Hz
                                case 9: //1080P@50Hz
                                case 10: //1080P@60Hz
                                case 15: //1366x768
                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                                    break;
                                case 11: //SVGA
                                case 12: //XGA
                                case 14: //SXGA
                                    m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                                    break;
                                case 13://WXGA
                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
                                    break;
                            }
                        }), DispatcherPriority.ApplicationIdle);
                    }
                    // Runs for every Res key even when AutoRatio is off. The same (int) unboxing
                    // rule applies to the value.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_Setting.ResolutionIndex = (int)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);
                    }), DispatcherPriority.ApplicationIdle);
                }
            }
        }

        /// <summary>
        /// Shows the auto-adjust-resolution state. The active On or Off label turns red and the
        /// other black, and the menu header text switches between ON and OFF. oldValue is not used.
        /// </summary>
        void m_Setting_AutoAdjChanged(object Sender, bool oldValue, bool newValue)
        {
            if (newValue)
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(Colors.Red);
                AutoAdjResOff.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoAdj.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoAdj.Header = "Auto Adj. Res. ON";
            }
            else
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(Colors.Black);
                AutoAdjResOff.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoAdj.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoAdj.Header = "Auto Adj. Res. OFF";
            }

        }

        /// <summary>
        /// Only the AutoRatio item's colour changes: red when the flag is set, black when cleared.
        /// </summary>
        void m_Setting_AutoRatioChanged(object Sender, bool oldValue, bool newValue)
        {
            if (newValue)
            {
                AutoRatio.Foreground = new SolidColorBrush(Colors.Red);
            }
            else
            {
                AutoRatio.Foreground = new SolidColorBrush(Colors.Black);
            }                        
        }

        /// <summary>
        /// Every aspect menu item is reset to black first, so at most one is red afterwards. A
        /// newValue outside 1 to 4 leaves all four black.
        /// </summary>
        void m_Setting_AspectRatioChanged(object Sender, int oldValue, int newValue)
        {
            Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Black);
            Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Black);
            Menu16_10.Foreground = new SolidColorBrush(Colors.Black);
            Menu16_9.Foreground = new SolidColorBrush(Colors.Black);

            // The cases compare raw integers and name no AspectRatio members. The menu item each
            // number selects is fixed only by the case labels below.
            switch (newValue)
            {
                case 1:
                    Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 2:
                    Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 3:
                    Menu16_10.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 4:
                    Menu16_9.Foreground = new SolidColorBrush(Colors.Red);
                    break;
            }
        }

        /// <summary>
        /// Clears all fifteen resolution items, then reds the one that matches newValue. These are
        /// the same codes from 1 to 15 used by the Res branches above. For example, 13 reds
        /// r_1280X800 and 0 leaves every item black.
        /// </summary>
        void m_Setting_ResolutionIndexChanged(object Sender, int oldValue, int newValue)
        {
            r_NTSC.Foreground = new SolidColorBrush(Colors.Black);
            r_PAL.Foreground = new SolidColorBrush(Colors.Black);
            r_480P.Foreground = new SolidColorBrush(Colors.Black);
            r_576P.Foreground = new SolidColorBrush(Colors.Black);
            r_720P_50.Foreground = new SolidColorBrush(Colors.Black);
            r_720P_60.Foreground = new SolidColorBrush(Colors.Black);
            r_1080i_50.Foreground = new SolidColorBrush(Colors.Black);
            r_1080i_60.Foreground = new SolidColorBrush(Colors.Black);
            r_1080P_50.Foreground = new SolidColorBrush(Colors.Black);
            r_1080P_60.Foreground = new SolidColorBrush(Colors.Black);
            r_800X600.Foreground = new SolidColorBrush(Colors.Black);
            r_1024X768.Foreground = new SolidColorBrush(Colors.Black);
            r_1280X800.Foreground = new SolidColorBrush(Colors.Black);
            r_1280X1024.Foreground = new SolidColorBrush(Colors.Black);
            r_1366X768.Foreground = new SolidColorBrush(Colors.Black);

            switch (newValue)
            {
                case 1:
                    r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 2:
                    r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 3:
                    r_480P.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 4:
                    r_576P.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 5:
                    r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 6:
                    r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 7:
                    r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 8:
                    r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 9:
                    r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 10:
                    r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 11:
                    r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 12:
                    r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 13:
                    r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 14:
                    r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 15:
                    r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                    break;
            }
        }

        /// <summary>
        /// Unlike the aspect and resolution handlers, nothing is reset first. A value that is
        /// neither PresentationMode nor VideoMode leaves both menu colours as they were.
        /// </summary>
        void m_Setting_StreamingModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)StreamMode.PresentationMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(Colors.Black);
                MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == (int)StreamMode.VideoMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(Colors.Red);
                MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Marks which display is mirrored. MirrorCustomDisplay is shown through the
        /// MirrorExtendDisplay item. Other values leave both colours unchanged.
        /// </summary>
        void m_Setting_MirrorDisplayChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == (int)Utility.eSSMirrorDisplay.MirrorCustomDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Red);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Switching to MirrorMode also marks MirrorMainDisplay red and MirrorExtendDisplay black.
        /// ExtendMode blacks out both display items as well as marking MenuExtend red. Other values
        /// change nothing.
        /// </summary>
        void m_Setting_MirrorModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)Utility.eSSMode.MirrorMode)
            {
                MenuExtend.Foreground = new SolidColorBrush(Colors.Black);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Red);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == (int)Utility.eSSMode.ExtendMode)
            {
                MenuExtend.Foreground = new SolidColorBrush(Colors.Red);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
            }

        }

        /// <summary>
        /// -1, the ListBox's no-selection index, gives None. Any other index must be in range and
        /// the item must be an NewAttendeeInfoForListBox, or the indexer or the cast throws.
        /// </summary>
        public Utility.eRole GetRoleEnumValue(int nIdx)
        {
            Utility.eRole FireRole = eRole.None;
            if (nIdx == -1)
                return FireRole;
            // The list item's JoinerName is classified by the string overload below.
            string sJoiner = ((NewAttendeeInfoForListBox)AttendeeList.Items[nIdx]).JoinerName;
            FireRole = GetRoleEnumValue(sJoiner);
            return FireRole;
        }

        /// <summary>
        /// Classifies a joiner name. Null, empty, or containing " (Admin)" gives Host. Otherwise
        /// the single character after the first "_Client" picks ClientA to ClientD. For example,
        /// "Room_ClientB" gives ClientB, "Room_ClientE" gives None, and a name with no "_Client"
        /// gives None.
        /// </summary>
        public Utility.eRole GetRoleEnumValue(string sJoiner)
        {
            Utility.eRole FireRole = eRole.None;
            if (string.IsNullOrEmpty(sJoiner) || sJoiner.IndexOf(" (Admin)") >= 0)
            {
                FireRole = eRole.Host;
            }
            else
            {
                string sClient = "_Client";
                int i = sJoiner.IndexOf(sClient);
                if (i >= 0)
                {
                    // Reads exactly one character after the marker. A name that ends in "_Client"
                    // has no such character, and Substring throws ArgumentOutOfRangeException.
                    string s = sJoiner.Substring(i + sClient.Length, 1);
                    switch (s)
                    {
                        case "A": FireRole = eRole.ClientA; break;
                        case "B": FireRole = eRole.ClientB; break;
                        case "C": FireRole = eRole.ClientC; break;
                        case "D": FireRole = eRole.ClientD; break;
                    }
                }
            }

            return FireRole;
        }

        /// <summary>
        /// Returns the presenter's role. With no presenter (m_Presenter null), the host counts as
        /// presenting. Otherwise the presenter's JoinerID, not a list item's JoinerName, is
        /// classified by the string overload.
        /// </summary>
        public Utility.eRole GetRoleEnumValue()
        {
            Utility.eRole FireRole = eRole.None;
            if (m_Presenter == null)
                FireRole = Utility.eRole.Host;
            else
                FireRole = GetRoleEnumValue(m_Presenter.JoinerID);
            return FireRole;
        }

        /// <summary>
        /// Finds the first attendee list entry for a role and returns its index, or -1 when nothing
        /// matches. Each item is cast to NewAttendeeInfoForListBox, so an item of another type
        /// throws.
        /// </summary>
        public int GetJoinerIndex(Utility.eRole FireRole)
        {
            int nIdx = -1;
            // Host is found only by the " (Admin)" marker. An entry with an empty JoinerName,
            // which the string overload also treats as Host, is not found here.
            if (FireRole == Utility.eRole.Host)
            {
                for (int i = 0; i < AttendeeList.Items.Count; i++)
                {
                    if (((NewAttendeeInfoForListBox)AttendeeList.Items[i]).JoinerName.IndexOf(" (Admin)") >= 0)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < AttendeeList.Items.Count; i++)
                {
                    // Other roles search for the enum member's name. For example, ClientA searches
                    // for "ClientA", which "Room_ClientA" contains. eRole.None searches for the
                    // literal text "None".
                    if (((NewAttendeeInfoForListBox)AttendeeList.Items[i]).JoinerName.IndexOf(FireRole.ToString()) >= 0)
                    {
                        return i;
                    }
                }
            }
            return nIdx;
        }

        /// <summary>
        /// Sets every image on the panel from files under AppDomain.CurrentDomain.BaseDirectory.
        /// The play/pause icon, the background and the DocShare icon depend on the current state,
        /// so calling this again after those states change refreshes those images.
        /// </summary>
        public void LoadImage()
        {
            try
            {
                // uri and imageSource are reused for each image. Every assignment builds a new
                // BitmapImage from an absolute file URI.
                Uri uri;
                ImageSource imageSource;

                // A running feature picks the playing background here and the pause icon below. Any
                // other value gives the plain background and the play icon.
                if (m_Server.FeatureStatus != (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imBackground.Source = imageSource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background_Play.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imBackground.Source = imageSource;
                }

                // Shows the pause icon while the feature is running and the play icon otherwise,
                // using the same test as the background above.
                if (m_Server.FeatureStatus != (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imPlay.Source = imageSource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imPlay.Source = imageSource;
                }

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\refresh.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imRefresh.Source = imageSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Setup.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imSetup.Source = imageSource;

                // The Stop, StopAll, Conference and FullScreen icons always use their _D files
                // here, whatever the current state.
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imStop.Source = imageSource;

                // The logo has its own empty catch, so if loading it throws, the images after it
                // are still set and imLogo keeps its previous source.
                try
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Company_logo.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imLogo.Source = imageSource;
                }
                catch
                {
                }

                // The mute icon is reset to the volume image here even when isMute is set.
                // OnReturnGetPlayerAttributes sets it again from a Mute key, using files under
                // UI\Default\Playback.
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imMute.Source = imageSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\annotator.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imAnnotator.Source = imageSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\stopAll_D.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imStopAll.Source = imageSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\About.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imAbout.Source = imageSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Min.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imMin.Source = imageSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Exit.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imClose.Source = imageSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Conference_D.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imConference.Source = imageSource;

                // The DocShare icon follows m_Setting.AllowDocShareControl: DocShare.png when
                // true, DocShare_D.png when false.
                if (m_Setting.AllowDocShareControl)
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare.png", UriKind.Absolute);
                else
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare_D.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imDocShare.Source = imageSource;

                // If any step outside the logo block throws, the empty outer catch ends the method
                // silently. Images set before the failure keep their new sources and the remaining
                // ones keep their old ones.
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\FullScreen_D.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imFullScreen.Source = imageSource;

            }
            catch
            {
            }

        }
    }
}
