/*
 * Swaps the admin panel's button images as the mouse enters, leaves or presses them. The PNG files
 * are loaded from folders under UI\Default\AdminPanel in the application's base directory. Each
 * handler works only through m_AdminControlPanel: it reads the panel's state and replaces the
 * Source of one named Image control. Most handlers pick a fixed file. The play, stop, setup and
 * full-screen handlers choose the file from, in turn, the panel's feature state, the button's
 * enabled flag, the panel's isSetup flag, or the selected attendee's full-screen status. Concrete
 * subclasses supply scene changes and per-state setup through the abstract members.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using System.Windows.Media.Imaging;
using System.Net.Sockets;

using NSSModel;



namespace DraveRia
{
    // -------------------------- Scene Management
    public abstract class NewAdminPanelSceneController{

        /// <summary>
        /// Every handler dereferences this field, so it must be assigned before any handler runs.
        /// Otherwise a NullReferenceException is thrown.
        /// </summary>
        public NewAdminControlPanel m_AdminControlPanel;
        /// <summary>
        /// Starts at None. The playback handlers below read the panel's own m_CurrentFeatureState,
        /// not this copy, so changing this field does not change which play image is shown.
        /// </summary>
        public NSSModel.FeatureState m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;        
        /// <summary>
        /// Takes the state as an int rather than a FeatureState, so the implementation does the
        /// conversion.
        /// </summary>
        public abstract void ChangeScene( int m_FeatureState );
        public abstract void Engage();
        public abstract void TakeRest();
        public abstract void SetupStateNone();
        /// <summary>
        /// There is one setup method for each of None, Preparing, Running, Suspend and Stopping.
        /// Each subclass decides what each state looks like.
        /// </summary>
        public abstract void SetupStatePreparing();
        public abstract void SetupStateRunning();
        public abstract void SetupStateSuspend();
        public abstract void SetupStateStopping();
        

        /// <summary>
        /// Only stores the value. No image is refreshed and no setup method is called.
        /// </summary>
        public void setCurrentFeatureState(NSSModel.FeatureState status){
            this.m_CurrentFeatureState = status;
        }
        #region Fram View
        /// <summary>
        /// The About, Min and Close handlers share one pattern: the _O file on enter, the plain
        /// file on leave and the _P file on press.
        /// </summary>
        public void imAbout_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\About_O.png", UriKind.Absolute));
            m_AdminControlPanel.imAbout.Source = MouseEnter_Source;
        }
        public void imAbout_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\About.png", UriKind.Absolute));
            m_AdminControlPanel.imAbout.Source = MouseEnter_Source;
        }
        public void imAbout_MouseLeftButtonDown_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\About_P.png", UriKind.Absolute));
            m_AdminControlPanel.imAbout.Source = MouseEnter_Source;
        }
        public void imMin_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Min_O.png", UriKind.Absolute));
            m_AdminControlPanel.imMin.Source = MouseEnter_Source;
        }
        public void imMin_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Min.png", UriKind.Absolute));
            m_AdminControlPanel.imMin.Source = MouseEnter_Source;
        }
        public void imMin_MouseLeftButtonDown_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Min_P.png", UriKind.Absolute));
            m_AdminControlPanel.imMin.Source = MouseEnter_Source;
            // The window is minimized inside the press handler, after the pressed image has been
            // set.
            m_AdminControlPanel.WindowState = System.Windows.WindowState.Minimized;          
        }

        /// <summary>
        /// Only swaps the image. Unlike the Min press handler, it does not change the window.
        /// </summary>
        public void imClose_MouseLeftButtonDown_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Exit_P.png", UriKind.Absolute));
            m_AdminControlPanel.imClose.Source = MouseEnter_Source;
        }
        public void imClose_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Exit_O.png", UriKind.Absolute));
            m_AdminControlPanel.imClose.Source = MouseEnter_Source;
        }
        public void imClose_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Exit.png", UriKind.Absolute));
            m_AdminControlPanel.imClose.Source = MouseEnter_Source;
        }
        #endregion
        #region Mode control buttons
        /// <summary>
        /// Conference and DocShare follow the same _P, _O and plain-file pattern, with no state
        /// check.
        /// </summary>
        public void imConference_MouseLeftButtonDown_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Conference_P.png", UriKind.Absolute));
            m_AdminControlPanel.imConference.Source = MouseEnter_Source;
        }
        public void imConference_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Conference_O.png", UriKind.Absolute));
            m_AdminControlPanel.imConference.Source = MouseEnter_Source;
        }
        public void imConference_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Conference.png", UriKind.Absolute));
            m_AdminControlPanel.imConference.Source = MouseEnter_Source;
        }
        public void imDocShare_MouseLeftButtonDown_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare_P.png", UriKind.Absolute));
            m_AdminControlPanel.imDocShare.Source = MouseEnter_Source;
        }
        public void imDocShare_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare_O.png", UriKind.Absolute));
            m_AdminControlPanel.imDocShare.Source = MouseEnter_Source;
        }
        public void imDocShare_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare.png", UriKind.Absolute));
            m_AdminControlPanel.imDocShare.Source = MouseEnter_Source;
        }
        #endregion
        #region Playback Bar

        /// <summary>
        /// Returns without change while the panel is Preparing or Stopping, so the image stays as
        /// it was during those states. Running shows the Pause hover image. Any other state, such
        /// as None or Suspend, shows the Play hover image.
        /// </summary>
        public void imPlay_MouseEnter_Scene()
        {
            if (m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Preparing || m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
                return;           

            if (m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {               
                ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause_O.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = MouseEnter_Source;
            }
            else
            {               
                ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play_O.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = MouseEnter_Source;
            }
        }
        /// <summary>
        /// Mirrors the enter handler with the plain files. For example, Running gives Pause.png and
        /// Suspend gives Play.png. Preparing and Stopping return early here as well.
        /// </summary>
        public void imPlay_MouseLeave_Scene()
        {
            if (m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Preparing || m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
                return;

            if (m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {              
                ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = MouseEnter_Source;
            }
            else
            {               
                ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = MouseEnter_Source;
            }
        }
        /// <summary>
        /// The branch comes from the panel's m_CurrentFeatureState. None returns at once. Running
        /// shows Pause_P and Suspend shows Play_P. Preparing and Stopping match neither branch and
        /// change nothing.
        /// </summary>
        public void imPlay_MouseLeftButtonDown_Scene(NSSModel.FeatureState m_FeatureState)
        {

            if (m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_None)
                return;

            if (m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {

                ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause_P.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = MouseEnter_Source;
                // Disabling imPlay stops further clicks on it from being handled. Nothing in this
                // method enables it again.
                m_AdminControlPanel.imPlay.IsEnabled = false;
                // DoEvents pumps pending window messages on the calling thread before returning,
                // so the new image and the disabled state can be processed at once. Other queued
                // handlers may run re-entrantly during this call.
                System.Windows.Forms.Application.DoEvents();
            }
            else if (m_AdminControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {

                ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play_P.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = MouseEnter_Source;
                m_AdminControlPanel.imPlay.IsEnabled = false;
                System.Windows.Forms.Application.DoEvents();
            }

        }
        /// <summary>
        /// Always shows the hover file, even when imStop is disabled. Only the leave handler checks
        /// IsEnabled.
        /// </summary>
        public void imStop_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_O.png", UriKind.Absolute));
            m_AdminControlPanel.imStop.Source = MouseEnter_Source;
        }
        public void imStop_MouseLeave_Scene()
        {
            // Starts from the normal file and switches to Stop_D only when imStop is disabled. For
            // example, IsEnabled false gives Stop_D.png and true gives Stop.png.
            Uri iconUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop.png", UriKind.Absolute);
            if (!m_AdminControlPanel.imStop.IsEnabled)
                iconUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute);
            ImageSource MouseEnter_Source = new BitmapImage(iconUri);
            m_AdminControlPanel.imStop.Source = MouseEnter_Source;
        }

        public void brBase_MouseLeave_Scene()
        {

        }
        /// <summary>
        /// Refresh uses the same hover and plain-file pattern as the frame buttons, but has no
        /// press handler here.
        /// </summary>
        public void imRefresh_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Refresh_O.png", UriKind.Absolute));
            m_AdminControlPanel.imRefresh.Source = MouseEnter_Source;
        }
        public void imRefresh_MouseLeave_Scene()
        {
           ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\refresh.png", UriKind.Absolute));
            m_AdminControlPanel.imRefresh.Source = MouseEnter_Source;
        }
        #endregion
        #region Toolbar
        /// <summary>
        /// Both branches load setup_O.png, so the hover image is the same whether isSetup is true
        /// or false. Each branch then calls DoEvents so the change is processed before returning.
        /// </summary>
        public void imSetup_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source;
            if (!m_AdminControlPanel.isSetup)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\setup_O.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = MouseEnter_Source;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\setup_O.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = MouseEnter_Source;
                System.Windows.Forms.Application.DoEvents();
            }

        }
        public void imSetup_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source;
            // When isSetup is true, leaving shows setup_D instead of setup.png. The button
            // therefore looks different on leave depending on the flag, even though enter shows
            // the same file either way.
            if (!m_AdminControlPanel.isSetup)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\setup.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = MouseEnter_Source;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\setup_D.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = MouseEnter_Source;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        public void imSetup_MouseLeftButtonDown_Scene()
        {
            // Shows the pressed file whatever the value of isSetup, and does not call DoEvents,
            // unlike the enter and leave handlers.
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\setup_P.png", UriKind.Absolute));
            m_AdminControlPanel.imSetup.Source = MouseEnter_Source;

        }
        public void imSetup_MouseRightButtonDown_Scene()
        {            
            // Hidden keeps the menu's layout space reserved, unlike Collapsed. The setup image is
            // left unchanged on a right click.
            m_AdminControlPanel.LeftClickMenu.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Annotator and StopAll follow the fixed _O, plain and _P pattern, with no state check.
        /// </summary>
        public void imAnnotator_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\annotator_O.png", UriKind.Absolute));
            m_AdminControlPanel.imAnnotator.Source = MouseEnter_Source;
        }
        public void imAnnotator_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\annotator.png", UriKind.Absolute));
            m_AdminControlPanel.imAnnotator.Source = MouseEnter_Source;
        }
        public void imAnnotator_MouseLeftButtonDown_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\annotator_P.png", UriKind.Absolute));
            m_AdminControlPanel.imAnnotator.Source = MouseEnter_Source;
        }

        public void imStopAll_MouseEnter_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\stopAll_O.png", UriKind.Absolute));
            m_AdminControlPanel.imStopAll.Source = MouseEnter_Source;
        }
        public void imStopAll_MouseLeave_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\stopAll.png", UriKind.Absolute));
            m_AdminControlPanel.imStopAll.Source = MouseEnter_Source;
        }
        public void imStopAll_MouseLeftButtonDown_Scene()
        {
            ImageSource MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\stopAll_P.png", UriKind.Absolute));
            m_AdminControlPanel.imStopAll.Source = MouseEnter_Source;
        }
        #endregion
        #region Full Screen  
        public void imFullScreen_MouseEnter_Scene()
        {
            // A SelectedIndex of -1 means no row in AttendeeList is selected. The handler then
            // leaves the image as it is.
            if (m_AdminControlPanel.AttendeeList.SelectedIndex == -1)
                return;

            ImageSource MouseEnter_Source;
            int FullScreenStatus;
            // With no selected joiner, the server's own full-screen status is used; otherwise the
            // joiner's status is used. This requires m_Server to be set whenever m_SelectedJoiner
            // is null.
            if (m_AdminControlPanel.m_SelectedJoiner == null)            
                FullScreenStatus = m_AdminControlPanel.m_Server.FullScreenStatus;           
            else            
                FullScreenStatus = m_AdminControlPanel.m_SelectedJoiner.FullScreenStatus;          

            // The int status is compared against the enum values cast to int. Nomal shows
            // FullScreen_O, Full shows MinimizeScreen_O, and any other value matches neither
            // branch and keeps the current image.
            if (FullScreenStatus == (int)NSSModel.FullScreenState.kNSSServer_FullScreenStatus_Nomal)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\FullScreen_O.png", UriKind.Absolute));
                m_AdminControlPanel.imFullScreen.Source = MouseEnter_Source;
            }
            else if (FullScreenStatus == (int)NSSModel.FullScreenState.kNSSServer_FullScreenStatus_Full)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\MinimizeScreen_O.png", UriKind.Absolute));
                m_AdminControlPanel.imFullScreen.Source = MouseEnter_Source;
            }
           
            
        }
        /// <summary>
        /// Uses the same selection check and status lookup as the enter handler, but with the plain
        /// FullScreen and MinimizeScreen files.
        /// </summary>
        public void imFullScreen_MouseLeave_Scene()
        {
            if (m_AdminControlPanel.AttendeeList.SelectedIndex == -1)
                return;
            ImageSource MouseEnter_Source;
            int FullScreenStatus;
            if (m_AdminControlPanel.m_SelectedJoiner == null)
                FullScreenStatus = m_AdminControlPanel.m_Server.FullScreenStatus;
            else
                FullScreenStatus = m_AdminControlPanel.m_SelectedJoiner.FullScreenStatus;

            if (FullScreenStatus == (int)NSSModel.FullScreenState.kNSSServer_FullScreenStatus_Nomal)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\FullScreen.png", UriKind.Absolute));
                m_AdminControlPanel.imFullScreen.Source = MouseEnter_Source;
            }
            else if (FullScreenStatus == (int)NSSModel.FullScreenState.kNSSServer_FullScreenStatus_Full)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\MinimizeScreen.png", UriKind.Absolute));
                m_AdminControlPanel.imFullScreen.Source = MouseEnter_Source;
            }
        }
        /// <summary>
        /// Performs the same selection check and status lookup again rather than relying on the
        /// enter handler's result, so it works even if no enter event came first.
        /// </summary>
        public void imFullScreen_MouseLeftButtonDown_Scene()
        {
            if (m_AdminControlPanel.AttendeeList.SelectedIndex == -1)
                return;

            ImageSource MouseEnter_Source;
            int FullScreenStatus;
            if (m_AdminControlPanel.m_SelectedJoiner == null)
                FullScreenStatus = m_AdminControlPanel.m_Server.FullScreenStatus;
            else
                FullScreenStatus = m_AdminControlPanel.m_SelectedJoiner.FullScreenStatus;

            
            // For example, a joiner whose status equals Nomal shows FullScreen_P, and one whose
            // status equals Full shows MinimizeScreen_P.
            if (FullScreenStatus == (int)NSSModel.FullScreenState.kNSSServer_FullScreenStatus_Nomal)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\FullScreen_P.png", UriKind.Absolute));
                m_AdminControlPanel.imFullScreen.Source = MouseEnter_Source;
            }
            else if (FullScreenStatus == (int)NSSModel.FullScreenState.kNSSServer_FullScreenStatus_Full)
            {
                MouseEnter_Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\MinimizeScreen_P.png", UriKind.Absolute));
                m_AdminControlPanel.imFullScreen.Source = MouseEnter_Source;
            }
        }    
    #endregion
    }

    /// <summary>
    /// Has only an empty constructor. It neither derives from nor refers to the abstract controller
    /// above.
    /// </summary>
    class NewAdminControlPanelSceneController {
        public NewAdminControlPanelSceneController() { }
    }
}
