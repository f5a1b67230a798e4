/*
 * Drives repeated mirror start/stop and attendee-selection self tests from a worker thread,
 * keeping the WPF window responsive. Button clicks on the UI thread check the input and send a
 * test message to the self-test thread. MessageHandler passes it to an exec method, which makes
 * the first UI call through Dispatcher.Invoke and then registers a check-state callback with
 * SetTimer. On each tick, that callback reads m_FeatureState, which MirrorStatusChanged keeps
 * current, and issues the next stop or start until the loop count is reached or the user stops.
 * All three tests share the same counter fields, so only one test can run at a time.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using ThreadMessaging;
using ThreadMessaging.Messages;
using NSSModel;

using System.Threading;

namespace DraveRia
{
	/// <summary>
	/// SelfTestWindow.xaml 的互動邏輯
	/// </summary>
	public partial class SelfTestWindow : Window
	{

		public static RoutedCommand scClosedCommand = new RoutedCommand();

		/// <summary>
		/// Shared with the exec methods, which move the feature-status handler between this server
		/// and a single joiner.
		/// </summary>
		public NSSServer m_Server;
        AppSetting m_Setting;

		/// <summary>
		/// Target loop count, shared by all three tests and reset by each exec method.
		/// </summary>
		int	m_PlayStopLoopCount = 0;
		/// <summary>
		/// Counts starts in the basic play-stop test, but full passes over the attendee list in the
		/// two list tests.
		/// </summary>
		int m_PlayStopLoopCurrentCount = 0;
		/// <summary>
		/// Number of extra timer ticks to wait before acting. 0 or less means act on the first
		/// eligible tick.
		/// </summary>
		int	m_PlayStopInterval = 0;
		/// <summary>
		/// Position in the admin panel's attendee ListBox of the attendee currently selected by a
		/// list test.
		/// </summary>
		int m_indexSelectedAttendee = -1;
		/// <summary>
		/// 1 selects the basic panel and 2 the admin panel. 0 means neither, and then no start or
		/// stop call is made.
		/// </summary>
		int m_CurrentPanelType = 0;
		/// <summary>
		/// Tick counter compared against m_PlayStopInterval. The play-stop test starts it at 1,
		/// while the list tests start it at 0.
		/// </summary>
		int m_IntervalCounter = 0;

		/// <summary>
		/// Holds the last newValue raised by whichever object the feature-status handler is
		/// currently attached to.
		/// </summary>
		int m_FeatureState;
		/// <summary>
		/// Set to true only while a Dispatcher.Invoke call is running. The check methods act only
		/// when it is false.
		/// </summary>
		bool m_bCMDProgressing = false;

		/// <summary>
		/// Created in Window_Loaded; every test message and timer callback runs on this thread.
		/// </summary>
		IThread m_SelfTestThread = null;

		SelfTestMode m_CurrentTest = SelfTestMode.kSTNone;
		SelfTestState m_State = SelfTestState.KSTSStandby;

		/// <summary>
		/// Read by the check methods only at points where no mirror is running, so a stop request
		/// lets the current cycle finish first.
		/// </summary>
		bool m_bUserStop = false;

		NSSJoiner m_Presenter = null;

		PanelForm m_BasicPanel = null;
		NewAdminControlPanel m_AdminPanel = null;

		/// <summary>
		/// The exec methods and click handlers use both panels, so this is expected to be called
		/// before any test is started.
		/// </summary>
		public void SetPanel( PanelForm  Panel, NewAdminControlPanel  AdminPanel )
		{
			m_BasicPanel = Panel;
			m_AdminPanel = AdminPanel;
		}

		/// <summary>
		/// Kept as a single instance so the same delegate can be unsubscribed from the server and
		/// attached to a joiner, then moved back.
		/// </summary>
		FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler;

		public SelfTestWindow()
		{
			this.InitializeComponent();

			// FindResource throws if the key is missing, so the null check covers only a resource
			// that resolves to null.
			object resource = this.FindResource("GlobalFontStyle");
			if (resource != null)
				this.Style = (Style)resource;

			m_Setting = AppSetting.GetDefaultSetting();
			m_Server = NSSServer.GetDefaultNSSServer();
			this.Closing += new System.ComponentModel.CancelEventHandler(OnWindowClosing);
			m_FeatureStatusChangedHandler = new FeatureStatusChangedEventHandler(MirrorStatusChanged);
			// From here on, feature-state changes on the server update m_FeatureState.
			m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;

			m_PlayStopLoopCurrentCount = 0;

			m_CurrentTest = SelfTestMode.kSTNone;

			m_FeatureState = (int)FeatureState.kNSSServer_FeatureState_None;
			m_SelfTestThread = null;

			m_State = SelfTestState.KSTSStandby;
			m_bUserStop = false;
		}

		void Window_Loaded(Object sender, RoutedEventArgs e)
		{
			ThreadMessaging.IThreadManager threadmanager = ThreadManager.GetThreadManager();
			m_SelfTestThread = threadmanager.CreateThread("Self Test Thread", MessageHandler);
			// Starts every thread the shared manager holds, not just the self-test thread.
			threadmanager.StartAllThreads();



		}

		void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stops and clears every thread in the shared manager. Only the server subscription is
			// removed afterward.
			ThreadMessaging.ThreadManager threadManager = ThreadMessaging.ThreadManager.GetThreadManager();
			((IThreadManager)threadManager).StopAllThreads();
			((IThreadManager)threadManager).ClearAllThreads();

			m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// While the play-stop test is running, this button works as a stop request. The actual
			// stop happens in execPlayStopTestCheckState.
			if (m_CurrentTest == SelfTestMode.kSTPlayStop)
			{
				m_bUserStop = true;
				((Button)sender).Content = "Stopping";
			}
			else
			{
				m_bUserStop = false;
				// A blank or non-positive loop count sends nothing. Non-numeric text makes
				// Convert.ToInt32 throw.
				if (imPlayStopLoopCount.Text == "")
					return;

				int loopCount = Convert.ToInt32(imPlayStopLoopCount.Text);
				if (loopCount <= 0)
					return;

				int interval = 0;
				// A blank or non-positive interval becomes 0.
				if ((imPlayStopInterval.Text != "") && (Convert.ToInt32(imPlayStopInterval.Text) > 0)) 
					interval = Convert.ToInt32(imPlayStopInterval.Text);

				MSG_PlayStopTest msg = new MSG_PlayStopTest(loopCount, interval);
				// The test runs on the self-test thread. The exec method ignores the message if
				// another test is already running.
				m_SelfTestThread.SendMessage(msg);
			}
		}

		private void imAttendedListPlayStopBtn_Click(object sender, RoutedEventArgs e)
		{
			if (m_CurrentTest == SelfTestMode.kSTAttendedListPlayStop) 
			{
				m_bUserStop = true;
				((Button)sender).Content = "Stopping";
			}
			else
			{
				// This test drives only the admin panel, so it does not start if that panel is
				// hidden.
				if (m_AdminPanel.IsVisible == false)
					return;

				m_bUserStop = false;

				if (imAttendedListPlayStopLoopCount.Text == "")
					return;

				int loopCount = Convert.ToInt32(imAttendedListPlayStopLoopCount.Text);
				if (loopCount <= 0)
					return;

				int interval = 0;
				if ((imAttendedListPlayStopInterval.Text != "") && (Convert.ToInt32(imAttendedListPlayStopInterval.Text) > 0)) 
					interval = Convert.ToInt32(imAttendedListPlayStopInterval.Text);

				MSG_AttendedListPlayStopTest msg = new MSG_AttendedListPlayStopTest(loopCount, interval);
				m_SelfTestThread.SendMessage(msg);
			}
		}

		private void execPlayStopTest(int loopCount, int interval)
		{
			if (m_CurrentTest != SelfTestMode.kSTNone)
				return;

			// The guard above means these shared fields change only when no test is running.
			m_PlayStopLoopCount = loopCount;
			m_PlayStopLoopCurrentCount = 0;
			m_PlayStopInterval = interval;

			m_CurrentTest = SelfTestMode.kSTPlayStop;

			m_bCMDProgressing = true;

			// Invoke blocks until the UI thread has run the delegate, so the flag below is cleared
			// only after the start call returns.
			System.Windows.Application.Current.Dispatcher.Invoke(
				() =>
				{
					// The basic panel takes priority if both panels are visible. If neither is
					// visible, the previous panel type stays in effect.
					if (m_BasicPanel.IsVisible == true)
						m_CurrentPanelType = 1;
					else if (m_AdminPanel.IsVisible == true)
						m_CurrentPanelType = 2;

					int result = 0;
					m_IntervalCounter = 1;
					if (m_CurrentPanelType == 1)
						result = m_BasicPanel.StartMirrorWithResult();
					else if (m_CurrentPanelType == 2)
						result = m_AdminPanel.StartMirrorWithResult();

					if (result < 0)
						PMSystem.OutputDebugMessage("Start mirror failed");

					// Shows the run number as 1-based, because the counter is increased only after
					// this UI call.
					string text = "Running Count:" + Convert.ToString(m_PlayStopLoopCurrentCount + 1);
					imPlayStopMessage.Content = text;

					btnOK.Content = "Stop"; 
				});


			m_bCMDProgressing = false;

			m_PlayStopLoopCurrentCount++;

			m_State = SelfTestState.KSTSPlayCMDProgressing;
			// Polls the feature state from now on; the timer continues until the check method
			// cancels it.
			m_SelfTestThread.SetTimer(true, 1000, execPlayStopTestCheckState);
		}

		private void execPlayStopTestCheckState(MSG_TickEvent tickEvent)
		{
			PMSystem.OutputDebugMessage("PlayStopTestCheckState - m_FeatureState : {0}, cmd progrssing : {1}", m_FeatureState, (m_bCMDProgressing == true) ? "YES" : "NO");

			// While the mirror runs, the counter waits out the interval. Example: interval 3 with
			// the counter starting at 1 means ticks 1 and 2 increment it, and the third Running
			// tick sends the stop.
			if ((m_FeatureState == (int)FeatureState.kNSSServer_FeatureState_Running) && (m_bCMDProgressing == false))
			{	

				if (m_IntervalCounter < m_PlayStopInterval)
				{
					m_IntervalCounter = m_IntervalCounter + 1;
					return;
				}
				else
				{
					PMSystem.OutputDebugMessage("Stop feature!!!");

					m_bCMDProgressing = true;

					System.Windows.Application.Current.Dispatcher.Invoke(
						() =>
						{
							if (m_CurrentPanelType == 1)
								m_BasicPanel.StopMirrorWithResult();
							else if (m_CurrentPanelType == 2)
								m_AdminPanel.StopMirrorWithResult();
						});

					m_bCMDProgressing = false;

					m_State = SelfTestState.KSTSStopCMDProgressing;
				}
			}
			else if ((m_FeatureState == (int)FeatureState.kNSSServer_FeatureState_None) && (m_bCMDProgressing == false))
			{
				// Reached only once the feature has returned to None. Example: loopCount 2 gives
				// start (count 1), stop, start (count 2), stop, and then the test ends with
				// "Stopped Count:2".
				if ((m_PlayStopLoopCurrentCount >= m_PlayStopLoopCount) || (m_bUserStop == true))
				{
					PMSystem.OutputDebugMessage("Stop test!!!");
					// Cancels polling before the UI is reset, so no further check runs after the
					// test has ended.
					m_SelfTestThread.SetTimer(false, -1, null);

					System.Windows.Application.Current.Dispatcher.Invoke(
						() =>
						{
							btnOK.Content = "OK"; 
							string text = "Stopped Count:" + Convert.ToString(m_PlayStopLoopCurrentCount);
							imPlayStopMessage.Content = text;
							
						});
					
					m_CurrentTest = SelfTestMode.kSTNone;
					m_State = SelfTestState.KSTSStandby;
																
					return;
				}
				else
				{
					PMSystem.OutputDebugMessage("Play next!!!");
					m_bCMDProgressing = true;

					System.Windows.Application.Current.Dispatcher.Invoke(
						() =>
						{
							int result = 0;
							// Restarting the counter at 1 makes each cycle wait the same number of
							// Running ticks as the first one.
							m_IntervalCounter = 1;

							if (m_CurrentPanelType == 1)
								result = m_BasicPanel.StartMirrorWithResult();
							else if (m_CurrentPanelType == 2)
								result = m_AdminPanel.StartMirrorWithResult();

							if (result < 0)
								PMSystem.OutputDebugMessage("Start mirror failed");

							string text = "Running Count:" + Convert.ToString(m_PlayStopLoopCurrentCount + 1);
							imPlayStopMessage.Content = text;

							btnOK.Content = "Stop"; 
						});

					m_bCMDProgressing = false;

					m_PlayStopLoopCurrentCount++;

					m_State = SelfTestState.KSTSPlayCMDProgressing;
					return;
				}
			}

		}

		private void execAttendedListPlayStopTest(int loopCount, int interval)
		{
			// This guard blocks starting while any test is running.
			if (m_CurrentTest != SelfTestMode.kSTNone)
				return;

			m_PlayStopLoopCount = loopCount;
			m_PlayStopLoopCurrentCount = 0;
			m_PlayStopInterval = interval;

			m_CurrentTest = SelfTestMode.kSTAttendedListPlayStop;
			// The list test always starts with the first attendee, and with no interval wait
			// before the first start.
			m_indexSelectedAttendee = 0;
			m_IntervalCounter = 0;

			m_bCMDProgressing = true;

			System.Windows.Application.Current.Dispatcher.Invoke(
				() =>
				{
					m_CurrentPanelType = 2;

					ListBox attendeeList = m_AdminPanel.GetAttendeeList();
					bool isAdminInAttendedList = m_AdminPanel.IsAdminInAttendeeList(m_indexSelectedAttendee);

					m_Presenter = null;

					string joinerName = m_AdminPanel.GetJoinerNameInAttendeeList(m_indexSelectedAttendee);
					// For the admin entry, the server's status is watched. For any other entry,
					// the handler moves to that joiner, so m_FeatureState follows that joiner's
					// feature state.
					if (isAdminInAttendedList == true)
					{
						m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
					}
					else
					{
						// This cast assumes the joiner name from the list is a key in Joiners.
						m_Presenter = (NSSJoiner)m_Server.Joiners[joinerName];
						m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
						m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
					}
                    	
					attendeeList.SelectedIndex = m_indexSelectedAttendee;

					// If the start fails, the handler goes back to the server, so later state
					// changes come from the server again.
					if (m_AdminPanel.StartMirrorWithResult() < 0)
					{
						PMSystem.OutputDebugMessage("Start mirror failed");

						if (m_Presenter != null)
						{
							m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
							m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
							m_Presenter = null;
						}

					}


					string text = "Running Count:" + Convert.ToString(m_PlayStopLoopCurrentCount + 1) + ", JoinerName:" + joinerName;
					imAttendedListPlayStopMessage.Content = text;

					imAttendedListPlayStopBtn.Content = "Stop"; 
				});

			m_bCMDProgressing = false;

			m_PlayStopLoopCurrentCount++;

			m_State = SelfTestState.KSTSPlayCMDProgressing;
			m_SelfTestThread.SetTimer(true, 1000, execAttendeeListPlayStopTestCheckState);
		}

		private void execAttendeeListPlayStopTestCheckState(MSG_TickEvent tickEvent)
		{
			PMSystem.OutputDebugMessage("execAttendeeListPlayStopTestCheckState - m_FeatureState : {0}, cmd progrssing : {1}", m_FeatureState, (m_bCMDProgressing == true) ? "YES" : "NO");

			// Unlike the basic test, a running mirror is stopped on the first eligible tick. The
			// interval is waited out after the stop.
			if ((m_FeatureState == (int)FeatureState.kNSSServer_FeatureState_Running) && (m_bCMDProgressing == false))
			{
				PMSystem.OutputDebugMessage("Stop feature!!!");

				m_bCMDProgressing = true;

				System.Windows.Application.Current.Dispatcher.Invoke(
					() =>
					{
						m_AdminPanel.StopMirrorWithResult();
					});

				m_bCMDProgressing = false;

				m_State = SelfTestState.KSTSStopCMDProgressing;
			}
			else if ((m_FeatureState == (int)FeatureState.kNSSServer_FeatureState_None) && (m_bCMDProgressing == false))
			{
				// Once the feature is idle, the handler returns to the server before the next
				// attendee decides where it should go.
				if (m_Presenter != null)
				{
					m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
					m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
					m_Presenter = null;
				}

				// The count increases only when the index wraps, so loopCount 2 with three
				// attendees gives starts at indices 0, 1, 2, 0 before the test ends.
				if ((m_PlayStopLoopCurrentCount >= m_PlayStopLoopCount) || (m_bUserStop == true))
				{
					PMSystem.OutputDebugMessage("Stop test!!!");
					m_SelfTestThread.SetTimer(false, -1, null);

					System.Windows.Application.Current.Dispatcher.Invoke(
						() =>
						{
							imAttendedListPlayStopBtn.Content = "OK"; 
							string text = "Stopped Count:" + Convert.ToString(m_PlayStopLoopCurrentCount);
							imAttendedListPlayStopMessage.Content = text;
						});

					m_CurrentTest = SelfTestMode.kSTNone;
					m_State = SelfTestState.KSTSStandby;

					return;
				}
				else
				{
					PMSystem.OutputDebugMessage("Play next!!!");

					// Waits m_PlayStopInterval idle ticks between a stop and the next start, then
					// resets the counter to 0 for the next gap.
					if (m_IntervalCounter < m_PlayStopInterval)
					{
						m_IntervalCounter = m_IntervalCounter + 1;
						return;
					}

					m_IntervalCounter = 0;

					m_bCMDProgressing = true;

					// The lambda works on local copies; the fields are updated from them on this
					// thread after Invoke returns.
					int tmpIndexSelectedAttendee = m_indexSelectedAttendee;
					int tmpLoopCount = m_PlayStopLoopCurrentCount;

					System.Windows.Application.Current.Dispatcher.Invoke(
						() =>
						{
							tmpIndexSelectedAttendee++;
							ListBox attendeeList = m_AdminPanel.GetAttendeeList();
							// Moving past the last item wraps to index 0 and counts one more full
							// pass over the list.
							if (attendeeList.Items.Count <= tmpIndexSelectedAttendee)
							{

								tmpIndexSelectedAttendee = 0;
								tmpLoopCount++;
							}

							bool isAdminInAttendedList = m_AdminPanel.IsAdminInAttendeeList(tmpIndexSelectedAttendee);

							m_Presenter = null;

							string joinerName = m_AdminPanel.GetJoinerNameInAttendeeList(tmpIndexSelectedAttendee);
							if (isAdminInAttendedList == true)
							{
								m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
							}
							else
							{
								m_Presenter = (NSSJoiner)m_Server.Joiners[joinerName];
								m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
								m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
							}
                    	
							attendeeList.SelectedIndex = tmpIndexSelectedAttendee;

							// Restores the server subscription if the start fails, in the same way
							// as the first start.
							if (m_AdminPanel.StartMirrorWithResult() < 0)
							{
								PMSystem.OutputDebugMessage("Start mirror failed");

								if (m_Presenter != null)
								{
									m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
									m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
									m_Presenter = null;
								}
							}


							string text = "Running Count:" + Convert.ToString(tmpLoopCount) + ", JoinerName:" + joinerName;
							imAttendedListPlayStopMessage.Content = text;

							imAttendedListPlayStopBtn.Content = "Stop"; 
						});

					m_bCMDProgressing = false;

					m_indexSelectedAttendee = tmpIndexSelectedAttendee;
					// The updated count becomes visible to the end check here, once the next stop
					// has made the feature idle again.
					m_PlayStopLoopCurrentCount = tmpLoopCount;

					m_State = SelfTestState.KSTSPlayCMDProgressing;

					return;
				}
			}

		}

		/// <summary>
		/// Preview only moves the attendee selection and never starts a mirror, but it still
		/// requires the admin panel to be visible.
		/// </summary>
		private void imAttendeeListPreviewBtn_Click(object sender, RoutedEventArgs e)
		{
			if (m_CurrentTest == SelfTestMode.kSTAttendedListPreview) 
			{
				m_bUserStop = true;
				((Button)sender).Content = "Stopping";
			}
			else
			{
				if (m_AdminPanel.IsVisible == false)
					return;

				m_bUserStop = false;

				if (imAttendeeListPreviewLoopCount.Text == "")
					return;

				int loopCount = Convert.ToInt32(imAttendeeListPreviewLoopCount.Text);
				if (loopCount <= 0)
					return;

				int interval = 0;
				if ((imAttendeeListPreviewInterval.Text != "") && (Convert.ToInt32(imAttendeeListPreviewInterval.Text) > 0)) 
					interval = Convert.ToInt32(imAttendeeListPreviewInterval.Text);

				MSG_AttendedListPreviewTest msg = new MSG_AttendedListPreviewTest(loopCount, interval);
				m_SelfTestThread.SendMessage(msg);
			}
		}

		private void execAttendedListPreviewTest(int loopCount, int interval)
		{
			if (m_CurrentTest != SelfTestMode.kSTNone)
				return;

			m_PlayStopLoopCount = loopCount;
			m_PlayStopLoopCurrentCount = 0;
			m_PlayStopInterval = interval;

			m_CurrentTest = SelfTestMode.kSTAttendedListPreview;
			m_indexSelectedAttendee = 0;
			m_IntervalCounter = 0;

			m_bCMDProgressing = true;

			System.Windows.Application.Current.Dispatcher.Invoke(
				() =>
				{
					m_CurrentPanelType = 2;

					ListBox attendeeList = m_AdminPanel.GetAttendeeList();

					// Only the selection and the label change, so the feature state plays no part
					// in this test.
					string joinerName = m_AdminPanel.GetJoinerNameInAttendeeList(m_indexSelectedAttendee);
                    	
					attendeeList.SelectedIndex = m_indexSelectedAttendee;

					string text = "Running Count:" + Convert.ToString(m_PlayStopLoopCurrentCount + 1) + ", JoinerName:" + joinerName;
					imAttendeeListPreviewMessage.Content = text;

					imAttendeeListPreviewBtn.Content = "Stop"; 
				});

			m_bCMDProgressing = false;

			m_PlayStopLoopCurrentCount++;

			m_State = SelfTestState.KSTSPlayCMDProgressing;
			// Uses a shorter timer value than the mirror tests, because no mirror has to start or
			// stop between steps.
			m_SelfTestThread.SetTimer(true, 100, execAttendeeListPreviewTestCheckState);
		}

		private void execAttendeeListPreviewTestCheckState(MSG_TickEvent tickEvent)
		{
			PMSystem.OutputDebugMessage("execAttendeeListPreviewTestCheckState - m_FeatureState : {0}, cmd progrssing : {1}", m_FeatureState, (m_bCMDProgressing == true) ? "YES" : "NO");

			// Checked on every tick regardless of feature state. With loopCount 2 and three
			// attendees, the selection moves through 0, 1, 2, 0, and the test ends on the next
			// tick.
			if ((m_PlayStopLoopCurrentCount >= m_PlayStopLoopCount) || (m_bUserStop == true))
			{
				PMSystem.OutputDebugMessage("Stop test!!!");

				m_SelfTestThread.SetTimer(false, -1, null);

				System.Windows.Application.Current.Dispatcher.Invoke(
					() =>
					{
						imAttendeeListPreviewBtn.Content = "OK"; 
						string text = "Stopped Count:" + Convert.ToString(m_PlayStopLoopCurrentCount);
						imAttendeeListPreviewMessage.Content = text;
					});

				m_CurrentTest = SelfTestMode.kSTNone;
				m_State = SelfTestState.KSTSStandby;
			}
			else
			{
				PMSystem.OutputDebugMessage("Play next!!!");

				// Each selection stays for m_PlayStopInterval extra ticks before moving to the
				// next one.
				if (m_IntervalCounter < m_PlayStopInterval)
				{
					m_IntervalCounter = m_IntervalCounter + 1;
					return;
				}

				m_IntervalCounter = 0;

				m_bCMDProgressing = true;

				int tmpIndexSelectedAttendee = m_indexSelectedAttendee;
				int tmpLoopCount = m_PlayStopLoopCurrentCount;

				System.Windows.Application.Current.Dispatcher.Invoke(
					() =>
					{
						tmpIndexSelectedAttendee++;
						ListBox attendeeList = m_AdminPanel.GetAttendeeList();
						// Wraps to the first attendee and counts a completed pass, as in the
						// play-stop list test.
						if (attendeeList.Items.Count <= tmpIndexSelectedAttendee)
						{

							tmpIndexSelectedAttendee = 0;
							tmpLoopCount++;
						}

						attendeeList.SelectedIndex = tmpIndexSelectedAttendee;

						string joinerName = m_AdminPanel.GetJoinerNameInAttendeeList(tmpIndexSelectedAttendee);

						string text = "Running Count:" + Convert.ToString(tmpLoopCount) + ", JoinerName:" + joinerName;
						imAttendeeListPreviewMessage.Content = text;

						imAttendeeListPreviewBtn.Content = "Stop"; 
					});

				m_bCMDProgressing = false;

				m_indexSelectedAttendee = tmpIndexSelectedAttendee;
				m_PlayStopLoopCurrentCount = tmpLoopCount;

				m_State = SelfTestState.KSTSPlayCMDProgressing;

				return;
			}

		}

		public void ResetLanguage()
		{

			//判斷檔案是否存在
			if (File.Exists(InitWindow.UiFolder + @"\Functions.ini") == false)
				return;

			GetIniFile lang =  new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
			lang.Dispose();
		
		}

		private void closeWindows(Object sender, ExecutedRoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Records only the new value. Whether the source is the server or a joiner depends on
		/// where the handler is attached at the time.
		/// </summary>
		private void MirrorStatusChanged( Object Sender, Int32 oldValue, Int32 newValue)
		{
			m_FeatureState = newValue;
		}

		/// <summary>
		/// Runs on the self-test thread for each message sent by the click handlers.
		/// </summary>
		public void MessageHandler(ThreadMessaging.Messages.BaseMessage msg)
		{
			switch (msg.MsgType)
			{
				case MessageType.MSG_PlayStopTest:
				{
					MSG_PlayStopTest evt = (MSG_PlayStopTest)msg;
					execPlayStopTest(evt.LoopCount, evt.Interval);
				}
				break;

				case MessageType.MSG_AttendedListPlayStopTest:
				{
					MSG_AttendedListPlayStopTest evt = (MSG_AttendedListPlayStopTest)msg;
					execAttendedListPlayStopTest(evt.LoopCount, evt.Interval);
				}
				break;

				case MessageType.MSG_AttendedListPreviewTest:
				{
					MSG_AttendedListPreviewTest evt = (MSG_AttendedListPreviewTest)msg;
					execAttendedListPreviewTest(evt.LoopCount, evt.Interval);
				}
				break;

				// Tick events need no handling here, because the check-state callbacks are passed
				// directly to SetTimer.
				case MessageType.MSG_TickEvent:
				break;
			}

		}
	}
}
