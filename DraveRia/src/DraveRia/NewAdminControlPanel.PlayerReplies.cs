/*
 * Handles replies from the playback controller and a few panel events, and keeps the admin panel's
 * controls in step with them. getOutputType and getResolution send commands whose replies come
 * back through OnReturnGetRes. That method walks the reply's keys and updates the shared fields
 * isMute, Volume_num, m_Setting and m_AirViewAddress, making UI changes through Dispatcher.Invoke.
 * setResolution sends the chosen index without a reply handler and then posts the same index as a
 * desktop notification. OnDocumentShareEvent keeps a count of unseen document shares that starts
 * and stops a flashing icon, and the attendee helpers read entries from AttendeeList.
 */
using Microsoft.Win32;
using NAudio.CoreAudioApi;
using IxroVo;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DraveRia
{
    public partial class NewAdminControlPanel : Window
    {
        /// <summary>
        /// Reply handler for GetOutputType and GetResolution. Each key is handled on its own, in
        /// the dictionary's order. Dispatcher.Invoke runs synchronously, so a "Mute" key handled
        /// earlier has already set isMute by the time a later "Volume" key checks it. The direct
        /// (int) casts need the value to be a boxed int, or they throw.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Console.WriteLine();
            // Every pair is also written to the console before it is handled, so the whole reply
            // shows in the log.
            foreach (KeyValuePair<string, object> kvPair in InData)
            {
      
                Console.WriteLine("Key = {0}, Value = {1}", kvPair.Key, kvPair.Value);
                if (kvPair.Key == "Type")
                {
                    if( (int)kvPair.Value == 0)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                        }
                                    , DispatcherPriority.ApplicationIdle);
                    }
                    else  //VGA
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                        }
                                    , DispatcherPriority.ApplicationIdle);
                        
                    }

                }
                else if (kvPair.Key == "Mute")
                {
                    
                    // The icon shows the action the user can take: when sound is on, the Volume
                    // image appears with the "Mute" tooltip, and when muted, the Mute image
                    // appears with the "Unmute" tooltip.
                    if( (int)kvPair.Value == 0)
                    {
                        isMute = false;
                        this.Dispatcher.Invoke(() =>
                        {
                            System.Windows.Media.ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute));
                            imMute.Source = imageSource;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute"); ;
                        }
                        , DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        isMute = true;
                        this.Dispatcher.Invoke(() =>
                        {
                            System.Windows.Media.ImageSource imageSource2 = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png", UriKind.Absolute));
                            imMute.Source = imageSource2;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                        }
                        , DispatcherPriority.ApplicationIdle);
                    }
                    
                }
                else if (kvPair.Key == "Volume")
                {
                    // Convert.ToInt32 takes any convertible numeric type, unlike the casts used
                    // for the other keys. The value is stored even while muted, but the slider
                    // only moves when not muted, so it keeps its position during mute.
                    Volume_num = Convert.ToInt32(kvPair.Value);
                    this.Dispatcher.Invoke(() =>
                    {
                        if (!isMute)
                        {
                            VolumeSlider.Value = Volume_num;
                        }
                    }
                    , DispatcherPriority.ApplicationIdle);
                }
                else if (kvPair.Key == "RadioBand")
                {
                    // Band codes 2 and 5 map to fixed labels. Any other code takes its label from
                    // Functions.ini through the language service, falling back to "Station Mode".
                    if ((int)kvPair.Value == 2)
                    {
                        m_Setting.m_RadioBand = "2.4 GHz";
                    }
                    else if ((int)kvPair.Value == 5)
                    {
                        m_Setting.m_RadioBand = "5 GHz";
                    }
                    else
                    {
                        // This return leaves the whole handler, not just this key, so any keys
                        // after "RadioBand" in the same reply are not processed when Functions.ini
                        // is missing.
                        if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini")) return;
                        GetIniFile Ip_ini2 = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                        m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(
                            Ip_ini2.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"),
                            "AdminControlPanel", "Station Mode");
                        // The INI reader is disposed only after the label has been read, because
                        // the lookup uses it as an argument.
                        Ip_ini2.Dispose();
                    }
                }
                else if (kvPair.Key == "GetAirViewAddress")
                {
                  
                    // Convert.ToString turns a null value into an empty string, so null and ""
                    // both fail the check below and leave m_AirViewAddress unchanged.
                    String out_dat = Convert.ToString(kvPair.Value);
                    Boolean IsValid = false;
                    if (out_dat != null)
                    {
                        if (!out_dat.Equals(""))
                        {
                            IsValid = true;
                        }
                    }
                    if (IsValid)
                    {
                        BelongingsRecordManaged belongingsRecord = m_Server.GetCurrentLoginRecord();
                        string[] parts = out_dat.Split(':');
                        String m_address = parts[0] + "://" + belongingsRecord.m_Address + ":" + parts[2];
                        m_AirViewAddress = m_address;
                    }
                }
                else if (kvPair.Key == "Res")
                {
                    // Every resolution and aspect item is first reset to black, and the menu is
                    // opened, before the matching items are turned red. This way only the current
                    // choices are highlighted, even after earlier replies.
                    this.Dispatcher.Invoke(() =>
                    {
                        //Recover it       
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


                        AutoRatio.Foreground = new SolidColorBrush(Colors.Black);

                        Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Black);
                        Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Black);
                        Menu16_10.Foreground = new SolidColorBrush(Colors.Black);
                        Menu16_9.Foreground = new SolidColorBrush(Colors.Black);


                        LeftClickMenu.IsOpen = true;
                    }
                    , DispatcherPriority.ApplicationIdle);

                    // Indexes 1 to 15 each highlight one resolution item. Any other value leaves
                    // all resolution items black.
                    switch ((int)kvPair.Value)
                    {
                        case 1: //NTSC
                            this.Dispatcher.Invoke(() =>
                            {
                                r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 2: //PAL
                            this.Dispatcher.Invoke(() =>
                            {
                                r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 3: //480P
                            this.Dispatcher.Invoke(() =>
                            {
                                r_480P.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 4: //576P
                            this.Dispatcher.Invoke(() =>
                            {
                                r_576P.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 5: //720P_50
                            this.Dispatcher.Invoke(() =>
                            {
                                r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 6: //720P_60
                            this.Dispatcher.Invoke(() =>
                            {
                                r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 7: //1080i_50
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 8: //1080i_60
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 9: //1080P_50
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 10: //1080P_60
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 11:
                            this.Dispatcher.Invoke(() =>
                            {
                                r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 12:
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 13:
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 14:
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                        case 15:
                            this.Dispatcher.Invoke(() =>
                            {
                                r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                            }
                             , DispatcherPriority.ApplicationIdle);
                            break;
                    }
                    // Auto ratio is highlighted on top of the resolution, based on the stored
                    // setting rather than the reply.
                    if (m_Setting.AutoRatio)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            AutoRatio.Foreground = new SolidColorBrush(Colors.Red);
                        }
                         , DispatcherPriority.ApplicationIdle);
                    }
                    // Exactly one aspect item is highlighted. Letterbox and 16:10 each have their
                    // own test, and every other AspectRatio value lights 16:9. Menu4_3_Pan is only
                    // ever reset here, never highlighted.
                    if (m_Setting.AspectRatio == (int)AspectRatio.FOURTHREE_LETTERBOX)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Red);
                        }
                         , DispatcherPriority.ApplicationIdle);
                    }
                    else if(m_Setting.AspectRatio == (int)AspectRatio.SIXTEENTEN)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            Menu16_10.Foreground = new SolidColorBrush(Colors.Red);
                        }
                         , DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            Menu16_9.Foreground = new SolidColorBrush(Colors.Red);
                        }
                         , DispatcherPriority.ApplicationIdle);
                    }

                }
            }//end of for
        }
      
        /// <summary>
        /// rRes is not used. The command carries an empty payload, and the answer arrives later in
        /// OnReturnGetRes.
        /// </summary>
        private void getOutputType(int rRes)
        {
            string pbgCommand = "GetOutputType";
            Dictionary<string, object> inData = new Dictionary<string, object>();

            // A non-zero result from IssueTo is treated as failure and only logged; no retry or UI
            // change follows.
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, pbgCommand, inData, new PBCReturnHandler(OnReturnGetRes)) != 0)
            {
                Console.WriteLine("GetOutputType failed!!!");
            }
        }
        /// <summary>
        /// Same pattern as getOutputType: an empty request whose reply is parsed by OnReturnGetRes,
        /// where the "Res" key drives the menu highlighting. rRes is not used.
        /// </summary>
        private void getResolution(int rRes)
        {
            string pbgCommand = "GetResolution";
            Dictionary<string, object> inData = new Dictionary<string, object>();

            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, pbgCommand, inData, new PBCReturnHandler(OnReturnGetRes)) != 0)
            {
                Console.WriteLine("GetResolution failed!!!");
            }
        }
        private void setResolution(int rRes)
        {
            string pbgCommand = "SetResolution";
            Dictionary<string, object> inData = new Dictionary<string, object>();
            inData["Index"] = rRes;
            // No reply handler is passed, so the panel does not refresh its highlighted resolution
            // from this call.
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, pbgCommand, inData) != 0)
            {
                Console.WriteLine("SetResolution failed!!!");
            }
            //這個是備用的，是為了要讓rtd1185去設定
            SendRTD1185Res(rRes);
        }
        /// <summary>
        /// Posts the resolution index under the key "VALUE" with the message name
        /// PM_Desktop_RTD1185_Res, for whichever component is listening for that notification.
        /// </summary>
        public void SendRTD1185Res(int iRes)
        {
            Dictionary<string, object> Data = new Dictionary<string, object>();
            Data.Add("VALUE", iRes);
            string m_message = "PM_Desktop_RTD1185_Res";
            NotificationManagerManaged.defaultNotificationManager().PostNotification(m_message, Data);
        }
        public void RestoreSetting()
        {
            // Extend mode stays allowed only while a default extended display controller exists.
            // The flag can be cleared here but is never set back to true.
            if (isAllowExtendMode && ExtendedDisplayControllerManaged.defaultExtendedDisplayController() == null)
            {
                isAllowExtendMode = false;                
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero without setting handled, so every message passed here is left to the
        /// default processing.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Maps the close command onto the close button's handler. That handler receives null event
        /// args, so it must not read them.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            imClose_MouseLeftButtonDown(this, null);
        }

        /// <summary>
        /// m_UndiscoverNewShareSessionCount counts shares that have arrived but have not been dealt
        /// with. The icon flashes while it is above zero. While the document share panel is
        /// visible, events are ignored and the count does not change. Type values other than 0 and
        /// 1 are ignored.
        /// </summary>
        private void OnDocumentShareEvent(object Sender, int Type, string FromJoiner, uint SessionID, int FileCount, List<string> FilePathes)
        {
            if (InitWindow.IsDocumentSharePanelVisible() == true)
                return;

            if (Type == 0) // receive new document share
            {
                // The animation is started only when the count goes from 0 to 1. Example: two
                // shares arrive, so the count becomes 2 with one animation running. One is
                // rejected and the count drops to 1, so the icon keeps flashing. The second is
                // rejected and the count reaches 0, so the flashing stops. If the window is hidden
                // at the first share, no flashing starts even though the count still rises.
                if (m_UndiscoverNewShareSessionCount == 0 && IsVisible == true)
                {
                    // Opacity fades from 1 to 0 in 0.5 s and back again, so each blink takes one
                    // second and repeats until the animation is cleared.
                    var flashingStory = new DoubleAnimation();
                    flashingStory.From = 1;
                    flashingStory.To = 0;
                    flashingStory.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                    flashingStory.AutoReverse = true;
                    flashingStory.RepeatBehavior = RepeatBehavior.Forever;
                    imDocShare.BeginAnimation(OpacityProperty, flashingStory);
                }
                ++m_UndiscoverNewShareSessionCount;
            }
            else if (Type == 1) // reject new document share
            {
                // The count never goes below zero; a reject with nothing pending is dropped.
                if (m_UndiscoverNewShareSessionCount == 0)
                    return;
                --m_UndiscoverNewShareSessionCount;
                if (m_UndiscoverNewShareSessionCount == 0 && IsVisible == true)
                    imDocShare.BeginAnimation(OpacityProperty, null);
            }
        }

        public ListBox GetAttendeeList()
        {
            // Returns the live ListBox itself, so callers can change its items and selection
            // directly.
            return AttendeeList;
        }

        public string GetJoinerNameInAttendeeList(int index)
        {
            // index must be within AttendeeList.Items, and the item must be a
            // NewAttendeeInfoForListBox, or the call throws.
            return ((NewAttendeeInfoForListBox)AttendeeList.Items.GetItemAt(index)).JoinerName;
        }

        public bool IsAdminInAttendeeList(int index)
        {
            // Uses a substring match: any joiner name that contains m_AdmNameInAttendeeList counts
            // as the admin, not only an exact match. The same index and item-type rules as
            // GetJoinerNameInAttendeeList apply.
            if (((NewAttendeeInfoForListBox)AttendeeList.Items.GetItemAt(index)).JoinerName.Contains(m_AdmNameInAttendeeList) == false)
                return false;
            else
                return true;
        }
    }
}
