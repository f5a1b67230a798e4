/*
 * Keeps the admin window's attendee list, its desktop previews and its playback-controller
 * settings in step with the server. Join and leave events are passed to the UI thread, where
 * AddJoiners and RemoveJoiners update AttendeeList, the dongle LEDs and the joiner count label.
 * When the admin selects an attendee, a JoinerPreviewer is taken from the m_DesktopPreviewers
 * cache or created and started; RemoveJoiners later takes it out of that cache. Commands go
 * through m_CommandAssistant.IssueTo to m_Server.PlaybackController, and the replies to the get
 * commands come back in OnReturnGetRes. That handler updates m_Setting, isMute and Volume_num, and
 * colours the active resolution and aspect ratio in LeftClickMenu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NSSModel;
using IxroVo;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using System.IO;
using System.Windows.Controls.Ribbon;
using Microsoft.Win32;


namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class AdminControlPanel : Window
    {
        /// <summary>
        /// Sends "SetAspectRatio" to the playback controller with the ratio under the key "Index".
        /// No reply handler is attached, and a nonzero IssueTo result is only written to the
        /// console.
        /// </summary>
        private void setAspectRatio(int rRatio)
        {
            string PC = "SetAspectRatio";
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["Index"] = rRatio;
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, PC, d, 0, false, false) != 0)
            {
                System.Console.WriteLine("SetAspectRatio failed!!!");
            }
        }
        /// <summary>
        /// The MirrorExtendDisplay menu is shown only when all three hold: more than one monitor,
        /// isAllowMirrorExtend is true and MirrorMode equals False. Every other case collapses it.
        /// Example: one monitor with MirrorMode False falls to the else branch, which forces mirror
        /// mode and MirrorMainDisplay.
        /// </summary>
        private void CheckMonitors()
        {
            if (System.Windows.Forms.SystemInformation.MonitorCount > 1 && isAllowMirrorExtend == true && m_Setting.MirrorMode == (int)eBoolType.False)
            {
                MirrorExtendDisplay.Visibility = Visibility.Visible;
            }
            else
            {
                if (m_Setting.MirrorMode == (int)eBoolType.False)
                {
                    // m_ScreenMirror may still be null here, so only the feature's mode change is
                    // guarded; the MirrorDisplay setting below is stored either way.
                    if (m_ScreenMirror != null)
                    {
                        (m_ScreenMirror as NSSModel.NSSScreenMirror).CurrentMode = NSSModel.NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                    }
                    m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
                }
                else
                {
                    // When MirrorMode is not False, the extend menu item is shown instead of
                    // changing the mirror state.
                    MenuExtend.Visibility = Visibility.Visible;
                }

                MirrorExtendDisplay.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Answers the server's request for a feature object. Only the screen-mirror id is bound,
        /// to m_ScreenMirror; any other id leaves bindingFeature as the caller passed it.
        /// </summary>
        private void OnNSSServerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
            {
                bindingFeature = (NSSFeature)m_ScreenMirror;
            }
        }

        /// <summary>
        /// The joiner that raised the request becomes m_Presenter. The shared status handler is
        /// moved from the server to that joiner, so feature status changes are then received from
        /// the presenter. Removing a handler that is not subscribed has no effect in C#.
        /// </summary>
        private void OnJoinerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            m_Presenter = (NSSJoiner)Sender;
            m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
            m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;


            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
                bindingFeature = (NSSFeature)m_ScreenMirror;
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the raising thread until the UI thread runs the update at
        /// ApplicationIdle priority, so AttendeeList is only touched on the UI thread. States other
        /// than Join and Leave are ignored.
        /// </summary>
        private void OnJoinersChanged(object Sender, int State, Dictionary<string, object> changeList)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (State == (int)NSSServer.JoinerState.kNSSServer_JoinerState_Join)
                {
                    AddJoiners(changeList);
                }
                else if (State == (int)NSSServer.JoinerState.kNSSServer_JoinerState_Leave)
                {
                    RemoveJoiners(changeList);
                }
            }), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Appends one list entry per key in changeList, then recomputes the count label. If
        /// Functions.ini is missing, the method returns before adding any entry or changing the
        /// label.
        /// </summary>
        private void AddJoiners(Dictionary<string, object> changeList)
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini")) return;
            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            // The ini value is used as a language key, with "Joiner" or "Joiners" as the fallback
            // text when no translation exists.
            string showJoinerCountAdd = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("AdminControlPanel", "LABEL_JOINER", "JOINER"), "AdminControlPanel", "Joiner");
            string showJoinerCountAdds = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("AdminControlPanel", "LABEL_JOINERCOUNT", "JOINERS"), "AdminControlPanel", "Joiners");
            // The ini reader is disposed as soon as both label strings are read, before the loop.
            FunctionsIni.Dispose();
            foreach (KeyValuePair<string, object> entry in changeList)
            {
                
                // Each key is a joiner id. JoinerName keeps the full key, because RemoveJoiners
                // and ChangeAttendeeStatusInAttendeeList match on it exactly. New entries start
                // with no status icon.
                NewAttendeeInfoForListBox infoForListBox = new NewAttendeeInfoForListBox();
                infoForListBox.JoinerName = entry.Key;
                infoForListBox.InfoPicPath = null;
                // The displayed name is the getSubString result, or the full key when that result
                // is null.
                if (getSubString(entry.Key) == null)
                {
                    infoForListBox.AttendListJoinerName = entry.Key;
                }
                else
                {
                    infoForListBox.AttendListJoinerName = getSubString(entry.Key);
                }
                AttendeeList.Items.Add(infoForListBox);

                #region Led Control
                // Dongle LEDs are driven only in ViewShare mode. A Host role lights the Ring LED
                // instead of its own, and None lights nothing.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    Utility.eRole roleEnum = GetRoleEnumValue(infoForListBox.JoinerName);
                    if (roleEnum != Utility.eRole.None)
                    {
                        if (roleEnum == Utility.eRole.Host)
                        {
                            DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_ON);
                        }
                        else
                        {
                            DongleControl.SetDongleLed(roleEnum, Utility.eLedAction.LED_ON);
                        }
                    }
                }
                #endregion
            }

            // The count comes from m_Server.Joiners rather than from AttendeeList. Example: 1
            // joiner gives "1 " plus the singular label, and 3 gives "3 " plus the plural. A count
            // of 0 also takes the plural branch. The label text is appended only when
            // joinerCountType is false.
            if (m_Server.Joiners.Count == 1)
            {
                lbJoinerCount.Content = "1";
                if (joinerCountType == false)
                    lbJoinerCount.Content = lbJoinerCount.Content + " " + showJoinerCountAdd;
            }
            else
            {
                lbJoinerCount.Content = m_Server.Joiners.Count.ToString();
                if (joinerCountType == false)
                    lbJoinerCount.Content = lbJoinerCount.Content + " " + showJoinerCountAdds;
            }
        }

        /// <summary>
        /// Removes the entries for departing joiners, whose changeList values are cast to NSSJoiner
        /// and matched by JoinerID. It also releases their previewers, turns their LEDs off and
        /// recomputes the count label. A missing Functions.ini returns before any of this happens.
        /// </summary>
        private void RemoveJoiners(Dictionary<string, object> changeList)
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini")) return;
            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string showJoinerCountAdd = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("AdminControlPanel", "LABEL_JOINER", "JOINER"), "AdminControlPanel", "Joiner");
            string showJoinerCountAdds = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("AdminControlPanel", "LABEL_JOINERCOUNT", "JOINERS"), "AdminControlPanel", "Joiners");
            FunctionsIni.Dispose();
            foreach (KeyValuePair<string, object> entry in changeList)
            {
                NewAttendeeInfoForListBox infoForListBox = null;
                NSSJoiner joiner = (NSSJoiner)entry.Value;
                // foundList, not infoForListBox, decides the removal, because infoForListBox still
                // holds the last item scanned when nothing matched.
                bool foundList = false;
                foreach (NewAttendeeInfoForListBox i in AttendeeList.Items)
                {
                    infoForListBox = (NewAttendeeInfoForListBox)i;
                    if (infoForListBox.JoinerName == joiner.JoinerID)
                    {
                        foundList = true;
                        break;
                    }
                }
                if (foundList == true)
                {
                    // The joiner's previewer is always taken out of the cache. It is stopped only
                    // if it is the one currently shown, and a cached previewer that is not current
                    // is dropped without StopPreview.
                    JoinerPreviewer joinerPreviewer = ReleaseDesktopPreviewer(joiner.JoinerID);
                    if (joinerPreviewer != null && m_CurrentPreviewer == joinerPreviewer)
                    {
                        m_CurrentPreviewer.StopPreview();
                        m_CurrentPreviewer = null;
                    }
                    AttendeeList.Items.Remove(infoForListBox);

                    #region Led Control
                    // Mirrors the LED logic in AddJoiners with LED_OFF, including the Host-to-Ring
                    // mapping.
                    if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                    {
                        Utility.eRole roleEnum = GetRoleEnumValue(infoForListBox.JoinerName);
                        if (roleEnum != Utility.eRole.None)
                        {
                            if (roleEnum == Utility.eRole.Host)
                            {
                                DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_OFF);
                            }
                            else
                            {
                                DongleControl.SetDongleLed(roleEnum, Utility.eLedAction.LED_OFF);
                            }
                        }
                    }
                    #endregion
                }
            }

            // Same count and label rule as in AddJoiners, read after the server's joiner
            // collection has changed.
            if (m_Server.Joiners.Count == 1)
            {
                lbJoinerCount.Content = "1";
                if (joinerCountType == false)
                    lbJoinerCount.Content = lbJoinerCount.Content + " " + showJoinerCountAdd;
            }
            else
            {
                lbJoinerCount.Content = m_Server.Joiners.Count.ToString();
                if (joinerCountType == false)
                    lbJoinerCount.Content = lbJoinerCount.Content + " " + showJoinerCountAdds;
            }
        }

        /// <summary>
        /// Reply handler that ignores both dictionaries.
        /// </summary>
        private void OnReturnSetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
        }

        /// <summary>
        /// Previews the selected attendee's desktop, and only for the admin. A cleared selection
        /// (-1) and a reselection of the index stored in m_AdmPanel_UserIndex both return early, so
        /// a running preview is not restarted.
        /// </summary>
        private void AttendeeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(m_Server.isAdm == false)
            {
                return;
            }

            if (AttendeeList.SelectedIndex == -1)
                return;

            if (m_AdmPanel_UserIndex == AttendeeList.SelectedIndex)
                return;

            m_AdmPanel_UserIndex = AttendeeList.SelectedIndex;

            // The previous preview is stopped before anything else is checked, so selecting the
            // admin's own entry or a joiner whose previewer can't be created leaves no preview
            // running.
            if (m_CurrentPreviewer != null)
            {
                m_CurrentPreviewer.StopPreview();
                m_CurrentPreviewer = null;
            }

            string adminName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;
            // The admin's own entry is found by substring match on m_AdmNameInAttendeeList. It has
            // no preview, and the refresh button is disabled.
            if (adminName.Contains(m_AdmNameInAttendeeList) == true)
            {
                imRefresh.IsEnabled = false;
                return;
            }

            // Returns the cached previewer for this joiner or a newly initialised one, or null
            // when Init fails.
            JoinerPreviewer joinerPreviewer = GetDesktopPreviewer(adminName); ;
            if (joinerPreviewer == null)
            {
                imRefresh.IsEnabled = false;
                return;
            }
            else
            {
                // The preview is drawn on imPreviewCanvas using AdminPreviewRefreshScheme. Only a
                // successful start makes it m_CurrentPreviewer and enables refresh. On failure the
                // previewer stays in the cache, so the next selection reuses it.
                if (joinerPreviewer.StartPreview(imPreviewCanvas, AdminPreviewRefreshScheme))
                {
                    imRefresh.IsEnabled = true;
                    m_CurrentPreviewer = joinerPreviewer;
                }
                else
                {
                    joinerPreviewer = null;
                    imRefresh.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Looks up the cache, where a missing key throws KeyNotFoundException that is swallowed
        /// and leaves the local null. If nothing is cached, it builds a previewer from the server's
        /// PM player and playback controller. The new previewer is cached only if Init returns
        /// true, so a failed Init is tried again on the next call.
        /// </summary>
        private JoinerPreviewer GetDesktopPreviewer(string JoinerID)
        {
            JoinerPreviewer joinerPreviewer = null;
            try
            {
                joinerPreviewer = m_DesktopPreviewers[JoinerID];
            }
            catch (KeyNotFoundException)
            {
            }
            if (joinerPreviewer != null)
            {
                return joinerPreviewer;
            }
            else
            {
                joinerPreviewer = new JoinerPreviewer(JoinerID, m_Server.GetPMSystem().m_PMPlayer, m_Server.PlaybackController);
                if (joinerPreviewer == null)
                    return null;
                if (joinerPreviewer.Init() == false)
                {
                    joinerPreviewer = null;
                    return null;
                }
                m_DesktopPreviewers[JoinerID] = joinerPreviewer;
                return joinerPreviewer;
            }
        }

        /// <summary>
        /// Takes the joiner's previewer out of the cache and returns it without stopping it, so
        /// stopping is the caller's job. It returns null when none was cached.
        /// </summary>
        private JoinerPreviewer ReleaseDesktopPreviewer(string JoinerID)
        {
            JoinerPreviewer joinerPreviewer = null;
            try
            {
                joinerPreviewer = m_DesktopPreviewers[JoinerID];
            }
            catch (KeyNotFoundException)
            {
            }
            if (joinerPreviewer == null)
            {
                return null;
            }
            else
            {
                m_DesktopPreviewers.Remove(JoinerID);
                return joinerPreviewer;
            }
        }
        #region Event Handling

        /// <summary>
        /// Shows a modal warning for a nonzero NSS result; 0 shows nothing. The text is the
        /// localized "Error Code :" prefix, the numeric code and a localized suffix. Example: for
        /// kNSSError_Argument the fallback text reads "Error Code :" then the number then
        /// "-Argument error". A result with no case keeps the plain localized "Error" label. If
        /// Functions.ini is missing, nothing is shown.
        /// </summary>
        private void ShowNSSError(int result)
        {
            if (result != 0)
            {
                string FunctionsTag = "AdminControlPanel";
                if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini")) return;
                GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                string showWarning = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "WARNING", "WARNING"), FunctionsTag, "Warning");
                string showError = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "ERROR", "ERROR"), FunctionsTag, "Error");
                string showErrorCode = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "ERROR_CODE", "ERROR_CODE"), FunctionsTag, "Error Code :");
                switch (result)
                {
                    case NSSError.kNSSError_Argument:
                        showError = showErrorCode + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_ARGUMENT_ERROR_WARNING", "KNSSERROR_ARGUMENT_ERROR_WARNING"), FunctionsTag, "-Argument error");
                        break;
                    case NSSError.kNSSError_FeatureExist:
                        showError = showErrorCode + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_FEATURE_EXIT_WARNING", "KNSSERROR_FEATURE_EXIT_WARNING"), FunctionsTag, "-Feature exist");
                        break;
                    case NSSError.kNSSError_FeatureNotSupport:
                        showError = showErrorCode + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING"), FunctionsTag, "-Feature not support");
                        break;
                    case NSSError.kNSSError_Generic:
                        showError = showErrorCode + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_GENERIC_ERROR_WARNING", "KNSSERROR_GENERIC_ERROR_WARNING"), FunctionsTag, "-Generic error");
                        break;
                    case NSSError.kNSSError_JoinerNotExist:
                        showError = showErrorCode + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_JOINER_NOT_EXIST_WARNING", "KNSSERROR_JOINER_NOT_EXIST_WARNING"), FunctionsTag, "-Joiner not exist");
                        break;
                    case NSSError.kNSSError_OtherTaskInProgress:
                        showError = showErrorCode + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING"), FunctionsTag, "-Other task in progress");
                        break;
                    // The presenter-exist case logs its code to debug output and shows only the
                    // localized "occupied, please wait" text, with no code in it.
                    case NSSError.kNSSError_PresenterExist:
                        PMSystem.OutputDebugMessage_F("Error Code :" + result.ToString() + "-Presenter exist");
                        showError = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_PRESENTER_EXIST_WARNING", "KNSSERROR_PRESENTER_EXIST_WARNING"), FunctionsTag, "-Occupied!\nPlease Wait....");
                        break;
                    case NSSError.kNSSError_PresenterNotExist:
                        showError = showErrorCode + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionsTag, "MESSAGEBOX_KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "KNSSERROR_PRESENTER_NOT_EXIST_WARNING"), FunctionsTag, "-Presenter not exist");
                        break;
                    default:
                        break;
                }
                // The ini reader is disposed before the modal box blocks this thread.
                FunctionsIni.Dispose();
                System.Windows.MessageBox.Show(showError, showWarning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // Show is called after the message box has been closed.
                Show();
            }
        }

        /// <summary>
        /// Sets or clears the play icon on one attendee entry. A null Attendee refers to the
        /// admin's own entry. The match here uses exact equality on JoinerName, not the substring
        /// test used elsewhere.
        /// </summary>
        private void ChangeAttendeeStatusInAttendeeList(NSSJoiner Attendee, int Status)
        {
            NewAttendeeInfoForListBox infoForListBox = null;
            string joinerName = null;
            if (Attendee == null)
                joinerName = m_AdmNameInAttendeeList;
            else
                joinerName = Attendee.JoinerID;
            foreach (Object o in AttendeeList.Items)
            {
                infoForListBox = (NewAttendeeInfoForListBox)o;
                if (infoForListBox.JoinerName == joinerName)
                    break;
            }
            // infoForListBox is null here only when AttendeeList is empty.
            if (infoForListBox == null) return;

            // kJS_StartPriview shows the play.png icon from the application's UI folder and
            // kJS_StopPriview clears it; any other status leaves the icon as it is.
            if (Status == (int)eJoinerStatus.kJS_StartPriview)
                infoForListBox.InfoPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Status\play.png"));
            else if (Status == (int)eJoinerStatus.kJS_StopPriview)
                infoForListBox.InfoPicPath = null;
        }

        #endregion
        /// <summary>
        /// Reply handler for GetOutputType and GetResolution. It reads the reply keys from InData,
        /// logs every pair to the console and handles each key on its own. UI changes run through
        /// synchronous Dispatcher.Invoke calls, while isMute and Volume_num are set on the calling
        /// thread.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            System.Console.WriteLine();
            foreach(KeyValuePair<string, object> entry in InData)
            {
                System.Console.WriteLine("Key = {0}, Value = {1}", entry.Key, entry.Value);
                // The stored value is the inverse of the reply: a reply of False sets
                // ResolutionType to True, and any other value sets it to False.
                if (entry.Key == "Type")
                {
                    // The (int) cast unboxes, so the value must be a boxed int; any other type
                    // throws InvalidCastException.
                    if ((int)entry.Value == (int)eBoolType.False)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            m_Setting.ResolutionType = (int)eBoolType.True;
                        }), DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            m_Setting.ResolutionType = (int)eBoolType.False;
                        }), DispatcherPriority.ApplicationIdle);
                    }
                }
                else if (entry.Key == "Mute")
                {
                    // isMute is set before the icon update. The icon and tooltip show the action a
                    // click would take, so an unmuted state shows Volume.png with the "Mute"
                    // tooltip.
                    if ((int)entry.Value == (int)eBoolType.False)
                    {
                        isMute = false;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ImageSource imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Volume.png", UriKind.Absolute));
                            imMute.Source = imgSource;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                        }), DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        isMute = true;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ImageSource imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Mute.png", UriKind.Absolute));
                            imMute.Source = imgSource;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                        }), DispatcherPriority.ApplicationIdle);
                    }
                }
                else if (entry.Key == "Volume")
                {
                    // Convert.ToInt32 accepts any convertible value, unlike the unboxing casts
                    // used for the other keys. The slider is updated only while unmuted, but
                    // Volume_num always keeps the reported level.
                    Volume_num = System.Convert.ToInt32(entry.Value);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (!isMute)
                        {
                            VolumeSlider.Value = Volume_num;
                        }
                    }), DispatcherPriority.ApplicationIdle);
                }
                else if (entry.Key == "RadioBand")                     //Radio Band
                {
                    // The band code 2 becomes "2.4 GHz" and 5 becomes "5 GHz". Any other code
                    // becomes the localized station-mode text.
                    if ((int)entry.Value == 2)
                    {
                        m_Setting.m_RadioBand = "2.4 GHz";
                    }
                    else if ((int)entry.Value == 5)
                    {
                        m_Setting.m_RadioBand = "5 GHz";
                    }
                    else
                    {
                        // This return leaves OnReturnGetRes entirely, so the InData entries after
                        // RadioBand are not processed.
                        if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini")) return;
                        GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                        m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"), "AdminControlPanel", "Station Mode");
                        FunctionsIni.Dispose();
                    }
                }
                else if (entry.Key == "Res")
                {
                    // Every resolution and ratio item is first reset to black and the menu is
                    // opened. Because Invoke is synchronous, this reset finishes before the red
                    // highlights below are applied.
                    this.Dispatcher.Invoke(new Action(() =>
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
                        AutoRatio.Foreground = new SolidColorBrush(Colors.Black);
                        Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Black);
                        Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Black);
                        Menu16_10.Foreground = new SolidColorBrush(Colors.Black);
                        Menu16_9.Foreground = new SolidColorBrush(Colors.Black);

                        LeftClickMenu.IsOpen = true;

                    }), DispatcherPriority.ApplicationIdle);
                    // Only the item matching the reported resolution turns red. A value that
                    // matches no eRes case leaves every resolution item black.
                    switch ((int)entry.Value)
                    {
                        case (int)eRes.NTSC:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.PAL:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r480P:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_480P.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r576P:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_576P.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r720P_50:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r720P_60:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1080i_50:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1080i_60:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1080P_50:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1080P_60:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r800X600:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1024X768:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1280X800:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1280X1024:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                        case (int)eRes.r1366X768:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                            }), DispatcherPriority.ApplicationIdle);
                            break;
                    }
                    // AutoRatio is highlighted in addition to the fixed ratio, not instead of it.
                    if (m_Setting.AutoRatio == true)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            AutoRatio.Foreground = new SolidColorBrush(Colors.Red);
                        }), DispatcherPriority.ApplicationIdle);
                    }
                    // Only 4:3 letterbox and 16:10 are matched. Every other AspectRatio value
                    // highlights 16:9, so Menu4_3_Pan is never turned red here.
                    if (m_Setting.AspectRatio == (int)eRatio.Ration_4_3_letter)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Red);
                        }), DispatcherPriority.ApplicationIdle);
                    }
                    else if (m_Setting.AspectRatio == (int)eRatio.Ration_16_10)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Menu16_10.Foreground = new SolidColorBrush(Colors.Red);
                        }), DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Menu16_9.Foreground = new SolidColorBrush(Colors.Red);
                        }), DispatcherPriority.ApplicationIdle);
                    }
                }
            }
        }
        /// <summary>
        /// Sends "GetOutputType" with an empty argument dictionary, and the reply is routed to
        /// OnReturnGetRes.
        /// </summary>
        private void getOutputType(int rRes)
        {
            string MethodName = "GetOutputType";
            Dictionary<string, object> d = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, MethodName, d, new PBCReturnHandler(OnReturnGetRes), 0, false, false) != 0)
            {
                System.Console.WriteLine("GetOutputType failed!!!");
            }
        }

        /// <summary>
        /// Sends "GetResolution" with an empty argument dictionary. The reply's "Res" entry drives
        /// the highlighting in OnReturnGetRes.
        /// </summary>
        private void getResolution(int rRes)
        {
            string MethodName = "GetResolution";
            Dictionary<string, object> d = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, MethodName, d, new PBCReturnHandler(OnReturnGetRes), 0, false, false) != 0)
            {
                System.Console.WriteLine("GetResolution failed!!!");
            }
        }

        /// <summary>
        /// Sends "SetResolution" with the index under "Index". The notification below is posted
        /// whatever IssueTo returns.
        /// </summary>
        private void setResolution(int rRes)
        {
            string MethodName = "SetResolution";
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["Index"] = rRes;
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, MethodName, d, 0, false, false) != 0)
            {
                System.Console.WriteLine("SetResolution failed!!!");
            }
            SendRTD1185Res(rRes);
        }

        /// <summary>
        /// Posts the "PM_Desktop_RTD1185_Res" notification on the default notification manager,
        /// carrying the resolution index under the key "VALUE".
        /// </summary>
        public void SendRTD1185Res(int iRes)
        {
            Dictionary<string, object> mapData = new Dictionary<string, object>();
            mapData.Add("VALUE", iRes);
            string eventName = "PM_Desktop_RTD1185_Res";
            NotificationManagerManaged.defaultNotificationManager().PostNotification(eventName, mapData);
        }
        
        #region 設定訊息
        /// <summary>
        /// Turns isAllowExtendMode off when no default extended display controller exists. It never
        /// turns the flag on.
        /// </summary>
        public void RestoreSetting()
        {
            if (isAllowExtendMode == true && ExtendedDisplayControllerManaged.defaultExtendedDisplayController() == null)
            {
                isAllowExtendMode = false;
            }
        }
        #endregion

        // Overrideable virtual hook

        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The base hook always returns IntPtr.Zero and leaves handled unchanged; derived
            // classes override it to handle messages.
            IntPtr zero = IntPtr.Zero;

            return zero;
        }

        /// <summary>
        /// Routes the close command to the close button's handler, passing null event arguments.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            imClose_MouseLeftButtonDown(this, null);
        }

        /// <summary>
        /// Exposes the attendee ListBox itself, so callers can read or change its items directly.
        /// </summary>
        public ListBox GetAttendeeList()
        {
            return AttendeeList;
        }

        /// <summary>
        /// Returns the full JoinerName at the index. An index outside Items throws.
        /// </summary>
        public string GetJoinerNameInAttendeeList(int index)
        {
            return ((NewAttendeeInfoForListBox)AttendeeList.Items.GetItemAt(index)).JoinerName;
        }

        /// <summary>
        /// Uses the same substring test on m_AdmNameInAttendeeList as the selection handler, so any
        /// joiner name that contains the admin name also counts as the admin.
        /// </summary>
        public bool IsAdminInAttendeeList(int index)
        {
            string joinerName = GetJoinerNameInAttendeeList(index);
            if (joinerName.Contains(m_AdmNameInAttendeeList) == false)
            {
                return false;
            }
            return true;
        }
    }

}
