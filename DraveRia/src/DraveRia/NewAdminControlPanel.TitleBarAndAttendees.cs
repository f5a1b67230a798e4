using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NSSModel;
using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// The parts of the expand-mode admin panel that its constructor and handlers call, done as
    /// their twins in AdminControlPanel do them. The attendee rows are NewAttendeeInfoForListBox
    /// items, and the scene, play and full-screen state follow the selected row. What does not
    /// depend on the panel (the [Functions] switches, getSubString, GetTxAspectRatio) is taken
    /// from the compact panel: InitWindow builds both panels together, the compact one first.
    /// </summary>
    public partial class NewAdminControlPanel : Window
    {
        /// <summary>
        /// The layout itself is in the markup. The attendee list colours (read by
        /// CreateTriggersForListBox on Loaded) and the joiner count style come from Position.ini,
        /// from the sections and keys the compact panel reads them from.
        /// </summary>
        public void ChangeLocation()
        {
            imDocShare.IsEnabled = m_Setting.AllowDocShareControl;
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
                return;
            GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            attendeListUIInfo.MouseOverBorder = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBorder", "#FFFFFFFF");
            attendeListUIInfo.MouseOverBackground = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBackground", "#FF696969");
            attendeListUIInfo.SelectedBorder = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBorder", "#FFFFFFFF");
            attendeListUIInfo.SelectedBackground = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBackground", "#FF8B0000");
            attendeListUIInfo.BorderCornerRadius = getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "BorderCornerRadius", 15);
            attendeListUIInfo.BorderThickness = getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "BorderThickness", 1);
            attendeListUIInfo.TextColor = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "TextColor", "#FFFFFFFF");
            joinerCountType = Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_JoinerCount", "Type", 0));
            getIniFile.Dispose();
        }

        /// <summary>
        /// The same [Functions] switches as the compact panel, which read them from Functions.ini
        /// when InitWindow built it just before this one.
        /// </summary>
        public void FunctionSwitch()
        {
            AdminControlPanel compact = InitWindow.m_AdmControlPanel;
            isAllowSetResolution = compact.isAllowSetResolution;
            isWebPageSetup = compact.isWebPageSetup;
            isDefaultWebPage = compact.isDefaultWebPage;
            isAllowAdvanceSetting = compact.isAllowAdvanceSetting;
            isAllowExtendMode = compact.isAllowExtendMode;
            isAllowMirrorExtend = compact.isAllowMirrorExtend;
            isAllowAutoSave = compact.isAllowAutoSave;
            isAllowZoomIn = compact.isAllowZoomIn;
            isAllowStreamModeSwitch = compact.isAllowStreamModeSwitch;
            isAllowAutoAdj = compact.isAllowAutoAdj;
            isAllowAspectRatio = compact.isAllowAspectRatio;
            isAllowWebConfig = compact.isAllowWebConfig;
            isAllowUSBBackChannel = compact.isAllowUSBBackChannel;
            isAllowRemoteCursor = compact.isAllowRemoteCursor;
            isAllowConfCtrl = compact.isAllowConfCtrl;
            AdminPreviewRefreshScheme = compact.AdminPreviewRefreshScheme;
            isAllowMenuCheckUpdate = compact.isAllowMenuCheckUpdate;
            isAllowAirView = compact.isAllowAirView;
            isAllowAutoLoginAdmin = compact.isAllowAutoLoginAdmin;
        }

        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseLeftButtonDown_Scene();
            // A closed window cannot be shown again, so a new about box replaces the open one.
            if (af != null)
                af.Close();
            af = new AboutForm();
            af.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            af.Show();
        }

        private void imAbout_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseLeave_Scene();
        }

        private void imAbout_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseEnter_Scene();
        }

        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseLeftButtonDown_Scene();
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseLeave_Scene();
        }

        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseEnter_Scene();
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imClose_MouseLeave_Scene();
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imClose_MouseEnter_Scene();
        }

        /// <summary>
        /// Closing asks to leave conference mode, as in the compact panel, which first stops its
        /// own share (a suspended one is resumed first); attendees' shares are left running.
        /// Without Functions.ini nothing happens.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string caption = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string message = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "AdminControlPanel", "Do you really want to disable conference mode?");
            getIniFile.Dispose();
            if (MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                return;
            m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();
            if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                StopMirror(null);
            }
            if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Suspend)
            {
                ResumeMirror();
                StopMirror(null);
            }
            ConfCtrl_Click(this, null);
        }

        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void brBase_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.brBase_MouseLeave_Scene();
        }

        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)ConnectionState.kNSSServer_In)
            {
                IsEnabled = true;
                lbLoginCode.Content = m_Server.GetCurrentLoginRecord().m_Password;
            }
            else if (newValue == (int)ConnectionState.kNSSServer_Out)
            {
                IsEnabled = false;
                lbLoginCode.Content = "";
                m_CommandAssistant.CancelWait();
            }
        }

        /// <summary>
        /// As in the compact panel: entering control mode as the admin fills the attendee list and
        /// engages the admin scene; anything else rests it. The dongle LEDs follow in ViewShare.
        /// </summary>
        private void ControlModeChanged(object Sender, int oldValue, int newValue)
        {
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && (newValue == 0 || newValue == 1))
            {
                DongleControl.SetDongleLed(Utility.eRole.Host, newValue == 1 ? Utility.eLedAction.LED_OFF : Utility.eLedAction.LED_RING_OFF);
                if (m_Setting.m_erRole != Utility.eRole.None)
                    DongleControl.SetDongleLed(Utility.eRole.Host, newValue == 1 ? Utility.eLedAction.LED_RING_ON : Utility.eLedAction.LED_ON);
            }
            if (newValue == 1 && m_Server.isAdm)
            {
                m_CurrentSceneController = m_AdmSceneController;
                RefreshAttendeeList();
                m_CurrentSceneController.Engage();
                m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
            }
            else if (newValue == 0 || newValue == 1)
            {
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.TakeRest();
                m_CurrentSceneController = null;
            }
        }

        private NewAttendeeInfoForListBox NewAttendeeItem(string joinerName)
        {
            NewAttendeeInfoForListBox item = new NewAttendeeInfoForListBox();
            item.JoinerName = joinerName;
            item.AttendListJoinerName = InitWindow.m_AdmControlPanel.getSubString(joinerName) ?? joinerName;
            return item;
        }

        /// <summary>
        /// Rebuilds the list from the server's joiners; the admin's own row gets " (Admin)" and is
        /// selected.
        /// </summary>
        private void RefreshAttendeeList()
        {
            AttendeeList.Items.Clear();
            string admin = m_Server.GetCurrentLoginRecord().m_OwnerID.ToLower();
            int adminIndex = -1;
            foreach (KeyValuePair<string, object> joiner in m_Server.Joiners)
            {
                if (joiner.Key.ToLower() == admin)
                {
                    m_AdmNameInAttendeeList = joiner.Key + " (Admin)";
                    adminIndex = AttendeeList.Items.Add(NewAttendeeItem(m_AdmNameInAttendeeList));
                }
                else
                    AttendeeList.Items.Add(NewAttendeeItem(joiner.Key));
            }
            ShowJoinerCount();
            if (adminIndex >= 0)
                AttendeeList.SelectedIndex = adminIndex;
        }

        /// <summary>
        /// "1 Joiner" or "n Joiners" from the server's count; only the number when joinerCountType
        /// is set.
        /// </summary>
        private void ShowJoinerCount()
        {
            int count = m_Server.Joiners.Count;
            lbJoinerCount.Content = count.ToString();
            if (joinerCountType || !File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
                return;
            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            if (count == 1)
                lbJoinerCount.Content += " " + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("AdminControlPanel", "LABEL_JOINER", "JOINER"), "AdminControlPanel", "Joiner");
            else
                lbJoinerCount.Content += " " + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("AdminControlPanel", "LABEL_JOINERCOUNT", "JOINERS"), "AdminControlPanel", "Joiners");
            FunctionsIni.Dispose();
        }

        private void OnNSSServerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
                bindingFeature = (NSSFeature)m_ScreenMirror;
        }

        /// <summary>
        /// This panel tells the rows apart by sender, so it listens to every presenting joiner as
        /// well as to the server: a joiner that starts on his own (FeatureIncoming) and one the
        /// admin starts (StartMirror, before the start call, since the joiner raises no
        /// FeatureIncoming then). Once per joiner.
        /// </summary>
        private void ListenToJoiner(NSSJoiner joiner)
        {
            joiner.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
            joiner.FeatureStatusChanged += m_FeatureStatusChangedHandler;
            joiner.FullScreenStatusChanged -= m_FullScreenStatusChangedHandler;
            joiner.FullScreenStatusChanged += m_FullScreenStatusChangedHandler;
        }

        private void OnJoinerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            ListenToJoiner((NSSJoiner)Sender);
            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
                bindingFeature = (NSSFeature)m_ScreenMirror;
        }

        private void OnJoinersChanged(object Sender, int State, Dictionary<string, object> changeList)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                foreach (KeyValuePair<string, object> entry in changeList)
                {
                    if (State == (int)NSSServer.JoinerState.kNSSServer_JoinerState_Join)
                        AttendeeList.Items.Add(NewAttendeeItem(entry.Key));
                    else if (State == (int)NSSServer.JoinerState.kNSSServer_JoinerState_Leave)
                        RemoveAttendee(((NSSJoiner)entry.Value).JoinerID);
                    else
                        return;
                    // In ViewShare a joiner with a role lights its LED (the host: the ring) while
                    // present.
                    if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                    {
                        Utility.eRole role = GetRoleEnumValue(entry.Key);
                        if (role != Utility.eRole.None)
                            DongleControl.SetDongleLed(role == Utility.eRole.Host ? Utility.eRole.Ring : role,
                                State == (int)NSSServer.JoinerState.kNSSServer_JoinerState_Join ? Utility.eLedAction.LED_ON : Utility.eLedAction.LED_OFF);
                    }
                }
                ShowJoinerCount();
            }), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Drops the joiner's row and its cached previewer, stopping the preview if it is the one
        /// shown.
        /// </summary>
        private void RemoveAttendee(string joinerID)
        {
            foreach (NewAttendeeInfoForListBox item in AttendeeList.Items)
            {
                if (item.JoinerName != joinerID)
                    continue;
                JoinerPreviewer previewer;
                if (m_DesktopPreviewers.TryGetValue(joinerID, out previewer))
                {
                    m_DesktopPreviewers.Remove(joinerID);
                    if (previewer == m_CurrentPreviewer)
                    {
                        m_CurrentPreviewer.StopPreview();
                        m_CurrentPreviewer = null;
                    }
                }
                AttendeeList.Items.Remove(item);
                return;
            }
        }

        /// <summary>
        /// Selecting a row shows that attendee's desktop preview (none for the admin's own row)
        /// and switches the scene and the full-screen button to that attendee's state.
        /// </summary>
        private void AttendeeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_Server.isAdm == false || AttendeeList.SelectedIndex == -1)
                return;

            m_CurrentFeatureState = selectedJoinerFeatureStatus();
            m_CurrentFullScreenState = selectedJoinerFullScreenStatus();
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.setCurrentFeatureState(m_CurrentFeatureState);
            changeToCurrentScene((int)m_CurrentFeatureState);
            ResetFullScreen(m_CurrentFeatureState, m_CurrentFullScreenState);

            if (m_AdmPanel_UserIndex == AttendeeList.SelectedIndex)
                return;
            m_AdmPanel_UserIndex = AttendeeList.SelectedIndex;
            if (m_CurrentPreviewer != null)
            {
                m_CurrentPreviewer.StopPreview();
                m_CurrentPreviewer = null;
            }
            imRefresh.IsEnabled = false;

            string joinerName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;
            if (joinerName.Contains(m_AdmNameInAttendeeList))
                return;
            JoinerPreviewer previewer;
            if (!m_DesktopPreviewers.TryGetValue(joinerName, out previewer))
            {
                // A previewer whose Init fails is not kept, so the next selection tries again.
                previewer = new JoinerPreviewer(joinerName, m_Server.GetPMSystem().m_PMPlayer, m_Server.PlaybackController);
                if (!previewer.Init())
                    return;
                m_DesktopPreviewers[joinerName] = previewer;
            }
            if (previewer.StartPreview(imPreviewCanvas, AdminPreviewRefreshScheme))
            {
                imRefresh.IsEnabled = true;
                m_CurrentPreviewer = previewer;
            }
        }

        /// <summary>
        /// Zero is success. Otherwise the localized text for the error (with its code, except for
        /// "presenter exists") is shown and the panel comes back. Without Functions.ini nothing is
        /// shown.
        /// </summary>
        private void ShowNSSError(int result)
        {
            if (result == 0 || !File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
                return;
            string tag = "AdminControlPanel", key = null, text = null;
            switch (result)
            {
                case NSSError.kNSSError_Argument: key = "KNSSERROR_ARGUMENT_ERROR_WARNING"; text = "-Argument error"; break;
                case NSSError.kNSSError_FeatureExist: key = "KNSSERROR_FEATURE_EXIT_WARNING"; text = "-Feature exist"; break;
                case NSSError.kNSSError_FeatureNotSupport: key = "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING"; text = "-Feature not support"; break;
                case NSSError.kNSSError_Generic: key = "KNSSERROR_GENERIC_ERROR_WARNING"; text = "-Generic error"; break;
                case NSSError.kNSSError_JoinerNotExist: key = "KNSSERROR_JOINER_NOT_EXIST_WARNING"; text = "-Joiner not exist"; break;
                case NSSError.kNSSError_OtherTaskInProgress: key = "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING"; text = "-Other task in progress"; break;
                case NSSError.kNSSError_PresenterExist: key = "KNSSERROR_PRESENTER_EXIST_WARNING"; text = "-Occupied!\nPlease Wait...."; break;
                case NSSError.kNSSError_PresenterNotExist: key = "KNSSERROR_PRESENTER_NOT_EXIST_WARNING"; text = "-Presenter not exist"; break;
            }
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string warning = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(tag, "WARNING", "WARNING"), tag, "Warning");
            string error = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(tag, "ERROR", "ERROR"), tag, "Error");
            if (key != null)
            {
                error = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(tag, "MESSAGEBOX_" + key, key), tag, text);
                if (result != NSSError.kNSSError_PresenterExist)
                    error = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(tag, "ERROR_CODE", "ERROR_CODE"), tag, "Error Code :") + result.ToString() + error;
            }
            ini.Dispose();
            MessageBox.Show(error, warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            Show();
        }

        private void setAspectRatio(int rRatio)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["Index"] = rRatio;
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAspectRatio", d, 0, false, false) != 0)
                Console.WriteLine("SetAspectRatio failed!!!");
        }

        public int GetTxAspectRatio()
        {
            return InitWindow.m_AdmControlPanel.GetTxAspectRatio();
        }

        /// <summary>
        /// As in the compact panel: the main/extend display choice needs more than one monitor
        /// and mirror mode; otherwise mirror mode on the main display is forced, or, in extend
        /// mode, the Extend item is shown.
        /// </summary>
        private void CheckMonitors()
        {
            if (System.Windows.Forms.SystemInformation.MonitorCount > 1 && isAllowMirrorExtend && m_Setting.MirrorMode == (int)eBoolType.False)
            {
                MirrorExtendDisplay.Visibility = Visibility.Visible;
                return;
            }
            if (m_Setting.MirrorMode == (int)eBoolType.False)
            {
                if (m_ScreenMirror != null)
                    m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
            }
            else
                MenuExtend.Visibility = Visibility.Visible;
            MirrorExtendDisplay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The attendee's row (null: the admin's own row), or null when it is not listed.
        /// </summary>
        private NewAttendeeInfoForListBox FindAttendee(NSSJoiner Attendee)
        {
            string joinerName = Attendee == null ? m_AdmNameInAttendeeList : Attendee.JoinerID;
            foreach (NewAttendeeInfoForListBox item in AttendeeList.Items)
                if (item.JoinerName == joinerName)
                    return item;
            return null;
        }

        /// <summary>
        /// The play icon marks a row while its share runs; None clears it.
        /// </summary>
        private void ChangeAttendeeStatusInAttendeeList(NSSJoiner Attendee, int Status)
        {
            NewAttendeeInfoForListBox item = FindAttendee(Attendee);
            if (item == null)
                return;
            if (Status == (int)FeatureState.kNSSServer_FeatureState_Running)
                item.InfoPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Status\play.png"));
            else if (Status == (int)FeatureState.kNSSServer_FeatureState_None)
                item.InfoPicPath = null;
        }

        /// <summary>
        /// A row whose share is shown full screen gets the full-screen icon; back to normal it
        /// shows the play icon again.
        /// </summary>
        private void ChangeAttendeeFullScreenStatusInAttendeeList(NSSJoiner Attendee, int Status)
        {
            NewAttendeeInfoForListBox item = FindAttendee(Attendee);
            if (item == null || item.InfoPicPath == null)
                return;
            string icon = Status == (int)FullScreenState.kNSSServer_FullScreenStatus_Full ? "fullscreen.png" : "play.png";
            item.InfoPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Status\" + icon));
        }

        /// <summary>
        /// The full-screen button works only while the selected share runs: it then offers full
        /// screen, or a way back when already full; otherwise it is disabled.
        /// </summary>
        private void ResetFullScreen(FeatureState featureState, FullScreenState fullScreenState)
        {
            string image = "FullScreen_D.png";
            if (featureState == FeatureState.kNSSServer_FeatureState_Running)
                image = fullScreenState == FullScreenState.kNSSServer_FullScreenStatus_Full ? "MinimizeScreen.png" : "FullScreen.png";
            imFullScreen.IsEnabled = featureState == FeatureState.kNSSServer_FeatureState_Running;
            imFullScreen.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\" + image, UriKind.Absolute));
        }
    }
}
