/*
 * Drives screen mirroring from the panel window. Menu and image handlers update the shared
 * m_Setting record (aspect ratio, streaming mode, mirror mode). While m_Server reports the sharing
 * status, they also push the change on through small helpers, each of which sends a named command
 * with a dictionary of arguments to m_Server.PlaybackController via m_CommandAssistant.
 * StartMirror and StopMirror run the m_ScreenMirror feature either locally or on the joiner chosen
 * in the attendee list, and m_Presenter records which route was taken so that stopping follows the
 * same one. Server callbacks for joiner changes and remote commands are moved onto the UI thread
 * with Dispatcher.Invoke before they touch controls, and ShowNSSError turns server result codes
 * into localized message boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NSSModel;
using IxroVo;
using System.Net;
using System.Threading;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for PanelForm.xaml
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Each of the four resolution handlers casts one Resolution enum value to int and passes
        /// it to setResolution; they differ only in the value sent.
        /// </summary>
        private void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution((int)Resolution.CG_1024x768);
        }

        private void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution((int)Resolution.CG_1280x800);
        }

        private void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution((int)Resolution.CG_1280x1024);
        }

        private void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution((int)Resolution.CG_1366x768);
        }

        /// <summary>
        /// Picking a ratio from the menu turns automatic ratio selection off, even when the chosen
        /// ratio is already current. A later remote cycle in OnGetCommand then steps on from the
        /// stored value instead of restarting at kRatioDefault.
        /// </summary>
        private void Menu4_3_Letter_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            // The stored ratio is changed, and the receiver told, only when the choice differs
            // from it; choosing the current ratio again sends nothing.
            if (m_Setting.AspectRatio != (int)AspectRatio.FOURTHREE_LETTERBOX)
            {
                m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                // The ratio command goes out only while the server is in the sharing state;
                // otherwise only m_Setting changes.
                if (m_Server.FeatureStatus == (int)NSSServer_RunningStatus.kRS_Sharing)
                {
                    // Thread.Sleep blocks the calling UI thread for two seconds before the command
                    // is sent, so the window does not respond during that pause.
                    Thread.Sleep(2 * 1000);
                    setAspectRatio((int)AspectRatio.FOURTHREE_LETTERBOX);
                }
            }
        }

        /// <summary>
        /// Same steps as the 4:3 letterbox handler, with the SIXTEENTEN value.
        /// </summary>
        private void Menu16_10_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)AspectRatio.SIXTEENTEN)
            {
                m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
                if (m_Server.FeatureStatus == (int)NSSServer_RunningStatus.kRS_Sharing)
                {
                    Thread.Sleep(2 * 1000);
                    setAspectRatio((int)AspectRatio.SIXTEENTEN);
                }
            }
        }

        /// <summary>
        /// Same steps as the 4:3 letterbox handler, with the SIXTEENNINE value.
        /// </summary>
        private void Menu16_9_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)AspectRatio.SIXTEENNINE)
            {
                m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                if (m_Server.FeatureStatus == (int)NSSServer_RunningStatus.kRS_Sharing)
                {
                    Thread.Sleep(2 * 1000);
                    setAspectRatio((int)AspectRatio.SIXTEENNINE);
                }
            }
        }



        /// <summary>
        /// Same steps as the 4:3 letterbox handler, with the FOURTHREE_PAN_SCAN value.
        /// </summary>
        private void Menu4_3_Pan_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != (int)AspectRatio.FOURTHREE_PAN_SCAN)
            {
                m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_PAN_SCAN;
                if (m_Server.FeatureStatus == (int)NSSServer_RunningStatus.kRS_Sharing)
                {
                    Thread.Sleep(2 * 1000);
                    setAspectRatio((int)AspectRatio.FOURTHREE_PAN_SCAN);
                }
            }
        }

        
        /// <summary>
        /// Flips m_bCalStat and sends the new value as "Cal_Statistics" with the
        /// "PMS_Command_Cal_Statistics" command. The flag stays flipped even when the send reports
        /// failure.
        /// </summary>
        private void scShowFPS(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_bCalStat)
            {
                m_bCalStat = false;
            }
            else
            {
                m_bCalStat = true;
            }

            Dictionary<string, object> input1 = new Dictionary<string, object>();
            input1.Add("Cal_Statistics", m_bCalStat);
            // A non-zero return from IssueTo is treated as failure, and the only reaction is a
            // console line.
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "PMS_Command_Cal_Statistics", input1) != 0)
            {
                Console.WriteLine("set audio volume failed!!!");
            }
        }

        /// <summary>
        /// Shows the entry assembly's ExtraVersionInformation text in a message box whose title is
        /// the localized internal-version label.
        /// </summary>
        private void scShowVersion(object sender, ExecutedRoutedEventArgs e)
        {
            // Reads element [0] of the custom attributes directly, so the entry assembly's module
            // must carry at least one ExtraVersionInformationAttribute.
            String mSW_VERSION = ((ExtraVersionInformationAttribute)Assembly.GetEntryAssembly().EntryPoint.ReflectedType.Module.Assembly.GetCustomAttributes(typeof(ExtraVersionInformationAttribute), false)[0]).ExtraVersionInformation;

            // Without Functions.ini in the UI folder no title can be looked up, and no message box
            // is shown at all.
            if (!System.IO.File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile cIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // The key read from the PanelForm section, with the key name itself as the default,
            // goes to GetLanuageString together with the section and an English text.
            string INTERNAL_VERSION = GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue("PanelForm", "INTERNAL_VERSION", "INTERNAL_VERSION"), "PanelForm", "Internal Version");
            // The ini reader is disposed right after its single lookup.
            cIniFile.Dispose();

            MessageBox.Show(mSW_VERSION, INTERNAL_VERSION);
        }

        /// <summary>
        /// Keyboard command that toggles between the two streaming modes and does nothing while no
        /// mirror object exists. Presentation mode maps to TEXT_MODE and video mode to
        /// VIDEOTEXT_MODE. The server is asked first and m_Setting is updated afterwards, so it
        /// records the mode just requested.
        /// </summary>
        private void scChangeMode(object sender, ExecutedRoutedEventArgs e)
        {
            if(m_ScreenMirror == null)
            {
                return;
            }

            if (m_Setting.StreamingMode == (int)StreamMode.PresentationMode)
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.VIDEOTEXT_MODE);
                m_Setting.StreamingMode = (int)StreamMode.VideoMode;
            }
            else
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.TEXT_MODE);
                m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
            }
                
        }

        /// <summary>
        /// Clicking the presentation image shows its pressed "_D" image, resets the video image to
        /// its normal image and records presentation mode. It changes only m_Setting and never
        /// calls ChangeStreamMode.
        /// </summary>
        private void imPresentationMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\PresentationMode_D.png", UriKind.Absolute));
            imPresentationMode.Source = pmImageSource;

            pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\VideoMode.png", UriKind.Absolute));
            imVideoMode.Source = pmImageSource;

            m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
        }

        /// <summary>
        /// On leave, the image keeps its "_D" look only if presentation mode is the stored mode,
        /// which undoes the hover look from MouseEnter on the unselected button.
        /// </summary>
        private void imPresentationMode_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.PresentationMode)
            {
                ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\PresentationMode_D.png", UriKind.Absolute));
                imPresentationMode.Source = pmImageSource;
            }
            else
            {
                ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\PresentationMode.png", UriKind.Absolute));
                imPresentationMode.Source = pmImageSource;
            }
            
        }

        /// <summary>
        /// Hovering always shows the "_D" image; MouseLeave decides whether it stays.
        /// </summary>
        private void imPresentationMode_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\PresentationMode_D.png", UriKind.Absolute));
            imPresentationMode.Source = pmImageSource;
        }

        /// <summary>
        /// Counterpart of the presentation click for video mode: pressed video image, normal
        /// presentation image, video mode stored, and no server call.
        /// </summary>
        private void imVideoMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\VideoMode_D.png", UriKind.Absolute));
            imVideoMode.Source = pmImageSource;

            pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\PresentationMode.png", UriKind.Absolute));
            imPresentationMode.Source = pmImageSource;
            
            m_Setting.StreamingMode = (int)StreamMode.VideoMode;
        }

        /// <summary>
        /// Keeps the "_D" video image only when video mode is stored, otherwise restores the normal
        /// one.
        /// </summary>
        private void imVideoMode_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.VideoMode)
            {
                ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\VideoMode_D.png", UriKind.Absolute));
                imVideoMode.Source = pmImageSource;
            }
            else
            {
                ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\VideoMode.png", UriKind.Absolute));
                imVideoMode.Source = pmImageSource;
            }
        }

        /// <summary>
        /// Hover look for the video image; MouseLeave undoes it when video mode is not selected.
        /// </summary>
        private void imVideoMode_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\VideoMode_D.png", UriKind.Absolute));
            imVideoMode.Source = pmImageSource;
        }

        /// <summary>
        /// Menu form of the mode switch. It returns early when presentation mode is already stored;
        /// otherwise it asks the server for TEXT_MODE and then records presentation mode.
        /// </summary>
        private void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.PresentationMode)
            {
                return;
            }
            

            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.TEXT_MODE);

            m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
            // The zoom-in and specific-area items are shown with black text only outside extend
            // mode and when isAllowZoomIn is set. MenuVideoMode hides MenuZoomIn again.
            if (m_Setting.MirrorMode != (int)Utility.eSSMode.ExtendMode && isAllowZoomIn == true)
            {
                MenuZoomIn.Visibility = System.Windows.Visibility.Visible;
                MirrorSpecificArea.Visibility = System.Windows.Visibility.Visible;
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
            }
            
        }

        /// <summary>
        /// Returns early when video mode is already stored; otherwise it requests VIDEOTEXT_MODE
        /// and records video mode.
        /// </summary>
        private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.StreamingMode == (int)StreamMode.VideoMode)
            {
                return;
            }

            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.VIDEOTEXT_MODE);
            m_Setting.StreamingMode = (int)StreamMode.VideoMode;
            // Only MenuZoomIn is hidden here; MirrorSpecificArea keeps its visibility.
            MenuZoomIn.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Sends "CheckIPAddress" with the value under the key "Index". No reply handler is passed,
        /// so only the send status is checked.
        /// </summary>
        private void checkIPAddress(Int32 rRes)
        {
            string cmd = "CheckIPAddress";
            Dictionary<string, object> input1 = new Dictionary<string, object>();
            input1.Add("Index", rRes);
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, input1) != 0)
            {
                Console.WriteLine("CheckIPAddress failed!!!");
            }
        }

        /// <summary>
        /// Sends "GetOutputType" with an empty argument dictionary. The reply goes to
        /// OnReturnGetRes, the same handler used by getResolution and getRadioBand.
        /// </summary>
        private void getOutputType(Int32 rRes)
        {
            string cmd = "GetOutputType";
            Dictionary<string, object> input1 = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, input1, OnReturnGetRes) != 0)
            {
                Console.WriteLine("GetOutputType failed!!!");
            }
        }

        /// <summary>
        /// getResolution and initRatio send the same "GetResolution" command and differ only in the
        /// reply handler: OnReturnGetRes here, OnInitRatio in initRatio.
        /// </summary>
        private void getResolution()
        {
            string cmd = "GetResolution";
            Dictionary<string, object> input1 = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, input1, OnReturnGetRes) != 0)
            {
                Console.WriteLine("GetResolution failed!!!");
            }
        }

        /// <summary>
        /// Same command as getResolution; the reply goes to OnInitRatio.
        /// </summary>
        private void initRatio()
        {
            string cmd = "GetResolution";
            Dictionary<string, object> input1 = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, input1, OnInitRatio) != 0)
            {
                Console.WriteLine("GetResolution failed!!!");
            }
        }

        /// <summary>
        /// Sends "SetAspectRatio" with the ratio under "Index". Every call in this file sits inside
        /// a check that the server is sharing.
        /// </summary>
        private void setAspectRatio(Int32 rRatio)
        {
            string cmd = "SetAspectRatio";
            Dictionary<string, object> input1 = new Dictionary<string, object>();
            input1.Add("Index", rRatio);
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, input1) != 0)
            {
                Console.WriteLine("SetAspectRatio failed!!!");
            }
        }

        /// <summary>
        /// Sends "GetRadioBand" with no arguments; the reply is handled by OnReturnGetRes.
        /// </summary>
        private void getRadioBand(Int32 rBand)
        {
            string cmd = "GetRadioBand";
            Dictionary<string, object> input1 = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, input1, OnReturnGetRes) != 0)
            {
                Console.WriteLine("GetRadioBand failed!!!");
            }
        }

        /// <summary>
        /// Sends "GetPlayerAttributes" with no arguments; the reply goes to
        /// OnReturnGetPlayerAttributes.
        /// </summary>
        private void getPlayerAttributes()
        {
            string cmd = "GetPlayerAttributes";
            Dictionary<string, object> input1 = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, input1, OnReturnGetPlayerAttributes) != 0)
            {
                Console.WriteLine("GetPlayerAttributes failed!!!");
            }
        }


        /// <summary>
        /// Rebuilds the attendee list from m_Server.Joiners. The entry whose key matches the login
        /// record's owner ID is tagged " (Admin)", selected and shown as presenter. index counts
        /// entries in the order they are added, so it equals the list position of the current item.
        /// </summary>
        private void RefreshAttendeeList()
        {
            int index = 0;
            AttendeeList.Items.Clear();
            foreach (var item in m_Server.Joiners)
            {
                // Both sides are lowered before comparing, so "Room1" and "ROOM1" match; AdminName
                // still keeps the joiner key's own casing.
                string name = item.Key.ToLower();
                string admName = m_Server.GetCurrentLoginRecord().m_OwnerID.ToLower();

                if (name == admName)
                {
                    AdminName = item.Key;

                    string userData = AdminName + " (Admin)";
                    AttendeeList.Items.Add(userData);
                    // index equals the position just added, so the admin entry becomes the
                    // selected row.
                    AttendeeList.SelectedIndex = index; // select current 'text or list' item , index is number of mem.
                    lbPresenterName.Content = AdminName; 
                }
                else
                {
                    AttendeeList.Items.Add(item.Key);
                }

                // Incremented for every joiner, admin or not, so it keeps tracking the list
                // position.
                index++;
            }
        }

        /// <summary>
        /// Handles a command from the other side. Entries are scanned on the UI thread and only the
        /// "index" key acts: "PageUp" and "PageDown" are replayed as key presses, and any other
        /// value cycles the aspect ratio.
        /// </summary>
        private void OnGetCommand(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Dictionary<string, object> input = new Dictionary<string, object>();
            input = InData;

            // Dispatcher.Invoke is synchronous. The calling thread waits until the UI thread
            // reaches ApplicationIdle priority and the body has finished.
            Dispatcher.Invoke(() =>
            {
                foreach (KeyValuePair<string, object> entry in input)
                {
                    Console.WriteLine("Key = {0}, Value = {1}", entry.Key, entry.Value);
                    if (entry.Key == "index")
                    {
                        // The value under "index" must be a string, because the cast here is
                        // direct.
                        string nValue = (string)entry.Value;
                        if (nValue == "PageUp")
                        {
                            // SendWait sends the key to the active window and waits until it has
                            // been processed.
                            System.Windows.Forms.SendKeys.SendWait("{PGUP}");
                        }else if(nValue == "PageDown")
                        {
                            System.Windows.Forms.SendKeys.SendWait("{PGDN}");
                        }
                        else
                        {
                            // In the cycle, leaving auto mode starts at kRatioDefault; otherwise
                            // the ratio steps up by one and, past kRatioMax, wraps to kRatioAuto
                            // with AutoRatio on. Example: with AutoRatio off and AspectRatio at
                            // kRatioMax, one command stores kRatioAuto and sets AutoRatio; the
                            // next stores kRatioDefault and clears it.
                            if (m_Setting.AutoRatio == true)
                            {
                                m_Setting.AspectRatio = (int)AspectRatio.kRatioDefault;
                                m_Setting.AutoRatio = false;
                            }
                            else
                            {
                                m_Setting.AspectRatio += 1;
                                if (m_Setting.AspectRatio > (int)AspectRatio.kRatioMax)
                                {
                                    m_Setting.AspectRatio = (int)AspectRatio.kRatioAuto;
                                    m_Setting.AutoRatio = true;
                                }
                            }
                            // The receiver is told only while sharing; otherwise the cycle changes
                            // m_Setting alone.
                            if (m_Server.FeatureStatus == (int)NSSServer_RunningStatus.kRS_Sharing)
                            {
                                // In auto mode the ratio comes from GetTxAspectRatio and is sent
                                // only when it differs from the stored value. It then overwrites
                                // the kRatioAuto marker stored just above.
                                if (m_Setting.AutoRatio == true)
                                {
                                    int ratio = GetTxAspectRatio();
                                    if (ratio != m_Setting.AspectRatio)
                                    {
                                        setAspectRatio(ratio);
                                        m_Setting.AspectRatio = ratio;
                                    }
                                }
                                else
                                {
                                    // Outside auto mode the stepped value is sent as it is.
                                    setAspectRatio(m_Setting.AspectRatio);
                                }
                            }
                        }
                    }
                }
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Returns the panel to its idle look: background restored, stop disabled, menus set by
        /// control mode and admin status, play button reset, mirror-only items hidden, then
        /// monitor-dependent items via CheckMonitors. A non-admin in conference control returns
        /// early after hiding play, so none of the later steps run for that user, CheckMonitors
        /// included.
        /// </summary>
        public void ResetUI()
        {
            ImageSource pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute));
            imBackground.Source = pmImageSource;
            imStop.IsEnabled =false;

            if ((m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl) && (m_Server.isAdm == false))
            {
                imPlay.Visibility = System.Windows.Visibility.Hidden;
                // Any exception while loading these images is caught and ignored, here and in the
                // matching block below.
                try
                {
                    // When imConnectStatus is visible it gets the disconnect logo; otherwise the
                    // background image is reloaded.
                    if (imConnectStatus.Visibility == System.Windows.Visibility.Visible)
                    {
                        pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Disconnect_logo.png", UriKind.Absolute));
                        imConnectStatus.Source = pmImageSource;
                    }
                    else
                    {
                        pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute));
                        imBackground.Source = pmImageSource;

                    }
                }
                catch
                {

                }
                return;
            }
            else if ((m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl) && m_Server.isAdm == true)
            {
                // An admin in conference control sees the disable-conference and
                // password-management items; basic mode below shows the enable-conference item
                // instead. Any other mode leaves these three menus as they are.
                MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Visible;
                MenuConfCtrl.Visibility = System.Windows.Visibility.Hidden;
                MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Visible;
            }
            else if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_Basic)
            {

                MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Hidden;
                MenuConfCtrl.Visibility = System.Windows.Visibility.Visible;
                MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Hidden;
            }

            // Only an admin can reach this point in conference control mode, since a non-admin
            // returned above; drop and play are shown for them.
            if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl)
            {
                imDrop.Visibility = System.Windows.Visibility.Visible;
                imPlay.Visibility = System.Windows.Visibility.Visible;
            }


            GetIniFile cIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            

            pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play.png", UriKind.Absolute));
            imPlay.Source = pmImageSource;
            // The tooltip key comes from the PanelForm section of Functions.ini, with "PLAY" as
            // its default.
            imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
            imPlay.IsEnabled = true;



            // Advanced options are made visible when allowed; nothing here hides them when not
            // allowed.
            if (isAllowAdvanceSetting == true)
            {
                MenuAdvOptions.Visibility = System.Windows.Visibility.Visible;
            }

            try
            {
                if (imConnectStatus.Visibility == System.Windows.Visibility.Visible)
                {
                    pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Disconnect_logo.png", UriKind.Absolute));
                    imConnectStatus.Source = pmImageSource;
                }
                else
                {
                    pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute));
                    imBackground.Source = pmImageSource;
                }
            }
            catch
            {

            }

            // These three mirroring items are hidden on every reset that gets this far.
            MenuZoomIn.Visibility = System.Windows.Visibility.Hidden;
            MirrorSpecificArea.Visibility = System.Windows.Visibility.Hidden;
            BackToMirror.Visibility = System.Windows.Visibility.Hidden;

            // When mode switching is allowed, its menu is hidden and the stored mode is reset to
            // presentation.
            if (isAllowStreamModeSwitch == true)
            {
                MenuStreamMode.Visibility = System.Windows.Visibility.Hidden;
                m_Setting.StreamingMode = (int)StreamMode.PresentationMode;
            }
            
            MenuCurrentMode.Visibility = System.Windows.Visibility.Hidden;

            MenuPC2TVMode.Visibility = System.Windows.Visibility.Visible;

            CheckMonitors();
        }

        /// <summary>
        /// Shows the mirror/extend display choice only when there is more than one monitor,
        /// isAllowMirrorExtend is set and mirror mode is stored. Otherwise the choice is hidden. In
        /// mirror mode the mirror object is forced to kSM_MirrorMode and the main display is
        /// recorded; in any other mode MenuExtend is shown. Example: one monitor in mirror mode
        /// hides MirrorExtendDisplay and stores MirrorMainDisplay.
        /// </summary>
        private void CheckMonitors()
        {
            if (System.Windows.Forms.SystemInformation.MonitorCount > 1 && isAllowMirrorExtend == true && m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
            {
                MirrorExtendDisplay.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
                {
                    // The mirror object may not exist yet, but the display setting is stored in
                    // either case.
                    if (m_ScreenMirror != null)
                    {
                        m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                    }
                    m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
                }
                else
                {
                    MenuExtend.Visibility = System.Windows.Visibility.Visible;
                }
                MirrorExtendDisplay.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Starts mirroring and shows any error. The feature runs locally unless the server is in
        /// conference control and the selected joiner name differs from this machine's host name;
        /// in that case it is started on that joiner. StartMirrorWithResult takes the same steps
        /// but returns the result instead of showing it.
        /// </summary>
        private void StartMirror()
        {
            bool isWbmsShared = true;
            int result = 0;
            
            // This is an ordinal, case-sensitive string comparison, so a joiner name that differs
            // from Dns.GetHostName() only in case still counts as another joiner.
            if(m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl && TransferredJoinerName != System.Net.Dns.GetHostName())
            {
                isWbmsShared = false;
            }

            Dictionary<string, object> data = new Dictionary<string, object>();
            // The back-channel and remote-cursor flags are added only when
            // IsVersionGreaterThan_EqualTo(1, 0) holds for the login record and
            // isRxControlBackChannel is false.
            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 0) && !NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                data["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                data["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (isWbmsShared)
            {
                // Clearing m_Presenter makes StopMirror later take the local StopFeature path.
                m_Presenter = null;
                // Force is added only on this local path; the joiner path does not pass the data
                // dictionary at all.
                data["Force"] = m_bOverwrite;
                result = m_Server.StartFeature(m_ScreenMirror, data);
            }
            else
            {
                // The joiner is looked up in m_Server.Joiners by the name chosen in the attendee
                // list.
                m_Presenter = (NSSJoiner)m_Server.Joiners[TransferredJoinerName];

                NSSJoiner tmpPresenter = m_Presenter;
                // The status handler moves from the server to the joiner, and is attached before
                // the start call, so it is in place for any change that call raises.
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                result = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror);
                // On a negative result the handler goes back to the server and m_Presenter is
                // cleared, so a later StopMirror uses StopFeature again.
                if (result < 0)
                {
                    tmpPresenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }
                tmpPresenter = null;
            }

            // ShowNSSError ignores 0, so any other result, positive or negative, brings up the
            // warning, while only a negative one undoes the joiner subscription above.
            ShowNSSError(result);
        }

        /// <summary>
        /// Same route selection and subscription handling as StartMirror, but the result is
        /// returned and reporting is left to the caller.
        /// </summary>
        public int StartMirrorWithResult()
        {
            bool isWbmsShared = true;
            int result = 0;
            
            if(m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl && TransferredJoinerName != System.Net.Dns.GetHostName())
            {
                isWbmsShared = false;
            }

            Dictionary<string, object> data = new Dictionary<string, object>();
            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 0) && !NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                data["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                data["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (isWbmsShared)
            {
                m_Presenter = null;
                data["Force"] = m_bOverwrite;
                result = m_Server.StartFeature(m_ScreenMirror, data);
            }
            else
            {
                // On the joiner path m_Presenter stays set on success, which makes
                // StopMirrorWithResult use StopJoinerFeature.
                m_Presenter = (NSSJoiner)m_Server.Joiners[TransferredJoinerName];

                NSSJoiner tmpPresenter = m_Presenter;
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                result = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror);
                if (result < 0)
                {
                    tmpPresenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }
                tmpPresenter = null;
            }

            return result;
        }
        /// <summary>
        /// Used by EnablePresentationMode for the excludeConfigFromList and hasMMTGen9 checks.
        /// </summary>
        private TalviVel.UtilityManager m_UtilityManager = new TalviVel.UtilityManager();
        /// <summary>
        /// Chooses encoder settings for presentation or normal streaming and posts them as
        /// notifications; nothing happens when excludeConfigFromList returns true. With kHasMFX264
        /// set, presentation picks the named filter and MFX264 encoder configs and normal mode uses
        /// VSCONFIG_DEFAULT for both. Without it, rate control is CBR for presentation and VBR
        /// otherwise. Both modes store the PowerPoint and DisableAero flags, and the Aero flag is
        /// posted last.
        /// </summary>
        private void EnablePresentationMode(bool bPresentationMode)
        {
            if (m_UtilityManager.excludeConfigFromList())
            {
                return;
            }
            bool bHw = false;
            string VSP_CONFIG_NAME = VSCONFIG_DEFAULT;
            string VS_CONFIG_NAME = VSCONFIG_DEFAULT;
            Dictionary<string, object> properties = new Dictionary<string, object>();

            PropertyManagerManaged propertyMgr = PropertyManagerManaged.defaultPropertyManager();
            string propertyName = NSSModel.Property.kHasMFX264;
            // result starts as false and is passed by ref; the cast below requires that it still
            // holds a bool afterwards.
            object result = false;
            propertyMgr.GetProperty(propertyName, ref result);
            bool hasMFX264 = (bool)result;
            if (hasMFX264)
            {
                bHw = true;
            }

            if (bPresentationMode)
            {
                if (bHw)
                {
                    VSP_CONFIG_NAME = "VSP_Filter_IPPNV12";
                    VS_CONFIG_NAME = "VideoStream_Encoder_Video_MFX264";
                }
                else
                {
                    properties.Add(NSSModel.Option.kRateControl, (int)MultiFrameHwAVC_RateControlMethod.kPMRC_Method_CBR);
                }
                m_Setting.m_bPowerPointPresentationMode = true;
                m_Setting.m_bDisableAero = true;
            }
            else
            {
                if (bHw)
                {
                    VSP_CONFIG_NAME = VSCONFIG_DEFAULT;
                    VS_CONFIG_NAME = VSCONFIG_DEFAULT;
                }
                else
                {
                    properties.Add(NSSModel.Option.kRateControl, (int)MultiFrameHwAVC_RateControlMethod.kPMRC_Method_VBR);
                }
                m_Setting.m_bPowerPointPresentationMode = false;
                m_Setting.m_bDisableAero = false;
            }
            NotificationManagerManaged notificationMgr = NotificationManagerManaged.defaultNotificationManager();
            
                // There are three routes. The hardware route posts the encoder name, then the
                // filter name, each as "VALUE" in its own dictionary. The hasMMTGen9 route posts
                // the default encoder name with the rate-control entry already in properties. The
                // last route posts option flags with kPMVEO_Disable_DXVA2_MMX set under the
                // option-set name, also alongside that rate-control entry.
                if (bHw)
                {
                    // m_bEnableHWEncoder is set here only; the other routes leave it as it was.
                    m_Setting.m_bEnableHWEncoder = true;
                    properties.Add("VALUE", VS_CONFIG_NAME);
                    notificationMgr.PostNotification(VSPConfig.kVideoEncoderName, properties);

                    // A new dictionary, so the filter notification carries only its own VALUE and
                    // not the encoder name.
                    properties = new Dictionary<string, object>();
                    properties.Add("VALUE", VSP_CONFIG_NAME);
                    notificationMgr.PostNotification(VSPConfig.kFilterName, properties);
                }
                else if(m_UtilityManager.hasMMTGen9())
                {
                    properties.Add("VALUE", VS_CONFIG_NAME);
                    notificationMgr.PostNotification(VSPConfig.kVideoEncoderName, properties);
                }
                else
                {
                    uint pmvideo_encoder_option = 0;
                    pmvideo_encoder_option |= PMVideo_EncoderOptions.kPMVEO_Disable_DXVA2_MMX;
                    properties.Add(NSSModel.Option.kVideoEncoderOptionFlags, pmvideo_encoder_option);
                    string videoStreamConfigOptionSetName = VSPConfig.kPMVideoEncoderOptionSetName;
                    notificationMgr.PostNotification(videoStreamConfigOptionSetName, properties);
                }
            

            // A fresh dictionary for the Aero notification, carrying the flag set above: true for
            // presentation mode, false otherwise.
            properties = new Dictionary<string, object>();
            properties.Add("VALUE", m_Setting.m_bDisableAero);
            notificationMgr.PostNotification(Notification.kDisableAero, properties);

            
            
        }

        /// <summary>
        /// The suspend result is only written to the debug output; no message box is shown.
        /// </summary>
        private void SuspendMirror()
        {
            int result = m_Server.SuspendFeature(m_ScreenMirror);
            PMSystem.OutputDebugMessage_F("PanelForm - SuspendMirror - result = {0}", result);
        }
        private void ResumeMirror()
        {
            // The resume result is not checked.
            m_Server.ResumeFeature(m_ScreenMirror);
        }

        /// <summary>
        /// Stops through the route StartMirror chose: StopFeature when m_Presenter is null,
        /// StopJoinerFeature otherwise. Only negative results are shown, and m_Presenter and the
        /// status subscription are left unchanged here.
        /// </summary>
        public void StopMirror()
        {
            int result = 0;
            if (m_Presenter == null)
            {
                result = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                result = m_Server.StopJoinerFeature(m_Presenter, m_ScreenMirror);
            }

            if (result < 0)
            {
                ShowNSSError(result);
            }
        }

        /// <summary>
        /// Same route choice as StopMirror, returning the result without showing it.
        /// </summary>
        public int StopMirrorWithResult()
        {
            int result = 0;
            if (m_Presenter == null)
            {
                result = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                result = m_Server.StopJoinerFeature(m_Presenter, m_ScreenMirror);
            }

            return result;
        }

        /// <summary>
        /// A selection sets TransferredJoinerName and the presenter label, hides the list and
        /// restores the drop image. With no selection (index -1) the name falls back to AdminName
        /// and the label is left as it was.
        /// </summary>
        private void AttendeeList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (AttendeeList.SelectedIndex != -1)
            {
                string userData = AttendeeList.SelectedItem.ToString();

                // The tagged entry holds AdminName plus " (Admin)", so matching that whole entry
                // recovers the bare name to send; a joiner whose name only contains it stays.
                if (userData == AdminName + " (Admin)") // remove 'admin' title to send message.
                    TransferredJoinerName = AdminName;
                else
                    TransferredJoinerName = userData;

                lbPresenterName.Content = TransferredJoinerName;
            }
            else
            {
                TransferredJoinerName = AdminName;
            }
            // The list closes after every selection change, including one to no selection.
            AttendeeList.Visibility = System.Windows.Visibility.Hidden;
            ImageSource pmImageSource;
            // A failure while loading the drop image is caught and ignored.
            try
            {
                pmImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Drop.png", UriKind.Absolute));
                imDrop.Source = pmImageSource;
            }
            catch
            {

            }
            
        }
        
        /// <summary>
        /// Turns a non-zero server result into a localized warning box; 0 does nothing. When
        /// Functions.ini is missing, neither the box nor ShowUp happens. Codes listed below become
        /// "Error Code(result): text"; any other code shows only the localized Error label.
        /// </summary>
        private void ShowNSSError(int result)
        {
            string UI_SECTION = "PanelForm";
            if (result != 0)
            {
                if (!System.IO.File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    return;
                }

                GetIniFile cIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string WARNING = GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "WARNING", "WARNING"), UI_SECTION, "Warning");
                string ERROR = GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "ERROR", "ERROR"), UI_SECTION, "Error");
                string ERROR_CODE = GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "ERROR_CODE", "ERROR_CODE"), UI_SECTION, "Error Code");

                // Each case builds the same prefix from ERROR_CODE and the numeric result, then
                // appends the text looked up under that code's key.
                switch (result)
                {
                    case (int)NSSServerErrorEnum.kNSSERROR_ARGUMENT_ERROR:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_ARGUMENT_ERROR_WARNING", "KNSSERROR_ARGUMENT_ERROR_WARNING"), UI_SECTION, "-Argument error");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_FEATURE_EXIT:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_FEATURE_EXIT_WARNING", "KNSSERROR_FEATURE_EXIT_WARNING"), UI_SECTION, "-Feature exist");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_FEATURE_NOT_SUPPORT:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING"), UI_SECTION, "-Feature not support");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_GENERIC_ERROR:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_GENERIC_ERROR_WARNING", "KNSSERROR_GENERIC_ERROR_WARNING"), UI_SECTION, "-Generic error");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_JOINER_NOT_EXIST:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_JOINER_NOT_EXIST_WARNING", "KNSSERROR_JOINER_NOT_EXIST_WARNING"), UI_SECTION, "-Joiner not exist");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_OTHER_TASK_IN_PROGRESS:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING"), UI_SECTION, "-Other task in progress");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_PRESENTER_EXIST:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_PRESENTER_EXIST_WARNING", "KNSSERROR_PRESENTER_EXIST_WARNING"), UI_SECTION, "-Occupied!\nPlease Wait....");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_PRESENTER_NOT_EXIST:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "KNSSERROR_PRESENTER_NOT_EXIST_WARNING"), UI_SECTION, "-Presenter not exist");
                        break;
                    case (int)NSSServerErrorEnum.kNSSERROR_FAILED_TO_SEND_COMMAND:
                        ERROR = ERROR_CODE + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(cIniFile.GetStrValue(UI_SECTION, "MESSAGEBOX_KNSSERROR_FAILED_TO_SEND_COMMAND", "KNSSERROR_FAILED_TO_SEND_COMMAND"), UI_SECTION, "-Failed to send command");
                        break;

                }

                cIniFile.Dispose();
                // The box is modal and owned by this window, so ShowUp runs only after the user
                // closes it.
                MessageBox.Show(this, ERROR, WARNING, MessageBoxButton.OK, MessageBoxImage.None);
                ShowUp();
            }
        }

        /// <summary>
        /// Joiner change events are handled on the UI thread at idle priority: added entries go to
        /// AddJoiners, removed ones to RemoveJoiners, and other states are ignored.
        /// </summary>
        void OnJoinersChanged(object Sender, int State, Dictionary<string, object> changeList)
        {
            Dispatcher.Invoke(() =>
            {

                if (State == (int)NSSServerEvents.kEventAdded)
                {
                    AddJoiners(changeList);
                }
                else if (State == (int)NSSServerEvents.kEventRemoved)
                {
                    RemoveJoiners(changeList);
                }
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Appends each key of the change list to AttendeeList. The values are not read, and unlike
        /// RefreshAttendeeList no admin tag or selection is applied.
        /// </summary>
        private void AddJoiners(Dictionary<string, object> changeList)
        {
            
            foreach (KeyValuePair<string, object> item in changeList)
            {
                AttendeeList.Items.Add(item.Key);
            }

        }
    }
}
