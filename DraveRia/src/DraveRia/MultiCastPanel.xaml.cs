/*
 * Runs the multicast window that lists discovered receivers and lets the user connect, play,
 * pause, stop, mute and set the volume of each one, either singly or for all checked rows.
 * Discovery callbacks arrive through addDiscoverBelongingRecord. It notes each address in mRecords
 * under a lock and then, on the UI thread, either updates an existing row or creates a row with
 * its own NSSServer, whose status events feed updateMultiCastAttendeeListImage. Row controls live
 * in a data template, so a one-second timer looks them up once their containers exist, hooks their
 * handlers once, enables the toolbar only when every row is wired, and enforces each row's state
 * from its self-view attribute. A thirty-second timer drops rows whose address was not reported
 * since its previous run and then empties mRecords. When a receiver becomes ready, the default
 * audio output is switched to an endpoint named after this program, and the device seen at
 * construction is restored when a row's feature is disabled.
 */
using System;
using System.Management;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using NSSModel;
using System.Collections.Generic;



using IxroVo;
using System.Windows.Media;

using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.ComponentModel;


using System.Threading;
using NAudio.CoreAudioApi;

namespace DraveRia
{
        public partial class MultiCastPanel : Window, BelongingsScanObserver
        {
        /// <summary>
        /// Routed command whose handler, scDebugMode, flips the debug setting; the constructor adds
        /// no gesture or binding for it.
        /// </summary>
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        /// <summary>
        /// Static command shared by every panel instance; the constructor adds Alt+F4 to its
        /// gestures and binds it to closeWindows.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        /// <summary>
        /// Mute state passed to the constructor, stored as given.
        /// </summary>
        private bool isSelfAudioMuteOrigin = false;
        /// <summary>
        /// Default multimedia render device captured in the constructor;
        /// SetDefaultAudioOutDevice(0) makes it the default again after READY switched the output
        /// elsewhere.
        /// </summary>
        private MMDevice m_originalAudioOutDevice = null;
        /// <summary>
        /// APPCOMMAND codes as WM_APPCOMMAND carries them in the high word of lParam: mute, volume
        /// up and volume down.
        /// </summary>
        private const int APPCOMMAND_VOLUME_MUTE = 0x80000;
        private const int APPCOMMAND_VOLUME_UP = 0xA0000;
        private const int APPCOMMAND_VOLUME_DOWN = 0x90000;
        /// <summary>
        /// Win32 WM_APPCOMMAND message number; WndProc matches it but takes no action for it.
        /// </summary>
        private const int WM_APPCOMMAND = 0x319;
        /// <summary>
        /// Wide-character user32 SendMessage, declared for sending a message such as WM_APPCOMMAND
        /// straight to a window handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessageW(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// The About window currently open, if any; each click on the About image closes the
        /// current one and replaces it with a new one.
        /// </summary>
        private AboutForm af = null;
        /// <summary>
        /// Set in Window_Loaded; the hook field keeps the delegate passed to AddHook reachable for
        /// as long as the panel lives.
        /// </summary>
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;
        /// <summary>
        /// Auto-reset event created unsignalled; each Set releases a single waiter and then resets
        /// itself.
        /// </summary>
        private System.Threading.AutoResetEvent m_CMDReturnEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Default NSSServer, fetched in the constructor; each list row gets its own separate
        /// NSSServer in addDiscoverBelongingRecord.
        /// </summary>
        public NSSServer m_Server = null;
        /// <summary>
        /// Non-null only when the constructor received a non-empty name.
        /// </summary>
        public String m_LoginRecordName = null;
        /// <summary>
        /// Issues named commands to a receiver's PlaybackController; every set and get request in
        /// this class goes through it.
        /// </summary>
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        private delegate void ToggleSpinButton();
        /// <summary>
        /// Shared application settings; the debug, USB back channel and remote cursor flags are
        /// read or toggled here, and SaveSetting writes them out.
        /// </summary>
        private AppSetting m_Setting = null;
        /// <summary>
        /// Passed unchanged into every nSSServerRecord created for a row.
        /// </summary>
        public NSSScreenMirror m_ScreenMirror = null;
        private UIInfoForListBox attendeListUIInfo = new UIInfoForListBox();
        /// <summary>
        /// Records keyed by address, holding what was reported since the last thirty-second prune.
        /// The discovery callback writes it, and UpdatingServer_Timeout reads and clears it; both
        /// lock the dictionary itself.
        /// </summary>
        private Dictionary<String, BelongingsRecordManaged> mRecords = new Dictionary<String, BelongingsRecordManaged>();
        /// <summary>
        /// Number of checked rows, shown as "checked/total"; the select handlers keep it between 0
        /// and the row count.
        /// </summary>
        private int selected_row_count = 0;
        /// <summary>
        /// Ticks every second to wire row controls and enforce row state
        /// (CheckingBindingEventHandler_Timeout).
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_checkingBindingEventHandler_Timer = null;
        /// <summary>
        /// Ticks every thirty seconds to prune rows that are no longer reported
        /// (UpdatingServer_Timeout).
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_updatingServer_Timer = null;
        private bool test_update_servers  = false;
        private bool test_bind_ui_to_info = false;
        private bool test_functional_log  = false;
        private bool test_record_log      = false;
        private bool test_ui_mouse_event  = false;
        private bool test_state_change    = false;
        /// <summary>
        /// Builds the window. It applies the global font style, hooks the toolbar images' mouse
        /// handlers, loads artwork, layout and text from the UI folder, and binds Alt+F4. It then
        /// starts both timers, keeps the login name filter and the mute flag, and records the
        /// current default audio output. m_ScreenMirror is stored for use by every row created
        /// later.
        /// </summary>
        public MultiCastPanel(NSSScreenMirror m_ScreenMirror, string LoginRecordName = "", bool isAudioMute = false)
        {
            // InitializeComponent must run first, because every control field used below is
            // created by it.
            InitializeComponent();

            // 設定全域字型
            object resource = FindResource("GlobalFontStyle");
            // FindResource throws when the key is missing, so this test only skips a resource that
            // resolves to null.
            if (resource != null)
            {
                // The style replaces the window's own style, so fonts follow the application-wide
                // GlobalFontStyle resource.
                this.Style = (Style)resource;
            }

            // Register Window Event

            Loaded += new RoutedEventHandler(Window_Loaded);

            // Only the default server is fetched here; its PMSystem is the one the close and
            // start-scan paths use.
            m_Server = NSSServer.GetDefaultNSSServer();
            m_Setting = AppSetting.GetDefaultSetting();

            // Register Event
            // Minus UIControl Delegate
            imMin.MouseEnter += new System.Windows.Input.MouseEventHandler(imMin_MouseEnter);
            // Each toolbar image gets the same three handlers: entering shows the _O artwork,
            // leaving restores the plain artwork, and a press shows the _P artwork and performs
            // the action.
            imMin.MouseLeave += new System.Windows.Input.MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            // Close UIControl Delegate
            imClose.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new System.Windows.Input.MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new System.Windows.Input.MouseEventHandler(imClose_MouseLeave);

            // About UIControl Delegate
            imAbout.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAbout_MouseLeftButtonDown);
            imAbout.MouseEnter += new System.Windows.Input.MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new System.Windows.Input.MouseEventHandler(imAbout_MouseLeave);

            // Select UIControl Delegate
            chkSelectAll.Checked += new RoutedEventHandler(chkSelectAll_Checked);
            // Checking or unchecking select all only flips the row check boxes; the per-row
            // Checked and Unchecked handlers then update selection state and the count.
            chkSelectAll.Unchecked += new RoutedEventHandler(chkSelectAll_Unchecked);

            // PauseAll UIControl Delgate
            imPauseAll.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imPauseAll_MouseLeftButtonDown);
            imPauseAll.MouseEnter += new System.Windows.Input.MouseEventHandler(imPauseAll_MouseEnter);
            imPauseAll.MouseLeave += new System.Windows.Input.MouseEventHandler(imPauseAll_MouseLeave);

            // PlayAll UIControl Delegate
            imPlayAll.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imPlayAll_MouseLeftButtonDown);
            imPlayAll.MouseEnter += new System.Windows.Input.MouseEventHandler(imPlayAll_MouseEnter);
            imPlayAll.MouseLeave += new System.Windows.Input.MouseEventHandler(imPlayAll_MouseLeave);

            // StopAll UIControl Delegate
            imStopAll.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imStopAll_MouseLeftButtonDown);
            imStopAll.MouseEnter += new System.Windows.Input.MouseEventHandler(imStopAll_MouseEnter);
            imStopAll.MouseLeave += new System.Windows.Input.MouseEventHandler(imStopAll_MouseLeave);

            // Setting UIControl Delegate
            imSetting.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imSetting_MouseLeftButtonDown);
            imSetting.MouseEnter += new System.Windows.Input.MouseEventHandler(imSetting_MouseEnter);
            imSetting.MouseLeave += new System.Windows.Input.MouseEventHandler(imSetting_MouseLeave);

            // CancelMulticast UIControl Delegate
            imCancelMulticast.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imCancelMulticast_MouseLeftButtonDown);
            imCancelMulticast.MouseEnter += new System.Windows.Input.MouseEventHandler(imCancelMulticast_MouseEnter);
            imCancelMulticast.MouseLeave += new System.Windows.Input.MouseEventHandler(imCancelMulticast_MouseLeave);

            //ListBox Button Delegate
            imTest1.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imTest1_MouseLeftButtonDown);
            // The four test images add fake rows, log out checked rows, walk the checked rows and
            // wire the first row; see the imTest handlers further down.
            imTest1.MouseEnter += new System.Windows.Input.MouseEventHandler(imTest1_MouseEnter);
            imTest1.MouseLeave += new System.Windows.Input.MouseEventHandler(imTest1_MouseLeave);

            imTest2.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imTest2_MouseLeftButtonDown);
            imTest2.MouseEnter += new System.Windows.Input.MouseEventHandler(imTest2_MouseEnter);
            imTest2.MouseLeave += new System.Windows.Input.MouseEventHandler(imTest2_MouseLeave);

            imTest3.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imTest3_MouseLeftButtonDown);
            imTest3.MouseEnter += new System.Windows.Input.MouseEventHandler(imTest3_MouseEnter);
            imTest3.MouseLeave += new System.Windows.Input.MouseEventHandler(imTest3_MouseLeave);

            imTest4.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imTest4_MouseLeftButtonDown);
            imTest4.MouseEnter += new System.Windows.Input.MouseEventHandler(imTest4_MouseEnter);
            imTest4.MouseLeave += new System.Windows.Input.MouseEventHandler(imTest4_MouseLeave);

            // Window Control Delegate
            this.brBase.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(brBase_MouseLeftButtonDown);

            // Panel_IsVisibleChanged has an empty body, so showing or hiding the window does no
            // extra work.
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Panel_IsVisibleChanged);

            // Function Switch
            FunctionSwitch();

            //Load Image
            LoadImage();

            //Change location 
            ChangeLocation();

            // Resource Ini Setting
            ResetLanguage();

            // Hot Key Setting
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            // Alt+F4 runs closeWindows, which takes the same stop, stop-scan and hide path as the
            // close image.
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            //Multi-Cast Setting
            this.m_ScreenMirror = m_ScreenMirror;

            // DispatcherTimer ticks run on the UI thread, so the wiring pass, the prune pass and
            // the work queued by addDiscoverBelongingRecord never overlap one another.
            this.m_checkingBindingEventHandler_Timer = new System.Windows.Threading.DispatcherTimer();
            this.m_checkingBindingEventHandler_Timer.Tick += new System.EventHandler(CheckingBindingEventHandler_Timeout);
            this.m_checkingBindingEventHandler_Timer.Interval = new System.TimeSpan(0, 0, 1);//-----------------check every one seconds
            this.m_checkingBindingEventHandler_Timer.Start();

            // Every thirty seconds UpdatingServer_Timeout compares the list against the addresses
            // reported since its previous run.
            this.m_updatingServer_Timer = new System.Windows.Threading.DispatcherTimer();
            this.m_updatingServer_Timer.Tick += new System.EventHandler(UpdatingServer_Timeout);
            this.m_updatingServer_Timer.Interval = new System.TimeSpan(0, 0, 30);
            this.m_updatingServer_Timer.Start();
            // A null or empty name leaves m_LoginRecordName null, and no discovered receiver is
            // then left out of the list.
            if (LoginRecordName != null && LoginRecordName.Length > 0)
            {
                // Stored for the name filter applied when a row is created in
                // addDiscoverBelongingRecord.
                m_LoginRecordName = LoginRecordName;

            }

            // Kept from the constructor argument; the mute state of each row is tracked separately
            // in its IsMute flag.
            this.isSelfAudioMuteOrigin = isAudioMute;
            // The default multimedia render device at construction time is kept so that a DISABLED
            // feature status can restore it after READY moved output to this program's endpoint.
            MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
            m_originalAudioOutDevice = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, NAudio.CoreAudioApi.Role.Multimedia);
        }

        /// <summary>
        /// Drops rows that were not re-reported: a row stays only if some record in mRecords has
        /// its address. Example: the list holds A and B and only A was reported in the last thirty
        /// seconds, so B is removed. If nothing was reported at all, mRecords is empty and no row
        /// is removed. Clearing mRecords at the end means the next pass judges only reports that
        /// arrive after this one.
        /// </summary>
        private void UpdatingServer_Timeout(object sender, EventArgs e)
        {
            // Removals are collected first because removing from AttendeeList.Items while a
            // foreach walks it would make the enumerator throw.
            Dictionary<string, MultiCastAttendeeInfoForListBox> remove_items = new Dictionary<string, MultiCastAttendeeInfoForListBox>();
            // The lock covers the whole foreach below, so the discovery callback cannot change
            // mRecords while it is being scanned.
            lock (this.mRecords)
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                bool exist = false;

                // With an empty dictionary no row is queued for removal, so an interval with no
                // reports leaves the list as it is.
                if (this.mRecords.Count > 0)
                {
                    foreach (KeyValuePair<string, IxroVo.BelongingsRecordManaged> item in this.mRecords)
                    {
                        // Matching uses the record's own address, the same value
                        // addDiscoverBelongingRecord uses as the key.
                        if (item.Value.m_Address.Equals(info.NSSServerRecord.m_Record.m_Address))
                        {
                            exist = true;
                            break;
                        }
                    }

                    if (!exist)
                    {
                        remove_items.Add(info.NSSServerRecord.m_Record.m_Address, info);
                    }
                }
            }

            if (remove_items.Count > 0)
            {
                foreach (KeyValuePair<string, MultiCastAttendeeInfoForListBox> item in remove_items)
                {
                    MultiCastAttendeeInfoForListBox remove_info = item.Value;
                    AttendeeList.Items.Remove(remove_info);
                }
            }
            // This clear starts a new thirty-second window; every row must be reported again
            // before the next pass to survive it.
            lock (this.mRecords)
            this.mRecords.Clear();
        }

        /// <summary>
        /// Runs every second in two passes. The first pass finds rows whose six tracked handlers
        /// (select, connect, play, stop, mute, volume) are not all hooked, and wires them through
        /// AddEventsHandlerToAttendListInfo. It then enables the toolbar only if every row was
        /// complete when the tick began. The second pass forces each wired row's controls to match
        /// its self-view attribute and connection state.
        /// </summary>
        private void CheckingBindingEventHandler_Timeout(object sender, EventArgs e)
        {
            // Turns false as soon as any row lacks a handler; an empty list leaves it true, which
            // enables the toolbar.
            bool everything = true;
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                // The disconnect image's flag is not part of this test, so a row counts as
                // complete without it.
                if (info.addEventHandler_SelectCb == false ||
                    info.addEventHandler_ConnectBt == false ||
                    info.addEventHandler_PlayBt == false ||
                    info.addEventHandler_StopBt == false ||
                    info.addEventHandler_MuteBt == false ||
                    info.addEventHandler_VolumeSr == false)
                {
                    everything = false;
                    // When a row's container has not been generated yet, nothing is found and the
                    // row is tried again on the next tick.
                    AddEventsHandlerToAttendListInfo(info);

                    // A self-view receiver that is still disconnected gets a connect call while
                    // its row is being wired, so connecting is attempted on each tick until that
                    // row's handlers are complete.
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSModel.ConnectStatusDef.DISCONNECTED &&
                        (info.NSSServerRecord.m_Record.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                    {
                        info.imConnect_Click();
                    }
                }
            }
            // The toolbar actions walk every row through its cached controls, so they are enabled
            // only once all rows are wired.
            if (everything)
            {
                chkSelectAll.IsEnabled = true;
                imPauseAll.IsEnabled = true;
                imPlayAll.IsEnabled = true;
                imStopAll.IsEnabled = true;
                imSetting.IsEnabled = true;
            }
            else
            {
                chkSelectAll.IsEnabled = false;
                imPauseAll.IsEnabled = false;
                imPlayAll.IsEnabled = false;
                imStopAll.IsEnabled = false;
                imSetting.IsEnabled = false;
            }

            // This pass reads SelectBt, ConnectBt and the other controls directly. It runs after
            // the pass above has assigned them, and skips a row whose controls are not found yet.
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                var item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info);
                if (info.SelectBt == null || info.ConnectBt == null || info.PlayBt == null ||
                    info.StopBt == null || info.MuteBt == null || info.VolumeSr == null)
                {
                    continue;
                }
                // Self-view rows get every control enabled, a connect image that follows the live
                // connection status, and visible play and stop buttons. Because this runs every
                // second, it overrides visibility set elsewhere, such as the collapse applied on
                // disconnect.
                if ((info.NSSServerRecord.m_Record.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                {
                    info.SelectBt.IsEnabled = true;
                    info.ConnectBt.IsEnabled = true;
                    info.PlayBt.IsEnabled = true;
                    info.StopBt.IsEnabled = true;
                    info.MuteBt.IsEnabled = true;
                    info.VolumeSr.IsEnabled = true;
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSModel.ConnectStatusDef.CONNECTED)
                    {
                        info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Connecting_logo.png"));
                    }
                    else
                    {
                        info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
                    }
                    info.ConnectBt.Source = info.ConnectPicPath;
                    info.PlayBt.Visibility = Visibility.Visible;
                    info.StopBt.Visibility = Visibility.Visible;
                }
                else
                {
                    // A row without the self-view bit is logged out if it is connected, and only
                    // its check box stays enabled, so it can be selected but not driven.
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSModel.ConnectStatusDef.CONNECTED)
                    {
                        info.imLogout_Click();
                    }
                    info.SelectBt.IsEnabled = true;
                    info.ConnectBt.IsEnabled = false;
                    info.PlayBt.IsEnabled = false;
                    info.StopBt.IsEnabled = false;
                    info.MuteBt.IsEnabled = false;
                    info.VolumeSr.IsEnabled = false;
                    info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_conference_logo_d.png"));
                    info.ConnectBt.Source = info.ConnectPicPath;
                    info.PlayBt.Visibility = Visibility.Hidden;
                    info.StopBt.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Starts a belongings scan on the PMSystem owned by the default NSSServer.
        /// </summary>
        private void StartScanBelongings()
        {
            NSSServer server = NSSServer.GetDefaultNSSServer();
            PMSystem pm_system = server.GetPMSystem();
            pm_system.StartScanBelongings();
        }

        private void ProbeLanDomain()
        {
        }

        private void StartSpinAction()
        {
        }
        private void StopSpinAction()
        {
        }

        /// <summary>
        /// Scan-observer callback for each discovered receiver. Records below version 2.1 are
        /// ignored completely. It updates mRecords under its lock, then queues the list work on the
        /// window's thread at ApplicationIdle priority and returns without waiting for it.
        /// </summary>
        public void addDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            // Example: a receiver reporting version 2.0 returns here and appears neither in
            // mRecords nor in the list.
            if (record.IsVersionGreaterThan_EqualTo(2, 1) == false)
            {
                return;
            }

            bool update_data = false;
            lock (this.mRecords)
            if (record.m_CommWay != DiscoveryWay.eUNKNOWN)
            {
                // A new address is stored. An existing entry is replaced only when the self-view
                // bit differs, so a repeat report with the same bit keeps the first record.
                if (!this.mRecords.ContainsKey(record.m_Address))
                {
                    this.mRecords.Add(record.m_Address, record);
                }
                else
                {
                    // A change in either direction counts: from set to clear, or from clear to
                    // set.
                    if ((mRecords[record.m_Address].m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                    {
                        if ((record.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) == 0)
                        {
                            update_data = true;
                        }
                    }
                    else
                    {
                        if ((record.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                        {
                            update_data = true;
                        }
                    }
                }
                if (update_data == true)
                {
                    this.mRecords[record.m_Address] = record;
                }
            }

            // Dispatcher.BeginInvoke moves the list work onto the window's thread, which is
            // required for touching AttendeeList, and the closure captures the record as passed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (record.m_CommWay != DiscoveryWay.eUNKNOWN) //PM use this event to delete enabled and disabled record
                {
                    // CheckServerExist matches by jid for zero-conf records and by address for IP
                    // records, so a record with any other known way never matches and always gets
                    // a new row.
                    if (CheckServerExist(record) == true)
                    {
                        // The row itself is looked up by address, so a zero-conf record that
                        // matched by jid but carries a different address finds no row, and the
                        // report is dropped.
                        MultiCastAttendeeInfoForListBox info = findInfoFromMultiCastAttendeeList(record);
                        if (info == null)
                        {
                            return;
                        }
                        // The comparison uses the record held by the row, which the mRecords
                        // update above does not touch.
                        BelongingsRecordManaged BelongingRecord = info.NSSServerRecord.m_Record;
                        bool needUpdate = false;
                        if ((BelongingRecord.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                        {
                            if ((record.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) == 0)
                            {
                                needUpdate = true;
                            }
                        }
                        else
                        {
                            if ((record.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                            {
                                needUpdate = true;
                            }
                        }
                        // Only a flip of the self-view bit updates the row: the record is set on
                        // the row's server record, and that server record is assigned back to the
                        // row.
                        if (needUpdate && info != null)
                        {
                            var nssServerRecord = info.NSSServerRecord;
                            nssServerRecord.setCurrentRecord(record);
                            info.NSSServerRecord = nssServerRecord;
                        }
                        // A matching row never gets a second entry, whether or not it was updated.
                        return;
                    }
                }

                // Reached for receivers with no row yet and for eUNKNOWN records, which skip the
                // existence check. Each row gets its own NSSServer writing to PMPlayer.log in the
                // settings folder, and this panel subscribes to its connection, control-mode and
                // feature events.
                record.m_WantedFeature = (uint)FeatureTypeDef.PLAYER_FEATURE_SCREEN_CAST;
                BelongingsRecordManaged rec = record;
                String sPath = InitWindow.SettingFolder + "PMPlayer.log";
                NSSServer server = new NSSServer(sPath);
                nSSServerRecord serverRecord = new nSSServerRecord(rec, server, m_ScreenMirror);
                serverRecord.m_Server.CreatedHandleNotifyDSSession = false;
                serverRecord.m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(this.ConnectionStatusChanged);
                serverRecord.m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(this.ControlModeChanged);
                FeatureStatusChangedEventHandler mirrorStatusChangedEventHandle = new FeatureStatusChangedEventHandler(this.MirrorStatusChanged);
                serverRecord.m_Server.FeatureStatusChanged += mirrorStatusChangedEventHandle;

                MultiCastAttendeeInfoForListBox multiCastAttendeeInfo = new MultiCastAttendeeInfoForListBox();
                multiCastAttendeeInfo.ServerName = rec.m_Name;
                // The connect image starts in the disconnected style for self-view receivers and
                // the greyed conference style otherwise, matching what the one-second pass
                // enforces.
                if ((rec.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                {
                    multiCastAttendeeInfo.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
                }
                else
                {
                    multiCastAttendeeInfo.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_conference_logo_d.png"));
                }
                multiCastAttendeeInfo.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
                multiCastAttendeeInfo.StopPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop.png"));
                multiCastAttendeeInfo.MutePicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png"));
                // VolumeValue starts at 1, the level that the slider handler and the attribute
                // replies treat as muted.
                multiCastAttendeeInfo.VolumeValue = 1;
                multiCastAttendeeInfo.NSSServerRecord = serverRecord;
                multiCastAttendeeInfo.SelectColor = "Red";
                // All handler flags start false, so the next one-second tick wires this row once
                // its container exists.
                multiCastAttendeeInfo.addEventHandler_SelectCb = false;
                multiCastAttendeeInfo.addEventHandler_ConnectBt = false;
                multiCastAttendeeInfo.addEventHandler_PlayBt = false;
                multiCastAttendeeInfo.addEventHandler_StopBt = false;
                multiCastAttendeeInfo.addEventHandler_MuteBt = false;
                multiCastAttendeeInfo.addEventHandler_VolumeSr = false;
                multiCastAttendeeInfo.addEventHandler_DisConnectBt = false;
                multiCastAttendeeInfo.SelectBtState = false;
                multiCastAttendeeInfo.IsMute = false;
                // m_LoginRecordName is non-null only when the constructor received a non-empty
                // name. Receivers whose name contains it are left out of the list; without one
                // (multicast start mode) every receiver is listed.
                if (m_LoginRecordName == null || multiCastAttendeeInfo.ServerName.Contains(this.m_LoginRecordName) == false)
                {
                    AttendeeList.Items.Add(multiCastAttendeeInfo);
                }
                // The count label is refreshed even when the row was filtered out by name.
                LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Removal reports from the scan observer are ignored; rows leave the list only through the
        /// thirty-second prune.
        /// </summary>
        public void delDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
        }

        /// <summary>
        /// Tells whether a row already represents this record: zero-conf records compare jid, IP
        /// records compare address, and other discovery ways never match. A null record returns
        /// false.
        /// </summary>
        private bool CheckServerExist(BelongingsRecordManaged record)
        {
            if (record == null)
            {
                return false;
            }
            bool Exist = false;

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                BelongingsRecordManaged rec = info.NSSServerRecord.m_Record;
                if (record.m_CommWay == DiscoveryWay.eZeroConf)
                {
                    if (record.jid == rec.jid)
                    {
                        Exist = true;
                        break;
                    }
                }
                else if (record.m_CommWay == DiscoveryWay.eIp)
                {
                    if (record.m_Address == rec.m_Address)
                    {
                        Exist = true;
                        break;
                    }
                }
            }
            return Exist;
        }

        /// <summary>
        /// Logs scan and domain-probe status changes through PMSystem.OutputDebugMessage, and the
        /// UI is not changed here. Status values outside the five listed cases are ignored.
        /// </summary>
        public void OnScanEvent(int status)
        {
            switch(status)
            {
                case(int)BelongsScanStatus.BS_WORKING:
                    PMSystem.OutputDebugMessage("Domain Scan Start");
                    break;
                case (int)BelongsScanStatus.BS_FINISHED:
                    PMSystem.OutputDebugMessage("Domain Scan stopped");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STARTED:
                    PMSystem.OutputDebugMessage("Domain probing Start, change UI");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_INPROGRESS:
                    PMSystem.OutputDebugMessage("Domain probing Inprogress");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STOPPED:
                    PMSystem.OutputDebugMessage("Domain probing Stopped, change UI");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs once the window has a Win32 handle. It installs WndProc as a message hook, then
        /// makes this panel the scan observer of the default PMSystem, creating one with the
        /// PMPlayer.log path if none exists. Registration happens here, not in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // FromHwnd returns null for a handle without an HwndSource; in that case no hook is
            // installed and WM_CLOSE is not intercepted.
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
            
            String sPath = InitWindow.SettingFolder + "PMPlayer.log";
            PMSystem pm_system = PMSystem.GetDefaultPMSystem();
            if (pm_system == null)
            {
                pm_system = new PMSystem(sPath);
            }
            pm_system.m_BelongingsScanObserver = this;
        }
        

        /// <summary>
        /// 除錯模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the in-memory flag changes; it reaches disk when SaveSetting runs.
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
        }

        private void Panel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Sets the title-bar, toolbar, background and test-image artwork from
        /// UI\Default\MultiCastWindow under the program directory. All loads share one try block,
        /// so the first image that fails stops the remaining assignments and the error is
        /// swallowed.
        /// </summary>
        public void LoadImage()
        {
            try
            {

                ImageSource imageSource;

                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min.png", UriKind.Absolute));
                imMin.Source = imageSource;

                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit.png", UriKind.Absolute));
                imClose.Source = imageSource;

                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About.png", UriKind.Absolute));
                imAbout.Source = imageSource;

                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\MultiCastWindow_bg.png", UriKind.Absolute));
                imBackground.Source = imageSource;

                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Pause.png", UriKind.Absolute));
                imPauseAll.Source = imageSource;
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Play.png", UriKind.Absolute));
                imPlayAll.Source = imageSource;
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Stop.png", UriKind.Absolute));
                imStopAll.Source = imageSource;
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\setup.png", UriKind.Absolute));
                imSetting.Source = imageSource;
                // The four test images reuse the About, Min and Exit artwork.
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About.png", UriKind.Absolute));
                imTest1.Source = imageSource;
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min.png", UriKind.Absolute));
                imTest2.Source = imageSource;
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit.png", UriKind.Absolute));
                imTest3.Source = imageSource;
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit.png", UriKind.Absolute));
                imTest4.Source = imageSource;
                imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\cancel_multicast.png", UriKind.Absolute));
                imCancelMulticast.Source = imageSource;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Sets the window title, toolbar tooltips and the list label. For each one, Functions.ini
        /// gives a string key in the MultiCastPanel section, with the key shown here as its
        /// default, and GuiService.GetLanuageString turns it into text, with the last argument as
        /// English text. Without Functions.ini, nothing is changed and the XAML texts stay.
        /// </summary>
        public void ResetLanguage()
        {
            String sFunctionPath = InitWindow.UiFolder + @"\Functions.ini";
            if (System.IO.File.Exists(sFunctionPath) == false)
            {
                return;
            }
            GetIniFile fucIni = new GetIniFile(sFunctionPath);

            const string section = "MultiCastPanel";

            // The title's English text is the configured product name rather than a fixed string.
            Title = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "WINDOW_TITLE", "TITLE"), section, CustomerInfo.m_NssProductionName);
            imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "IMAGE_ABOUT", "ABOUT"), section, "About");
            imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "IMAGE_MIN", "MIN"), section, "Min");
            imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "IMAGE_CLOSE", "CLOSE"), section, "Close");
            imPauseAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "IMAGE_PAUSEALL", "PAUSEALL"), section, "Pause all");
            imPlayAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "IMAGE_PLAYALL", "PLAYALL"), section, "Play all");
            imStopAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "IMAGE_STOPALL", "STOPALL"), section, "Stop all");
            imSetting.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "IMAGE_SETTING", "SETTING"), section, "Setting");
            LabSelecting.Content = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "LAB_SELECTCOUNT", "SELECTCOUNT"), section, "Receiver List");
            imCancelMulticast.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(fucIni.GetStrValue(section, "MULTICAST_DISABLE", "MULTICAST_DISABLE"), section, "Disable the Multicast");
            fucIni.Dispose();
        }
        /// <summary>
        /// Applies sizes, positions and visibility from Position.ini, with one section per control
        /// and the numbers in code as defaults. A missing file leaves the XAML layout. Any
        /// exception, such as an unparsable Foreground colour, stops the remaining settings, but
        /// the ini reader is still disposed because the catch comes before Dispose.
        /// </summary>
        public void ChangeLocation()
        {
            String sPositionPath = InitWindow.UiFolder + @"\Position.ini";
            if (System.IO.File.Exists(sPositionPath) == false)
            {
                return;
            }
            GetIniFile posIni = new GetIniFile(sPositionPath);
            try
            {
                // The window, the base border and the background image read the same Width and
                // Height keys, so all three end up the same size.
                this.Width = posIni.GetIntValue("MultiCastPanel_Background", "Width", 640);
                this.Height = posIni.GetIntValue("MultiCastPanel_Background", "Height", 390);
                brBase.Width = posIni.GetIntValue("MultiCastPanel_Background", "Width", 640);
                brBase.Height = posIni.GetIntValue("MultiCastPanel_Background", "Height", 390);
                imBackground.Width = posIni.GetIntValue("MultiCastPanel_Background", "Width", 640);
                imBackground.Height = posIni.GetIntValue("MultiCastPanel_Background", "Height", 390);

                // Visible is an integer flag: 0 collapses the control and any other value shows
                // it. The title label defaults to hidden, unlike the other controls.
                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_TitleLabel", "Visible", 0)))
                {
                    LabTitle.Visibility = Visibility.Visible;
                }
                else
                {
                    LabTitle.Visibility = Visibility.Collapsed;
                }
                // Margins carry only left and top, so each control is placed by offset from its
                // container's top-left corner.
                LabTitle.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_TitleLabel", "Left", 253), posIni.GetIntValue("MultiCastPanel_TitleLabel", "Top", 77), 0, 0);

                var converter = new System.Windows.Media.BrushConverter();
                // Foreground is a colour string in a form BrushConverter accepts, such as the
                // default #FFFFFFFF, which is opaque white.
                var foreground = posIni.GetStrValue("MultiCastPanel_TitleLabel", "Foreground", "#FFFFFFFF");
                LabTitle.FontSize = posIni.GetIntValue("MultiCastPanel_TitleLabel", "FontSize", 18);
                LabTitle.Width = posIni.GetIntValue("DocSharePanel_TitleLabel", "Width", 387);
                LabTitle.Height = posIni.GetIntValue("MultiCastPanel_TitleLabel", "Height", 32);
                LabTitle.Foreground = (Brush)converter.ConvertFromString(foreground);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_CloseButton", "Visible", 1)))
                {
                    imClose.Visibility = Visibility.Visible;
                }
                else
                {
                    imClose.Visibility = Visibility.Collapsed;
                }
                imClose.Width = posIni.GetIntValue("MultiCastPanel_CloseButton", "Width", 16);
                imClose.Height = posIni.GetIntValue("MultiCastPanel_CloseButton", "Height", 16);
                imClose.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_CloseButton", "Left", 592), posIni.GetIntValue("MultiCastPanel_CloseButton", "Top", 20),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_MinButton", "Visible", 1)))
                {
                    imMin.Visibility = Visibility.Visible;
                }
                else
                {
                    imMin.Visibility = Visibility.Collapsed;
                }
                imMin.Width = posIni.GetIntValue("MultiCastPanel_MinButton", "Width", 16);
                imMin.Height = posIni.GetIntValue("MultiCastPanel_MinButton", "Height", 16);
                imMin.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_MinButton", "Left", 562), posIni.GetIntValue("MultiCastPanel_MinButton", "Top", 20),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_AboutButton", "Visible", 1)))
                {
                    imAbout.Visibility = Visibility.Collapsed;
                }
                else
                {
                    imAbout.Visibility = Visibility.Collapsed;
                }
                imAbout.Width = posIni.GetIntValue("MultiCastPanel_AboutButton", "Width", 16);
                imAbout.Height = posIni.GetIntValue("MultiCastPanel_AboutButton", "Height", 16);
                imAbout.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_AboutButton", "Left", 532), posIni.GetIntValue("MultiCastPanel_AboutButton", "Top", 20),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_ServerView", "Visible", 1)))
                {
                    brAttendeeList.Visibility = Visibility.Visible;
                }
                else
                {
                    brAttendeeList.Visibility = Visibility.Collapsed;
                }
                // The receiver list area defaults to 606 by 244 at left 13, top 133, below the
                // toolbar buttons placed at top 76.
                brAttendeeList.Width = posIni.GetIntValue("MultiCastPanel_ServerView", "Width", 606);
                brAttendeeList.Height = posIni.GetIntValue("MultiCastPanel_ServerView", "Height", 244);
                brAttendeeList.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_ServerView", "Left", 13), posIni.GetIntValue("MultiCastPanel_ServerView", "Top", 133), 0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_SelectAllButton", "Visible", 1)))
                {
                    chkSelectAll.Visibility = Visibility.Visible;
                }
                else
                {
                    chkSelectAll.Visibility = Visibility.Collapsed;
                }
                chkSelectAll.Width = posIni.GetIntValue("MultiCastPanel_SelectAllButton", "Width", 16);
                chkSelectAll.Height = posIni.GetIntValue("MultiCastPanel_SelectAllButton", "Height", 16);
                chkSelectAll.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_SelectAllButton", "Left", 40), posIni.GetIntValue("MultiCastPanel_SelectAllButton", "Top", 88),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_PauseAllButton", "Visible", 1)))
                {
                    imPauseAll.Visibility = Visibility.Visible;
                }
                else
                {
                    imPauseAll.Visibility = Visibility.Collapsed;
                }
                imPauseAll.Width = posIni.GetIntValue("MultiCastPanel_PauseAllButton", "Width", 32);
                imPauseAll.Height = posIni.GetIntValue("MultiCastPanel_PauseAllButton", "Height", 32);
                imPauseAll.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_PauseAllButton", "Left", 347), posIni.GetIntValue("MultiCastPanel_PauseAllButton", "Top", 76),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_PlayAllButton", "Visible", 1)))
                {
                    imPlayAll.Visibility = Visibility.Visible;
                }
                else
                {
                    imPlayAll.Visibility = Visibility.Collapsed;
                }
                imPlayAll.Width = posIni.GetIntValue("MultiCastPanel_PlayAllButton", "Width", 32);
                imPlayAll.Height = posIni.GetIntValue("MultiCastPanel_PlayAllButton", "Height", 32);
                imPlayAll.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_PlayAllButton", "Left", 389), posIni.GetIntValue("MultiCastPanel_PlayAllButton", "Top", 76),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_StopAllButton", "Visible", 1)))
                {
                    imStopAll.Visibility = Visibility.Visible;
                }
                else
                {
                    imStopAll.Visibility = Visibility.Collapsed;
                }
                imStopAll.Width = posIni.GetIntValue("MultiCastPanel_StopAllButton", "Width", 32);
                imStopAll.Height = posIni.GetIntValue("MultiCastPanel_StopAllButton", "Height", 32);
                imStopAll.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_StopAllButton", "Left", 431), posIni.GetIntValue("MultiCastPanel_StopAllButton", "Top", 76),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_SettingButton", "Visible", 1)))
                {
                    imSetting.Visibility = Visibility.Visible;
                }
                else
                {
                    imSetting.Visibility = Visibility.Collapsed;
                }
                imSetting.Width = posIni.GetIntValue("MultiCastPanel_SettingButton", "Width", 32);
                imSetting.Height = posIni.GetIntValue("MultiCastPanel_SettingButton", "Height", 32);
                imSetting.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_SettingButton", "Left", 555), posIni.GetIntValue("MultiCastPanel_SettingButton", "Top", 76),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_CancelMulticastButton", "Visible", 1)))
                {
                    imCancelMulticast.Visibility = Visibility.Collapsed;
                }
                else
                {
                    imCancelMulticast.Visibility = Visibility.Collapsed;
                }
                imCancelMulticast.Width = posIni.GetIntValue("MultiCastPanel_CancelMulticastButton", "Width", 32);
                imCancelMulticast.Height = posIni.GetIntValue("MultiCastPanel_CancelMulticastButton", "Height", 32);
                imCancelMulticast.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_CancelMulticastButton", "Left", 555), posIni.GetIntValue("MultiCastPanel_CancelMulticastButton", "Top", 76),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_LabSelectingCount", "Visible", 1)))
                {
                    LabSelectingCount.Visibility = Visibility.Visible;
                }
                else
                {
                    LabSelectingCount.Visibility = Visibility.Collapsed;
                }
                LabSelectingCount.Width = posIni.GetIntValue("MultiCastPanel_LabSelectingCount", "Width", 40);
                LabSelectingCount.Height = posIni.GetIntValue("MultiCastPanel_LabSelectingCount", "Height", 30);
                LabSelectingCount.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_LabSelectingCount", "Left", 107), posIni.GetIntValue("MultiCastPanel_LabSelectingCount", "Top", 77),
                                               0, 0);

                if (Convert.ToBoolean(posIni.GetIntValue("MultiCastPanel_LabSelecting", "Visible", 1)))
                {
                    LabSelecting.Visibility = Visibility.Visible;
                }
                else
                {
                    LabSelecting.Visibility = Visibility.Collapsed;
                }
                LabSelecting.Width = posIni.GetIntValue("MultiCastPanel_LabSelecting", "Width", 205);
                LabSelecting.Height = posIni.GetIntValue("MultiCastPanel_LabSelecting", "Height", 30);
                LabSelecting.Margin = new Thickness(posIni.GetIntValue("MultiCastPanel_LabSelecting", "Left", 143), posIni.GetIntValue("MultiCastPanel_LabSelecting", "Top", 77),
                                               0, 0);
            }
            catch { }
            posIni.Dispose();
        }






        /*--------------------------------------------------BottomUI Control Start--------------------------------------------------*/






        /// <summary>
        ///  WindowUI Close button Delegate 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shows the pressed image, stops every row that is playing or suspended, stops the
            // belongings scan and hides the window. Connections stay open and the window object
            // survives, so it can be shown again with its rows intact. WndProc's WM_CLOSE and the
            // Alt+F4 command also land here with a null event argument, which this body does not
            // read.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit_P.png", UriKind.Absolute));
            imClose.Source = imageSource;

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.STATUS_PLAY || info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.STATUS_SUSPEND)
                {
                    info.imStop_Click();
                }

            }
            NSSServer server = NSSServer.GetDefaultNSSServer();
            server.GetPMSystem().StopScanBelongings();

            this.Hide();
        }

        /// <summary>
        /// Shuts the whole process down. It marks InitWindow as closing, hides this panel and both
        /// admin panels, stops playing or suspended rows, logs out every row that is not
        /// disconnected, saves settings and kills the current process. Stopping comes before logout
        /// and the save comes before Kill, since Kill ends the process without running any later
        /// code.
        /// </summary>
        private void TerminalProcessByForce()
        {
            InitWindow.m_bClosing = true;
            this.Hide();
            if (InitWindow.m_AdmControlPanel != null)
            {
                InitWindow.m_AdmControlPanel.Hide();
            }
            if (InitWindow.m_NewAdmControlPanel != null)
            {
                InitWindow.m_NewAdmControlPanel.Hide();
            }
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.STATUS_PLAY || info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.STATUS_SUSPEND)
                {
                    info.imStop_Click();
                }

            }
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info.NSSServerRecord.m_Server.ConnectStatus != NSSModel.ConnectStatusDef.DISCONNECTED)
                {
                    info.imLogout_Click();
                }
            }
            SaveSetting();
            System.Diagnostics.Process CurrentProcess = System.Diagnostics.Process.GetCurrentProcess();
            CurrentProcess.Kill();
        }
        /// <summary>
        /// Writes the shared m_Setting through AppSetting.SaveSetting.
        /// </summary>
        private void SaveSetting()
        {
            AppSetting.SaveSetting(m_Setting);
        }





        /*--------------------------------------------------WindowUI Control Start---------------------------------------------------*/





        /// <summary>
        /// WindowUI Close button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            // Every image button here follows the same artwork scheme: the _O file while the
            // pointer is over it, the _P file when pressed, and the plain file otherwise.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit.png", UriKind.Absolute));
            imClose.Source = imageSource;
        }
        private void imClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit_O.png", UriKind.Absolute));
            imClose.Source = imageSource;
        }


        /// <summary>
        /// WindowUI About button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click replaces any open About window with a fresh one. It then hides the band,
            // radio band, IP address and SSID labels and centres the two version labels vertically
            // at fixed left margins of 17 and 139.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About_P.png", UriKind.Absolute));
            imAbout.Source = imageSource;
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            af.lbBand.Visibility = Visibility.Collapsed;
            af.lbRadioBand.Visibility = Visibility.Collapsed;
            af.lbIPAddr.Visibility = Visibility.Collapsed;
            af.lbIPAddress.Visibility = Visibility.Collapsed;
            af.lbSSID.Visibility = Visibility.Collapsed;
            af.lbSSIDName.Visibility = Visibility.Collapsed;
            af.lbVersion.VerticalAlignment = VerticalAlignment.Center;
            af.lbVersionNum.VerticalAlignment = VerticalAlignment.Center;
            af.lbVersion.HorizontalAlignment = HorizontalAlignment.Left;
            af.lbVersionNum.HorizontalAlignment = HorizontalAlignment.Left;
            af.lbVersion.Margin = new Thickness(17, 0, 0, 0);
            af.lbVersionNum.Margin = new Thickness(139, 0, 0, 0);
            af.Show();
        }
        private void imAbout_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About.png", UriKind.Absolute));
            imAbout.Source = imageSource;
        }
        private void imAbout_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About_O.png", UriKind.Absolute));
            imAbout.Source = imageSource;
        }







        /*--------------------------------------------------Middle UI Control Start--------------------------------------------------*/








        /// <summary>
        /// Middle UI Select CheckBox button ALL - Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {

            // Setting IsChecked raises the row check box's Checked event, and
            // AttendeeListSelect_Checked then updates SelectBtState, the border colour and the
            // count. Rows that are already selected, or whose check box is not cached yet, are
            // skipped.
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info != null && info.SelectBtState == false && info.SelectBt != null)
                {
                    info.SelectBt.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Reverse of select all: clearing each selected row's box lets
        /// AttendeeListSelect_Unchecked reset that row and lower the count.
        /// </summary>
        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                var item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info);
                if (info != null && info.SelectBtState == true && info.SelectBt != null)
                {
                    info.SelectBt.IsChecked = false;
                }

            }
        }

        /// <summary>
        /// Middle UI Pause All button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imPauseAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only on checked rows whose server is MIRRORING, calling the same row action as
            // the play button, which shows the pause image in that state.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Pause_P.png", UriKind.Absolute));
            imPauseAll.Source = imageSource;

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info != null && info.SelectBt != null)
                {
                    if (info.SelectBtState == true)
                    {
                        if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.MIRRORING)
                        {
                            info.imPlay_Click();
                        }
                    }
                }
            }
        }
        private void imPauseAll_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Pause.png", UriKind.Absolute));
            imPauseAll.Source = imageSource;
        }
        private void imPauseAll_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Pause_O.png", UriKind.Absolute));
            imPauseAll.Source = imageSource;
        }

        /// <summary>
        /// Middle UI Play All button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imPlayAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts checked rows whose feature is DISABLED and resumes those in STATUS_SUSPEND,
            // both through the row's play action; rows in any other state are left alone.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Play_P.png", UriKind.Absolute));
            imPlayAll.Source = imageSource;
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info != null && info.SelectBt != null)
                {
                    if (info.SelectBtState == true)
                    {
                        if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.DISABLED)
                        {
                            info.imPlay_Click();
                        }
                        else if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.STATUS_SUSPEND)
                        {
                            info.imPlay_Click();
                        }
                    }
                }
            }
        }
        private void imPlayAll_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Play.png", UriKind.Absolute));
            imPlayAll.Source = imageSource;
        }
        private void imPlayAll_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Play_O.png", UriKind.Absolute));
            imPlayAll.Source = imageSource;
        }

        /// <summary>
        /// Middle UI Stop All button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imStopAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stops every checked row whatever its feature status; rows without a cached check box
            // are skipped.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Stop_P.png", UriKind.Absolute));
            imStopAll.Source = imageSource;
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info != null && info.SelectBt != null)
                {
                    if (info.SelectBtState == true)
                    {
                        info.imStop_Click();
                    }
                }
            }
        }
        private void imStopAll_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Stop.png", UriKind.Absolute));
            imStopAll.Source = imageSource;
        }
        private void imStopAll_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Stop_O.png", UriKind.Absolute));
            imStopAll.Source = imageSource;
        }

        /// <summary>
        /// Middle UI Setting (Advanced) button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imSetting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens AdvancedOptions modally. When the default server reports
            // isRxControlBackChannel, the USB back channel and remote cursor options are turned
            // off before the dialog shows. ShowDialog blocks until the dialog ends, after which
            // the dialog is closed and released.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\setup_p.png", UriKind.Absolute));
            imSetting.Source = imageSource;

            AdvancedOptions Options = new AdvancedOptions();
            if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                Options.isAllowUSBBackChannel = false;
                Options.isAllowRemoteCursor = false;
            }
            Options.ShowDialog();
            Options.Close();
            Options = null;
        }
        private void imSetting_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\setup.png", UriKind.Absolute));
            imSetting.Source = imageSource;
        }
        private void imSetting_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\setup_o.png", UriKind.Absolute));
            imSetting.Source = imageSource;
        }

        /// <summary>
        /// Middle UI cancel multicast button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imCancelMulticast_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void imCancelMulticast_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\cancel_multicast.png", UriKind.Absolute));
            imCancelMulticast.Source = imageSource;
        }
        private void imCancelMulticast_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\cancel_multicast_o.png", UriKind.Absolute));
            imCancelMulticast.Source = imageSource;
        }

        /*-------------------------- ServerListItem - AttendList UI Control Start-----------------------------*/

        private MultiCastAttendeeInfoForListBox findMultiCastAttendListInfo(System.Windows.Controls.Image image)
        {
            // Maps a row image back to its row by reference, comparing against the cached control
            // chosen by the image's x:Name. It returns null for any other name, or when no row has
            // that control cached, for example before the one-second pass has stored it.
            MultiCastAttendeeInfoForListBox result = null;
            string name = image.Name.ToString();

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                var item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info);
                if (name.Equals("imAttendeeListConnect"))
                {
                    if (info.ConnectBt == image)
                    {
                        result = info;
                        break;
                    }
                }
                else if (name.Equals("imAttendeeListDisConnect"))
                {
                    if (info.DisConnectBt == image)
                    {
                        result = info;
                        break;
                    }
                }
                else if (name.Equals("imAttendeeListPlay"))
                {
                    if (info.PlayBt == image)
                    {
                        result = info;
                        break;
                    }
                }
                else if (name.Equals("imAttendeeListStop"))
                {
                    if (info.StopBt == image)
                    {
                        result = info;
                        break;
                    }
                }
                else if (name.Equals("imAttendeeListMute"))
                {
                    if (info.MuteBt == image)
                    {
                        result = info;
                        break;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Returns the row whose cached volume slider is this exact instance; null for a null
        /// slider or when no row matches.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findMultiCastAttendListInfo(System.Windows.Controls.Slider slider)
        {
            if (slider == null)
            {
                return null;
            }
            MultiCastAttendeeInfoForListBox result = null;

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info.VolumeSr == slider)
                {
                    result = info;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the row whose cached select check box is this exact instance; null for a null
        /// box or when no row matches.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findMultiCastAttendListInfo(System.Windows.Controls.CheckBox check_box)
        {
            if (check_box == null)
            {
                return null;
            }

            MultiCastAttendeeInfoForListBox result = null;

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info.SelectBt == check_box)
                {
                    result = info;
                    break;
                }
            }
            return result;
        }
        /*-----------------ServerListItem - UI EventHandler------------------*/
        private void imAttendeeList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // One handler serves all five row images, and the image's x:Name picks the action. The
            // sender is cast to Image without a check. The pressed artwork is chosen from the
            // state before the action runs, and status events from the row's server update it
            // afterwards.
            System.Windows.Controls.Image imServerListUI = (System.Windows.Controls.Image)sender;
            string frame_name = imServerListUI.Name.ToString();

            if (frame_name != null && frame_name.Equals("") == false)
            {
                MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(imServerListUI);

                if (frame_name.Equals("imAttendeeListConnect"))
                {
                    Uri connectUri;

                    // Connect shows the connected logo if the row is already connected and the
                    // disconnected logo otherwise, then calls the row's connect action.
                    if (info.NSSServerRecord.m_Server.ConnectStatus == ConnectStatusDef.CONNECTED)
                    {
                        connectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Connecting_logo.png", UriKind.Absolute);
                    }
                    else
                    {
                        connectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute);
                    }
                    ImageSource connectImageSource = new BitmapImage(connectUri);
                    imServerListUI.Source = connectImageSource;
                    info.imConnect_Click();
                }
                else if (frame_name.Equals("imAttendeeListDisConnect"))
                {
                    Uri disConnectUri;
                    if (info.NSSServerRecord.m_Server.ConnectStatus == ConnectStatusDef.CONNECTED)
                    {
                        disConnectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute);
                    }
                    else
                    {
                        disConnectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute);
                    }
                    ImageSource disConnectImageSource = new BitmapImage(disConnectUri);
                    imServerListUI.Source = disConnectImageSource;
                    info.imLogout_Click();
                }
                else if (frame_name.Equals("imAttendeeListPlay"))
                {
                    Uri playUri;
                    // While MIRRORING, the play image stands for pause, so the pressed pause
                    // artwork is shown.
                    if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.MIRRORING)
                    {
                        playUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Pause_P.png", UriKind.Absolute);
                    }
                    else
                    {
                        playUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Play_P.png", UriKind.Absolute);
                    }
                    ImageSource playImageSource = new BitmapImage(playUri);
                    imServerListUI.Source = playImageSource;

                    info.imPlay_Click();
                }
                else if (frame_name.Equals("imAttendeeListStop"))
                {

                    ImageSource stopImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Stop_P.png", UriKind.Absolute));
                    imServerListUI.Source = stopImageSource;
                    info.imStop_Click();

                }
                else if (frame_name.Equals("imAttendeeListMute"))
                {
                    Uri muteUri;
                    // Mute toggle. Unmuting sends 0, restores the slider to the stored VolumeValue
                    // and shows the Mute tooltip. Muting sends 1 and parks the slider at 1, the
                    // level treated as muted. Example: a row at volume 40 shows slider 1 once
                    // muted, and unmuting returns it to 40, because setting Value in code does not
                    // run the mouse-up handler that rewrites VolumeValue.
                    if (info.IsMute)
                    {
                        setAudioMute(0, info.NSSServerRecord.m_Server);
                        muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Volume.png", UriKind.Absolute);
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                        info.IsMute = false;
                        info.VolumeSr.Value = info.VolumeValue;
                    }
                    else
                    {
                        setAudioMute(1, info.NSSServerRecord.m_Server);
                        muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Mute.png", UriKind.Absolute);
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                        info.IsMute = true;
                        info.VolumeSr.Value = 1;
                    }
                    ImageSource muteImageSource = new BitmapImage(muteUri);
                    info.MuteBt.Source = muteImageSource;
                }
                
            }
        }
        /// <summary>
        /// Restores each row image's resting artwork for the current state: connected or
        /// disconnected logo, pause or play by MIRRORING, and mute or volume by IsMute.
        /// </summary>
        private void imAttendeeList_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Controls.Image imServerListUI = (System.Windows.Controls.Image)sender;
            string frame_name = imServerListUI.Name.ToString();

            if (frame_name != null && frame_name.Equals("") == false)
            {
                MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(imServerListUI);

                if (frame_name.Equals("imAttendeeListConnect"))
                {
                    Uri connectUri;

                    if (info.NSSServerRecord.m_Server.ConnectStatus == ConnectStatusDef.CONNECTED)
                    {
                        connectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Connecting_logo.png", UriKind.Absolute);
                    }
                    else
                    {
                        connectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute);
                    }
                    ImageSource connectImageSource = new BitmapImage(connectUri);
                    imServerListUI.Source = connectImageSource;
                }
                else if (frame_name.Equals("imAttendeeListDisConnect"))
                {
                    ImageSource disConnectImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute));
                    imServerListUI.Source = disConnectImageSource;
                }
                else if (frame_name.Equals("imAttendeeListPlay"))
                {
                    Uri playUri;
                    if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.MIRRORING)
                    {
                        playUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Pause.png", UriKind.Absolute);
                    }
                    else
                    {
                        playUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Play.png", UriKind.Absolute);
                    }
                    ImageSource playImageSource = new BitmapImage(playUri);
                    imServerListUI.Source = playImageSource;
                }
                else if (frame_name.Equals("imAttendeeListStop"))
                {
                    ImageSource stopImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Stop.png", UriKind.Absolute));
                    imServerListUI.Source = stopImageSource;
                }
                else if (frame_name.Equals("imAttendeeListMute"))
                {
                    Uri muteUri;
                    if (info.IsMute)
                    {
                        muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Mute.png", UriKind.Absolute);
                    }
                    else
                    {
                        muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Volume.png", UriKind.Absolute);
                    }
                    ImageSource muteImageSource = new BitmapImage(muteUri);
                    info.MuteBt.Source = muteImageSource;
                }
            }
        }
        /// <summary>
        /// Hover counterpart of the leave handler, using the _O artwork; the connect image has no
        /// hover variant and keeps showing its state logo.
        /// </summary>
        private void imAttendeeList_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Controls.Image imServerListUI = (System.Windows.Controls.Image)sender;
            string frame_name = imServerListUI.Name.ToString();

            if (frame_name != null && frame_name.Equals("") == false)
            {
                MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(imServerListUI);

                if (frame_name.Equals("imAttendeeListConnect"))
                {
                    Uri connectUri;

                    if (info.NSSServerRecord.m_Server.ConnectStatus == ConnectStatusDef.CONNECTED)
                    {
                        connectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Connecting_logo.png", UriKind.Absolute);
                    }
                    else
                    {
                        connectUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute);
                    }
                    ImageSource connectImageSource = new BitmapImage(connectUri);
                    imServerListUI.Source = connectImageSource;
                }
                else if (frame_name.Equals("imAttendeeListDisConnect"))
                {
                    ImageSource disConnectImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute));
                    imServerListUI.Source = disConnectImageSource;
                }
                else if (frame_name.Equals("imAttendeeListPlay"))
                {
                    Uri playUri;
                    if (info.NSSServerRecord.m_Server.FeatureStatus == FeatureStatusDef.MIRRORING)
                    {
                        playUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Pause_O.png", UriKind.Absolute);
                    }
                    else
                    {
                        playUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Play_O.png", UriKind.Absolute);
                    }
                    ImageSource playImageSource = new BitmapImage(playUri);
                    imServerListUI.Source = playImageSource;
                }
                else if (frame_name.Equals("imAttendeeListStop"))
                {
                    ImageSource stopImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Stop_O.png", UriKind.Absolute));
                    imServerListUI.Source = stopImageSource;
                }
                else if (frame_name.Equals("imAttendeeListMute"))
                {
                    Uri muteUri;
                    if (info.IsMute)
                    {
                        muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Mute_O.png", UriKind.Absolute);
                    }
                    else
                    {
                        muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Volume_O.png", UriKind.Absolute);
                    }
                    ImageSource muteImageSource = new BitmapImage(muteUri);
                    info.MuteBt.Source = muteImageSource;
                }
            }
        }
        /// <summary>
        /// 音量滑軸事件 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AttendeeListVolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on PreviewMouseLeftButtonUp, raised when the button is released over the
            // slider. The value is truncated to an integer, sent as the volume and stored in
            // VolumeValue; exactly 1 counts as muted and switches the button to the mute image and
            // the Unmute tooltip. Example: releasing at 37.6 sends 37 and shows the volume image.
            System.Windows.Controls.Slider srAttendeeListUI = (System.Windows.Controls.Slider)sender;
            MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(srAttendeeListUI);
            if (info == null)
            {
                return;
            }
            int tmpVolume = (int)info.VolumeSr.Value;
            setAudioVolume(tmpVolume, info.NSSServerRecord.m_Server);
            if (tmpVolume == 1)
            {
                info.IsMute = true;
            }
            else
            {
                info.IsMute = false;
            }
            info.VolumeValue = tmpVolume;
            if (info.IsMute == true)
            {
                setAudioMute(0, info.NSSServerRecord.m_Server);
                Uri muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Mute.png", UriKind.Absolute);
                info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                ImageSource muteImageSource = new BitmapImage(muteUri);
                info.MuteBt.Source = muteImageSource;
            }
            else
            {
                Uri muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Volume.png", UriKind.Absolute);
                info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                ImageSource muteImageSource = new BitmapImage(muteUri);
                info.MuteBt.Source = muteImageSource;
            }
        }

        /// <summary>
        /// Marks a row selected: SelectColor becomes Blue, SelectBtState becomes true, and its
        /// border takes the MulticastListCheckColor resource. The count rises by one but is capped
        /// at the row count; with 3 rows and the count already 3, it stays 3. A repeated Checked
        /// event for a row that is already selected changes nothing.
        /// </summary>
        private void AttendeeListSelect_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chkAttendeeListUI = (System.Windows.Controls.CheckBox)sender;
            MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(chkAttendeeListUI);

            if (info != null)
            {
                var item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info);
                if (info.SelectBtState == false)
                {
                    info.SelectColor = "Blue";
                    info.SelectBtState = true;

                    String colorStr = "#FF727171";

                    Border fontBorder = FindBorderFromAttendeeList(info, "brAttendeeListBorder");
                    if (colorStr != "")
                    {
                        var converter = new System.Windows.Media.BrushConverter();
                        fontBorder.Background = (Brush)System.Windows.Application.Current.Resources["MulticastListCheckColor"];
                    }

                    if (selected_row_count >= AttendeeList.Items.Count)
                    {
                        selected_row_count = AttendeeList.Items.Count;
                    }
                    else
                    {
                        selected_row_count += 1;
                    }
                    LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;
                }
            }
        }
        /// <summary>
        /// Reverse of the checked handler: SelectColor becomes Red, the border takes
        /// MulticastListUnCheckColor, and the count falls by one but not below 0.
        /// </summary>
        private void AttendeeListSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chkAttendeeListUI = (System.Windows.Controls.CheckBox)sender;
            MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(chkAttendeeListUI);

            if (info != null)
            {
                var item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info);
                if (info.SelectBtState == true)
                {
                    info.SelectColor = "Red";
                    info.SelectBtState = false;

                    String colorStr = "#00595757";
                    Border fontBorder = FindBorderFromAttendeeList(info, "brAttendeeListBorder");
                    if (colorStr != "")
                    {
                        var converter = new System.Windows.Media.BrushConverter();
                        fontBorder.Background = (Brush)System.Windows.Application.Current.Resources["MulticastListUnCheckColor"];
                    }
                    if (selected_row_count >= 1)
                    {
                        selected_row_count -= 1;
                    }
                    else
                    {
                        selected_row_count = 0;
                    }
                    LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;
                }
            }
        }

        /// <summary>
        /// Pre-order search of the visual tree under obj: each child is tested and then its whole
        /// subtree searched before the next sibling is looked at. Example: if child 0 is not a
        /// match but has a matching grandchild, that grandchild is returned even when child 1
        /// matches. Returns null when there is no match.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {

                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {

                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a named element inside a row's data template. It takes the row's ListBoxItem
        /// container and its first ContentPresenter, then resolves the name against that
        /// presenter's template. It returns null when the container is not generated yet, the name
        /// is empty, or there is no presenter; the result is cast, so a named element of another
        /// type throws.
        /// </summary>
        private Border FindBorderFromAttendeeList(MultiCastAttendeeInfoForListBox item, string name)
        {
            ListBoxItem myListBoxItem = (AttendeeList.ItemContainerGenerator.ContainerFromItem(item)) as ListBoxItem;


            if (myListBoxItem == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(myListBoxItem);

            if (myContentPresenter == null)
                return null;

            return (Border)myContentPresenter.ContentTemplate.
                 FindName(name, myContentPresenter);

        }
        /// <summary>
        /// Same template lookup as FindBorderFromAttendeeList, with the result cast to Image.
        /// </summary>
        private System.Windows.Controls.Image FindImageButtonFromAttendeeList(MultiCastAttendeeInfoForListBox item, string name)
        {
            ListBoxItem myListBoxItem = (AttendeeList.ItemContainerGenerator.ContainerFromItem(item)) as ListBoxItem;


            if (myListBoxItem == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(myListBoxItem);

            if (myContentPresenter == null)
                return null;

            return (System.Windows.Controls.Image)myContentPresenter.ContentTemplate.
                 FindName(name, myContentPresenter);

        }
        /// <summary>
        /// Same template lookup as FindBorderFromAttendeeList, with the result cast to CheckBox.
        /// </summary>
        private System.Windows.Controls.CheckBox FindCheckBoxFromAttendeeList(MultiCastAttendeeInfoForListBox item, string name)
        {
            ListBoxItem myListBoxItem = (AttendeeList.ItemContainerGenerator.ContainerFromItem(item)) as ListBoxItem;


            if (myListBoxItem == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(myListBoxItem);

            if (myContentPresenter == null)
                return null;

            return (System.Windows.Controls.CheckBox)myContentPresenter.ContentTemplate.
                 FindName(name, myContentPresenter);

        }
        /// <summary>
        /// Same template lookup as FindBorderFromAttendeeList, with the result cast to Slider.
        /// </summary>
        private System.Windows.Controls.Slider FindSliderFromAttendeeList(MultiCastAttendeeInfoForListBox item, string name)
        {
            ListBoxItem myListBoxItem = (AttendeeList.ItemContainerGenerator.ContainerFromItem(item)) as ListBoxItem;


            if (myListBoxItem == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(myListBoxItem);

            if (myContentPresenter == null)
                return null;

            return (System.Windows.Controls.Slider)myContentPresenter.ContentTemplate.
                 FindName(name, myContentPresenter);

        }
        /// <summary>
        /// bind input monitor handle
        /// </summary>
        /// <param name="current_info"></param>
        private void AddEventsHandlerToAttendListInfo(MultiCastAttendeeInfoForListBox current_info)
        {
            // Works on the first row whose address equals current_info's. For each of that row's
            // seven template controls, it caches the control on the row and hooks this panel's
            // handlers. A flag per control makes sure each handler is added only once, even though
            // the one-second timer calls this again and again. Controls whose container is not
            // generated yet stay null and are tried again on a later tick.
            if (current_info == null)
            {
                return;
            }
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info.NSSServerRecord.m_Record.m_Address.Equals(current_info.NSSServerRecord.m_Record.m_Address) == false)
                {
                    continue;
                }
                // Each control has two paths: if the reference is not cached, it is looked up by
                // its template name; if it is cached, only a missing handler is added. The tooltip
                // is set at the moment of first wiring.
                if (info.ConnectBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListConnect");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_ConnectBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_ConnectBt = true;
                        }
                        info.ConnectBt = target_image;
                        info.ConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_CONNECT_BUTTON", "MultiCastPanel", "Connect");

                    }
                }
                else
                {
                    if (info.addEventHandler_ConnectBt == false)
                    {
                        info.ConnectBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.ConnectBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.ConnectBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_ConnectBt = true;
                        info.ConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_CONNECT_BUTTON", "MultiCastPanel", "Connect");

                    }
                }
                if (info.DisConnectBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListDisConnect");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_DisConnectBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_DisConnectBt = true;

                        }
                        info.DisConnectBt = target_image;
                        // The disconnect image gets its artwork here because no picture for it is
                        // set when the row is created.
                        info.DisConnectBt.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Disconnect_logo.png", UriKind.Absolute));
                        info.DisConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_DISCONNECT_BUTTON", "MultiCastPanel", "Disconnect");
                    }
                }
                else
                {
                    if (info.addEventHandler_DisConnectBt == false)
                    {
                        info.DisConnectBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.DisConnectBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.DisConnectBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_DisConnectBt = true;
                        info.DisConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_DISCONNECT_BUTTON", "MultiCastPanel", "Disconnect");
                    }
                }
                if (info.PlayBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListPlay");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_PlayBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_PlayBt = true;
                        }
                        info.PlayBt = target_image;
                        info.PlayBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PLAY", "MultiCastPanel", "Play");

                    }
                }
                else
                {
                    if (info.addEventHandler_PlayBt == false)
                    {
                        info.PlayBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.PlayBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.PlayBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_PlayBt = true;
                        info.PlayBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PLAY", "MultiCastPanel", "Play");
                    }
                }
                if (info.StopBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListStop");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_StopBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_StopBt = true;
                        }
                        info.StopBt = target_image;
                        info.StopBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_STOP_BUTTON", "MultiCastPanel", "Stop");
                    }
                }
                else
                {
                    if (info.addEventHandler_StopBt == false)
                    {
                        info.StopBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.StopBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.StopBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_StopBt = true;
                        info.StopBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_STOP_BUTTON", "MultiCastPanel", "Stop");
                    }
                }
                if (info.MuteBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListMute");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_MuteBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_MuteBt = true;
                        }
                        info.MuteBt = target_image;
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                    }
                }
                else
                {
                    if (info.addEventHandler_MuteBt == false)
                    {
                        info.MuteBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.MuteBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.MuteBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_MuteBt = true;
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                    }
                }
                if (info.VolumeSr == null)
                {
                    System.Windows.Controls.Slider target_Slider = FindSliderFromAttendeeList(info, "srAttendeeListVolume");
                    if (target_Slider != null)
                    {
                        if (info.addEventHandler_VolumeSr == false)
                        {
                            // The volume handler is hooked to the tunnelling
                            // PreviewMouseLeftButtonUp, which is raised before the bubbling
                            // MouseLeftButtonUp of the same release.
                            target_Slider.PreviewMouseLeftButtonUp +=
                                new System.Windows.Input.MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                            info.addEventHandler_VolumeSr = true;
                        }
                        info.VolumeSr = target_Slider;
                        info.VolumeSr.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_VOLUME_SLIDER", "MultiCastPanel", "Volume");
                    }
                }
                else
                {
                    if (info.addEventHandler_VolumeSr == false)
                    {
                        info.VolumeSr.PreviewMouseLeftButtonUp +=
                            new System.Windows.Input.MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                        info.addEventHandler_VolumeSr = true;
                        info.VolumeSr.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_VOLUME_SLIDER", "MultiCastPanel", "Volume");

                    }
                }
                if (info.SelectBt == null)
                {
                    System.Windows.Controls.CheckBox target_CheckBox = FindCheckBoxFromAttendeeList(info, "cbAttendeeListSelect");
                    if (target_CheckBox != null)
                    {
                        if (info.addEventHandler_SelectCb == false)
                        {
                            target_CheckBox.Checked +=
                                new RoutedEventHandler(AttendeeListSelect_Checked);
                            target_CheckBox.Unchecked +=
                                new RoutedEventHandler(AttendeeListSelect_Unchecked);
                            info.addEventHandler_SelectCb = true;
                        }
                        info.SelectBt = target_CheckBox;
                    }
                }
                else
                {
                    if (info.addEventHandler_SelectCb == false)
                    {
                        info.SelectBt.Checked +=
                                new RoutedEventHandler(AttendeeListSelect_Checked);
                        info.SelectBt.Unchecked +=
                            new RoutedEventHandler(AttendeeListSelect_Unchecked);
                        info.addEventHandler_SelectCb = true;
                    }
                }
                // Processing ends after the first matching row.
                break;
            }
        }
        /// <summary>
        /// Walks the rows whose cached check box is checked and reads each server name into a
        /// local.
        /// </summary>
        private void printLogForSelectedRow()
        {
            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info != null && info.SelectBt != null && info.SelectBt.IsChecked == true)
                {
                    string message = info.ServerName;
                }

            }
        }
        private void testingSlidingBar(int count, int first)
        {
            for (int index = 0; index < count; index++)
            {

                testingDataToSlidingBar("testing_data(" + index + ")", "192.168.1." + first + index);

            }
        }
        /// <summary>
        /// Builds a fake record that is marked valid, has port 6618, wants screen cast, uses
        /// eUNKNOWN discovery and has an empty password, and adds its row directly. This bypasses
        /// the version check and the name filter of addDiscoverBelongingRecord. The record never
        /// enters mRecords, so the next prune removes the row whenever some real receiver was
        /// reported in that window.
        /// </summary>
        private void testingDataToSlidingBar(string name, string ip_address)
        {
            BelongingsRecordManaged record = new BelongingsRecordManaged();

            record.m_Address = ip_address;
            record.m_bValid = true;
            record.m_Port = 6618;
            record.m_WantedFeature = (uint)FeatureTypeDef.PLAYER_FEATURE_SCREEN_CAST;
            record.m_DiscoveringState = BelongingsState.BELONGS_VALIDATEING;
            record.m_CommWay = DiscoveryWay.eUNKNOWN;
            record.m_Password = "";
            record.m_Name = name;
            String sPath = InitWindow.SettingFolder + "PMPlayer.log";
            nSSServerRecord serverRecord = new nSSServerRecord(record, new NSSServer(sPath), m_ScreenMirror);
            serverRecord.m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(this.ConnectionStatusChanged);
            serverRecord.m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(this.ControlModeChanged);
            FeatureStatusChangedEventHandler mirrorStatusChangedEventHandle = new FeatureStatusChangedEventHandler(this.MirrorStatusChanged);
            serverRecord.m_Server.FeatureStatusChanged += mirrorStatusChangedEventHandle;

            MultiCastAttendeeInfoForListBox multiCastAttendeeInfo = new MultiCastAttendeeInfoForListBox();
            multiCastAttendeeInfo.ServerName = record.m_Name;
            multiCastAttendeeInfo.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
            multiCastAttendeeInfo.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
            multiCastAttendeeInfo.StopPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop.png"));
            multiCastAttendeeInfo.MutePicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png"));
            multiCastAttendeeInfo.VolumeValue = 1;
            multiCastAttendeeInfo.NSSServerRecord = serverRecord;
            multiCastAttendeeInfo.SelectColor = "Red";
            multiCastAttendeeInfo.SelectBtState = false;
            multiCastAttendeeInfo.addEventHandler_SelectCb = false;
            multiCastAttendeeInfo.addEventHandler_ConnectBt = false;
            multiCastAttendeeInfo.addEventHandler_PlayBt = false;
            multiCastAttendeeInfo.addEventHandler_StopBt = false;
            multiCastAttendeeInfo.addEventHandler_MuteBt = false;
            multiCastAttendeeInfo.addEventHandler_VolumeSr = false;
            multiCastAttendeeInfo.IsMute = false;
            AttendeeList.Items.Add(multiCastAttendeeInfo);

            LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;
        }




























        /*--------------------------------------------------UI Test Control Start---------------------------------------------------*/








        private void imTest1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About_P.png", UriKind.Absolute));
            imTest1.Source = imageSource;
            testingSlidingBar(10, 23);
        }
        private void imTest1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About.png", UriKind.Absolute));
            imTest1.Source = imageSource;
        }
        private void imTest1_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\About_O.png", UriKind.Absolute));
            imTest1.Source = imageSource;
        }


        private void imTest2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Logs out every checked row that is not disconnected.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min_P.png", UriKind.Absolute));
            imTest2.Source = imageSource;

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info != null && info.SelectBt != null && info.SelectBtState == true)
                {
                    if (info.NSSServerRecord.m_Server.ConnectStatus != NSSModel.ConnectStatusDef.DISCONNECTED)
                    {
                        info.imLogout_Click();
                    }
                }
            }
        }
        private void imTest2_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min.png", UriKind.Absolute));
            imTest2.Source = imageSource;
        }
        private void imTest2_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min_O.png", UriKind.Absolute));
            imTest2.Source = imageSource;
        }

        private void imTest3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit_P.png", UriKind.Absolute));
            imTest3.Source = imageSource;

            // Walks the checked rows; see printLogForSelectedRow.
            printLogForSelectedRow();
        }
        private void imTest3_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit.png", UriKind.Absolute));
            imTest3.Source = imageSource;
        }
        private void imTest3_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit_O.png", UriKind.Absolute));
            imTest3.Source = imageSource;
        }

        private void imTest4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hooks handlers on the first row only, since the loop breaks after its first pass.
            // Unlike AddEventsHandlerToAttendListInfo, it sets no tooltips and leaves the
            // disconnect image unwired.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit_P.png", UriKind.Absolute));
            imTest4.Source = imageSource;

            foreach (MultiCastAttendeeInfoForListBox info in AttendeeList.Items)
            {
                if (info.ConnectBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListConnect");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_ConnectBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_ConnectBt = true;
                        }
                        info.ConnectBt = target_image;
                    }
                }
                else
                {
                    if (info.addEventHandler_ConnectBt == false)
                    {
                        info.ConnectBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.ConnectBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.ConnectBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_ConnectBt = true;
                    }
                }

                if (info.PlayBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListPlay");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_PlayBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_PlayBt = true;
                        }
                        info.PlayBt = target_image;
                    }
                }
                else
                {
                    if (info.addEventHandler_PlayBt == false)
                    {
                        info.PlayBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.PlayBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.PlayBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_PlayBt = true;
                    }
                }
                if (info.StopBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListStop");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_StopBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_StopBt = true;
                        }
                        info.StopBt = target_image;
                    }
                }
                else
                {
                    if (info.addEventHandler_StopBt == false)
                    {
                        info.StopBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.StopBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.StopBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_StopBt = true;
                    }
                }
                if (info.MuteBt == null)
                {
                    System.Windows.Controls.Image target_image = FindImageButtonFromAttendeeList(info, "imAttendeeListMute");
                    if (target_image != null)
                    {
                        if (info.addEventHandler_MuteBt == false)
                        {
                            target_image.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            target_image.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                            target_image.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                            info.addEventHandler_MuteBt = true;
                        }
                        info.MuteBt = target_image;
                    }
                }
                else
                {
                    if (info.addEventHandler_MuteBt == false)
                    {
                        info.MuteBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.MuteBt.MouseEnter += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseEnter);
                        info.MuteBt.MouseLeave += new System.Windows.Input.MouseEventHandler(imAttendeeList_MouseLeave);
                        info.addEventHandler_MuteBt = true;
                    }
                }
                if (info.VolumeSr == null)
                {
                    System.Windows.Controls.Slider target_Slider = FindSliderFromAttendeeList(info, "srAttendeeListVolume");
                    if (target_Slider != null)
                    {
                        if (info.addEventHandler_VolumeSr == false)
                        {
                            target_Slider.PreviewMouseLeftButtonUp +=
                                new System.Windows.Input.MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                            info.addEventHandler_VolumeSr = true;
                        }
                        info.VolumeSr = target_Slider;
                    }
                }
                else
                {
                    if (info.addEventHandler_VolumeSr == false)
                    {
                        info.VolumeSr.PreviewMouseLeftButtonUp +=
                            new System.Windows.Input.MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                        info.addEventHandler_VolumeSr = true;
                    }
                }
                if (info.SelectBt == null)
                {
                    System.Windows.Controls.CheckBox target_CheckBox = FindCheckBoxFromAttendeeList(info, "cbAttendeeListSelect");
                    if (target_CheckBox != null)
                    {
                        if (info.addEventHandler_SelectCb == false)
                        {
                            target_CheckBox.Checked +=
                                new RoutedEventHandler(AttendeeListSelect_Checked);
                            target_CheckBox.Unchecked +=
                                new RoutedEventHandler(AttendeeListSelect_Unchecked);
                            info.addEventHandler_SelectCb = true;
                        }
                        info.SelectBt = target_CheckBox;
                    }
                }
                else
                {
                    if (info.addEventHandler_SelectCb == false)
                    {
                        info.SelectBt.Checked +=
                                new RoutedEventHandler(AttendeeListSelect_Checked);
                        info.SelectBt.Unchecked +=
                            new RoutedEventHandler(AttendeeListSelect_Unchecked);
                        info.addEventHandler_SelectCb = true;
                    }
                }
                // Ends after the first row, whatever its address.
                break;
            }
        }
        private void imTest4_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit.png", UriKind.Absolute));
            imTest4.Source = imageSource;
        }
        private void imTest4_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Exit_O.png", UriKind.Absolute));
            imTest4.Source = imageSource;
        }



        /// <summary>
        /// Dragging the base border moves the window; DragMove throws unless the left button is
        /// down, which this check ensures.
        /// </summary>
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        private void brBase_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// WindowUI Minus button Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shows the pressed image, then minimizes the window.
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min_P.png", UriKind.Absolute));
            imMin.Source = imageSource;

            this.WindowState = WindowState.Minimized;
        }
        private void imMin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min.png", UriKind.Absolute));
            imMin.Source = imageSource;
        }
        private void imMin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource imageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Min_O.png", UriKind.Absolute));
            imMin.Source = imageSource;
        }


        /// <summary>
        /// Pushes the user's back-channel and cursor preferences to a receiver whose feature became
        /// READY. Receivers older than 1.0 get USBBackChannelEnable and RemoteCursorEnable
        /// commands; if the first fails, the second and the notification are skipped. Then, unless
        /// the receiver controls the back channel, a cursor-blending notification is posted with
        /// VALUE set to the opposite of the remote cursor setting: remote cursor on posts false,
        /// off posts true.
        /// </summary>
        private void sendParametersToServer(NSSServer server)
        {
            if (server == null)
            {
                return;
            }
            // Without a logged-in record nothing is sent.
            BelongingsRecordManaged rec = server.GetCurrentLoginRecord();
            if (rec == null)
            {
                return;
            }

            if (rec.IsVersionLessThan(1, 0))
            {
                Dictionary<String, Object> inDictionary = new Dictionary<string, object>();
                inDictionary["Enable"] = m_Setting.m_bUSBBackChannelEnable;
                if (m_CommandAssistant.IssueTo(server.PlaybackController, "USBBackChannelEnable", inDictionary, (uint)CommandPriority.PRIORITY_SECOND, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
                {
                    return;
                }
                inDictionary = new Dictionary<string, object>();
                inDictionary["Enable"] = m_Setting.m_bRemoteCursorEnable;
                if (m_CommandAssistant.IssueTo(server.PlaybackController, "RemoteCursorEnable", inDictionary, (uint)CommandPriority.PRIORITY_SECOND, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
                {
                    return;
                }
            }

            NotificationManagerManaged notify_manager = NotificationManagerManaged.defaultNotificationManager();
            if (server.isRxControlBackChannel == false)
            {
                Dictionary<String, Object> inDictionary = new Dictionary<string, object>();
                if (m_Setting.m_bRemoteCursorEnable == true)
                {
                    inDictionary.Add("VALUE", false);
                }
                else
                {
                    inDictionary.Add("VALUE", true);
                }
                notify_manager.PostNotification("PM_Desktop_Config_Cursor_Blending", inDictionary);
            }
        }
        /// <summary>
        /// Returns the first row whose server record has the same address; null for a null record
        /// or no match.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findInfoFromMultiCastAttendeeList(BelongingsRecordManaged record)
        {
            if (record == null)
            {
                return null;
            }

            foreach (MultiCastAttendeeInfoForListBox item in AttendeeList.Items)
            {
                if (item != null)
                {
                    nSSServerRecord nSSServerRecord = item.NSSServerRecord;
                    if (nSSServerRecord != null)
                    {
                        if (nSSServerRecord.m_Record.m_Address.Equals(record.m_Address))
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first row whose NSSServer Equals the given server; null for a null server or
        /// no match.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findInfoFromMultiCastAttendeeList(NSSServer server)
        {
            if (server == null)
            {
                return null;
            }

            foreach (MultiCastAttendeeInfoForListBox item in AttendeeList.Items)
            {
                if (item != null)
                {
                    nSSServerRecord nSSServerRecord = item.NSSServerRecord;
                    if (nSSServerRecord != null)
                    {
                        if (nSSServerRecord.m_Server.Equals(server))
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes a row after a status event, finding it by the record's address. type is
        /// "MirrorStatusChanged" for feature and control-mode events and "ConnectionStatusChanged"
        /// for connection events; any other string does nothing. It uses the row's cached controls,
        /// so it relies on the one-second pass having stored them.
        /// </summary>
        private void updateMultiCastAttendeeListImage(BelongingsRecordManaged record, string type)
        {
            if (record == null || type == null || type.Equals(""))
            {
                return;
            }

            nSSServerRecord server = null;
            MultiCastAttendeeInfoForListBox info = null;
            info = findInfoFromMultiCastAttendeeList(record);
            if (info != null)
            {
                server = info.NSSServerRecord;
            }

            if (server != null && info != null)
            {
                if (type.Equals("MirrorStatusChanged"))
                {

                    switch (server.m_Server.FeatureStatus)
                    {
                        // MIRRORING: the play button becomes a pause button, and the row's IsMute
                        // is re-sent (1 when muted, 0 otherwise), so the stream starts in the
                        // state the row shows.
                        case FeatureStatusDef.MIRRORING:
                            info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause.png"));
                            info.PlayBt.Source = info.PlayPicPath;
                            info.PlayBt.Visibility = Visibility.Visible;
                            info.PlayBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PAUSE", "MultiCastPanel", "Pause");
                            if (info.IsMute == true)
                            {
                                setAudioMute(1, info.NSSServerRecord.m_Server);
                            }
                            else
                            {
                                setAudioMute(0, info.NSSServerRecord.m_Server);
                            }

                            break;
                        // DISABLED: the default output returns to the device captured at
                        // construction, and the button goes back to play.
                        case FeatureStatusDef.DISABLED:
                            this.SetDefaultAudioOutDevice(0);
                            info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
                            info.PlayBt.Source = info.PlayPicPath;
                            info.PlayBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PLAY", "MultiCastPanel", "Play");
                            break;
                        // READY: the default output switches to this program's audio endpoint
                        // before the preferences are sent; the button artwork is left as it is.
                        case FeatureStatusDef.READY:
                            this.SetDefaultAudioOutDevice(1);
                            sendParametersToServer(server.m_Server);
                            break;
                        // Any other feature status shows the play artwork.
                        default:
                            info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
                            info.PlayBt.Source = info.PlayPicPath;
                            break;
                    }

                }
                else if (type.Equals("ConnectionStatusChanged"))
                {
                    switch (server.m_Server.ConnectStatus)
                    {
                        // Connected rows show all four playback controls. Disconnected rows
                        // collapse them and choose the connect image by the self-view bit. Other
                        // connection states leave the row unchanged.
                        case ConnectStatusDef.CONNECTED:
                            info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Connecting_logo.png"));
                            info.ConnectBt.Source = info.ConnectPicPath;
                            info.PlayBt.Visibility = Visibility.Visible;
                            info.StopBt.Visibility = Visibility.Visible;
                            info.MuteBt.Visibility = Visibility.Visible;
                            info.VolumeSr.Visibility = Visibility.Visible;
                            break;
                        case ConnectStatusDef.DISCONNECTED:
                            if ((info.NSSServerRecord.m_Record.m_Attr & (uint)BelongingsAttr.EN_BELONGING_ATTR_SELF_VIEW) != 0)
                            {
                                info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
                            }
                            else
                            {
                                info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_conference_logo_d.png"));
                            }
                            info.ConnectBt.Source = info.ConnectPicPath;
                            info.PlayBt.Visibility = Visibility.Collapsed;
                            info.StopBt.Visibility = Visibility.Collapsed;
                            info.MuteBt.Visibility = Visibility.Collapsed;
                            info.VolumeSr.Visibility = Visibility.Collapsed;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// type 0 restores the render device captured in the constructor. type 1 picks the first
        /// active render endpoint whose friendly name contains the program's name. Any other type,
        /// or no matching endpoint, leaves the default device unchanged.
        /// </summary>
        private void SetDefaultAudioOutDevice(int type)
        {
            MMDevice device = null;
            MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
            string appName = AppDomain.CurrentDomain.FriendlyName;
            // The app domain's friendly name is the executable file name, so dropping its last
            // four characters removes the extension: Player.exe gives Player.
            appName = appName.Remove(appName.Length - 4, 4);

            if (type == 0)
            {
                device = m_originalAudioOutDevice;
            }
            else if (type == 1)
            {
                // DeviceState.Active limits the search to enabled, present render endpoints, and
                // the first match in enumeration order wins.
                foreach (var endpoint in enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active))
                {
                    if (endpoint.FriendlyName.Contains(appName) == true)
                    {
                        device = endpoint;
                        break;
                    }
                }
            }
            if (device == null)
            {
                return;
            }
            // CPolicyConfigVistaClient makes the chosen endpoint the default by its device ID.
            var pcfc = new CPolicyConfigVistaClient();
            pcfc.SetDefaultDevice(device.ID);
        }
        /// <summary>
        /// Handles connection events from each row's server. It refreshes the row, then on a new
        /// CONNECTED state asks for the receiver's mute and volume. Receivers at version 1.0 or
        /// later get a single GetPlayerAttributes, whose reply updates the row. Older receivers get
        /// separate GetAudioMute and GetAudioVolume requests, whose replies are only logged.
        /// </summary>
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            // the sender should be the NSSServer who makes the event
            NSSServer Server = (NSSServer)Sender;

            BelongingsRecordManaged rec = Server.GetCurrentLoginRecord();
            if (rec != null)
            {
                this.updateMultiCastAttendeeListImage(rec, "ConnectionStatusChanged");
            }
            
            if (newValue == ConnectStatusDef.CONNECTED)
            {
                if(rec != null)
                {
                    if(rec.IsVersionGreaterThan_EqualTo(1, 0))
                    {
                        this.getPlayerAttributes(Server);
                        return;
                    }
                }
                
                // Reached for receivers older than 1.0 and when no login record exists; in the
                // latter case both calls return at once.
                this.getAudioMute(0, Server);
                this.getAudioVolume(0, Server);
            }
        }

        /// <summary>
        /// Control-mode changes refresh the row the same way as feature status changes.
        /// </summary>
        private void ControlModeChanged(object Sender, int oldValue, int newValue)
        {
            // the sender should be the NSSServer who makes the event
            NSSServer Server = (NSSServer)Sender;
            BelongingsRecordManaged rec = Server.GetCurrentLoginRecord();
            if (rec != null)
            {
                this.updateMultiCastAttendeeListImage(rec, "MirrorStatusChanged");
            }
        }
        
        // this function is called when the Mirroring begins/stops
        private void MirrorStatusChanged(object Sender, int oldValue, int newValue)
        {
            // the sender should be the NSSServer who makes the event
            NSSServer Server = (NSSServer)Sender;
            // The row is refreshed from the server's current FeatureStatus rather than from
            // newValue.
            BelongingsRecordManaged rec = Server.GetCurrentLoginRecord();
            if (rec != null)
            {
                this.updateMultiCastAttendeeListImage(rec, "MirrorStatusChanged");
            }
        }

        /// <summary>
        /// Sends SetAudioMute with the value under "Index"; the mute button uses 1 to mute and 0 to
        /// unmute. It does nothing without a server or a logged-in record. A failed issue is only
        /// logged, and the caller's icon change stays in place.
        /// </summary>
        private void setAudioMute(int rMute, NSSServer server)
        {
            if (server == null)
            {
                return;
            }

            BelongingsRecordManaged rec = server.GetCurrentLoginRecord();
            if (rec == null)
            {
                return;
            }

            Dictionary<string, object> inDictionary = new Dictionary<string, object>();
            inDictionary["Index"] = rMute;
            if (m_CommandAssistant.IssueTo(server.PlaybackController, "SetAudioMute", inDictionary, (uint)CommandPriority.PRIORITY_SECOND, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - setAudioMute is called - set audio mute failed!!!");
            }
        }

        /// <summary>
        /// Sends SetAudioVolume with the level under "Index"; same guards and failure logging as
        /// setAudioMute.
        /// </summary>
        private void setAudioVolume(int rVolume, NSSServer server)
        {
            if (server == null)
            {
                return;
            }

            BelongingsRecordManaged rec = server.GetCurrentLoginRecord();
            if (rec == null)
            {
                return;
            }

            Dictionary<string, object> inDictionary = new Dictionary<string, object>();
            inDictionary["Index"] = rVolume;
            if (m_CommandAssistant.IssueTo(server.PlaybackController, "SetAudioVolume", inDictionary, (uint)CommandPriority.PRIORITY_SECOND, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - setAudioVolume is called - set audio volume failed!!!");
            }
        }

        /// <summary>
        /// Requests GetAudioVolume with no arguments; the reply goes to OnReturnGetRes, which only
        /// logs it.
        /// </summary>
        private void getAudioVolume(int rVolume, NSSServer server)
        {
            if (server == null)
            {
                return;
            }

            BelongingsRecordManaged rec = server.GetCurrentLoginRecord();
            if (rec == null)
            {
                return;
            }

            Dictionary<string, object> inDictionary = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(server.PlaybackController, "GetAudioVolume", inDictionary, this.OnReturnGetRes, (uint)CommandPriority.PRIORITY_SECOND, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - getAudioVolume is called - get audio volume failed!!!");
            }
        }

        /// <summary>
        /// Requests GetAudioMute with no arguments; the reply goes to OnReturnGetRes, which only
        /// logs it.
        /// </summary>
        private void getAudioMute(int rMute, NSSServer server)
        {
            if (server == null)
            {
                return;
            }

            BelongingsRecordManaged rec = server.GetCurrentLoginRecord();
            if (rec == null)
            {
                return;
            }

            Dictionary<string, object> inDictionary = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(server.PlaybackController, "GetAudioMute", inDictionary, this.OnReturnGetRes, (uint)CommandPriority.PRIORITY_SECOND, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - getPlayerAttributes is called - get audio mute failed!!!");
            }
        }

        /// <summary>
        /// Sends GetPlayerAttributes to a logged-in receiver. The reply goes to a
        /// PlayerAttributesCallback bound to the row matched by address, so the answer updates that
        /// row without needing an address in the reply. With no matching row, nothing is sent.
        /// </summary>
        private void getPlayerAttributes(NSSServer server)
        {
            if (server == null)
            {
                return;
            }
            BelongingsRecordManaged rec = server.GetCurrentLoginRecord();
            if (rec == null)
            {
                return;
            }
            String actorName = "GetPlayerAttributes";
            Dictionary<String, Object> inDictionary = new Dictionary<string, object>();

            PlayerAttributesCallback cls = new PlayerAttributesCallback();
            MultiCastAttendeeInfoForListBox info = null;
            foreach(MultiCastAttendeeInfoForListBox mcInfo in this.AttendeeList.Items)
            {
                if(rec.m_Address == mcInfo.NSSServerRecord.m_Record.m_Address)
                {
                    info = mcInfo;
                    break;
                }
            }
            if (info == null)
            {
                return;
            }
            cls.panel = this;
            cls.info = info;

            if (m_CommandAssistant.IssueTo(server.PlaybackController, actorName, inDictionary, cls.OnReturnGetPlayerAttributes, (uint)CommandPriority.PRIORITY_SECOND, false, false) != ErrorDef.PM_SYSTEM_NO_ERROR)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - getPlayerAttributes is called - GetPlayerAttributes failed!!!");
            }
        }
        
        /// <summary>
        /// Logs each key and value of a get reply.
        /// </summary>
        private void OnReturnGetRes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            foreach (KeyValuePair<String, Object> Entry in InData)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - OnReturnGetRes is called - Key = {0}, Value = {1}", Entry.Key, Entry.Value);
            }
        }

        /// <summary>
        /// Applies a GetPlayerAttributes reply, finding the row by its ServerIP entry; without that
        /// entry serverIP stays null and matches no row. Dispatcher.Invoke blocks the calling
        /// thread until the UI thread has run the update. Mute must arrive as a boxed int because
        /// it is unboxed directly, while Volume goes through Convert.ToInt32.
        /// </summary>
        private void OnReturnGetPlayerAttributes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                bool isMute = false;
                int Volume_num = 0;
                String serverIP = null;
                foreach (KeyValuePair<String, Object> Entry in InData)
                {
                    PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - OnReturnGetPlayerAttributes is called - Key = {0}, Value = {1}", Entry.Key, Entry.Value);
                    if (Entry.Key == "ServerIP")
                    {
                        serverIP = (String)Entry.Value;
                    }
                    else if (Entry.Key == "Mute")
                    {
                        if ((int)Entry.Value == 0)
                        {
                            isMute = false;
                        }
                        else
                        {
                            isMute = true;
                        }
                    }
                    else if (Entry.Key == "Volume")
                    {
                        Volume_num = Convert.ToInt32(Entry.Value);
                    }
                }

                MultiCastAttendeeInfoForListBox info = null;
                foreach (MultiCastAttendeeInfoForListBox item in AttendeeList.Items)
                {
                    if (item != null)
                    {
                        nSSServerRecord nSSServerRecord = item.NSSServerRecord;
                        if (nSSServerRecord != null && nSSServerRecord.m_Record.m_Address.Equals(serverIP))
                        {
                            info = item;
                            break;
                        }
                    }
                }
                if (info != null)
                {
                    info.IsMute = isMute;
                    // A volume of exactly 1 forces the muted state. Mute 0 with Volume 40 shows
                    // the volume icon and moves the slider to 40; Mute 0 with Volume 1 shows the
                    // mute icon and keeps the old slider value.
                    if (Volume_num == 1)
                    {
                        info.IsMute = true;
                    }

                    if (info.IsMute == true)
                    {
                        ImageSource muteImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Mute.png", UriKind.Absolute));
                        info.MuteBt.Source = muteImageSource;
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                    }
                    else
                    {
                        ImageSource muteImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Volume.png", UriKind.Absolute));
                        info.MuteBt.Source = muteImageSource;
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                    }
                    // Only an unmuted row takes the reported level, so a muted row keeps its
                    // stored VolumeValue for restoring when unmuted.
                    if (info.IsMute == false)
                    {
                        info.VolumeSr.Value = Volume_num;
                        info.VolumeValue = Volume_num;
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Carries the target row and panel into the command reply, so the reply can be applied to
        /// that row on the panel's UI thread.
        /// </summary>
        private class PlayerAttributesCallback
        {
            public MultiCastAttendeeInfoForListBox info { get; set; }
            public MultiCastPanel panel { get; set; }
            /// <summary>
            /// Same decoding and row update as the panel's OnReturnGetPlayerAttributes, without the
            /// address lookup; it returns without work if either property is unset.
            /// </summary>
            public void OnReturnGetPlayerAttributes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
            {
                PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - info = " + info + " panel = " + panel);
                if (info == null || panel == null)
                {
                    return;
                }

                PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - info = " + info + " server name = " + info.NSSServerRecord.m_Record.m_Name + " panel = "+ panel);
                panel.Dispatcher.Invoke(new Action(() =>
                {
                    bool isMute = false;
                    int Volume_num = 0;
                    foreach (KeyValuePair<String, Object> Entry in InData)
                    {
                        PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - Key = {0}, Value = {1}", Entry.Key, Entry.Value);
                        if (Entry.Key == "Mute")
                        {
                            if ((int)Entry.Value == 0)
                            {
                                isMute = false;
                            }
                            else
                            {
                                isMute = true;
                            }
                        }
                        else if (Entry.Key == "Volume")
                        {
                            Volume_num = Convert.ToInt32(Entry.Value);
                        }
                    }
                    if (info != null)
                    {
                        info.IsMute = isMute;
                        if (Volume_num == 1)
                        {
                            info.IsMute = true;
                        }

                        if (info.IsMute == true)
                        {
                            Uri muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Mute.png", UriKind.Absolute);
                            ImageSource muteImageSource = new BitmapImage(muteUri);
                            info.MuteBt.Source = muteImageSource;
                            info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                        }
                        else
                        {
                            Uri muteUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\MultiCastWindow\Volume.png", UriKind.Absolute);
                            ImageSource muteImageSource = new BitmapImage(muteUri);
                            info.MuteBt.Source = muteImageSource;
                            info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                        }
                        PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - isMute = {0}, Volume_num = {1}", info.IsMute, Volume_num);
                        if (info.IsMute == false)
                        {
                            info.VolumeSr.Value = Volume_num;
                            info.VolumeValue = Volume_num;
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /*--------------------------------------------------Single Mode Functional Control ---------------------------------------------------*/
        public void FunctionSwitch()
        {

            // Opens Functions.ini when it exists and disposes it again without reading any key.
            String sFunctionPath = InitWindow.UiFolder + @"\Functions.ini";
            if (System.IO.File.Exists(sFunctionPath) == false)
            {
                return;
            }
            GetIniFile fucIni = new GetIniFile(sFunctionPath);

            fucIni.Dispose();
        }

        private void OnReturnSetRes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
        }









        /*--------------------------------------------------Window Event Hook Function Start---------------------------------------------------*/
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {

            // Hook installed in Window_Loaded. WM_CLOSE (0x0010) runs the close image's handler,
            // which stops playback, stops scanning and hides the window. handled is left false and
            // zero is returned, so every message, WM_CLOSE included, still reaches the window's
            // normal processing.
            switch (msg)
            {
                case WM_APPCOMMAND:
                    break;
                case 0x0010: // WM_CLOSE
                    imClose_MouseLeftButtonDown(this, null);
                    break;
                default:
                    break;
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Alt+F4 command target; it takes the same path as WM_CLOSE.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            imClose_MouseLeftButtonDown(this, null);
        }

        /// <summary>
        /// Cancels the close and hides instead, so the panel with its rows and connections stays
        /// alive for the next Show.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
    }
    /////*--------------------------------------------------Window Event Hook Function End---------------------------------------------------*/
}
