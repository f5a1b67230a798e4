/*
 * Applies attribute replies from the playback controller to this admin panel and repaints its
 * menus when settings change. It also works out attendee roles from joiner names and loads the
 * panel's images. OnReturnGetPlayerAttributes and OnInitRatio receive key/value dictionaries, do
 * their work on the UI thread through Dispatcher.Invoke at ApplicationIdle priority, write the
 * results into m_Setting, and pass the resolution on through SendRTD1185Res. The
 * m_Setting_*Changed handlers follow one pattern: the menu item for the new value turns red and
 * its alternatives turn black. The GetRoleEnumValue overloads and GetJoinerIndex convert between
 * AttendeeList positions, joiner name text and Utility.eRole values.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using IxroVo;
using NSSModel;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using NAudio.CoreAudioApi;
using System.Management;

namespace DraveRia
{
    /// <summary>
    /// NewAdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NewAdminControlPanel : System.Windows.Window
    {
		/// <summary>
		/// Reads each pair in InData and ignores OutData; keys other than the ones handled below,
		/// including "Type", change nothing. The Mute, RadioBand and Res cases unbox with (int), so
		/// a value boxed as any other numeric type throws InvalidCastException instead of being
		/// converted.
		/// </summary>
		private void OnReturnGetPlayerAttributes(Dictionary<string, object>InData, Dictionary<string, object>OutData)
        {
            // Dispatcher.Invoke is synchronous, so the thread that delivers the reply waits until
            // the UI thread has run the whole loop at ApplicationIdle priority.
            Dispatcher.Invoke( new System.Action(() =>
                {
                    foreach (KeyValuePair<string, object> kvp in InData)
                    {
                        // Every pair is logged before it is interpreted, including keys the switch
                        // ignores.
                        Console.WriteLine("Key = {0}, Value = {1}", kvp.Key, kvp.Value);

                        switch (kvp.Key)
                        {
                            case "Type":
                                {
                                    break;
                                }
                            case "Mute":
                                {
                                    // A Mute value of 0 means sound is on; any other integer, such
                                    // as 1 or -1, counts as muted.
                                    if ((int)kvp.Value == 0)
                                    {
                                        isMute = false;
                                        // The icon shows the current state, and the tooltip text
                                        // names the other state.
                                        ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume.png", UriKind.Absolute));
                                        imMute.Source = imageSource;
                                        imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                                    }
                                    else
                                    {
                                        isMute = true;
                                        ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute));
                                        imMute.Source = imageSource;
                                        imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                                    }
                                    break;
                                }
                            case "Volume":
                                {
                                    // Convert.ToInt32 accepts any convertible numeric or numeric
                                    // string, unlike the (int) casts in the other cases. The level
                                    // is stored even while muted, but the slider only moves when
                                    // isMute is false. isMute comes from the Mute case only if
                                    // that key was enumerated earlier in this dictionary;
                                    // otherwise the value left by an earlier call applies.
                                    Volume_num = Convert.ToInt32(kvp.Value);
                                    if (isMute == false)
                                    {
                                        VolumeSlider.Value = Volume_num;
                                    }
                                    break;
                                }
                            case "RadioBand":
                                {
                                    // Only 0, 2 and 5 have fixed labels. Any other value, such as
                                    // 1 or 7, takes its label from Functions.ini through the
                                    // language lookup.
                                    if ((int)kvp.Value == 0)
                                    {
                                        m_Setting.m_RadioBand = @"Not available";
                                    }
                                    else if ((int)kvp.Value == 2)
                                    {
                                        m_Setting.m_RadioBand = @"2.4 GHz";
                                    }
                                    else if ((int)kvp.Value == 5)
                                    {
                                        m_Setting.m_RadioBand = @"5 GHz";
                                    }
                                    else
                                    {
                                        string FunctionlistPath = InitWindow.UiFolder + @"\Functions.ini";
                                        // This return leaves the whole dispatched lambda, not just
                                        // this case, so any pairs enumerated after RadioBand are
                                        // not applied when Functions.ini is missing.
                                        if (File.Exists(FunctionlistPath) == false)
                                            return;
                                        GetIniFile iniFile = new GetIniFile(FunctionlistPath);
                                        // The string read from the ini file becomes the first
                                        // argument of the language lookup, so the text shown
                                        // depends on both the ini entry and the language tables.
                                        m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
                                        iniFile.Dispose();
                                    }
                                    break;
                                }
                            case "AirViewAddress":
                                {
                                    string AirViewAddress = Convert.ToString(kvp.Value);

                                    bool bLogin = false;

                                    // An empty address leaves m_AirViewAddress as it was.
                                    if (AirViewAddress != null && !AirViewAddress.Equals(""))
                                    {
                                        bLogin = true;
                                    }

                                    if (bLogin)
                                    {
                                        //get current login server
                                        IxroVo.BelongingsRecordManaged loginInfo = m_Server.GetCurrentLoginRecord();

										string[] worlds = AirViewAddress.Split(':');
										// An address without a port splits into only two parts and
										// leaves m_AirViewAddress unchanged.
										if (worlds.Length >= 3)
										{
											m_AirViewAddress = worlds[0] + "://" + loginInfo.m_Address + ":" + worlds[2];
										}
                                       
                                    }
                                    break;
                                }
                            case "Res":
                                {
                                    // The aspect ratio is derived only when AutoRatio is on. The
                                    // resolution index is stored and sent in every case.
                                    if (m_Setting.AutoRatio)
                                    {
                                        // This uses the same numbering as
                                        // m_Setting_ResolutionIndexChanged. Indexes 11 (800X600),
                                        // 12 (1024X768) and 14 (1280X1024) get 4:3 letterbox, 13
                                        // (1280X800) gets 16:10, and 1–10 and 15 get 16:9. Any
                                        // other value, such as 0 or 16, leaves AspectRatio
                                        // unchanged. OnInitRatio holds the same table, so a change
                                        // here should be made there too.
                                        switch ((int)kvp.Value)
                                        {
                                            case 1:
                                            case 2:
                                            case 3:
                                            case 4:
                                            case 5:
                                            case 6:
                                            case 7:
                                            case 8:
                                            case 9:
                                            case 10:
                                            case 15:
                                                {
                                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                                                    break;
                                                }
                                            case 11:
                                            case 12:
                                            case 14:
                                                {
                                                    m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                                                    break;
                                                }
                                            case 13:
                                                {
                                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
                                                    break;
                                                }
                                        }
                                    }

                                    // AspectRatio is set before ResolutionIndex, so any handler
                                    // reacting to the index already sees the derived ratio. The
                                    // index is stored even when it is outside 1–15.
                                    m_Setting.ResolutionIndex = (int)kvp.Value;

                                    SendRTD1185Res(m_Setting.ResolutionIndex);
                                    break;
                                }
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Asks the playback controller for its current resolution with an empty input dictionary.
        /// The answer arrives in OnInitRatio, which applies the same Res handling as
        /// OnReturnGetPlayerAttributes.
        /// </summary>
        private void initRatio()
        {
            String cmd = @"GetResolution";
            Dictionary<String, Object> PlayerAttributesIn = new Dictionary<string, Object>();

            uint ret = (uint)m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd,
                                        PlayerAttributesIn, OnInitRatio, 0, false, false);
            // A failed request is only logged. There is no retry, and m_Setting stays as it was.
            if (ret != (uint)PBCErrorCodeManaged.PBC_OK)
                Console.WriteLine("GetResolution failed!!!");
            
        }

        /// <summary>
        /// Only the "Res" key is used. Unlike OnReturnGetPlayerAttributes, AutoRatio is read on the
        /// calling thread, and the ratio and the index are set in two separate Invoke calls. The
        /// ratio call finishes before the index is written.
        /// </summary>
        private void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                if (kvp.Key == "Res")
                {
                    if (m_Setting.AutoRatio)
                    {
                        // kvp is captured by the lambda. Invoke does not return until the lambda
                        // has run, so the value is used before the loop moves to the next pair.
                        Dispatcher.Invoke(new System.Action(() =>
                        {
                            // This is the same index-to-ratio table as in
                            // OnReturnGetPlayerAttributes. Indexes outside it keep the current
                            // AspectRatio.
                            switch ((int)kvp.Value)
                            {
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 15:
                                    {
                                        m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                                        break;
                                    }
                                case 11:
                                case 12:
                                case 14:
                                    {
                                        m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                                        break;
                                    }
                                case 13:
                                    {
                                        m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
                                        break;
                                    }
                            }
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }

                    Dispatcher.Invoke(new System.Action(() =>
                    {
                        // The index is stored and sent even when AutoRatio is off or the index has
                        // no ratio mapping.
                        m_Setting.ResolutionIndex = (int)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);
                    }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }
        }

        /// <summary>
        /// Red marks the active choice in both the button pair and the menu item. The menu header
        /// is set from fixed English text, not from the language lookup.
        /// </summary>
        private void m_Setting_AutoAdjChanged(object Sender, bool oldValue, bool newValue)
        {
            if (newValue == true)
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                AutoAdjResOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuAutoAdj.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuAutoAdj.Header = "Auto Adj. Res. ON";
            }
            else
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                AutoAdjResOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuAutoAdj.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuAutoAdj.Header = "Auto Adj. Res. OFF";
            }
        }

        private void m_Setting_AutoRatioChanged(object Sender, bool oldValue, bool newValue)
        {
            // Only the one AutoRatio item changes color; off is shown as black.
            if (newValue == true)
                AutoRatio.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            else
                AutoRatio.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

        }

        private void m_Setting_AspectRatioChanged(object Sender, int oldValue, int newValue)
        {
            // All four items are reset to black first, so a value outside 1–4 leaves none of them
            // highlighted.
            Menu4_3_Pan.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            Menu4_3_Letter.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            switch (newValue)
            {
                case 1://4_3 pan
                    Menu4_3_Pan.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 2://4_3 Letter
                    Menu4_3_Letter.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 3://16_10
                    Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 4://16_9
                    Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
            }
        }

        private void m_Setting_ResolutionIndexChanged(object Sender, int oldValue, int newValue)
        {
            // Every resolution item is reset first, so exactly one item is red for indexes 1–15
            // and none for any other index.
            r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            switch (newValue)
            {
                case 1:
                    r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 2:
                    r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 3:
                    r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 4:
                    r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 5:
                    r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 6:
                    r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 7:
                    r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 8:
                    r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 9:
                    r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 10:
                    r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 11:
                    r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 12:
                    r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 13:
                    r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 14:
                    r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 15:
                    r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
            }
        }

        private void m_Setting_StreamingModeChanged(object Sender, int oldValue, int newValue)
        {
            // A value that matches neither mode leaves both items as they were, because no reset
            // happens first.
            if (newValue == (int)StreamMode.PresentationMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else if (newValue == (int)StreamMode.VideoMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }

        private void m_Setting_MirrorDisplayChanged(object Sender, int oldValue, int newValue)
        {
            // MirrorCustomDisplay is shown on the MirrorExtendDisplay item. Values other than
            // these two leave both items unchanged.
            if (newValue == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else if (newValue == (int)Utility.eSSMirrorDisplay.MirrorCustomDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }

        private void m_Setting_MirrorModeChanged(object Sender, int oldValue, int newValue)
        {
            // Switching to mirror mode also highlights the main-display item, whatever
            // MirrorDisplay holds. Extend mode turns both display items black.
            if (newValue == (int)Utility.eSSMode.MirrorMode)
            {
                MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else if (newValue == (int)Utility.eSSMode.ExtendMode)
            {
                MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }

        /// <summary>
        /// An index of -1 means nothing is chosen and gives None. Any other index must be within
        /// AttendeeList.Items, and the item there must be a NewAttendeeInfoForListBox, or the
        /// indexer or the cast throws.
        /// </summary>
        public Utility.eRole GetRoleEnumValue(int nIdx)
        {
            Utility.eRole role = Utility.eRole.None;

            if (nIdx == -1)
            {
                return role;
            }

            // This overload parses JoinerName, while the overload without arguments parses
            // JoinerID.
            string joinerID = ((NewAttendeeInfoForListBox)AttendeeList.Items[nIdx]).JoinerName;
            role = GetRoleEnumValue(joinerID);

            return role;
        }

        public Utility.eRole GetRoleEnumValue(string sJoiner)
        {
            Utility.eRole role = Utility.eRole.None;

            // An empty or null name counts as the local host, as does any name containing "
            // (Admin)".
            if (string.IsNullOrEmpty(sJoiner) || sJoiner.IndexOf(" (Admin)") >= 0)
            {
                role = Utility.eRole.Host; // Self
            }
            else
            {
                string searchString = "_Client";
                // Only the first "_Client" is used, and the role is the single character after it.
                // For "Room_ClientB" the match is at 4, so Substring(4 + 7, 1) gives "B" and
                // ClientB.
                int iIndex = sJoiner.IndexOf(searchString);
                if (iIndex >= 0)
                {
                    // If "_Client" ends the string, there is no character after it, and Substring
                    // throws ArgumentOutOfRangeException.
                    string roleChar = sJoiner.Substring(iIndex + searchString.Length, 1);
                    // Characters other than A–D, including lowercase letters, leave the role as
                    // None.
                    switch (roleChar)
                    {
                        case "A":
                            role = Utility.eRole.ClientA;
                            break;
                        case "B":
                            role = Utility.eRole.ClientB;
                            break;
                        case "C":
                            role = Utility.eRole.ClientC;
                            break;
                        case "D":
                            role = Utility.eRole.ClientD;
                            break;
                    }
                }
            }

            return role;
        }

        public Utility.eRole GetRoleEnumValue()
        {
            Utility.eRole role = Utility.eRole.None;

            // With no joiner selected, the host is assumed.
            if (m_SelectedJoiner == null)
            {
                role = Utility.eRole.Host;
            }
            else
            {
                role = GetRoleEnumValue(m_SelectedJoiner.JoinerID);
            }

            return role;
        }

        /// <summary>
        /// Returns the first AttendeeList position whose JoinerName contains the role's marker, or
        /// -1 if none does. Host matches " (Admin)", the same marker GetRoleEnumValue(string)
        /// treats as host.
        /// </summary>
        public int GetJoinerIndex(Utility.eRole FireRole)
        {
            int nIdx = -1;

            if (FireRole == Utility.eRole.Host)
            {
                for (int i = 0; i < AttendeeList.Items.Count; ++i)
                {
                    if (((NewAttendeeInfoForListBox)this.AttendeeList.Items[i]).JoinerName.IndexOf(" (Admin)") >= 0)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < AttendeeList.Items.Count; ++i)
                {
                    // The enum name itself is the search text, so ClientA looks for "ClientA",
                    // which matches the "_ClientA" suffix parsed by GetRoleEnumValue(string). None
                    // searches for "None".
                    if (((NewAttendeeInfoForListBox)this.AttendeeList.Items[i]).JoinerName.IndexOf(FireRole.ToString()) >= 0)
                    {
                        return i;
                    }
                }
            }

            return nIdx;
        }

        public void LoadImage()
        {
            // The outer catch swallows any failure, so a bad image stops every later assignment in
            // this method without reporting anything.
            try
            {
                ImageSource imageAdminControlPanel;

                // A running feature picks the playing background and a Pause icon. Every other value
                // gets the idle background and Play.
                if (m_Server.FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    // Paths are built from the application base directory, so the UI folder has to
                    // sit next to the executable.
                    imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background.png", UriKind.Absolute));
                    imBackground.Source = imageAdminControlPanel;
                }
                else
                {
                    imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background_Play.png", UriKind.Absolute));
                    imBackground.Source = imageAdminControlPanel;
                }

                // This checks the same FeatureStatus test again to pick Pause while running and
                // Play otherwise.
                if (m_Server.FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute));
                    imPlay.Source = imageAdminControlPanel;
                }
                else
                {
                    imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause.png", UriKind.Absolute));
                    imPlay.Source = imageAdminControlPanel;
                }

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\refresh.png", UriKind.Absolute));
                imRefresh.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Setup.png", UriKind.Absolute));
                imSetup.Source = imageAdminControlPanel;

                // The stop icon is always the Stop_D image, whatever the feature state.
                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute));
                imStop.Source = imageAdminControlPanel;

                //Customized
                try
                {
                    imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Company_logo.png", UriKind.Absolute));
                    imLogo.Source = imageAdminControlPanel;
                }
                catch { }

                //Playback
                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute));
                imMute.Source = imageAdminControlPanel;

                //Buttons
                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\annotator.png", UriKind.Absolute));
                imAnnotator.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\stopAll.png", UriKind.Absolute));
                imStopAll.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\About.png", UriKind.Absolute));
                imAbout.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Min.png", UriKind.Absolute));
                imMin.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Exit.png", UriKind.Absolute));
                imClose.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Conference.png", UriKind.Absolute));
                imConference.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare.png", UriKind.Absolute));
                imDocShare.Source = imageAdminControlPanel;

                imageAdminControlPanel = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\FullScreen.png", UriKind.Absolute));
                imFullScreen.Source = imageAdminControlPanel;
            }
            catch
            {

            }
        }
    }
}
