/*
 * Swaps the images of the admin panel's buttons as the mouse enters, leaves or presses them. Each
 * handler builds an absolute file path from the application base directory plus a folder under
 * UI\Default\AdminPanel, loads it as a new BitmapImage and assigns it to the matching Image on
 * m_AdminControlPanel. Most buttons follow a naming scheme: hover loads the *_O file, a left press
 * loads the *_P file, and leaving loads the plain or *_D file. A few handlers choose the image
 * from outside state: the server's FeatureStatus, a passed-in feature state, an application
 * setting, the isSetup flag or whether the button is enabled. Subclasses supply ChangeScene,
 * Engage and TakeRest.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NSSModel;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using DraveRia;

using System.Windows.Interop;
using Microsoft.Win32;


namespace DraveRia
{
    /// <summary>
    /// Abstract base for the admin panel's scene logic. Subclasses implement ChangeScene, Engage
    /// and TakeRest, and inherit the concrete mouse handlers, which only update images and, in two
    /// cases, window state or menu visibility.
    /// </summary>
    public abstract class AdminPanelSceneController
    {
        /// <summary>
        /// Every handler dereferences this panel, so it must be assigned before any handler runs or
        /// the call throws NullReferenceException.
        /// </summary>
        public AdminControlPanel m_AdminControlPanel;

        #region event handler

        /// <summary>
        /// The scene is selected by an int, while imPlay_MouseLeftButtonDown_Scene takes the
        /// FeatureState enum itself.
        /// </summary>
        public abstract void ChangeScene(int m_FeatureState);

        public abstract void Engage();

        public abstract void TakeRest();

        /// <summary>
        /// Hover on About loads About_O.png; the About leave and press handlers below restore
        /// About.png or load About_P.png.
        /// </summary>
        public void imAbout_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\About_O.png", UriKind.Absolute));
            m_AdminControlPanel.imAbout.Source = tempImageSource;
        }

        public void imAbout_MouseLeave_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\About.png", UriKind.Absolute));
            m_AdminControlPanel.imAbout.Source = tempImageSource;
        }

        public void imAbout_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\About_P.png", UriKind.Absolute));
            m_AdminControlPanel.imAbout.Source = tempImageSource;
        }

        public void imMin_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\Min_O.png", UriKind.Absolute));
            m_AdminControlPanel.imMin.Source = tempImageSource;
        }

        public void imMin_MouseLeave_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\Min.png", UriKind.Absolute));
            m_AdminControlPanel.imMin.Source = tempImageSource;
        }

        /// <summary>
        /// Besides showing the pressed image, this minimizes the panel window, so Min_P.png stays
        /// on the button until a leave event restores Min.png.
        /// </summary>
        public void imMin_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\Min_P.png", UriKind.Absolute));
            m_AdminControlPanel.imMin.Source = tempImageSource;
            m_AdminControlPanel.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// A press on Close only shows Exit_P.png; no window is closed here.
        /// </summary>
        public void imClose_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit_P.png", UriKind.Absolute));
            m_AdminControlPanel.imClose.Source = tempImageSource;
        }

        public void imClose_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\Exit_O.png", UriKind.Absolute));
            m_AdminControlPanel.imClose.Source = tempImageSource;
        }

        public void imClose_MouseLeave_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit.png", UriKind.Absolute));
            m_AdminControlPanel.imClose.Source = tempImageSource;
        }

        public void imConference_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\AdminPanel\\Buttons\\Conference_P.png", UriKind.Absolute));
            m_AdminControlPanel.imConference.Source = tempImageSource;
        }

        public void imConference_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference_O.png", UriKind.Absolute));
            m_AdminControlPanel.imConference.Source = tempImageSource;
        }

        /// <summary>
        /// Leaving Conference restores Conference_D.png rather than a plain Conference.png, so the
        /// resting look of this button is the *_D image.
        /// </summary>
        public void imConference_MouseLeave_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference_D.png", UriKind.Absolute));
            m_AdminControlPanel.imConference.Source = tempImageSource;
        }
        #region DocShare 2013のイメージ自動変わる
        public void imDocShare_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_P.png", UriKind.Absolute));
            m_AdminControlPanel.imDocShare.Source = tempImageSource;
        }

        public void imDocShare_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_O.png", UriKind.Absolute));
            m_AdminControlPanel.imDocShare.Source = tempImageSource;
        }

        /// <summary>
        /// The resting image depends on AllowDocShareControl, which is read from the default
        /// AppSetting on every leave: true gives DocShare.png, false gives DocShare_D.png.
        /// </summary>
        public void imDocShare_MouseLeave_Scene()
        {
            Uri uri;
            if (AppSetting.GetDefaultSetting().AllowDocShareControl)
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare.png", UriKind.Absolute);
            }
            else
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_D.png", UriKind.Absolute);
            }
            ImageSource tempImageSource = new BitmapImage(uri);
            m_AdminControlPanel.imDocShare.Source = tempImageSource;
        }
        #endregion
        /// <summary>
        /// FeatureStatus is read live from the panel's m_Server on each hover, so the icon reflects
        /// the state at the moment the pointer arrives, not the state at the last press.
        /// </summary>
        public void imPlay_MouseEnter_Scene()
        {
            // Hover and leave do nothing while the feature is preparing or stopping. Running selects
            // the Pause images, and any other value selects Play.
            if (m_AdminControlPanel.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Preparing ||
                m_AdminControlPanel.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            ImageSource tempImageSource;

            if (m_AdminControlPanel.m_Server.FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_O.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = tempImageSource;
            }
            else
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause_O.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = tempImageSource;
            }
        }

        /// <summary>
        /// Mirrors the hover handler with the resting Play.png or Pause.png, and it skips the same
        /// Preparing and Stopping states so a transitional image is not overwritten.
        /// </summary>
        public void imPlay_MouseLeave_Scene()
        {
            if (m_AdminControlPanel.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Preparing ||
                m_AdminControlPanel.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            ImageSource tempImageSource;
            if (m_AdminControlPanel.m_Server.FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = tempImageSource;
            }
            else
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = tempImageSource;
            }
        }

        /// <summary>
        /// This handler decides from the state passed in by its caller, not from
        /// m_Server.FeatureStatus. None returns at once. Running shows Pause_P, Suspend shows
        /// Play_P, and any other state changes nothing.
        /// </summary>
        public void imPlay_MouseLeftButtonDown_Scene(NSSModel.FeatureState m_FeatureState)
        {
            if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_None)
                return;
            ImageSource tempImageSource;
            if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause_P.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = tempImageSource;
                // Disabling imPlay blocks further presses while the state change is in progress;
                // nothing in this class enables it again.
                m_AdminControlPanel.imPlay.IsEnabled = false;

                // DoEvents processes the pending window messages before control returns to the
                // caller, so the pressed image and disabled state can show even if the caller then
                // blocks.
                System.Windows.Forms.Application.DoEvents();
            }
            else if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_P.png", UriKind.Absolute));
                m_AdminControlPanel.imPlay.Source = tempImageSource;
                m_AdminControlPanel.imPlay.IsEnabled = false;

                System.Windows.Forms.Application.DoEvents();
            }

        }

        public void imStop_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_O.png", UriKind.Absolute));
            m_AdminControlPanel.imStop.Source = tempImageSource;
        }

        /// <summary>
        /// When imStop is disabled, its resting image is Stop_D.png rather than Stop.png, so after
        /// disabling the button a leave event is needed to show the greyed image.
        /// </summary>
        public void imStop_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop.png", UriKind.Absolute);
            if (!m_AdminControlPanel.imStop.IsEnabled)
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_D.png", UriKind.Absolute);
            }
            ImageSource tempImageSource = new BitmapImage(uri);
            m_AdminControlPanel.imStop.Source = tempImageSource;
        }
        #region adminpanel change mouse out change button somg
        /// <summary>
        /// Empty: leaving the panel's base border changes no button image.
        /// </summary>
        public void brBase_MouseLeave_Scene()
        {
        }
        #endregion
        public void imRefresh_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Refresh_O.png", UriKind.Absolute));
            m_AdminControlPanel.imRefresh.Source = tempImageSource;
        }

        public void imRefresh_MouseLeave_Scene()
        {
            ImageSource tempImageSource;
            // The file name is lower-case refresh.png here, whereas the hover image is
            // Refresh_O.png.
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\refresh.png", UriKind.Absolute));
            m_AdminControlPanel.imRefresh.Source = tempImageSource;
        }

        /// <summary>
        /// Both branches load setup_O.png, so isSetup does not change the hover image; each branch
        /// then pumps pending messages with DoEvents.
        /// </summary>
        public void imSetup_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            if (m_AdminControlPanel.isSetup == false)
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_O.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = tempImageSource;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_O.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = tempImageSource;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// On leave, isSetup decides the resting image: false restores setup.png and true shows
        /// setup_D.png.
        /// </summary>
        public void imSetup_MouseLeave_Scene()
        {
            ImageSource tempImageSource;

            if (m_AdminControlPanel.isSetup == false)
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = tempImageSource;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_D.png", UriKind.Absolute));
                m_AdminControlPanel.imSetup.Source = tempImageSource;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public void imSetup_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_P.png", UriKind.Absolute));
            m_AdminControlPanel.imSetup.Source = tempImageSource;
        }

        /// <summary>
        /// A right press on Setup only collapses LeftClickMenu; the Setup image is left as it is.
        /// </summary>
        public void imSetup_MouseRightButtonDown_Scene()
        {
            m_AdminControlPanel.LeftClickMenu.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void imAnnotator_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator_O.png", UriKind.Absolute));
            m_AdminControlPanel.imAnnotator.Source = tempImageSource;
        }

        public void imAnnotator_MouseLeave_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator.png", UriKind.Absolute));
            m_AdminControlPanel.imAnnotator.Source = tempImageSource;
        }

        public void imAnnotator_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator_P.png", UriKind.Absolute));
            m_AdminControlPanel.imAnnotator.Source = tempImageSource;
        }

        /// <summary>
        /// Hover on StopAll loads stopAll_D.png, not a *_O file, and leave restores stopAll.png.
        /// </summary>
        public void imStopAll_MouseEnter_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll_D.png", UriKind.Absolute));
            m_AdminControlPanel.imStopAll.Source = tempImageSource;
        }

        public void imStopAll_MouseLeave_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll.png", UriKind.Absolute));
            m_AdminControlPanel.imStopAll.Source = tempImageSource;
        }

        public void imStopAll_MouseLeftButtonDown_Scene()
        {
            ImageSource tempImageSource;
            tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll_P.png", UriKind.Absolute));
            m_AdminControlPanel.imStopAll.Source = tempImageSource;
        }

        /// <summary>
        /// The three full-screen handlers are empty, so full-screen mouse events change nothing.
        /// </summary>
        public void imFullScreen_MouseEnter_Scene()
        {
        }

        public void imFullScreen_MouseLeave_Scene()
        { }

        public void imFullScreen_MouseLeftButtonDown_Scene()
        {

        }
        #endregion

    }

    /// <summary>
    /// Empty internal class; it does not derive from AdminPanelSceneController.
    /// </summary>
    class AdminControlPanelSceneController
    {
    }
}
