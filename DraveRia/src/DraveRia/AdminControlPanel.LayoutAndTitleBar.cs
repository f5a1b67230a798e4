/*
 * Lays out the admin control panel window from Position.ini, handles clicks and hovers on its
 * title-bar images, and reacts to server connection and control-mode changes. Most hover and click
 * handlers forward to m_CurrentSceneController, which ControlModeChanged sets to
 * m_AdmSceneController or to null. With null, the handlers that check for it do nothing. The close
 * and exit handlers read localized warning text through Functions.ini and act only after the user
 * answers Yes. Exit stops the running feature, logs out, saves m_Setting, ends one PMAnnotator
 * process and then kills its own process.
 */
using NAudio.CoreAudioApi;
using NSSModel;
using IxroVo;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace DraveRia
{
	public partial class AdminControlPanel : Window
	{
		/// <summary>
		/// Each element's size, offset, visibility and colours are read as section/key pairs, with
		/// the coded default used when a key is missing. Without Position.ini the XAML layout stays
		/// as it is. The whole body runs in one try with an empty catch. A failing read or brush
		/// conversion stops the pass at that element: earlier elements keep their new values and
		/// later ones keep their XAML values.
		/// </summary>
		public void ChangeLocation() {
			if (!File.Exists(InitWindow.UiFolder + "\\Position.ini")) {
				return;
			}
			GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
			
			try {
				// The window, imBackground and brBase read the same Width/Height keys, so all
				// three stay the same size. The background's Left/Top move only the image.
				Width = getIniFile.GetIntValue("AdminPanel_Background", "Width", 640);
				Height = getIniFile.GetIntValue("AdminPanel_Background", "Height", 480);
				imBackground.Width = getIniFile.GetIntValue("AdminPanel_Background", "Width", 640);
				imBackground.Height = getIniFile.GetIntValue("AdminPanel_Background", "Height", 480);
				imBackground.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Background", "Left", 0), getIniFile.GetIntValue("AdminPanel_Background", "Top", 0), 0.0, 0.0);
				brBase.Width = getIniFile.GetIntValue("AdminPanel_Background", "Width", 640);
				brBase.Height = getIniFile.GetIntValue("AdminPanel_Background", "Height", 480);
				// Convert.ToBoolean(int) treats any non-zero value as true, so Visible=2 shows the
				// element and only 0 hides it. Hidden keeps the element's layout space.
				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_Mute", "Visible", 1))) {
					imMute.Visibility = Visibility.Visible;
				} else {
					imMute.Visibility = Visibility.Hidden;
				}
				imMute.Width = getIniFile.GetIntValue("AdminPanel_Mute", "Width", 24);
				imMute.Height = getIniFile.GetIntValue("AdminPanel_Mute", "Height", 24);
				// Only the left and top margins come from the ini. Right and bottom stay 0, so
				// Left=515, Top=368 places the button's corner at that offset.
				imMute.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Mute", "Left", 515), getIniFile.GetIntValue("AdminPanel_Mute", "Top", 368), 0.0, 0.0);
				imStop.Width = getIniFile.GetIntValue("AdminPanel_Stop", "Width", 24);
				imStop.Height = getIniFile.GetIntValue("AdminPanel_Stop", "Height", 24);
				imStop.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Stop", "Left", 189), getIniFile.GetIntValue("AdminPanel_Stop", "Top", 368), 0.0, 0.0);
				imPlay.Width = getIniFile.GetIntValue("AdminPanel_Play", "Width", 24);
				imPlay.Height = getIniFile.GetIntValue("AdminPanel_Play", "Height", 24);
				imPlay.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Play", "Left", 165), getIniFile.GetIntValue("AdminPanel_Play", "Top", 368), 0.0, 0.0);

				// The refresh button can appear only when AdminPreviewRefreshScheme is 1 or 2, and
				// then only if the ini enables it (default 0, hidden). Any other scheme hides it
				// whatever the ini says.
				switch (AdminPreviewRefreshScheme) {
					case 1:
					case 2:
						if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_PreviewRefresh", "Visible", 0))) {
							imRefresh.Visibility = Visibility.Visible;
						} else {
							imRefresh.Visibility = Visibility.Hidden;
						}
						break;
					default:
						imRefresh.Visibility = Visibility.Hidden;
						break;
				}
				imRefresh.Width = getIniFile.GetIntValue("AdminPanel_PreviewRefresh", "Width", 24);
				imRefresh.Height = getIniFile.GetIntValue("AdminPanel_PreviewRefresh", "Height", 24);
				imRefresh.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_PreviewRefresh", "Left", 213), getIniFile.GetIntValue("AdminPanel_PreviewRefresh", "Top", 368), 0.0, 0.0);
				// Starts disabled whatever its visibility; nothing in this method enables it
				// again.
				imRefresh.IsEnabled = false;

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_Annotator", "Visible", 1))) {
					imAnnotator.Visibility = Visibility.Visible;
				} else {
					imAnnotator.Visibility = Visibility.Hidden;
				}
				imAnnotator.Width = getIniFile.GetIntValue("AdminPanel_Annotator", "Width", 48);
				imAnnotator.Height = getIniFile.GetIntValue("AdminPanel_Annotator", "Height", 48);
				imAnnotator.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Annotator", "Left", 455), getIniFile.GetIntValue("AdminPanel_Annotator", "Top", 416), 0.0, 0.0);

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_StopAll", "Visible", 0))) {
					imStopAll.Visibility = Visibility.Visible; 
				} else {
					imStopAll.Visibility = Visibility.Hidden;
				}
				imStopAll.Width = getIniFile.GetIntValue("AdminPanel_StopAll", "Width", 39);
				imStopAll.Height = getIniFile.GetIntValue("AdminPanel_StopAll", "Height", 33);
				imStopAll.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_StopAll", "Left", 320), getIniFile.GetIntValue("AdminPanel_StopAll", "Top", 535), 0.0, 0.0);
				// Like refresh, the stop-all button is disabled here even when the ini makes it
				// visible.
				imStopAll.IsEnabled = false;

				imSetup.Width = getIniFile.GetIntValue("AdminPanel_Setup", "Width", 48);
				imSetup.Height = getIniFile.GetIntValue("AdminPanel_Setup", "Height", 48);
				imSetup.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Setup", "Left", 503), getIniFile.GetIntValue("AdminPanel_Setup", "Top", 416), 0.0, 0.0);

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_About", "Visible", 1))) {
					imAbout.Visibility = Visibility.Visible;
				} else {
					imAbout.Visibility = Visibility.Hidden;
				}
				imAbout.Height = getIniFile.GetIntValue("AdminPanel_About", "Height", 16);
				imAbout.Width = getIniFile.GetIntValue("AdminPanel_About", "Width", 16);
				imAbout.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_About", "Left", 592), getIniFile.GetIntValue("AdminPanel_About", "Top", 0), 0.0, 0.0);


				imMin.Width = getIniFile.GetIntValue("AdminPanel_Min", "Width", 16);
				imMin.Height = getIniFile.GetIntValue("AdminPanel_Min", "Height", 16);
				imMin.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Min", "Left", 608), getIniFile.GetIntValue("AdminPanel_Min", "Top", 0), 0.0, 0.0);

				imClose.Width = getIniFile.GetIntValue("AdminPanel_Close", "Width", 16);
				imClose.Height = getIniFile.GetIntValue("AdminPanel_Close", "Height", 16);
				imClose.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Close", "Left", 624), getIniFile.GetIntValue("AdminPanel_Close", "Top", 0), 0.0, 0.0);

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_Logo", "Visible", 1))) {
					imLogo.Visibility = Visibility.Visible;
				} else {
					imLogo.Visibility = Visibility.Hidden;
				}
				imLogo.Width = getIniFile.GetIntValue("AdminPanel_Logo", "Width", 180);
				imLogo.Height = getIniFile.GetIntValue("AdminPanel_Logo", "Height", 50);
				imLogo.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Logo", "Left", 300), getIniFile.GetIntValue("AdminPanel_Logo", "Top", 15), 0.0, 0.0);

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_LoginCode", "Visible", 1))) {
					lbLoginCode.Visibility = Visibility.Visible;
				} else {
					lbLoginCode.Visibility = Visibility.Hidden;
				}
				lbLoginCode.Width = getIniFile.GetIntValue("AdminPanel_LoginCode", "Width", 150);
				lbLoginCode.Height = getIniFile.GetIntValue("AdminPanel_LoginCode", "Height", 60);
				lbLoginCode.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_LoginCode", "Left", 542), getIniFile.GetIntValue("AdminPanel_LoginCode", "Top", 424), 0.0, 0.0);
				// A FontSize of 0 keeps the XAML size. Here the default is 50, so a missing key
				// still sets 50. The user list and joiner count sections default to 0 and keep
				// their size.
				int num = getIniFile.GetIntValue("AdminPanel_LoginCode", "FontSize", 50);
				if (num != 0) {
					lbLoginCode.FontSize = num;
				}
				// BrushConverter accepts named colours or hex strings such as "#FF8B0000". An
				// empty value keeps the current brush, and an unparsable one throws into the
				// catch, ending the layout.
				string strValue = getIniFile.GetStrValue("AdminPanel_LoginCode", "ForegroundColor", "");
				BrushConverter brushConverter = new BrushConverter();
				if (strValue != "") {
					lbLoginCode.Foreground = (Brush)brushConverter.ConvertFrom((object)strValue);
				}
				string strValue2 = getIniFile.GetStrValue("AdminPanel_LoginCode", "BackgroundColor", "");
				if (strValue2 != "") {
					// The literal string "null" removes the background brush so nothing is painted
					// behind the text. Any other non-empty value is converted to a brush.
					if (strValue2 == "null") {
						lbLoginCode.Background = null;
					} else {
						lbLoginCode.Background = (Brush)brushConverter.ConvertFrom((object)strValue2);
					}
				}

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_LoginCodeString", "Visible", 0))) {
					LoginCode.Visibility = Visibility.Visible;
				} else {
					LoginCode.Visibility = Visibility.Hidden;
				}
				LoginCode.Width = getIniFile.GetIntValue("AdminPanel_LoginCodeString", "Width", 150);
				LoginCode.Height = getIniFile.GetIntValue("AdminPanel_LoginCodeString", "Height", 60);
				LoginCode.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_LoginCodeString", "Left", 542), getIniFile.GetIntValue("AdminPanel_LoginCodeString", "Top", 424), 0.0, 0.0);
				num = getIniFile.GetIntValue("AdminPanel_LoginCodeString", "FontSize", 50);
				if (num != 0) {
					LoginCode.FontSize = num;
				}
				strValue = getIniFile.GetStrValue("AdminPanel_LoginCodeString", "ForegroundColor", "");
				// This converter instance is reused for every colour that follows.
				brushConverter = new BrushConverter();
				if (strValue != "") {
					LoginCode.Foreground = (Brush)brushConverter.ConvertFrom((object)strValue);
				}
				strValue2 = getIniFile.GetStrValue("AdminPanel_LoginCodeString", "BackgroundColor", "");
				if (strValue2 != "") {
					if (strValue2 == "null") {
						LoginCode.Background = null;
					} else {
						LoginCode.Background = (Brush)brushConverter.ConvertFrom((object)strValue2);
					}
				}

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_UserListLabel", "Visible", 1))) {
					lbUserList.Visibility = Visibility.Visible;
				} else {
					lbUserList.Visibility = Visibility.Hidden;
				}
				lbUserList.Width = getIniFile.GetIntValue("AdminPanel_UserListLabel", "Width", 100);
				lbUserList.Height = getIniFile.GetIntValue("AdminPanel_UserListLabel", "Height", 32);
				lbUserList.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_UserListLabel", "Left", 31), getIniFile.GetIntValue("AdminPanel_UserListLabel", "Top", 56), 0.0, 0.0);
				num = getIniFile.GetIntValue("AdminPanel_UserListLabel", "FontSize", 0);
				if (num != 0) {
					lbUserList.FontSize = num;
				}
				strValue = getIniFile.GetStrValue("AdminPanel_UserListLabel", "ForegroundColor", "");
				if (strValue != "") {
					lbUserList.Foreground = (Brush)brushConverter.ConvertFrom((object)strValue);
				}
				strValue2 = getIniFile.GetStrValue("AdminPanel_UserListLabel", "BackgroundColor", "");
				if (strValue2 != "") {
					// In this section any non-empty background string, "null" included, goes
					// straight to the converter.
					lbUserList.Background = (Brush)brushConverter.ConvertFrom((object)strValue2);
				}

				// The attendee list is read from sections prefixed NewAdminPanel_ rather than
				// AdminPanel_.
				if (Convert.ToBoolean(getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "Visible", 1))) {
					AttendeeList.Visibility = Visibility.Visible;
				} else {
					AttendeeList.Visibility = Visibility.Hidden;
				}
				AttendeeList.Width = getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "Width", 165);
				AttendeeList.Height = getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "Height", 335);
				AttendeeList.Margin = new Thickness(getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "Left", 0), getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "Top", 115), 0.0, 0.0);
				// These colours are stored as raw strings in attendeListUIInfo. Nothing here
				// converts them, so a bad value cannot end this layout pass.
				attendeListUIInfo.MouseOverBorder = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBorder", "#FFFFFFFF");
				attendeListUIInfo.MouseOverBackground = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBackground", "#FF696969");
				attendeListUIInfo.SelectedBorder = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBorder", "#FFFFFFFF");
				attendeListUIInfo.SelectedBackground = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBackground", "#FF8B0000");

				// Corner radius and border thickness are plain integers, e.g. 15 and 1 by default.
				attendeListUIInfo.BorderCornerRadius = getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "BorderCornerRadius", 15);
				attendeListUIInfo.BorderThickness = getIniFile.GetIntValue("NewAdminPanel_AttendeeList", "BorderThickness", 1);
				attendeListUIInfo.TextColor = getIniFile.GetStrValue("NewAdminPanel_AttendeeList", "TextColor", "#FFFFFFFF");

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_JoinerCount", "Visible", 1))) {
					lbJoinerCount.Visibility = Visibility.Visible;
				} else {
					lbJoinerCount.Visibility = Visibility.Hidden;
				}
				lbJoinerCount.Width = getIniFile.GetIntValue("AdminPanel_JoinerCount", "Width", 100);
				lbJoinerCount.Height = getIniFile.GetIntValue("AdminPanel_JoinerCount", "Height", 32);
				lbJoinerCount.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_JoinerCount", "Left", 31), getIniFile.GetIntValue("AdminPanel_JoinerCount", "Top", 406), 0.0, 0.0);
				num = getIniFile.GetIntValue("AdminPanel_JoinerCount", "FontSize", 0);
				if (num != 0) {
					lbJoinerCount.FontSize = num;
				}
				strValue = getIniFile.GetStrValue("AdminPanel_JoinerCount", "ForegroundColor", "");
				if (strValue != "") {
					lbJoinerCount.Foreground = (Brush)brushConverter.ConvertFrom((object)strValue);
				}
				strValue2 = getIniFile.GetStrValue("AdminPanel_JoinerCount", "BackgroundColor", "");
				if (strValue2 != "") {
					lbJoinerCount.Background = (Brush)brushConverter.ConvertFrom((object)strValue2);
				}
				// Type is an integer in the ini; any non-zero value makes joinerCountType true.
				joinerCountType = Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_JoinerCount", "Type", 0));

				// The slider gets a position only when visible, and no size is read for it.
				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_VolumeSlider", "Visible", 1))) {
					VolumeSlider.Visibility = Visibility.Visible;
					VolumeSlider.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_VolumeSlider", "Left", 548), getIniFile.GetIntValue("AdminPanel_VolumeSlider", "Top", 375), 0.0, 0.0);
				} else {
					VolumeSlider.Visibility = Visibility.Hidden;
				}

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_JoinerPreview", "Visible", 1))) {
					imPreviewCanvas.Visibility = Visibility.Visible;
				} else {
					imPreviewCanvas.Visibility = Visibility.Hidden;
				}
				imPreviewCanvas.Width = getIniFile.GetIntValue("AdminPanel_JoinerPreview", "Width", 475);
				imPreviewCanvas.Height = getIniFile.GetIntValue("AdminPanel_JoinerPreview", "Height", 295);
				imPreviewCanvas.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_JoinerPreview", "Left", 165), getIniFile.GetIntValue("AdminPanel_JoinerPreview", "Top", 65), 0.0, 0.0);

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_Conference", "Visible", 0))) {
					imConference.Visibility = Visibility.Visible; 
				} else {
					imConference.Visibility = Visibility.Hidden;
				}
				imConference.Width = getIniFile.GetIntValue("AdminPanel_Conference", "Width", 21);
				imConference.Height = getIniFile.GetIntValue("AdminPanel_Conference", "Height", 21);
				imConference.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_Conference", "Left", 173), getIniFile.GetIntValue("AdminPanel_Conference", "Top", 10), 0.0, 0.0);
				// The conference button is disabled like refresh and stop-all, whatever its
				// visibility.
				imConference.IsEnabled = false;

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_DocShare", "Visible", 0))) {
					imDocShare.Visibility = Visibility.Visible;
				} else {
					imDocShare.Visibility = Visibility.Hidden;
				}
				imDocShare.Width = getIniFile.GetIntValue("AdminPanel_DocShare", "Width", 16);
				imDocShare.Height = getIniFile.GetIntValue("AdminPanel_DocShare", "Height", 21);
				imDocShare.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_DocShare", "Left", 256), getIniFile.GetIntValue("AdminPanel_DocShare", "Top", 9), 0.0, 0.0);
				// Whether the doc-share button is enabled comes from m_Setting, not the ini. The
				// ini controls only its look and place.
				if (m_Setting.AllowDocShareControl) {
					imDocShare.IsEnabled = true;
				} else {
					imDocShare.IsEnabled = false;
				}

				if (Convert.ToBoolean(getIniFile.GetIntValue("AdminPanel_FullScreen", "Visible", 1))) {
					imFullScreen.Visibility = Visibility.Visible; 
				} else {
					imFullScreen.Visibility = Visibility.Hidden;
				}
				imFullScreen.Width = getIniFile.GetIntValue("AdminPanel_FullScreen", "Width", 31);
				imFullScreen.Height = getIniFile.GetIntValue("AdminPanel_FullScreen", "Height", 31);
				imFullScreen.Margin = new Thickness(getIniFile.GetIntValue("AdminPanel_FullScreen", "Left", 280), getIniFile.GetIntValue("AdminPanel_FullScreen", "Top", 535), 0.0, 0.0);
				// The full-screen button is likewise placed but left disabled here.
				imFullScreen.IsEnabled = false;
			} catch {
			}
			// Runs after the try/catch, so the ini reader is disposed even when the layout stopped
			// early. An exception from the GetIniFile constructor is outside the try and
			// propagates.
			getIniFile.Dispose();
		}

		/// <summary>
		/// Notifies the scene first, then replaces any open About form with a new one, so at most
		/// one this handler created is shown. Each click opens a fresh, centred instance.
		/// </summary>
		private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (m_CurrentSceneController != null) {
				m_CurrentSceneController.imAbout_MouseLeftButtonDown_Scene();
			}
			if (af == null) {
				af = new AboutForm();
			} else {
				af.Close();
				af = null;
				af = new AboutForm();
			}
			af.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			af.Show();
		}

		private void imAbout_MouseLeave(object sender, MouseEventArgs e) {
			if (m_CurrentSceneController != null) {
				m_CurrentSceneController.imAbout_MouseLeave_Scene();
			}
		}

		private void imAbout_MouseEnter(object sender, MouseEventArgs e) {
			if (m_CurrentSceneController != null) {
				m_CurrentSceneController.imAbout_MouseEnter_Scene();
			}
		}

		/// <summary>
		/// Without Functions.ini the click does nothing. The ini gives a string key that GuiService
		/// resolves under the "AdminControlPanel" section, with English text as the fallback.
		/// Answering No leaves the mirror and conference state unchanged.
		/// </summary>
		private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini")) {
				return;
			}
			GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
			// The ini reader is disposed right after both strings are read and before the modal
			// dialog opens.
			string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
			string strMsg = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "AdminControlPanel", "Do you really want to disable conference mode?");
			getIniFile.Dispose();
			if (MessageBox.Show(strMsg, sWarning, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) != MessageBoxResult.Yes) {
				return;
			}
			if (m_CurrentSceneController != null) {
				m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();
			}
			// FeatureStatus is read again for the suspended check below, after any StopMirror call
			// here.
			if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running) {
				StopMirror();
			}
			// A suspended mirror is resumed before it is stopped. A running one is stopped directly.
			if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Suspend) {
				ResumeMirror();
				StopMirror();
			}
			// Runs only after any mirror was stopped. It calls the conference control click
			// handler directly with null event args.
			ConfCtrl_Click(this, null);
		}

		private void imClose_MouseLeave(object sender, MouseEventArgs e) {
			if (m_CurrentSceneController != null) {
				m_CurrentSceneController.imClose_MouseLeave_Scene();
			}
		}

		private void imClose_MouseEnter(object sender, MouseEventArgs e) {
			if (m_CurrentSceneController != null) {
				m_CurrentSceneController.imClose_MouseEnter_Scene();
			}
		}

		/// <summary>
		/// Minimise is handled entirely by the scene controller; this window does not minimise
		/// itself here.
		/// </summary>
		private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			m_CurrentSceneController.imMin_MouseLeftButtonDown_Scene();
		}

		private void imMin_MouseLeave(object sender, MouseEventArgs e) {
			m_CurrentSceneController.imMin_MouseLeave_Scene();
		}

		private void imMin_MouseEnter(object sender, MouseEventArgs e) {
			m_CurrentSceneController.imMin_MouseEnter_Scene();
		}

		/// <summary>
		/// Window.DragMove throws InvalidOperationException unless the left button is down, which
		/// this check guards against.
		/// </summary>
		private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (e.LeftButton == MouseButtonState.Pressed) {
				base.DragMove();
			}
		}

		private void brBase_MouseLeave(object sender, MouseEventArgs e) {
			if (m_CurrentSceneController != null) {
				m_CurrentSceneController.brBase_MouseLeave_Scene();
			}
		}

		/// <summary>
		/// Exit uses the same Functions.ini confirmation as close: no ini file or a No answer
		/// returns without doing anything.
		/// </summary>
		private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e) {
			if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini")) {
				return;
			}
			GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
			string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
			string strMsg = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("AdminControlPanel", "MESSAGEBOX_EXIT_WARNING", "EXIT_WARNING"), "AdminControlPanel", "Do you really want to exit?");
			getIniFile.Dispose();
			if (MessageBox.Show(strMsg, sWarning, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) != MessageBoxResult.Yes) {
				return;
			}
			// Shows the pressed exit image on the close button before shutdown starts.
			ImageSource source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Exit_P.png", UriKind.Absolute));
			imClose.Source = source;
			// With a presenter, only that joiner's feature is stopped, and only while it runs.
			// Without one, the server's own feature is stopped while running or suspended.
			if (m_Presenter != null) {
				if (m_Presenter.FeatureStatus == NSSJoiner.kFT_Running) {
					m_Server.StopJoinerFeature(m_Presenter, m_Presenter.CurrentFeature);
				}
			} else if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running || m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Suspend) {
				m_Server.StopFeature(m_Server.CurrentFeature);
			}
			// The order matters: logout and SaveSetting must finish before the process kill below,
			// because Kill ends the process at once with no closing events.
			m_Server.Logout();
			SaveSetting();

			//Seek process PMAnnotator and close it
			Process[] proc = Process.GetProcessesByName("PMAnnotator");
			if (proc.Length == 0) {
				Console.WriteLine("Annotator is not running");
			} else {
				Console.WriteLine("Annotator is running, close it");
				proc[0].Kill();
			}

			// Killing the current process ends the application without closing windows normally,
			// so nothing after this line runs.
			Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// Persists the whole m_Setting object; exit calls it after logging out.
		/// </summary>
		private void SaveSetting() {
			AppSetting.SaveSetting(m_Setting);
		}

		/// <summary>
		/// Only the In and Out states change anything here; other values and oldValue are ignored.
		/// </summary>
		private void ConnectionStatusChanged(object Sender, int oldValue, int newValue) {
			if (newValue == (int)ConnectionState.kNSSServer_In) {
				this.IsEnabled = true;
				BelongingsRecordManaged currentLoginRecord = m_Server.GetCurrentLoginRecord();
				// On connection the panel shows the login record's m_Password as the visible login
				// code and re-enables the window.
				lbLoginCode.Content = currentLoginRecord.m_Password;
			} else if (newValue == (int)ConnectionState.kNSSServer_Out) {
				this.IsEnabled = false;
				lbLoginCode.Content = "";
				// On disconnect the window is disabled, the code is cleared, and any pending wait
				// on m_CommandAssistant is cancelled.
				m_CommandAssistant.CancelWait();
			}
		}

		private void ControlModeChanged(object Sender, int oldValue, int newValue) {
			if (newValue == (int)ControlMode.kNSSServer_Mode_ConferenceControl) { //Admin/Host
				// In ViewShare mode the host LED is switched off first, then the ring LED is
				// turned on when a role is set. Basic mode below reverses this: ring off, then
				// steady on.
				if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare) {
					DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_OFF);
					if (m_Setting.m_erRole != Utility.eRole.None) {
						DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);
					}
				}
				// Only an admin gets a scene controller. The attendee list is refreshed before
				// Engage, and ChangeScene receives the current feature state as an int.
				if (m_Server.isAdm) {
					m_CurrentSceneController = m_AdmSceneController;
					RefreshAttendeeList();
					m_CurrentSceneController.Engage();
					m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
				} else {
					// A non-admin's previous controller is rested and cleared, so the hover and
					// click handlers that check for null then do nothing.
					if (m_CurrentSceneController != null) {
						m_CurrentSceneController.TakeRest();
					}
					m_CurrentSceneController = null;
				}
			} else if (newValue == (int)ControlMode.kNSSServer_Mode_Basic) {
				if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare) {
					DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_OFF);
					if (m_Setting.m_erRole != Utility.eRole.None) {
						DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_ON);
					}
				}
				// Leaving conference control always rests and clears the scene controller. Modes
				// other than conference control and basic leave it unchanged.
				if (m_CurrentSceneController != null) {
					m_CurrentSceneController.TakeRest();
				}
				m_CurrentSceneController = null;
			}
		}

	}
}
