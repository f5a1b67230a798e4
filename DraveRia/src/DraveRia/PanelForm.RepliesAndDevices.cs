/*
 * Handles replies and remote-control commands from a connected device, and manages local Windows
 * devices for the panel window. The two reply handlers walk a key/value dictionary and update
 * shared state: m_Setting, the mute flag, the volume, and the highlights on the resolution and
 * aspect-ratio menus. They send UI work through the window's dispatcher. Remote suspend and stop
 * commands go to whichever play or stop button is active, the admin panel's or this window's. A
 * static low-level keyboard hook tracks the Windows and P keys. The rest shows the window, runs
 * auto-play, wires the conference-control menu, and adds or removes a virtual speaker and virtual
 * monitor, moving the default audio output to and from them.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NSSModel;
using IxroVo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace DraveRia
{
	public partial class PanelForm : System.Windows.Window
	{
		/// <summary>
		/// Applies a reply dictionary to the settings and UI, key by key; keys other than Type,
		/// Mute, Volume, RadioBand and Res are only logged. Each UI change is its own
		/// Dispatcher.Invoke at ApplicationIdle, which blocks the calling thread until the UI
		/// thread is idle and has run it. The values for Type, Mute, RadioBand and Res are unboxed
		/// with (int), so they must arrive as boxed ints or the cast throws.
		/// </summary>
		private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
		{
			foreach (KeyValuePair<string, object> item in InData)
			{
				Console.WriteLine("Key = {0}, Value = {1}", item.Key, item.Value);
				if (item.Key == "Type")
				{
					// Type 0 selects VGA; any other value, not just 1, selects HDMI.
					if ((int)item.Value == 0)
					{
						base.Dispatcher.Invoke(new Action(delegate()
						{
							m_Setting.ResolutionType = (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA;
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
					else
					{
						base.Dispatcher.Invoke(new Action(delegate()
						{
							m_Setting.ResolutionType = (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI;
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
				}
				else if (item.Key == "Mute")
				{
					// isMute is set here on the calling thread before the icon is swapped, so a
					// Volume key later in the same dictionary already sees the new mute state.
					if ((int)item.Value == 0)
					{
						this.isMute = false;
						base.Dispatcher.Invoke(new Action(delegate()
						{
							ImageSource source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", UriKind.Absolute));
							this.imMute.Source = source;
							this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
					else
					{
						this.isMute = true;
						base.Dispatcher.Invoke(new Action(delegate()
						{
							ImageSource source2 = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", UriKind.Absolute));
							this.imMute.Source = source2;
							this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
				}
				else if (item.Key == "Volume")
				{
					// Convert.ToInt32 accepts any convertible value, for example a long or a
					// numeric string, unlike the (int) unboxing used for the other keys. While
					// muted, the number is stored but the slider is left alone.
					this.Volume_num = Convert.ToInt32(item.Value);
					base.Dispatcher.Invoke(new Action(delegate()
					{
						if (!this.isMute)
						{
							this.VolumeSlider.Value = (double)this.Volume_num;
						}
					}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
				}
				else if (item.Key == "RadioBand")
				{
					// Codes 2 and 5 map to fixed labels; every other code, including 0, takes the
					// localized station-mode text. m_RadioBand is written on the calling thread,
					// not through the dispatcher.
					if ((int)item.Value == 2)
					{
						m_Setting.m_RadioBand = "2.4 GHz";
					}
					else if ((int)item.Value == 5)
					{
						m_Setting.m_RadioBand = "5 GHz";
					}
					else
					{
						// Returning here ends the whole method, so any keys after RadioBand in the
						// dictionary are not applied.
						if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
						{
							return;
						}
						// The ini entry gives the language key for the label, with "STATION_MODE"
						// as its fallback, and GetLanuageString turns that key into text, with
						// "Station Mode" as the last fallback.
						GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
						m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
						getIniFile.Dispose();
					}
				}
				else if (item.Key == "Res")
				{
					// All resolution and ratio items are first reset to black and the menu is
					// opened. This Invoke completes before the ones below are queued, so the
					// single red highlight applied next is never overwritten.
					base.Dispatcher.Invoke(new Action(delegate()
					{
						this.r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.AutoRatio.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.Menu4_3_Pan.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
						this.LeftClickMenu.IsOpen = true;
					}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					// Indexes 1 to 15 pick one label, in the same order used by
					// OnReturnGetPlayerAttributes; any other value leaves every resolution label
					// black. Example: 13 turns r_1280X800 red.
					switch ((int)item.Value)
					{
					case 1:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 2:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 3:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 4:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 5:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 6:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 7:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 8:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 9:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 10:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 11:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 12:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 13:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 14:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					case 15:
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
						break;
					}
					// The ratio highlights come from the stored m_Setting, not from the reply, so
					// they show whatever ratio was last recorded.
					if (m_Setting.AutoRatio)
					{
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.AutoRatio.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
					// Any ratio other than the 4:3 letterbox and 16:10 values, including an unset
					// one, highlights 16:9.
					if (m_Setting.AspectRatio == (int)AspectRatio.FOURTHREE_LETTERBOX)
					{
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.Menu4_3_Letter.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
					else if (m_Setting.AspectRatio == (int)AspectRatio.SIXTEENTEN)
					{
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
					else
					{
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
						}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
					}
				}
			}
		}

		/// <summary>
		/// Takes the same keys as OnReturnGetRes plus AirViewAddress, but the whole loop runs in
		/// one Dispatcher.Invoke on the UI thread. A Res reply here changes the settings and sends
		/// the resolution on, instead of opening the menu.
		/// </summary>
		private void OnReturnGetPlayerAttributes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
		{
			base.Dispatcher.Invoke(new Action(delegate()
			{
				foreach (KeyValuePair<string, object> keyValuePair in InData)
				{
					Console.WriteLine("Key = {0}, Value = {1}", keyValuePair.Key, keyValuePair.Value);
					if (keyValuePair.Key == "Type")
					{
						if ((int)keyValuePair.Value == 0)
						{
							m_Setting.ResolutionType = (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA;
						}
						else
						{
							m_Setting.ResolutionType = (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI;
						}
					}
					else if (keyValuePair.Key == "Mute")
					{
						if ((int)keyValuePair.Value == 0)
						{
							this.isMute = false;
							ImageSource source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", UriKind.Absolute));
							this.imMute.Source = source;
							this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");
						}
						else
						{
							this.isMute = true;
							ImageSource source2 = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", UriKind.Absolute));
							this.imMute.Source = source2;
							this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
						}
					}
					else if (keyValuePair.Key == "Volume")
					{
						this.Volume_num = Convert.ToInt32(keyValuePair.Value);
						if (!this.isMute)
						{
							this.VolumeSlider.Value = (double)this.Volume_num;
						}
					}
					else if (keyValuePair.Key == "RadioBand")
					{
						// Unlike OnReturnGetRes, code 0 is shown as "Not available" rather than
						// the station-mode text.
						if ((int)keyValuePair.Value == 0)
						{
							m_Setting.m_RadioBand = "Not available";
						}
						else if ((int)keyValuePair.Value == 2)
						{
							m_Setting.m_RadioBand = "2.4 GHz";
						}
						else if ((int)keyValuePair.Value == 5)
						{
							m_Setting.m_RadioBand = "5 GHz";
						}
						else
						{
							// This return leaves the delegate, so every remaining key in InData is
							// skipped.
							if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
							{
								return;
							}
							GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
							m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
							getIniFile.Dispose();
						}
					}
					else if (keyValuePair.Key == "AirViewAddress")
					{
						// A null or empty address leaves m_AirViewAddress unchanged.
						string text = Convert.ToString(keyValuePair.Value);
						bool flag = false;
						if (text != null && !text.Equals(""))
						{
							flag = true;
						}
						if (flag)
						{
							BelongingsRecordManaged currentLoginRecord = this.m_Server.GetCurrentLoginRecord();
							string[] array = text.Split(new char[]
							{
								':'
							});
							string aVIP = array[0] + "://" + currentLoginRecord.m_Address + ":" + array[2];
							this.m_AirViewAddress = aVIP;
						}
					}
					else if (keyValuePair.Key == "Res")
					{
						// With AutoRatio on, the index decides the aspect ratio: 11, 12 and 14
						// give 4:3 letterbox, 13 gives 16:10, and the rest of 1 to 15 give 16:9.
						// Any other index leaves AspectRatio as it was.
						if (m_Setting.AutoRatio)
						{
							switch ((int)keyValuePair.Value)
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
								m_Setting.AspectRatio = (int)AspectRatio.SIXTEENNINE;
								break;
							case 11:
							case 12:
							case 14:
								m_Setting.AspectRatio = (int)AspectRatio.FOURTHREE_LETTERBOX;
								break;
							case 13:
								m_Setting.AspectRatio = (int)AspectRatio.SIXTEENTEN;
								break;
							}
						}
						// The index is stored and sent on even when it is outside 1 to 15.
						m_Setting.ResolutionIndex = (int)keyValuePair.Value;
						this.SendRTD1185Res(m_Setting.ResolutionIndex);
					}
				}
			}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// Low-level keyboard hook callback. wParam values 256 and 260 are WM_KEYDOWN and
		/// WM_SYSKEYDOWN, and 257 and 261 are the matching key-up messages, so num - 256 is 0, 4, 1
		/// or 5. Virtual-key codes 91 and 92 are the left and right Windows keys and 80 is P; their
		/// state goes into static flags. Every event, tracked or not, is passed on through
		/// CallNextHookEx, so no key is blocked.
		/// </summary>
		public static int LowLevelKeyboardProc(int nCode, IntPtr wParam, ref PanelForm.KBDLLHOOKSTRUCT lParam)
		{
			long num = wParam.ToInt64();
			switch (num - 256L)
			{
			case 0L:
			case 4L:
				if (lParam.vkCode == 91 || lParam.vkCode == 92)
				{
					PanelForm.bWinkeyDown = true;
				}
				if (lParam.vkCode == 80)
				{
					PanelForm.bPKeyDown = true;
				}
				break;
			case 1L:
			case 5L:
				if (lParam.vkCode == 91 || lParam.vkCode == 92)
				{
					PanelForm.bWinkeyDown = false;
				}
				if (lParam.vkCode == 80)
				{
					PanelForm.bPKeyDown = false;
				}
				break;
			}
			return PanelForm.CallNextHookEx(PanelForm.hHook, nCode, wParam, ref lParam);
		}

		/// <summary>
		/// Installs the global hook when given true and removes it when given false. The static
		/// hHook is 0 whenever no hook is installed, so a second install is ignored and a removal
		/// without a hook does nothing.
		/// </summary>
		private void KeyHook(bool bKeyHook)
		{
			if (bKeyHook)
			{
				if (PanelForm.hHook == 0)
				{
					using (Process currentProcess = Process.GetCurrentProcess())
					{
						using (ProcessModule mainModule = currentProcess.MainModule)
						{
							// The delegate is held in an instance field so the garbage collector
							// does not collect it while native code still calls through the
							// pointer passed to SetWindowsHookEx.
							this.LowLevelKeyboardProcedure = new PanelForm.LowLevelKeyboardProcDelegate(PanelForm.LowLevelKeyboardProc);
							// Thread id 0 together with the main module's handle makes the hook
							// system-wide rather than tied to one thread.
							PanelForm.hHook = PanelForm.SetWindowsHookEx(PanelForm.WH_KEYBOARD_LL, this.LowLevelKeyboardProcedure, PanelForm.GetModuleHandle(mainModule.ModuleName), 0);
						}
					}
					// On failure hHook stays 0, so a later KeyHook(true) tries again; the warning
					// is shown only when Functions.ini exists.
					if (PanelForm.hHook == 0)
					{
						if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
						{
							return;
						}
						GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
						string caption = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
						string messageBoxText = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "MESSAGEBOX_KEY_HOOK_FAILED_WARNING", "KEY_HOOK_FAILED_WARNING"), "PanelForm", "SetWindowsHookEx Failed");
						getIniFile.Dispose();
						System.Windows.MessageBox.Show(messageBoxText, caption);
					}
				}
			}
			else if (PanelForm.hHook != 0)
			{
				// If unhooking fails, hHook keeps its value and the hook still counts as
				// installed.
				if (!PanelForm.UnhookWindowsHookEx(PanelForm.hHook))
				{
					if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
					{
						return;
					}
					GetIniFile getIniFile2 = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
					string caption2 = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile2.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
					string messageBoxText2 = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile2.GetStrValue("PanelForm", "MESSAGEBOX_KEY_UNHOOK_WARNING", "KEY_UNHOOK_FAILED_WARNING"), "PanelForm", "KeyUnhook failed!");
					getIniFile2.Dispose();
					System.Windows.MessageBox.Show(messageBoxText2, caption2);
					return;
				}
				PanelForm.hHook = 0;
			}
		}

		/// <summary>
		/// Remote-control play request. In an admin session it goes to the play button of whichever
		/// admin panel the current mode uses; otherwise it goes to this window's play action.
		/// BeginInvoke queues the work and returns at once, unlike the Invoke used by the reply
		/// handlers. The IsVisible and IsEnabled checks mean the command only acts when a user
		/// could press the button.
		/// </summary>
		private void OnSuspendFromRC(Dictionary<string, object> InData, Dictionary<string, object> OutData)
		{
			if (this.m_Server.isAdm)
			{
				base.Dispatcher.BeginInvoke(new Action(delegate()
				{
					if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
					{
						if (InitWindow.m_AdmControlPanel.imPlay.IsVisible && InitWindow.m_AdmControlPanel.imPlay.IsEnabled)
						{
							// The handler is called with a null sender and null args.
							InitWindow.m_AdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
						}
					}
					else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE && InitWindow.m_NewAdmControlPanel.imPlay.IsVisible && InitWindow.m_NewAdmControlPanel.imPlay.IsEnabled)
					{
						InitWindow.m_NewAdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
					}
				}), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[0]);
				return;
			}
			base.Dispatcher.BeginInvoke(new Action(delegate()
			{
				if (this.imPlay.IsVisible && this.imPlay.IsEnabled)
				{
					this.ExecutePlay();
				}
			}), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[0]);
		}

		/// <summary>
		/// Remote-control stop request, routed the same way as OnSuspendFromRC but to the stop
		/// buttons; in the local case it calls the stop button's mouse handler directly with null
		/// arguments.
		/// </summary>
		private void OnStopFromRC(Dictionary<string, object> InData, Dictionary<string, object> OutData)
		{
			if (this.m_Server.isAdm)
			{
				base.Dispatcher.BeginInvoke(new Action(delegate()
				{
					if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
					{
						if (InitWindow.m_AdmControlPanel.imStop.IsVisible && InitWindow.m_AdmControlPanel.imStop.IsEnabled)
						{
							InitWindow.m_AdmControlPanel.imStop_MouseLeftButtonDown(null, null);
						}
					}
					else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE && InitWindow.m_NewAdmControlPanel.imStop.IsVisible && InitWindow.m_NewAdmControlPanel.imStop.IsEnabled)
					{
						InitWindow.m_NewAdmControlPanel.imStop_MouseLeftButtonDown(null, null);
					}
				}), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[0]);
				return;
			}
			base.Dispatcher.BeginInvoke(new Action(delegate()
			{
				if (this.imStop.IsVisible && this.imStop.IsEnabled)
				{
					this.imStop_MouseLeftButtonDown(null, null);
				}
			}), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[0]);
		}

		/// <summary>
		/// The broadcast flag simply follows the checkbox state.
		/// </summary>
		private void cbBroadcast_Checked(object sender, RoutedEventArgs e)
		{
			this.m_bBCasExtransmit = true;
		}

		private void cbBroadcast_Unchecked(object sender, RoutedEventArgs e)
		{
			this.m_bBCasExtransmit = false;
		}

		/// <summary>
		/// The scheme is stored before ConfCtrl_Click runs, so the click happens with the matching
		/// scheme already set; this item uses 0 and the admin item uses 1.
		/// </summary>
		private void MenuConfCtrl_BasicPanel_Click(object sender, RoutedEventArgs e)
		{
			m_Setting.m_AdmControlPanelScheme = 0;
			this.ConfCtrl_Click(sender, e);
		}

		private void MenuConfCtrl_AdminPanel_Click(object sender, RoutedEventArgs e)
		{
			m_Setting.m_AdmControlPanelScheme = 1;
			this.ConfCtrl_Click(sender, e);
		}

		/// <summary>
		/// Wires the conference-control menu from the ini value MenuMode/ConferencePanel. With 0,
		/// both sub-items stay, each with its own handler. With 1 or 2, the sub-items are removed
		/// and the top item opens the basic or admin panel directly. Handlers are added with +=, so
		/// each call adds another subscription.
		/// </summary>
		private void MenuConfPanelSwitch()
		{
			if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
			{
				return;
			}
			GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
			// A failed read is ignored and ContrlPanel keeps its previous value; a value other
			// than 0, 1 or 2 wires nothing.
			try
			{
				this.ContrlPanel = getIniFile.GetIntValue("MenuMode", "ConferencePanel", 0);
			}
			catch
			{
			}
			if (this.ContrlPanel == 0)
			{
				this.MenuConfCtrl_BasicPanel.Click += new System.Windows.RoutedEventHandler(this.MenuConfCtrl_BasicPanel_Click);
				this.MenuConfCtrl_AdminPanel.Click += new System.Windows.RoutedEventHandler(this.MenuConfCtrl_AdminPanel_Click);
			}
			else if (this.ContrlPanel == 1)
			{
				this.MenuConfCtrl.Click += new System.Windows.RoutedEventHandler(this.MenuConfCtrl_BasicPanel_Click);
				this.MenuConfCtrl.Items.Clear();
			}
			else if (this.ContrlPanel == 2)
			{
				this.MenuConfCtrl.Click += new System.Windows.RoutedEventHandler(this.MenuConfCtrl_AdminPanel_Click);
				this.MenuConfCtrl.Items.Clear();
			}
		}

		/// <summary>
		/// Hides the startup window if there is one, then shows this window in the taskbar,
		/// restored and centered. Example: a 1920 by 1040 work area and an 800 by 600 window give
		/// Left 560 and Top 220.
		/// </summary>
		public void ShowUp()
		{
			if (InitWindow.StartupWindow != null)
			{
				InitWindow.StartupWindow.Visibility = Visibility.Hidden;
				Utility.RedrawUi();
			}
			this.ShowInTaskbar = true;
			this.WindowState = System.Windows.WindowState.Normal;
			Rect workArea = System.Windows.SystemParameters.WorkArea;
			base.Left = workArea.Right / 2.0 - base.ActualWidth / 2.0;
			base.Top = workArea.Bottom / 2.0 - base.ActualHeight / 2.0;
			base.Show();
		}

		/// <summary>
		/// With auto-play off, the window is simply shown. With auto-play on and a moderator
		/// already present, a warning is shown first and then the window. With auto-play on and no
		/// moderator, playback starts straight away.
		/// </summary>
		public void AutoPlay()
		{
			PMSystem.OutputDebugMessage_F("In");
			if (m_Setting.m_psSetting.bAutoPlay)
			{
				Utility.CloseWarningMessageBox();
				if (this.m_Server.isAdminExist)
				{
					// If Functions.ini is missing, nothing is shown, not even the window.
					if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
					{
						return;
					}
					GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
					string caption = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
					string messageBoxText = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "MESSAGEBOX_AUTOPLAY_WARNING", "AUTOPLAY_WARNING"), "PanelForm", "Moderator Mode Active!");
					getIniFile.Dispose();
					System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.Yes);
					this.ShowUp();
				}
				else
				{
					// The main panel is centered using the background image's size rather than the
					// window's, before playback starts.
					m_bOverwrite = false;
					Rect workArea = System.Windows.SystemParameters.WorkArea;
					InitWindow.MainPanel.Left = workArea.Right / 2.0 - this.imBackground.ActualWidth / 2.0;
					InitWindow.MainPanel.Top = workArea.Bottom / 2.0 - this.imBackground.ActualHeight / 2.0;
					this.ExecutePlay();
					// The play button's mouse-leave handler runs after ExecutePlay, with null
					// arguments.
					this.imPlay_MouseLeave(null, null);
					if (InitWindow.StartupWindow != null)
					{
						InitWindow.StartupWindow.Visibility = Visibility.Hidden;
					}
				}
			}
			else
			{
				this.ShowUp();
			}
		}

		/// <summary>
		/// Runs once the window is loaded, when its native handle exists, so that WndProc can be
		/// attached as a message hook.
		/// </summary>
		private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
			if (this.hwndSource != null)
			{
				this.hshHwndSourceHook = new HwndSourceHook(this.WndProc);
				this.hwndSource.AddHook(this.hshHwndSourceHook);
			}
			string szSysLogPath = InitWindow.SettingFolder + "PMPlayer.log";
			// A PMSystem is created only if no default one exists yet; this method does not keep
			// the new instance.
			if (PMSystem.GetDefaultPMSystem() == null)
			{
				new PMSystem(szSysLogPath);
			}
			// The default screen-share controller is reused when there is one; otherwise a new one
			// is made.
			this.m_pServerScreenShareController = ScreenShareController.GetDefaultSVCtrl();
			if (this.m_pServerScreenShareController == null)
			{
				this.m_pServerScreenShareController = new ScreenShareController();
			}
		}

		/// <summary>
		/// Remembers the current default playback device for the multimedia role, so that
		/// SetDefaultAudioOutDevice(0) can switch back to it. It must run before that call, or
		/// there is nothing to restore.
		/// </summary>
		public void GetDefaultAudioOutSpeaker()
		{
			m_originalAudioOutDevice = new MMDeviceEnumerator().GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
		}

		/// <summary>
		/// The flag makes repeated calls create only one speaker until RemoveVirtualSpeaker clears
		/// it.
		/// </summary>
		public void CreateVirtualSpeaker()
		{
			if (!_createVirtualSpeaker)
			{
				_createVirtualSpeaker = true;
				string targetDeviceDescription = AppDomain.CurrentDomain.FriendlyName;
				// This drops the last four characters of the executable name, so "DraveRia.exe"
				// becomes "DraveRia". The speaker is named after the program, which is how
				// SetDefaultAudioOutDevice(1) finds it.
				targetDeviceDescription = targetDeviceDescription.Remove(targetDeviceDescription.Length - 4, 4);
				UVCDeviceController.GetDefaultUVCDeviceController().CreateVirtualSpeaker(targetDeviceDescription);
			}
		}

		/// <summary>
		/// Removal runs only after AddVMonitor, and in reverse order: the monitor first, then the
		/// adapter.
		/// </summary>
		public void RemoveVMonitor()
		{
			if (_m_addVMonitor)
			{
				PanelForm.RemVMon(0u);
				PanelForm.RemVAdapter(3001);
				_m_addVMonitor = false;
			}
		}

		/// <summary>
		/// The flag stops a second adapter and monitor from being added; the adapter is added
		/// before the monitor.
		/// </summary>
		public void AddVMonitor()
		{
			if (!_m_addVMonitor)
			{
				PanelForm.AddVAdapter(3001, 0u);
				PanelForm.AddVMon(0u, 13);
				_m_addVMonitor = true;
			}
		}

		/// <summary>
		/// The flag is cleared and removal is requested even if no speaker was created.
		/// </summary>
		public void RemoveVirtualSpeaker()
		{
			_createVirtualSpeaker = false;
			UVCDeviceController.GetDefaultUVCDeviceController().RemoveVirtualSpeaker();
		}

		/// <summary>
		/// Changes the system's default playback device. Type 0 restores the device saved by
		/// GetDefaultAudioOutSpeaker. Type 1 picks the first active playback endpoint whose
		/// friendly name contains the program name, which is how the virtual speaker is found. Any
		/// other type, a missing saved device or no matching endpoint leaves the default unchanged.
		/// </summary>
		public void SetDefaultAudioOutDevice(int type)
		{
			MMDevice mmdevice = null;
			MMDeviceEnumerator mmdeviceEnumerator = new MMDeviceEnumerator();
			string friendlyName = AppDomain.CurrentDomain.FriendlyName;
			friendlyName = friendlyName.Remove(friendlyName.Length - 4, 4);
			if (type == 0)
			{
				mmdevice = m_originalAudioOutDevice;
			}
			else if (type == 1)
			{
				foreach (MMDevice mmdevice2 in mmdeviceEnumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active))
				{
					if (mmdevice2.FriendlyName.Contains(friendlyName))
					{
						mmdevice = mmdevice2;
						break;
					}
				}
			}
			if (mmdevice == null)
			{
				return;
			}
			// The new default is chosen by the endpoint's ID, not by its friendly name.
			new CPolicyConfigVistaClient().SetDefaultDevice(mmdevice.ID);
		}
	}
}
