/*
 * Applies a skin and feature flags to the panel window from INI files in InitWindow.UiFolder, and
 * keeps its display settings in step with the device. ChangeLocation reads Position.ini and sets
 * the window size, each control's size, margin and visibility, the apply button's colours and the
 * login-code labels. FunctionSwitch reads Functions.ini into the boolean isAllow… fields that
 * other code checks. GetTxAspectRatio and OnInitRatio both write to m_Setting, and
 * GetTxAspectRatio also caches the measured screen size in m_iScreenWidth and m_iScreenHeight.
 * Both INI readers swallow every exception, so a failure partway through leaves earlier values
 * applied and later ones unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Interop;
using System.Management;
using System.Windows.Threading;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using NSSModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Collections.Generic;

namespace DraveRia
{
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : System.Windows.Window
    {
        /// <summary>
        /// Lays out the panel from Position.ini. Each GetIntValue/GetStrValue call passes a
        /// section, a key and a default as its third argument. The method can be called again after
        /// the skin folder changes.
        /// </summary>
        public void ChangeLocation()
        {
            // If the file is missing, nothing is touched and every control keeps the size and
            // position it already had.
            if (File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                GetIniFile UISetFile;
                // The reader is built outside the try, so an exception from its constructor
                // reaches the caller instead of being swallowed.
                UISetFile = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
                // One try covers the whole layout. The first exception, such as an unconvertible
                // colour string further down, stops the remaining settings, while everything set
                // before it stays applied.
                try
                {
                    this.Width = UISetFile.GetIntValue("PanelActualSize", "Width", 350);
                    this.Height = UISetFile.GetIntValue("PanelActualSize", "Height", 200);
                
                    // Caches the same height value read for the window, so m_Height starts equal
                    // to this.Height.
                    m_Height = UISetFile.GetIntValue("PanelActualSize", "Height", 200);

                    // The alternate height is only stored here; it is not applied to the window in
                    // this method.
                    m_HeightBig = UISetFile.GetIntValue("PanelActualSize_big", "Height", 200);
                    imBackground.Height = UISetFile.GetIntValue("Background", "Height", 200);
                  
                    imDrop.Margin = new Thickness(UISetFile.GetIntValue("Drop", "Left", 165), UISetFile.GetIntValue("Drop", "Top", 66), 0, 0);
                    // The attendee list is placed relative to the Drop entry: 50 to the left and
                    // 12 lower. With the defaults 165 and 66 it lands at left 115, top 78.
                    AttendeeList.Margin = new Thickness(UISetFile.GetIntValue("Drop", "Left", 165) - 50, UISetFile.GetIntValue("Drop", "Top", 66) + 12, 0, 0);
                    cbBroadcast.Margin = new Thickness(UISetFile.GetIntValue("Broadcast", "Left", 215), UISetFile.GetIntValue("Broadcast", "Top", 64), 0, 0);
                    // Convert.ToBoolean(int) is true for any nonzero value, so Visible=2 or -1
                    // also shows the control. Collapsed removes it from layout rather than leaving
                    // a blank space.
                    if (Convert.ToBoolean(UISetFile.GetIntValue("ConnectStatus", "Visible", 0)))
                        imConnectStatus.Visibility = Visibility.Visible;
                    else
                        imConnectStatus.Visibility = Visibility.Collapsed;
                    imConnectStatus.Height = UISetFile.GetIntValue("ConnectStatus", "Height", 80);
                    imConnectStatus.Width = UISetFile.GetIntValue("ConnectStatus", "Width", 80);
                    imConnectStatus.Margin = new Thickness(UISetFile.GetIntValue("ConnectStatus", "Left", 314), UISetFile.GetIntValue("ConnectStatus", "Top", 100), 0, 0);

                    // Mute defaults to visible (1), while ConnectStatus, VolumeUp and VolumeDown
                    // default to hidden. A skin has to switch those on explicitly.
                    if (Convert.ToBoolean(UISetFile.GetIntValue("Mute", "Visible", 1)))
                        imMute.Visibility = Visibility.Visible;
                    else
                        imMute.Visibility = Visibility.Collapsed;
                    imMute.Height = UISetFile.GetIntValue("Mute", "Height", 15);
                    imMute.Width = UISetFile.GetIntValue("Mute", "Width", 19);
                    imMute.Margin = new Thickness(UISetFile.GetIntValue("Mute", "Left", 217), UISetFile.GetIntValue("Mute", "Top", 49), 0, 0);

                    if (Convert.ToBoolean(UISetFile.GetIntValue("VolumeUp", "Visible", 0)))
                        imVolumeUp.Visibility = Visibility.Visible;
                    else
                        imVolumeUp.Visibility = Visibility.Collapsed;
                    imVolumeUp.Height = UISetFile.GetIntValue("VolumeUp", "Height", 32);
                    imVolumeUp.Width = UISetFile.GetIntValue("VolumeUp", "Width", 32);
                    imVolumeUp.Margin = new Thickness(UISetFile.GetIntValue("VolumeUp", "Left", 178), UISetFile.GetIntValue("VolumeUp", "Top", 35), 0, 0);

                    if (Convert.ToBoolean(UISetFile.GetIntValue("VolumeDown", "Visible", 0)))
                        imVolumeDown.Visibility = Visibility.Visible;
                    else
                        imVolumeDown.Visibility = Visibility.Collapsed;
                    imVolumeDown.Height = UISetFile.GetIntValue("VolumeDown", "Height", 32);
                    imVolumeDown.Width = UISetFile.GetIntValue("VolumeDown", "Width", 32);
                    imVolumeDown.Margin = new Thickness(UISetFile.GetIntValue("VolumeDown", "Left", 213), UISetFile.GetIntValue("VolumeDown", "Top", 35), 0, 0);

                    // Stop and Play have no Visible key, so their visibility is left as it was and
                    // only size and position come from the file.
                    imStop.Height = UISetFile.GetIntValue("Stop", "Height", 39);
                    imStop.Width = UISetFile.GetIntValue("Stop", "Width", 40);
                    imStop.Margin = new Thickness(UISetFile.GetIntValue("Stop", "Left", 79), UISetFile.GetIntValue("Stop", "Top", 21), 0, 0);

                    imPlay.Height = UISetFile.GetIntValue("Play", "Height", 58);
                    imPlay.Width = UISetFile.GetIntValue("Play", "Width", 58);
                    imPlay.Margin = new Thickness(UISetFile.GetIntValue("Play", "Left", 13), UISetFile.GetIntValue("Play", "Top", 11), 0, 0);

                    if (Convert.ToBoolean(UISetFile.GetIntValue("Annotator", "Visible", 1)))
                        imAnnotator.Visibility = Visibility.Visible;
                    else
                        imAnnotator.Visibility = Visibility.Collapsed;
                    imAnnotator.Height = UISetFile.GetIntValue("Annotator", "Height", 39);
                    imAnnotator.Width = UISetFile.GetIntValue("Annotator", "Width", 40);
                    // Annotator, WirelessConference, Multicast and several controls below share
                    // the default position 124,21. A skin that shows more than one of them must
                    // give each its own Left/Top, or they overlap.
                    imAnnotator.Margin = new Thickness(UISetFile.GetIntValue("Annotator", "Left", 124), UISetFile.GetIntValue("Annotator", "Top", 21), 0, 0);

                    if (Convert.ToBoolean(UISetFile.GetIntValue("WirelessConference", "Visible", 1)))
                        imWConference.Visibility = Visibility.Visible;
                    else
                        imWConference.Visibility = Visibility.Collapsed;
                    imWConference.Height = UISetFile.GetIntValue("WirelessConference", "Height", 39);
                    imWConference.Width = UISetFile.GetIntValue("WirelessConference", "Width", 40);
                    imWConference.Margin = new Thickness(UISetFile.GetIntValue("WirelessConference", "Left", 124), UISetFile.GetIntValue("WirelessConference", "Top", 21), 0, 0);

                    if (Convert.ToBoolean(UISetFile.GetIntValue("Multicast", "Visible", 1)))
                        imMulticast.Visibility = Visibility.Visible;
                    else
                        imMulticast.Visibility = Visibility.Collapsed;
                    imMulticast.Height = UISetFile.GetIntValue("Multicast", "Height", 39);
                    imMulticast.Width = UISetFile.GetIntValue("Multicast", "Width", 40);
                    imMulticast.Margin = new Thickness(UISetFile.GetIntValue("Multicast", "Left", 124), UISetFile.GetIntValue("Multicast", "Top", 21), 0, 0);

                    // These four controls are forced to Collapsed whatever the file says. Only
                    // their size and position come from Position.ini, so they stay hidden until
                    // other code shows them.
                    imWebcamSharing.Visibility = Visibility.Collapsed;
                    imWebcamSharing.Height = UISetFile.GetIntValue("WebcamSharing", "Height", 39);
                    imWebcamSharing.Width = UISetFile.GetIntValue("WebcamSharing", "Width", 40);
                    imWebcamSharing.Margin = new Thickness(UISetFile.GetIntValue("WebcamSharing", "Left", 124), UISetFile.GetIntValue("WebcamSharing", "Top", 21), 0, 0);

                    imSpeakerPhoneSharing.Visibility = Visibility.Collapsed;
                    imSpeakerPhoneSharing.Height = UISetFile.GetIntValue("SpeakerPhoneSharing", "Height", 39);
                    imSpeakerPhoneSharing.Width = UISetFile.GetIntValue("SpeakerPhoneSharing", "Width", 40);
                    imSpeakerPhoneSharing.Margin = new Thickness(UISetFile.GetIntValue("SpeakerPhoneSharing", "Left", 124), UISetFile.GetIntValue("SpeakerPhoneSharing", "Top", 21), 0, 0);

                    imScreenSharing.Visibility = Visibility.Collapsed;
                    imScreenSharing.Height = UISetFile.GetIntValue("ScreenSharing", "Height", 39);
                    imScreenSharing.Width = UISetFile.GetIntValue("ScreenSharing", "Width", 40);
                    imScreenSharing.Margin = new Thickness(UISetFile.GetIntValue("ScreenSharing", "Left", 124), UISetFile.GetIntValue("ScreenSharing", "Top", 21), 0, 0);

                    imApplyButton.Visibility = Visibility.Collapsed;
                    imApplyButton.Height = UISetFile.GetIntValue("ApplyButton", "Height", 39);
                    imApplyButton.Width = UISetFile.GetIntValue("ApplyButton", "Width", 40);
                    imApplyButton.Margin = new Thickness(UISetFile.GetIntValue("ApplyButton", "Left", 124), UISetFile.GetIntValue("ApplyButton", "Top", 21), 0, 0);

                    // This inner try keeps a style failure from aborting the rest of the layout.
                    // If imApplyButton.Style is null, reading TargetType throws, and a bad colour
                    // string makes ConvertFrom throw. Either way the button keeps its old style.
                    try
                    {
                        Style newStyle = new Style();
                        // The new style is based on whatever style the button has now. Calling
                        // ChangeLocation again therefore bases it on the style built by the
                        // previous call.
                        newStyle.BasedOn = imApplyButton.Style;
                        newStyle.TargetType = imApplyButton.Style.TargetType;

                        Setter MouseIsOverSetter = new Setter();
                        Trigger MouseIsOverTrigger = new Trigger();
                        MouseIsOverTrigger.Property = UIElement.IsMouseOverProperty;
                        MouseIsOverTrigger.Value = true;
                        MouseIsOverSetter.Property = System.Windows.Controls.Button.BackgroundProperty;
                        BrushConverter brushConvert = new BrushConverter();
                        string str = UISetFile.GetStrValue("RoundedButtonStyle", "OverBackgroundColor", "#C30D22");
                        // The colour string goes through BrushConverter, so any WPF brush text
                        // such as "#RRGGBB", "#AARRGGBB" or a named colour works here.
                        MouseIsOverSetter.Value = (SolidColorBrush)brushConvert.ConvertFrom(str);
                        MouseIsOverTrigger.Setters.Add(MouseIsOverSetter);
                        // The order of adding does not matter: an active style trigger overrides
                        // the plain Background setter added below, so the hover colour wins while
                        // the mouse is over the button.
                        newStyle.Triggers.Add(MouseIsOverTrigger);

                        BrushConverter brushConvert_ = new BrushConverter();
                        string str_ = UISetFile.GetStrValue("RoundedButtonStyle", "BackgroundColor", "#E8323F");
                        SolidColorBrush strB = (SolidColorBrush)brushConvert_.ConvertFrom(str_);
                        newStyle.Setters.Add(new Setter(System.Windows.Controls.Button.BackgroundProperty, strB));

                        imApplyButton.Style = newStyle;
                    }
                    catch { }
                    // Conference, AirView and Logo default to hidden, DocShare to visible. Setup,
                    // About, Min and Close have no Visible key and keep their current visibility.
                    if (Convert.ToBoolean(UISetFile.GetIntValue("Conference", "Visible", 0)))
                        imConference.Visibility = Visibility.Visible;
                    else
                        imConference.Visibility = Visibility.Collapsed;
                    imConference.Height = UISetFile.GetIntValue("Conference", "Height", 39);
                    imConference.Width = UISetFile.GetIntValue("Conference", "Width", 40);
                    imConference.Margin = new Thickness(UISetFile.GetIntValue("Conference", "Left", 124), UISetFile.GetIntValue("Conference", "Top", 21), 0, 0);

                    if (Convert.ToBoolean(UISetFile.GetIntValue("DocShare", "Visible", 1)))
                        imDocShare.Visibility = Visibility.Visible;
                    else
                        imDocShare.Visibility = Visibility.Collapsed;
                    imDocShare.Height = UISetFile.GetIntValue("DocShare", "Height", 39);
                    imDocShare.Width = UISetFile.GetIntValue("DocShare", "Width", 40);
                    imDocShare.Margin = new Thickness(UISetFile.GetIntValue("DocShare", "Left", 124), UISetFile.GetIntValue("DocShare", "Top", 21), 0, 0);

                    if (Convert.ToBoolean(UISetFile.GetIntValue("AirView", "Visible", 0)))
                        imAirView.Visibility = Visibility.Visible;
                    else
                        imAirView.Visibility = Visibility.Collapsed;
                    imAirView.Height = UISetFile.GetIntValue("AirView", "Height", 18);
                    imAirView.Width = UISetFile.GetIntValue("AirView", "Width", 22);
                    imAirView.Margin = new Thickness(UISetFile.GetIntValue("AirView", "Left", 157), UISetFile.GetIntValue("AirView", "Top", 85), 0, 0);

                    imSetup.Height = UISetFile.GetIntValue("Setup", "Height", 39);
                    imSetup.Width = UISetFile.GetIntValue("Setup", "Width", 40);
                    imSetup.Margin = new Thickness(UISetFile.GetIntValue("Setup", "Left", 169), UISetFile.GetIntValue("Setup", "Top", 21), 0, 0);

                    imAbout.Height = UISetFile.GetIntValue("About", "Height", 15);
                    imAbout.Width = UISetFile.GetIntValue("About", "Width", 19);
                    imAbout.Margin = new Thickness(UISetFile.GetIntValue("About", "Left", 255), UISetFile.GetIntValue("About", "Top", 0), 0, 0);

                    imMin.Height = UISetFile.GetIntValue("Min", "Height", 15);
                    imMin.Width = UISetFile.GetIntValue("Min", "Width", 19);
                    imMin.Margin = new Thickness(UISetFile.GetIntValue("Min", "Left", 275), UISetFile.GetIntValue("Min", "Top", 0), 0, 0);

                    imClose.Height = UISetFile.GetIntValue("Close", "Height", 15);
                    imClose.Width = UISetFile.GetIntValue("Close", "Width", 19);
                    imClose.Margin = new Thickness(UISetFile.GetIntValue("Close", "Left", 295), UISetFile.GetIntValue("Close", "Top", 0), 0, 0);              
                    
                    if (Convert.ToBoolean(UISetFile.GetIntValue("Logo", "Visible", 0)))
                        imLogo.Visibility = Visibility.Visible;
                    else
                        imLogo.Visibility = Visibility.Collapsed;
                    imLogo.Height = UISetFile.GetIntValue("Logo", "Height", 12);
                    imLogo.Width = UISetFile.GetIntValue("Logo", "Width", 60);
                    imLogo.Margin = new Thickness(UISetFile.GetIntValue("Logo", "Left", 42), UISetFile.GetIntValue("Logo", "Top", 12), 0, 0);                    

                    // lbLoginCode has two modes. With Visible nonzero, its position, font size,
                    // size and colour all come from the file, with a default position of 145,200.
                    // Otherwise it uses a different default position, a fixed 100x40 size and
                    // light-gray bold text.
                    if (Convert.ToBoolean(UISetFile.GetIntValue("LoginCode", "Visible", 0)))
                    {
                        this.lbLoginCode.Visibility = Visibility.Visible;
                        this.lbLoginCode.Margin = new Thickness(UISetFile.GetIntValue("LoginCode", "Left", 145), UISetFile.GetIntValue("LoginCode", "Top", 200), 0, 0);
                        BrushConverter brushConvert = new BrushConverter();
                        String str = UISetFile.GetStrValue("LoginCode", "Foreground", "#FF0000FF");
                        this.lbLoginCode.FontSize = UISetFile.GetIntValue("LoginCode", "FontSize", 26);
                        this.lbLoginCode.Width = UISetFile.GetIntValue("LoginCode", "Width", 40);
                        this.lbLoginCode.Height = UISetFile.GetIntValue("LoginCode", "Height", 25);
                        // The colour is converted last in this branch, so a bad Foreground string
                        // throws only after the other label properties are set. That exception
                        // still ends the outer try, which skips LoginCodeString and VolumeSlider.
                        this.lbLoginCode.Foreground = (SolidColorBrush)brushConvert.ConvertFrom(str);
                    }
                    else
                    {
                        // In this branch Visible=0 does not hide the label. It is hidden only when
                        // the separate Collapsed key is nonzero, and shown otherwise.
                        if (Convert.ToBoolean(UISetFile.GetIntValue("LoginCode", "Collapsed", 0)))
                            this.lbLoginCode.Visibility = Visibility.Collapsed;
                        else
                            this.lbLoginCode.Visibility = Visibility.Visible;
                        this.lbLoginCode.Margin = new Thickness(UISetFile.GetIntValue("LoginCode", "Left", 232), UISetFile.GetIntValue("LoginCode", "Top", 11), 0, 0);                       
                        this.lbLoginCode.Width = 100;
                        this.lbLoginCode.Height = 40;
                        this.lbLoginCode.Foreground = System.Windows.Media.Brushes.LightGray;
                        // FontWeight is set only in this branch. The Visible=1 branch leaves
                        // whatever weight the label already had, including Bold from an earlier
                        // call.
                        this.lbLoginCode.FontWeight = System.Windows.FontWeights.Bold;
                        this.lbLoginCode.FontSize = UISetFile.GetIntValue("LoginCode", "FontSize", 26);
                    }

                    // LoginCode is a separate element from lbLoginCode. It is hidden unless
                    // LoginCodeString/Visible is nonzero, and its colour uses the same converter
                    // rules as above.
                    if (Convert.ToBoolean(UISetFile.GetIntValue("LoginCodeString", "Visible", 0)))
                    {
                        this.LoginCode.Visibility = Visibility.Visible;                        
                        this.LoginCode.Height = UISetFile.GetIntValue("LoginCodeString", "Height", 12);
                        this.LoginCode.Width = UISetFile.GetIntValue("LoginCodeString", "Width", 60);
                        this.LoginCode.Margin = new Thickness(UISetFile.GetIntValue("LoginCodeString", "Left", 42), UISetFile.GetIntValue("LoginCodeString", "Top", 12), 0, 0);
                        this.LoginCode.FontSize = UISetFile.GetIntValue("LoginCodeString", "FontSize", 26);
                        String str1 = UISetFile.GetStrValue("LoginCodeString", "Foreground", "#FF0000FF");
                        BrushConverter brushConvert1 = new BrushConverter();
                        this.LoginCode.Foreground = (SolidColorBrush)brushConvert1.ConvertFrom(str1);
                    }
                    else
                    {
                        this.LoginCode.Visibility = Visibility.Collapsed;  
                    }

                    // The volume slider is hidden by default; when it is shown, its size and
                    // position come from the VolumeSlider section.
                    if (Convert.ToBoolean(UISetFile.GetIntValue("VolumeSlider", "Visible", 0)))
                    {
                        this.VolumeSlider.Visibility = Visibility.Visible;
                        this.VolumeSlider.Height = UISetFile.GetIntValue("VolumeSlider", "Height", 20);
                        this.VolumeSlider.Width = UISetFile.GetIntValue("VolumeSlider", "Width", 80);
                        this.VolumeSlider.Margin = new Thickness(UISetFile.GetIntValue("VolumeSlider", "Left", 237), UISetFile.GetIntValue("VolumeSlider", "Top", 50), 0, 0);
                    }
                    else
                        this.VolumeSlider.Visibility = Visibility.Collapsed;
                }
                catch { }
                // The empty catch above means control always reaches this Dispose once the reader
                // exists, even after a failed setting.
                UISetFile.Dispose();
            }
        }

        /// <summary>
        /// Loads the feature switches from the [Functions] section of Functions.ini. A nonzero
        /// value enables a feature. Every switch defaults to off except WebConfiguration, which
        /// defaults to on. If the file is absent, the fields keep whatever values they already
        /// hold.
        /// </summary>
        public void FunctionSwitch()
        {
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == true)
            {
                GetIniFile FunctionSetFile;
                FunctionSetFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                // One try for all flags: an exception stops at that flag and leaves the ones after
                // it unchanged, without reporting anything.
                try
                {
                    this.isAllowSetResolution = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "Resolution", 0));
                    this.isWebPageSetup = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "WebPage", 0));
                    this.isDefaultWebPage = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "DefaultWebPage", 0));
                    this.isAllowAdvanceSetting = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "Advance", 0));
                    this.isAllowExtendMode = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "ExtendMode", 0));
                    this.isAllowMirrorExtend = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "MirrorExtend", 0));
                    this.isAllowAutoSave = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "AutoSave", 0));
                    this.isAllowZoomIn = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "ZoomIn", 0));
                    this.isAllowStreamModeSwitch = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "StreamModeSwitch", 0));
                    this.isAllowAutoAdj = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "AutoAdj", 0));
                    this.isAllowAspectRatio = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "AspectRatio", 0));
                    this.isAllowWebConfig = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "WebConfiguration", 1));
                    this.isAllowUSBBackChannel = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "USBBackChannel", 0));
                    this.isAllowRemoteCursor = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "RemoteCursor", 0));
                    this.isConfCtrlSwitch = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "ConferenceControl", 0));
                    // Only the switch value comes from the file; isAllowConfCtrl is set equal to
                    // it here, so both start the same.
                    this.isAllowConfCtrl = this.isConfCtrlSwitch;
                    this.isAllowMulticast = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "Multicast", 0));

                    this.isAllowAutoScaleDown = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "AutoScaleDown", 0));

                    this.isAllowDrop = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "Drop", 0));

                    this.isAllowMenuCheckUpdate = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "MenuCheckUpdate", 0));

                    this.isAllowAirView = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "AirView", 0));

                    this.isAllowAutoLoginAdmin = Convert.ToBoolean(FunctionSetFile.GetIntValue("Functions", "AutoLoginAdmin", 0));

                }
                catch 
                { 
                }
                // Reached whether or not a flag read failed, because the catch swallows every
                // exception.
                FunctionSetFile.Dispose();
            }
        }
        /// <summary>
        /// Logs the horizontal DPI of the display the window is on. FromVisual returns null before
        /// the window has a presentation source, for example before it is shown, and then nothing
        /// is logged.
        /// </summary>
        public void CheckSystemDPI()
        {
            PresentationSource source = PresentationSource.FromVisual(this); 
            if (source != null) 
            { 
                // M11 is the horizontal scale from device-independent units to device pixels, so
                // 96 × M11 gives DPI: a 1.25 scale logs 120.
                double dpiFactor_X = 96.0 * source.CompositionTarget.TransformToDevice.M11;
                double dpiFactor_Y = source.CompositionTarget.TransformToDevice.M22;
                NSSModel.PMSystem.OutputDebugMessage_F("System DPI is " + dpiFactor_X.ToString());
            } 
        }
        /// <summary>
        /// Picks an aspect-ratio enum value from the size of the screen being sent. It measures the
        /// primary monitor when mirroring the main display or when there is only one screen.
        /// Otherwise it measures the second entry in Screen.AllScreens. The measured size is also
        /// left in m_iScreenWidth and m_iScreenHeight.
        /// </summary>
        public int GetTxAspectRatio()
        {
            int iSel = 0;
            if (m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode && m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
            {
                m_iScreenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
            }
            else
            {
                // If AllScreens were empty, neither branch runs and the previously cached width
                // and height are used.
                System.Windows.Forms.Screen[] allScreen = System.Windows.Forms.Screen.AllScreens;
                if (allScreen.Length == 1)
                {
                    m_iScreenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
                }
                else if (allScreen.Length > 1)
                {
                    m_iScreenWidth = allScreen[1].Bounds.Width;
                    m_iScreenHeight = allScreen[1].Bounds.Height;
                }
            }

            // Integer arithmetic: the width is divided before multiplying, so only exact matches
            // count. 1024x768 gives 1024/4*3 = 768, which is 4:3. 1280x800 gives 1280/16*10 = 800,
            // which is 16:10.
            if (m_iScreenWidth / 4 * 3 == m_iScreenHeight)
            {
                iSel = (int)AspectRatio.FOURTHREE_LETTERBOX;
            }
            else if ((m_iScreenWidth / 16 * 10) == m_iScreenHeight)
            {
                iSel = (int)AspectRatio.SIXTEENTEN;
            }
            else
            {
                iSel = (int)AspectRatio.SIXTEENNINE;
            }
            return iSel;
        }
        /// <summary>
        /// Handles a "Res" entry in InData: it updates m_Setting and sends the resolution on the UI
        /// thread. OutData is never written, and keys other than "Res" are ignored.
        /// </summary>
        void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                if (kvp.Key == "Res")
                {
                    // AutoRatio is read on the calling thread before the UI work is queued.
                    if (m_Setting.AutoRatio)
                    {
                        // Dispatcher.Invoke blocks the calling thread until the UI thread runs the
                        // delegate at ApplicationIdle priority, after higher-priority work such as
                        // input and rendering.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // The value must be a boxed int; any other type makes this cast throw
                            // inside the Invoke, and the exception reaches the caller.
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
                                    // Resolution indexes 1–10 and 15 map to 16:9, 11, 12 and 14 to
                                    // 4:3 letterbox, and 13 to 16:10. Any other value, such as 0
                                    // or 16, leaves AspectRatio unchanged.
                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                                    break;
                                case 15:
                                    {
                                        m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
                                        break;
                                    }
                                case 11:
                                case 12:
                                    m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                                    break;
                                case 14:
                                    {
                                        m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
                                        break;
                                    }
                                case 13:
                                    m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
                                    break;
                            }
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                    // This runs whether or not AutoRatio is set. Because both Invokes are
                    // synchronous, the ratio is already assigned before the index is stored and
                    // sent. For example, Res=13 with AutoRatio sets 16:10, then ResolutionIndex=13
                    // and SendRTD1185Res(13).
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_Setting.ResolutionIndex = (int)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);                        
                    }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }
        }
    }
}
