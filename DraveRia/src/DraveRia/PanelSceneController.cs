using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DraveRia
{
    /// <summary>
    /// Base class for the control panel scenes (basic, conference admin, conference joiner), the
    /// PanelForm twin of AdminPanelSceneController. Subclasses supply ChangeScene, Engage and
    /// TakeRest; the shared handlers below swap images on m_PanelForm (_O on enter, _P on press,
    /// the plain name on leave, _D for disabled), from BaseDirectory\UI\Default\Buttons and
    /// \Playback.
    /// </summary>
    public abstract class PanelSceneController
    {
        /// <summary>
        /// Every handler dereferences m_PanelForm, so a subclass must assign it before any mouse
        /// event is routed here.
        /// </summary>
        public PanelForm m_PanelForm;

        public abstract void ChangeScene(int m_FeatureState);

        public abstract void Engage();

        public abstract void TakeRest();

        private static void SetImage(Image image, string file)
        {
            // A new BitmapImage is created on every call and nothing is cached, so each hover or
            // press loads the file again. The path is built by plain concatenation, so file must
            // be relative to UI\Default and use backslashes, as in "Buttons\About_O.png".
            image.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + file, UriKind.Absolute));
        }

        public void imAbout_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imAbout, "Buttons\\About_O.png");
        }

        public void imAbout_MouseLeave_Scene()
        {
            SetImage(m_PanelForm.imAbout, "Buttons\\About.png");
        }

        public void imAbout_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imAbout, "Buttons\\About_P.png");
        }

        public void imMin_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imMin, "Buttons\\Min_O.png");
        }

        public void imMin_MouseLeave_Scene()
        {
            SetImage(m_PanelForm.imMin, "Buttons\\Min.png");
        }

        public void imMin_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imMin, "Buttons\\Min_P.png");
            // The pressed image is set before minimizing, so it is still showing when the window
            // comes back, until the next enter or leave replaces it.
            m_PanelForm.WindowState = WindowState.Minimized;
        }

        public void imClose_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imClose, "Buttons\\Exit_O.png");
        }

        public void imClose_MouseLeave_Scene()
        {
            SetImage(m_PanelForm.imClose, "Buttons\\Exit.png");
        }

        public void imClose_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imClose, "Buttons\\Exit_P.png");
        }

        public void imAnnotator_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imAnnotator, "Buttons\\annotator_O.png");
        }

        public void imAnnotator_MouseLeave_Scene()
        {
            SetImage(m_PanelForm.imAnnotator, "Buttons\\annotator.png");
        }

        public void imAnnotator_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imAnnotator, "Buttons\\annotator_P.png");
        }

        public void imConference_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imConference, "Buttons\\Conference_O.png");
        }

        public void imConference_MouseLeave_Scene()
        {
            SetImage(m_PanelForm.imConference, "Buttons\\Conference.png");
        }

        public void imConference_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imConference, "Buttons\\Conference_P.png");
        }

        public void imConference_Disable_Scene()
        {
            SetImage(m_PanelForm.imConference, "Buttons\\conference_D.png");
        }

        public void imDocShare_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imDocShare, "Buttons\\DocShare_O.png");
        }

        public void imDocShare_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imDocShare, "Buttons\\DocShare_P.png");
        }

        public void imDocShare_MouseLeave_Scene()
        {
            // As in the admin panel: the leave image follows AllowDocShareControl at that moment.
            SetImage(m_PanelForm.imDocShare, AppSetting.GetDefaultSetting().AllowDocShareControl ? "Buttons\\DocShare.png" : "Buttons\\DocShare_D.png");
        }

        public void imAirView_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imAirView, "Buttons\\AirView_O.png");
        }

        public void imAirView_MouseLeave_Scene()
        {
            SetImage(m_PanelForm.imAirView, "Buttons\\AirView.png");
        }

        public void imAirView_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imAirView, "Buttons\\AirView_P.png");
        }

        public void imMulticast_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imMulticast, "Buttons\\Multicast_O.png");
        }

        public void imMulticast_MouseLeave_Scene()
        {
            SetImage(m_PanelForm.imMulticast, "Buttons\\Multicast.png");
        }

        public void imWConference_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imWConference, "Buttons\\WConference_O.png");
        }

        /// <summary>
        /// sharing is true while camera, screen or speakerphone sharing is on: the lit image stays.
        /// </summary>
        public void imWConference_MouseLeave_Scene(bool sharing)
        {
            SetImage(m_PanelForm.imWConference, sharing ? "Buttons\\WConference_O.png" : "Buttons\\WConference.png");
        }

        public void imSetup_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imSetup, "Buttons\\Setup_O.png");
            // DoEvents pumps pending window messages before returning, so the new image can be
            // drawn at once. Other queued input handlers can run inside this call.
            System.Windows.Forms.Application.DoEvents();
        }

        public void imSetup_MouseLeave_Scene()
        {
            // isSetup true shows Setup_D and false shows Setup.
            SetImage(m_PanelForm.imSetup, m_PanelForm.isSetup ? "Buttons\\Setup_D.png" : "Buttons\\Setup.png");
            // Pumped here as on enter, so the restored image shows before the handler returns.
            System.Windows.Forms.Application.DoEvents();
        }

        public void imSetup_MouseLeftButtonDown_Scene()
        {
            SetImage(m_PanelForm.imSetup, "Buttons\\Setup_P.png");
        }

        public void imSetup_MouseRightButtonDown_Scene()
        {
            // A right press hides LeftClickMenu and leaves the Setup image alone. Collapsed also
            // takes the menu out of layout, unlike Hidden.
            m_PanelForm.LeftClickMenu.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hover and leave do nothing while FeatureStatus is 1 (starting) or 4 (stopping). Status 2
        /// (running) selects the Pause images, any other value Play.
        /// </summary>
        public void imPlay_MouseEnter_Scene()
        {
            // The status is read once, so the early return and the image choice agree even if
            // FeatureStatus changes in between.
            int status = m_PanelForm.m_Server.FeatureStatus;
            if (status == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Preparing || status == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            SetImage(m_PanelForm.imPlay, status != (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running ? "Playback\\Play_O.png" : "Playback\\Pause_O.png");
        }

        public void imPlay_MouseLeave_Scene()
        {
            int status = m_PanelForm.m_Server.FeatureStatus;
            if (status == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Preparing || status == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            SetImage(m_PanelForm.imPlay, status != (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running ? "Playback\\Play.png" : "Playback\\Pause.png");
        }

        /// <summary>
        /// Running shows Pause_P and Suspend Play_P; imPlay is then disabled until the next scene
        /// sets it again. Other states change nothing.
        /// </summary>
        public void imPlay_MouseLeftButtonDown_Scene(NSSModel.FeatureState m_FeatureState)
        {
            // Unlike enter and leave, this goes by the state passed in, not by
            // m_Server.FeatureStatus.
            if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
                SetImage(m_PanelForm.imPlay, "Playback\\Pause_P.png");
            else if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
                SetImage(m_PanelForm.imPlay, "Playback\\Play_P.png");
            else
                return;
            // Reached only after one of the two images was set. For any other state IsEnabled is
            // left as it was.
            m_PanelForm.imPlay.IsEnabled = false;
            // Pumps messages so the pressed image and the disabled state show before the caller
            // goes on.
            System.Windows.Forms.Application.DoEvents();
        }

        public void imStop_MouseEnter_Scene()
        {
            SetImage(m_PanelForm.imStop, "Playback\\Stop_O.png");
        }

        public void imStop_MouseLeave_Scene()
        {
            // The leave image follows imStop.IsEnabled at that moment: Stop_D when disabled.
            SetImage(m_PanelForm.imStop, m_PanelForm.imStop.IsEnabled ? "Playback\\Stop.png" : "Playback\\Stop_D.png");
        }

        /// <summary>
        /// Does nothing. It is not virtual, so a subclass cannot give it behaviour through this
        /// class.
        /// </summary>
        public void brBase_MouseLeave_Scene()
        {
        }
    }
}
