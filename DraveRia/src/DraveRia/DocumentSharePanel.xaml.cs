/*
 * Runs a borderless window for sending files to meeting joiners and for receiving files they send.
 * In the send view, files dropped on ShareFileList are queued in m_DroppedFiles and attendees are
 * chosen in AttendeeList. The share button then retains the document-share feature from the
 * server, starts a session and issues NotifyDS_ShareSessionStarted, and later
 * NotifyDS_ShareSessionStopped, through the command assistant; a nonzero m_DocumentSessionID locks
 * editing until the share is stopped. In the receive view, each incoming share request from the
 * server becomes a DownloadList row, whose cell controller is bound to its template controls once
 * the list generates containers, and requests the user has not yet seen make the receiver button
 * blink. Layout, images and captions come from Position.ini, Functions.ini and the GUI service,
 * and closing only hides the window, so its state is kept between showings.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Controls;
using System.IO;

using NSSModel;
using IxroVo;
using static DraveRia.Utility;
using System.Threading;

namespace DraveRia
{
    /// <summary>
    /// DocumentSharePanel.xaml 的互動邏輯
    /// </summary>
    /// 

    public partial class DocumentSharePanel : Window
    {
        /// <summary>
        /// Set by IconImage_MouseUp when an icon is released with the right mouse button.
        /// </summary>
        Image lastClicked;

        /// <summary>
        /// Static commands shared by every instance. The constructor attaches Ctrl+Alt+D to the
        /// debug toggle and Alt+F4 to closeWindows, then binds both on this window.
        /// </summary>
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        public static RoutedCommand scClosedCommand = new RoutedCommand();

        public int SelectedFunction;
        /// <summary>
        /// Copied from AppSetting in the constructor. In ShareFileListBox_Drop a value of 0 turns
        /// the limit off; otherwise one caps the number of list entries and the other the byte size
        /// of each dropped file.
        /// </summary>
        public int DocShareCountLimit;
        public long DocShareFileSizeLimit;
        /// <summary>
        /// Share requests that arrived while the receive pane was hidden. A nonzero value keeps the
        /// receiver button blinking and makes the next showing of the window open the receive view.
        /// </summary>
        public int UndiscoverNewShareSessionCount;
        private AboutForm af = null;

        /// <summary>
        /// Hold the source and the hook delegate that Window_Loaded installs for WndProc.
        /// </summary>
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;

        // 分享文件面板的主角
        public NSSServer m_Server;
        /// <summary>
        /// Shared application settings; they supply the share limits and the debug flag.
        /// </summary>
        private AppSetting m_Setting;
        private string m_AdmNameInAttendeeList;
        /// <summary>
        /// Joiner names gathered by OnReturnGetJoinerList, with the name as both key and value.
        /// RefreshAttendeeList rebuilds AttendeeList from the keys.
        /// </summary>
        private Dictionary<string, string> m_JoinerList = new Dictionary<string, string>();
        /// <summary>
        /// Download rows already in DownloadList whose cell controllers do not yet reference their
        /// template controls. OnDownloadListBoxGeneratorStatusChanged drains it once containers
        /// exist.
        /// </summary>
        private List<DownloadInfoForListBox> m_UnvisualDownloadInfosInListBox = new List<DownloadInfoForListBox>();
        /// <summary>
        /// Drag state for moving an icon inside the drop zone. It is set on left button down over
        /// an icon, where m_pointInIconImage is the grab offset inside the icon. While
        /// m_bDragIconStart is true, imFileDropZone_MouseMove moves m_CurrentMoveIcon and the label
        /// of m_CurrentFileInfo.
        /// </summary>
        private bool m_bDragIconStart = false;
        private Point m_pointInIconImage, m_StartPointInFileDropZone;
        private Image m_CurrentMoveIcon = null;
        private DroppedFileInfo m_CurrentFileInfo = null;
        /// <summary>
        /// Files queued for sharing. ShareFileListBox_Drop appends one entry for each list item it
        /// accepts, and imbtnDelete removes entries by the list item's index, so entries are
        /// expected to line up with ShareFileList.Items. StartShareDocument sends every entry.
        /// </summary>
        private List<DroppedFileInfo> m_DroppedFiles = new List<DroppedFileInfo>();

        /// <summary>
        /// Obtained from m_Server.RetainDocumentShare when a share starts. It is handed back with
        /// ReleaseDocumentShare and set to null whenever a share stops or fails to start.
        /// </summary>
        private PMDocumentShareManaged m_DocumentShareFeature = null;
        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        /// <summary>
        /// Identifier of the active outgoing share session, with 0 meaning none. While it is
        /// nonzero, drops, deletes and select or deselect clicks are ignored, and the share button
        /// acts as a stop button.
        /// </summary>
        private uint m_DocumentSessionID = 0;
        /// <summary>
        /// Last AttendeeList index recorded by AttendeeList_SelectionChanged for an admin user; it
        /// stays -1 until the first such selection.
        /// </summary>
        public int m_AdmPanel_UserIndex = -1;

        /// <summary>
        /// Issues named commands to m_Server.PlaybackController, both for the joiner list and for
        /// the share notifications.
        /// </summary>
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        private int m_WorkingResult;
        /// <summary>
        /// Localized captions for the share button. imbtnShare_MouseLeftButtonDown swaps them and
        /// compares the button text with Start_Share_String to tell which state it is in.
        /// </summary>
        public String Start_Share_String = "";
        public String Stop_Share_String = "";
        /// <summary>
        /// Buttons built in code rather than XAML. LoadImage configures them and adds them to
        /// grBase, ResetLanguage sets their text, and the constructor wires their click handlers.
        /// </summary>
        ImageButton imbtnDelete = new ImageButton();
        ImageButton imbtnDeleteAll = new ImageButton();
        ImageButton imbtnSelectAll = new ImageButton();
        ImageButton imbtnDeselectAll = new ImageButton();
        ImageButton imbtnShare = new ImageButton();

        /// <summary>
        /// Payload for the share notifications: joiner names, counts, Base64 file paths, the
        /// session id and the sender id. StartShareDocument builds it, it is kept while the share
        /// runs, and StopShareDocument sends it again.
        /// </summary>
        private Dictionary<String, Object> m_ShareSessionInfo = null;

        /// <summary>
        /// Makes a second click on the share button during a start or stop do nothing.
        /// </summary>
        public bool RunningShareFunction = false;

        public DocumentSharePanel()
        {
            InitializeComponent();

            //debug 調整 Control Window 的 Font Family 與 size
            object styleObj = FindResource("GlobalFontStyle");
            // FindResource throws when the key is not found, so this check covers only a resource
            // that exists with a null value.
            if (styleObj != null)
            {
                Style = (Style)styleObj;
            }

            // Hooking WndProc needs a window handle, so the hook is deferred to the Loaded event.
            this.Loaded += new RoutedEventHandler(Window_Loaded);
            // Listens to the process-wide default server. Closing only hides the window, so these
            // handlers keep running for as long as the instance exists.
            m_Server = NSSServer.GetDefaultNSSServer();
            m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_Server.JoinersChanged += new NSSServer.JoinersChangedEventHandler(OnJoinersChanged);
            m_Setting = AppSetting.GetDefaultSetting();
            AttendeeList.SelectionChanged += new SelectionChangedEventHandler(AttendeeList_SelectionChanged);
            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);
            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);

            imTransceiver.MouseEnter += new MouseEventHandler(imTransceiver_MouseEnter);
            imTransceiver.MouseLeave += new MouseEventHandler(imTransceiver_MouseLeave);
            imTransceiver.MouseLeftButtonDown += new MouseButtonEventHandler(imTransceiver_MouseLeftButtonDown);
            imReceiver.MouseEnter += new MouseEventHandler(imReceiver_MouseEnter);
            imReceiver.MouseLeave += new MouseEventHandler(imReceiver_MouseLeave);
            imReceiver.MouseLeftButtonDown += new MouseButtonEventHandler(imReceiver_MouseLeftButtonDown);

            imbtnDelete.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnDelete_MouseLeftButtonDown);
            imbtnDeleteAll.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnDeleteAll_MouseLeftButtonDown);
            imbtnShare.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnShare_MouseLeftButtonDown);
            imbtnSelectAll.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnSelectAll_MouseLeftButtonDown);
            imbtnDeselectAll.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnDeselectAll_MouseLeftButtonDown);
            imFileDropZone.MouseMove += new MouseEventHandler(imFileDropZone_MouseMove);

            // Every time the window becomes visible, Panel_IsVisibleChanged refreshes the
            // attendees and picks which view to show.
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Panel_IsVisibleChanged);

            // Incoming share requests and cancels arrive through this event and fill DownloadList.
            m_Server.DocumentShareEvent += new NSSServer.DocumentShareEventHandler(m_Server_DocumentShareEvent);
            // A row's template controls exist only after its container is generated, so binding is
            // driven by this status event.
            DownloadList.ItemContainerGenerator.StatusChanged += new EventHandler(OnDownloadListBoxGeneratorStatusChanged);

            FunctionSwitch();
            // LoadImage adds the code-built buttons to grBase, ChangeLocation sizes the XAML
            // parts, and ResetLanguage then sets captions and tooltips on both.
            LoadImage();
            ChangeLocation();
            ResetLanguage();

            // Gestures are added to the static commands and then bound to this window's handlers.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            // Starts in the send view, with the same visibility that
            // imTransceiver_MouseLeftButtonDown sets.
            brReceiver.Visibility = Visibility.Hidden;
            imFileDropZone.Visibility = Visibility.Visible;
            brAttendeeList.Visibility = Visibility.Visible;
            imbtnDelete.Visibility = Visibility.Visible;
            imbtnDeleteAll.Visibility = Visibility.Visible;
            imbtnSelectAll.Visibility = Visibility.Visible;
            imbtnDeselectAll.Visibility = Visibility.Visible;
            imbtnShare.Visibility = Visibility.Visible;

            DocShareFileSizeLimit = m_Setting.DocShareFileSizeLimit;
            DocShareCountLimit = m_Setting.DocShareCountLimit;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps this instance, its server
            // subscriptions and any running share, so the panel can be shown again.
            e.Cancel = true;
            Hide();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handle exists by the time Loaded fires. HwndSource.FromHwnd can return null, and
            // in that case no hook is added.
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }
        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            // Toggles the shared debug flag and logs the same transition before and after the
            // change; the flag is not saved here.
            NSSModel.PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            NSSModel.PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }
        private void Panel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible) return;     // 為了攔截非 Show / Hide 引發的 Visibility 改變
            RefreshJoinerList();
            // Opens the receive view if share requests arrived while the panel was hidden, and the
            // send view otherwise. Both click handlers ignore their event args, so null is passed.
            if (UndiscoverNewShareSessionCount > 0)
            {
                imReceiver_MouseLeftButtonDown(this, null);
            }
            else
            {
                imTransceiver_MouseLeftButtonDown(this, null);
            }
            // Cleared in both branches; only the receive handler also stops the blinking
            // animation.
            UndiscoverNewShareSessionCount = 0;
        }

        Image GetIcon(RoutedEventArgs s)
        {
            // Casts the routed event source to Image; the icon hover handlers receive events whose
            // source is the icon.
            return (Image)s.Source;
        }

        void AddFiles(String[] files, Point location)
        {
            // Places an icon and a caption label in imDropZoneGrid for each dropped path that is
            // not a directory. Icons start at location and step 30 px to the right, wrapping 30 px
            // lower, back to location.X, when the next 32 px icon would pass the drop zone width.
            // With a 510 px zone and a drop at X 0, icons sit at X 0, 30, ..., 450; the next would
            // end at 512, so it wraps.
            Point NextIconPosition = location;
            foreach (String file in files)
            {
                // Empty entries and directories are skipped. File.GetAttributes throws for a path
                // that does not exist.
                if (file == "")
                    continue;
                if ((File.GetAttributes(file) & FileAttributes.Directory) == FileAttributes.Directory)
                    continue;

                // The shell icon for the file type is kept in DroppedFileInfo and converted to a
                // WPF ImageSource for display.
                System.Drawing.Icon sysIcon = System.Drawing.Icon.ExtractAssociatedIcon(file);
                Image im = new Image()
                {
                    Width = 32,
                    Height = 32,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    Source = ConvertToImageSource(sysIcon)
                };
                if (NextIconPosition.X + im.Width > imFileDropZone.Width)
                {
                    NextIconPosition.X = location.X;
                    NextIconPosition.Y += 30;
                }
                // The position is set through the top-left margin, which works because the icon is
                // aligned left and top in the grid.
                Thickness thickness = im.Margin;
                thickness.Left = NextIconPosition.X;
                thickness.Top = NextIconPosition.Y;
                NextIconPosition.X += 30;
                im.Margin = thickness;

                im.MouseEnter += new MouseEventHandler(IconImage_MouseEnter);
                im.MouseLeave += new MouseEventHandler(IconImage_MouseLeave);
                im.MouseLeftButtonDown += new MouseButtonEventHandler(IconImage_MouseLeftButtonDown);
                im.MouseLeftButtonUp += new MouseButtonEventHandler(IconImage_MouseLeftButtonUp);

                Label lb = new Label();
                lb.Content = Path.GetFileNameWithoutExtension(file);
                lb.Width = Double.NaN;
                lb.Height = Double.NaN;
                lb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                lb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                lb.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);

                // Measuring with unlimited space gives the label's natural size, which is used to
                // centre it under the icon. Example: an icon at left 60 and a label 50 wide give a
                // label left of 60 + 16 - 25 = 51, and a label top equal to the icon top plus 32.
                lb.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                Size TextBlockSize = lb.DesiredSize;

                Thickness t = lb.Margin;
                t.Left = thickness.Left + im.Width / 2 - TextBlockSize.Width / 2;
                t.Top = thickness.Top + im.Height;
                lb.Margin = t;

                // Ties the icon, its label and the measured size together, so a drag can move the
                // label and RemoveIcon can find the entry.
                DroppedFileInfo di = new DroppedFileInfo()
                {
                    ImageControl = im,
                    FilePath = file,
                    FileName = Path.GetFileNameWithoutExtension(file),
                    FileIcon = sysIcon,
                    FileLabel = lb,
                    FileLabelSize = TextBlockSize
                };
                imDropZoneGrid.Children.Add(im);
                imDropZoneGrid.Children.Add(lb);
                m_DroppedFiles.Add(di);
            }
        }

        /// <summary>
        /// Removes the icon from the grid and its matching entry from m_DroppedFiles. When no entry
        /// matches, Find returns null and List.Remove removes nothing.
        /// </summary>
        void RemoveIcon(Image Control)
        {
            imDropZoneGrid.Children.Remove(Control);
            DroppedFileInfo DropInfo = m_DroppedFiles.Find((x) => x.ImageControl == Control);
            m_DroppedFiles.Remove(DropInfo);
        }

        void Image_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Reads the file list from the drag data and lays out icons starting at the drop
            // point, measured relative to imFileDropZone.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                String[] files = e.Data.GetData(System.Windows.DataFormats.FileDrop) as String[];
                Point dropPosition = Mouse.GetPosition(imFileDropZone);
                AddFiles(files, dropPosition);
            }
        }

        void ShareFileListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Dropping is ignored while a share runs, because the queued files are the ones being
            // shared.
            if (m_DocumentSessionID != 0)
                return;

            // A limit of 0 means no limit. When the list is already at the limit, the whole drop
            // is ignored.
            if (DocShareCountLimit != 0 && ShareFileList.Items.Count >= DocShareCountLimit)
                return;

            // Passing true allows the drag data to be converted from compatible formats into the
            // file-drop list.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop, true))
            {
                string[] files = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop, true);

                foreach (String file in files)
                {
                    if (file == "")
                        continue;

                    // Checked again for each file, so a drop that would exceed the limit is cut
                    // short. With a limit of 3 and 2 entries already listed, only the first
                    // acceptable file of a four-file drop is added.
                    if (DocShareCountLimit != 0 && ShareFileList.Items.Count >= DocShareCountLimit)
                        break;

                    if ((File.GetAttributes(file) & FileAttributes.Directory) != FileAttributes.Directory)
                    {
                        String fileName = Path.GetFileName(file);
                        long bytesCount = new FileInfo(file).Length;
                        String bytesStr = GetBytesReadable(bytesCount);

                        // A file larger than the limit is skipped without any message, and a limit
                        // of 0 accepts any size. The list text is the file name followed by the
                        // readable size in brackets, e.g. a 1,572,864-byte file shows as "name(1.5
                        // MB)".
                        if (DocShareFileSizeLimit == 0 || bytesCount <= DocShareFileSizeLimit)
                        {
                            ShareFileList.Items.Add(fileName + "(" + bytesStr + ")");
                            DroppedFileInfo DropInfo = new DroppedFileInfo()
                            {
                                FilePath = file,
                                FileName = fileName
                            };
                            // Appended in the same order as its list item.
                            m_DroppedFiles.Add(DropInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats a byte count with 1024-based units, up to exabytes. Each branch shifts the value
        /// by ten bits less than its unit, so that the final division by 1024 keeps up to two
        /// fraction digits.
        /// </summary>
        private String GetBytesReadable(Int64 i)
        {
            // Get absolute value
            long absolute_i = (i < 0 ? -i : i);
            // Determine the suffix and readable value
            string suffix;
            double readable;
            // The thresholds are 2^60, 2^50, 2^40, 2^30, 2^20 and 2^10 bytes, compared against the
            // magnitude, so a negative count also formats with a negative number.
            if (absolute_i >= 0x1000000000000000) // Exabyte
            {
                suffix = "EB";
                readable = (double)(i >> 50);
            }
            else if (absolute_i >= 0x4000000000000) // Petabyte
            {
                suffix = "PB";
                readable = (double)(i >> 40);
            }
            else if (absolute_i >= 0x10000000000) // Terabyte
            {
                suffix = "TB";
                readable = (double)(i >> 30);
            }
            else if (absolute_i >= 0x40000000) // Gigabyte
            {
                suffix = "GB";
                readable = (double)(i >> 20);
            }
            else if (absolute_i >= 0x100000) // Megabyte
            {
                suffix = "MB";
                // Example: 1,572,864 bytes is at least 2^20, so readable is 1,572,864 >> 10 =
                // 1536. Dividing by 1024 gives 1.5, shown as "1.5 MB".
                readable = (double)(i >> 10);
            }
            else if (absolute_i >= 0x400) // Kilobyte
            {
                suffix = "KB";
                readable = (double)i;
            }
            else
            {
                // Values under 1024 print as whole bytes; 500 gives "500 B".
                return i.ToString("0 B"); // Byte
            }
            // Divide by 1024 to get fractional value
            readable = (readable / 1024);
            // Return formatted number with suffix
            return readable.ToString("0.## ") + suffix;
        }

        void IconImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts dragging the pressed icon. It records where inside the icon it was grabbed
            // and finds the DroppedFileInfo that owns the icon's label, so that
            // imFileDropZone_MouseMove can move both.
            Image imageControl = sender as Image;

            m_bDragIconStart = true;
            m_pointInIconImage = Mouse.GetPosition(imageControl);
            m_StartPointInFileDropZone = Mouse.GetPosition(imFileDropZone);
            m_CurrentMoveIcon = imageControl;
            m_CurrentFileInfo = m_DroppedFiles.Find((x) => x.ImageControl == imageControl);
        }

        void IconImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag; this handler fires only when the button is released over an icon.
            m_bDragIconStart = false;
            m_CurrentMoveIcon = null;
        }

        void IconImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The right button just remembers the icon. Any other button opens the file with its
            // associated program through Process.Start, looked up by the event source in
            // m_DroppedFiles.
            if (e.ChangedButton == MouseButton.Right)
            {
                lastClicked = (Image)e.Source;
            }
            else
            {
                DroppedFileInfo a = m_DroppedFiles.Find((x) => x.ImageControl == e.Source);
                System.Diagnostics.Process.Start(a.FilePath);
            }
        }

        void IconImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // Raises the hovered icon above overlapping siblings; MouseLeave puts it back to 0.
            Panel.SetZIndex(GetIcon(e), 99);
        }

        void IconImage_MouseLeave(object sender, MouseEventArgs e)
        {
            Panel.SetZIndex(GetIcon(e), 0);
        }

        void imFileDropZone_MouseMove(object sender, MouseEventArgs e)
        {
            // While a drag is active, the icon is placed so the grab point stays under the cursor,
            // and its label is re-centred below it. Example: grabbed at (10, 12) inside the icon,
            // with the cursor at (100, 50) in the zone, gives icon margins of left 90 and top 38,
            // and a label top of 38 + 32 = 70.
            if (m_bDragIconStart)
            {
                Point MouseLocationInImageControlHost = Mouse.GetPosition(imFileDropZone);

                Thickness thickness = m_CurrentMoveIcon.Margin;
                thickness.Top = MouseLocationInImageControlHost.Y - m_pointInIconImage.Y;
                thickness.Left = MouseLocationInImageControlHost.X - m_pointInIconImage.X;
                m_CurrentMoveIcon.Margin = thickness;
                Thickness t = m_CurrentFileInfo.FileLabel.Margin;
                t.Left = thickness.Left + m_CurrentMoveIcon.Width / 2 - m_CurrentFileInfo.FileLabelSize.Width / 2;
                t.Top = thickness.Top + m_CurrentMoveIcon.Height;
                m_CurrentFileInfo.FileLabel.Margin = t;
            }
        }

        public static ImageSource ConvertToImageSource(System.Drawing.Icon icon)
        {
            // Builds a WPF bitmap from the GDI icon handle at the icon's own size, using an empty
            // source rectangle and default size options.
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }

        public int GetJoinerIndex(Utility.eRole FireRole)//Return Client Index
        {
            // Returns the index of the first AttendeeList entry whose name contains " (Admin)" for
            // the host role, or contains the role's enum name for any other role. Returns -1 when
            // nothing matches. Matching is by substring, so any name containing the text counts.
            int Index_Client = -1;
            if (FireRole == Utility.eRole.Host)
            {
                for (int i = 0; i < AttendeeList.Items.Count; i++)//客戶數
                {
                    if (((_AttendeeInfoForListBox)AttendeeList.Items[i]).JoinerName.IndexOf(" (Admin)") >= 0)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < AttendeeList.Items.Count; i++)//客戶數
                {
                    if (((_AttendeeInfoForListBox)AttendeeList.Items[i]).JoinerName.IndexOf(FireRole.ToString()) >= 0)
                    {
                        return i;
                    }
                }
            }
            return Index_Client;
        }

        public void LoadImage()
        {
            ImageSource Source;

            try
            {
                // Missing or unreadable images are ignored so the window still opens, and the
                // affected controls keep their XAML source.
                Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Min.png", UriKind.Absolute));
                imMin.Source = Source;

                Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Exit.png", UriKind.Absolute));
                imClose.Source = Source;

                Source = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Background_Transceiver.png", System.UriKind.Absolute));
                imBackground.Source = Source;
                Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Transceiver.png", UriKind.Absolute));
                imTransceiver.Source = Source;
                Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Receiver.png", UriKind.Absolute));
                imReceiver.Source = Source;
            }
            catch { }
            // Without Position.ini, none of the code-built buttons are configured or added to
            // grBase.
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                return;
            }

            GetIniFile PositonIni = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            try
            {
                // ImageUp loads Delete.png only for its pixel size. That size is applied to the
                // delete, delete-all, select-all and deselect-all buttons, while the share button
                // is sized from Share_StopButton.png.
                BitmapImage ImageUp = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Delete.png", UriKind.Absolute));
                BrushConverter brushConvert = new BrushConverter();
                // Visible is read as an integer: any nonzero value shows the button, 0 hides it,
                // and 1 is the default when the key is absent.
                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_DeleteFileButton", "Visible", 1)) == true)
                { imbtnDelete.Visibility = Visibility.Visible; }
                else
                { imbtnDelete.Visibility = Visibility.Hidden; }
                imbtnDelete.Name = "imbtnDelete";
                imbtnDelete.Group = 1;
                imbtnDelete.Type = 1;
                // Each button gets its up, load, hover, pressed and disabled images, plus a margin
                // from its own Position.ini section that falls back to built-in defaults (185, 183
                // for delete).
                imbtnDelete.ImageUp = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Delete_O.png", System.UriKind.Absolute));
                imbtnDelete.ImageLoad = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Delete.png", System.UriKind.Absolute));
                imbtnDelete.ImageHover = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Delete_O.png", System.UriKind.Absolute));
                imbtnDelete.ImageDown = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Delete_P.png", System.UriKind.Absolute));
                imbtnDelete.ImageDisable = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Delete_D.png", System.UriKind.Absolute));
                imbtnDelete.TextColorDisable = null;
                imbtnDelete.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_DeleteFileButton", "Left", 185)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_DeleteFileButton", "Top", 183)), 0, 0);
                imbtnDelete.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnDelete.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnDelete.Width = ImageUp.PixelWidth;
                imbtnDelete.Height = ImageUp.PixelHeight;
                // All five buttons share one try block, so an exception in one block also keeps
                // the buttons after it out of grBase.
                grBase.Children.Add(imbtnDelete);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_DeleteAllFileButton", "Visible", 1)) == true)
                { imbtnDeleteAll.Visibility = Visibility.Visible; }
                else
                { imbtnDeleteAll.Visibility = Visibility.Hidden; }
                imbtnDeleteAll.Name = "imbtnDeleteAll";
                imbtnDeleteAll.Group = 1;
                imbtnDeleteAll.Type = 1;
                imbtnDeleteAll.ImageUp = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeleteAll_O.png", System.UriKind.Absolute));
                imbtnDeleteAll.ImageLoad = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeleteAll.png", System.UriKind.Absolute));
                imbtnDeleteAll.ImageHover = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeleteAll_O.png", System.UriKind.Absolute));
                imbtnDeleteAll.ImageDown = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeleteAll_P.png", System.UriKind.Absolute));
                imbtnDeleteAll.ImageDisable = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeleteAll_D.png", System.UriKind.Absolute));
                imbtnDeleteAll.TextColorDisable = null;
                imbtnDeleteAll.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_DeleteAllFileButton", "Left", 340)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_DeleteAllFileButton", "Top", 183)), 0, 0);
                imbtnDeleteAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnDeleteAll.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnDeleteAll.Width = ImageUp.PixelWidth;
                imbtnDeleteAll.Height = ImageUp.PixelHeight;
                grBase.Children.Add(imbtnDeleteAll);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_SelectAllButton", "Visible", 1)) == true)
                { imbtnSelectAll.Visibility = Visibility.Visible; }
                else
                { imbtnSelectAll.Visibility = Visibility.Hidden; }
                imbtnSelectAll.Name = "imbtnSelectAll";
                imbtnSelectAll.Group = 1;
                imbtnSelectAll.Type = 1;
                imbtnSelectAll.ImageUp = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\SelectAll_O.png", System.UriKind.Absolute));
                imbtnSelectAll.ImageLoad = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\SelectAll.png", System.UriKind.Absolute));
                imbtnSelectAll.ImageHover = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\SelectAll_O.png", System.UriKind.Absolute));
                imbtnSelectAll.ImageDown = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\SelectAll_P.png", System.UriKind.Absolute));
                imbtnSelectAll.ImageDisable = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\SelectAll_D.png", System.UriKind.Absolute));
                imbtnSelectAll.TextColorDisable = null;
                imbtnSelectAll.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_SelectAllButton", "Left", 185)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_SelectAllButton", "Top", 341)), 0, 0);
                imbtnSelectAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnSelectAll.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnSelectAll.Width = ImageUp.PixelWidth;
                imbtnSelectAll.Height = ImageUp.PixelHeight;
                grBase.Children.Add(imbtnSelectAll);

                BitmapImage ImageTmp = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Share_StopButton.png", System.UriKind.Absolute));
                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_ShareFileButton", "Visible", 1)) == true)
                { imbtnShare.Visibility = Visibility.Visible; }
                else
                { imbtnShare.Visibility = Visibility.Hidden; }
                imbtnShare.Name = "imbtnShare";
                imbtnShare.Group = 1;
                imbtnShare.Type = 1;
                imbtnShare.ImageUp = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Share_StopButton_O.png", System.UriKind.Absolute));
                imbtnShare.ImageLoad = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Share_StopButton.png", System.UriKind.Absolute));
                imbtnShare.ImageHover = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Share_StopButton_O.png", System.UriKind.Absolute));
                imbtnShare.ImageDown = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Share_StopButton_P.png", System.UriKind.Absolute));
                // Only the share button gets a pressed-hover image; the share handler keeps it in
                // the working state while a share runs.
                imbtnShare.ImageDownHover = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Share_StopButton_P_O.png", System.UriKind.Absolute));
                imbtnShare.ImageDisable = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Share_StopButton_D.png", System.UriKind.Absolute));
                imbtnShare.TextColorDisable = null;
                imbtnShare.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_ShareFileButton", "Left", 707)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_ShareFileButton", "Top", 183)), 0, 0);
                imbtnShare.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnShare.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                imbtnShare.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                imbtnShare.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnShare.Width = ImageTmp.PixelWidth;
                imbtnShare.Height = ImageTmp.PixelHeight;
                grBase.Children.Add(imbtnShare);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_DeselectAllButton", "Visible", 1)) == true)
                { imbtnDeselectAll.Visibility = Visibility.Visible; }
                else
                { imbtnDeselectAll.Visibility = Visibility.Hidden; }
                imbtnDeselectAll.Name = "imbtnDeselectAll";
                imbtnDeselectAll.Group = 1;
                imbtnDeselectAll.Type = 1;
                imbtnDeselectAll.ImageUp = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeselectAll_O.png", System.UriKind.Absolute));
                imbtnDeselectAll.ImageLoad = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeselectAll.png", System.UriKind.Absolute));
                imbtnDeselectAll.ImageHover = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeselectAll_O.png", System.UriKind.Absolute));
                imbtnDeselectAll.ImageDown = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeselectAll_P.png", System.UriKind.Absolute));
                imbtnDeselectAll.ImageDisable = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\DeselectAll_D.png", System.UriKind.Absolute));
                imbtnDeselectAll.TextColorDisable = null;
                imbtnDeselectAll.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_DeselectAllButton", "Left", 340)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_DeselectAllButton", "Top", 341)), 0, 0);
                imbtnDeselectAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnDeselectAll.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnDeselectAll.Width = ImageUp.PixelWidth;
                imbtnDeselectAll.Height = ImageUp.PixelHeight;
                grBase.Children.Add(imbtnDeselectAll);
            }
            catch { }
        }

        public void ResetLanguage()
        {
            // Strings come from the GUI service. Functions.ini supplies the lookup keys for the
            // title and window buttons, and the other keys are fixed. Without Functions.ini
            // nothing is changed here, including the captions of the code-built buttons.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            string WindowName = "DocumentSharePanel";

            Title = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(WindowName, "WINDOW_TITLE", "TITLE"), WindowName, CustomerInfo.m_NssProductionName);
            imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(WindowName, "IMAGE_MIN", "MINIMIZE"), WindowName, "Minimize"); ;
            imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(WindowName, "IMAGE_CLOSE", "CLOSE"), WindowName, "Close"); ;
            FunctionsIni.Dispose();

            // The start and stop captions are stored because the share handler swaps them and
            // tests which one is showing.
            Start_Share_String = GuiService.GetDefaultGuiService().GetLanuageString("START_SHARE", "DocumentSharePanel", "Share");
            Stop_Share_String = GuiService.GetDefaultGuiService().GetLanuageString("STOP_SHARE", "DocumentSharePanel", "STOP");
            imbtnShare.Text = Start_Share_String;
            imbtnDelete.Text = GuiService.GetDefaultGuiService().GetLanuageString("DELETE", "DocumentSharePanel", "Delete");
            imbtnDeleteAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("DELETE_ALL", "DocumentSharePanel", "Delete All");
            imbtnSelectAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("SELECT_ALL", "DocumentSharePanel", "Select All");
            imbtnDeselectAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("DESELECT_ALL", "DocumentSharePanel", "Deselect All");
            LabDrag.Content = GuiService.GetDefaultGuiService().GetLanuageString("DRAGFILEHERE", "DocumentSharePanel", "Drag File Here");

            imbtnShare.ToolTip = Start_Share_String;
            imbtnDelete.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("DELETE", "DocumentSharePanel", "Delete");
            imbtnDeleteAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("DELETE_ALL", "DocumentSharePanel", "Delete All");
            imbtnSelectAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SELECT_ALL", "DocumentSharePanel", "Select All");
            imbtnDeselectAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("DESELECT_ALL", "DocumentSharePanel", "Deselect All");
        }

        public void ChangeLocation()
        {
            // Applies sizes, margins, visibility and colours from Position.ini to the XAML
            // elements. Without the file the XAML layout is left as it is.
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                return;
            }

            GetIniFile PositonIni = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            try
            {
                // The window, the outer border and the background image all take the
                // DocSharePanel_Background size, 820 by 388 by default.
                this.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_Background", "Width", 820));
                this.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_Background", "Height", 388));
                brBase.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_Background", "Width", 820));
                brBase.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_Background", "Height", 388));
                imBackground.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_Background", "Width", 820));
                imBackground.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_Background", "Height", 388));

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_TitleLabel", "Visible", 1)) == true)
                { LabTitle.Visibility = Visibility.Visible; }
                else
                { LabTitle.Visibility = Visibility.Hidden; }
                // The title margin uses Left, Top and Right, so by default the label spans from
                // 297 px off the left edge to 303 px off the right.
                LabTitle.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_TitleLabel", "Left", 297)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_TitleLabel", "Top", 20)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_TitleLabel", "Right", 303)), 0);
                BrushConverter brushConvert = new BrushConverter();
                // Colours are parsed by BrushConverter from strings such as #AARRGGBB. An
                // unparsable string throws and, like any failure here, skips the rest of the try
                // block.
                string ColorString = PositonIni.GetStrValue("DocSharePanel_TitleLabel", "Foreground", "#FF808080");
                LabTitle.FontSize = PositonIni.GetIntValue("DocSharePanel_TitleLabel", "FontSize", 26);
                LabTitle.Height = PositonIni.GetIntValue("DocSharePanel_TitleLabel", "Height", 38);
                LabTitle.Foreground = (SolidColorBrush)brushConvert.ConvertFrom(ColorString);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_CloseButton", "Visible", 1)) == true)
                { imClose.Visibility = Visibility.Visible; }
                else
                { imClose.Visibility = Visibility.Hidden; }
                imClose.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_CloseButton", "Width", 22));
                imClose.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_CloseButton", "Height", 22));
                imClose.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_CloseButton", "Left", 780)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_CloseButton", "Top", 8)), 0, 0);

                // Unlike the other parts, the minimize button defaults to hidden (0).
                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_MinButton", "Visible", 0)) == true)
                { imMin.Visibility = Visibility.Visible; }
                else
                { imMin.Visibility = Visibility.Hidden; }
                imMin.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_MinButton", "Width", 22));
                imMin.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_MinButton", "Height", 22));
                imMin.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_MinButton", "Left", 750)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_MinButton", "Top", 8)), 0, 0);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView", "Visible", 1)) == true)
                { imFileDropZone.Visibility = Visibility.Visible; }
                else
                { imFileDropZone.Visibility = Visibility.Hidden; }
                imFileDropZone.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView", "Width", 510));
                imFileDropZone.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView", "Height", 102));
                imFileDropZone.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView", "Left", 185)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView", "Top", 76)), 0, 0);
                // Border width and corner radius are read as strings and converted to double, so
                // fractional values such as 1.5 are accepted.
                imFileDropZone.BorderThickness = new System.Windows.Thickness(Convert.ToDouble(PositonIni.GetStrValue("DocSharePanel_ShareView_FileView", "BorderWidth", "1")));
                imFileDropZone.CornerRadius = new System.Windows.CornerRadius(Convert.ToDouble(PositonIni.GetStrValue("DocSharePanel_ShareView_FileView", "BorderCornerRadius", "5")));
                brushConvert = new BrushConverter();
                ColorString = PositonIni.GetStrValue("DocSharePanel_ShareView_FileView", "BorderColor", "#FFBEBEBE");
                imFileDropZone.BorderBrush = (SolidColorBrush)brushConvert.ConvertFrom(ColorString);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Visible", 1)) == true)
                { LabDrag.Visibility = Visibility.Visible; }
                else
                { LabDrag.Visibility = Visibility.Hidden; }
                LabDrag.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Width", 411));
                LabDrag.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Height", 47));
                LabDrag.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Left", 0)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Top", 25)), 0, 0);
                brushConvert = new BrushConverter();
                ColorString = PositonIni.GetStrValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Foreground", "#88FFFFFF");
                LabDrag.Foreground = (SolidColorBrush)brushConvert.ConvertFrom(ColorString);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Visible", 1)) == true)
                { brAttendeeList.Visibility = Visibility.Visible; }
                else
                { brAttendeeList.Visibility = Visibility.Hidden; }
                brAttendeeList.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Width", 510));
                brAttendeeList.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Height", 102));
                brAttendeeList.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Left", 185)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Top", 227)), 0, 0);
                brAttendeeList.BorderThickness = new System.Windows.Thickness(Convert.ToDouble(PositonIni.GetStrValue("DocSharePanel_ShareView_AttendeeView", "BorderWidth", "1")));
                brAttendeeList.CornerRadius = new System.Windows.CornerRadius(Convert.ToDouble(PositonIni.GetStrValue("DocSharePanel_ShareView_AttendeeView", "BorderCornerRadius", "5")));
                brushConvert = new BrushConverter();
                ColorString = PositonIni.GetStrValue("DocSharePanel_ShareView_AttendeeView", "BorderColor", "#FFBEBEBE");
                brAttendeeList.BorderBrush = (SolidColorBrush)brushConvert.ConvertFrom(ColorString);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_DownloadButton", "Visible", 1)) == true)
                { imReceiver_br.Visibility = Visibility.Visible; }
                else
                { imReceiver_br.Visibility = Visibility.Hidden; }
                // The receive and send view switches are 150 by 150 bordered areas by default, at
                // top 223 and top 58.
                imReceiver_br.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_DownloadButton", "Width", 150));
                imReceiver_br.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_DownloadButton", "Height", 150));
                imReceiver_br.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_DownloadButton", "Left", 10)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_DownloadButton", "Top", 223)), 0, 0);

                if (Convert.ToBoolean(PositonIni.GetIntValue("DocSharePanel_ShareButton", "Visible", 1)) == true)
                { imTransceiver_br.Visibility = Visibility.Visible; }
                else
                { imTransceiver_br.Visibility = Visibility.Hidden; }
                imTransceiver_br.Width = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareButton", "Width", 150));
                imTransceiver_br.Height = Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareButton", "Height", 150));
                imTransceiver_br.Margin = new Thickness(Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareButton", "Left", 10)), Convert.ToInt32(PositonIni.GetIntValue("DocSharePanel_ShareButton", "Top", 58)), 0, 0);
            }
            catch { }
            // Disposed after the try, so the reader is released even when a setting fails to
            // parse.
            PositonIni.Dispose();
        }

        private void imClose_MouseLeftButtonDown(object s, MouseButtonEventArgs e)
        {
            // Both the pressed image and the hide happen only when Functions.ini exists; otherwise
            // the click has no effect.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Exit_P.png", UriKind.Absolute));
            imClose.Source = Source;

            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            string Title = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "WARNING", "WARNING"), "DocumentSharePanel", "Warning");
            string Message = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "DocumentSharePanel", "Do you really want to disable conference mode?");
            FunctionsIni.Dispose();

            // Hiding rather than closing keeps the instance and any running share.
            Hide();
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Exit.png", UriKind.Absolute));
            imClose.Source = Source;
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Exit_O.png", UriKind.Absolute));
            imClose.Source = Source;
        }


        //拖曳
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, hence the check; it lets the borderless
            // window be moved by its background.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        //滑出
        private void brBase_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        //最小化
        private void imMin_MouseLeftButtonDown(object s, MouseButtonEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Min_P.png", UriKind.Absolute));
            imMin.Source = Source;

            // The pressed image stays until MouseLeave restores the normal one.
            WindowState = WindowState.Minimized;
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Min.png", UriKind.Absolute));
            imMin.Source = Source;
        }

        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Min_O.png", UriKind.Absolute));
            imMin.Source = Source;
        }

        private void imTransceiver_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Switches to the send view: send background, drop zone, attendee list and edit
            // buttons shown, receive pane hidden.
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Transceiver_P.png", UriKind.Absolute));
            imTransceiver.Source = Source;

            Source = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Background_Transceiver.png", System.UriKind.Absolute));
            imBackground.Source = Source;
            brReceiver.Visibility = Visibility.Hidden;
            imFileDropZone.Visibility = Visibility.Visible;
            brAttendeeList.Visibility = Visibility.Visible;
            imbtnDelete.Visibility = Visibility.Visible;
            imbtnDeleteAll.Visibility = Visibility.Visible;
            imbtnSelectAll.Visibility = Visibility.Visible;
            imbtnDeselectAll.Visibility = Visibility.Visible;
            imbtnShare.Visibility = Visibility.Visible;

            // Attendees are reloaded on every switch to this view, which also re-applies the
            // selection mirrored in AttendeeList_Temp while a share runs.
            RefreshJoinerList();
        }

        private void imTransceiver_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Transceiver.png", UriKind.Absolute));
            imTransceiver.Source = Source;
        }

        private void imTransceiver_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Transceiver_O.png", UriKind.Absolute));
            imTransceiver.Source = Source;
        }

        private void imReceiver_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Switches to the receive view and hides every send control. Opening it counts as
            // seeing the new requests, so the counter is reset and the blinking stopped.
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Receiver_P.png", UriKind.Absolute));
            imReceiver.Source = Source;

            Source = new BitmapImage(new System.Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Background_Receiver.png", System.UriKind.Absolute));
            imBackground.Source = Source;
            brReceiver.Visibility = Visibility.Visible;
            imFileDropZone.Visibility = Visibility.Hidden;
            brAttendeeList.Visibility = Visibility.Hidden;
            imbtnDelete.Visibility = Visibility.Hidden;
            imbtnDeleteAll.Visibility = Visibility.Hidden;
            imbtnSelectAll.Visibility = Visibility.Hidden;
            imbtnDeselectAll.Visibility = Visibility.Hidden;
            imbtnShare.Visibility = Visibility.Hidden;

            if (UndiscoverNewShareSessionCount != 0)
            {
                // Passing null to BeginAnimation removes the animation and returns the opacity to
                // its base value.
                imReceiver.BeginAnimation(OpacityProperty, null);
                UndiscoverNewShareSessionCount = 0;
            }
        }

        private void imReceiver_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Receiver.png", UriKind.Absolute));
            imReceiver.Source = Source;
        }

        private void imReceiver_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Buttons\\Receiver_O.png", UriKind.Absolute));
            imReceiver.Source = Source;
        }

        //Save Setting
        private void SaveSetting()
        {
            // Writes the shared settings object through the static AppSetting saver.
            AppSetting.SaveSetting(m_Setting);
        }

        private void m_Server_DocumentShareEvent(
            object Sender,
            Int32 Type,
            String FromJoiner,
            UInt32 SessionID,
            Int32 FileCount,
            List<String> FilePathes)
        {
            // A share request from another joiner becomes a DownloadInfoForListBox row with its
            // own operation and cell controller. A cancel cancels the first row that has the same
            // source joiner and session id.
            if (Type == (Int32)E_DocumentShareType.NDSR_REQ_SHARE_FILE)
            {
                DownloadInfoForListBox PlaybackInfo = new DownloadInfoForListBox();
                PlaybackInfo.JoinerName = FromJoiner;
                PlaybackInfo.DownloadOperation = new DocumentDownloadOperation();
                PlaybackInfo.DownloadOperation.SourceJoiner = FromJoiner;
                PlaybackInfo.DownloadOperation.SessionID = SessionID;
                PlaybackInfo.DownloadOperation.FileCount = FileCount;
                PlaybackInfo.DownloadOperation.FilePathes = FilePathes;
                PlaybackInfo.CellController = new DownloadCellController(PlaybackInfo);
                PlaybackInfo.CellController.SetDownloadOperation(PlaybackInfo.DownloadOperation);
                // The controller raises CellRemoveRequest when its row should go, and
                // CellController_CellRemoveRequest then removes it from DownloadList.
                PlaybackInfo.CellController.CellRemoveRequest += new DownloadCellController.CellRemoveRequestHandler(CellController_CellRemoveRequest);

                // Also queued here because the row's template controls exist only after
                // DownloadList generates a container for it.
                m_UnvisualDownloadInfosInListBox.Add(PlaybackInfo);
                DownloadList.Items.Add(PlaybackInfo);

                // Only requests that arrive while the receive pane is hidden count as unseen.
                if (brReceiver.Visibility != Visibility.Visible)
                {
                    UndiscoverNewShareSessionCount++;
                }

                if (UndiscoverNewShareSessionCount > 0)
                {
                    // Fades from 1 to 0 in 0.5 s and back, repeating forever, so the receiver
                    // button blinks once a second until cleared. It is restarted for each new
                    // request while the count is nonzero.
                    DoubleAnimation doubleAni = new DoubleAnimation();
                    doubleAni.From = 1.0;
                    doubleAni.To = 0.0;
                    doubleAni.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                    doubleAni.AutoReverse = true;
                    doubleAni.RepeatBehavior = RepeatBehavior.Forever;

                    imReceiver.BeginAnimation(OpacityProperty, doubleAni);
                }
            }
            else if (Type == (Int32)E_DocumentShareType.NDSR_CANCEL)
            {
                foreach (DownloadInfoForListBox PlaybackInfo in DownloadList.Items)
                {
                    if ((PlaybackInfo.DownloadOperation.SourceJoiner == FromJoiner) &&
                        (PlaybackInfo.DownloadOperation.SessionID == SessionID))
                    {
                        PlaybackInfo.DownloadOperation.Cancel();
                        break;
                    }
                }

                // The unseen counter goes down only while the receive pane cannot be seen, and
                // never below 0. Once it reaches 0 the blinking stops.
                if ((!IsVisible || brReceiver.Visibility != Visibility.Visible) &&
                    UndiscoverNewShareSessionCount > 0)
                {
                    UndiscoverNewShareSessionCount--;
                }
                if (UndiscoverNewShareSessionCount == 0)
                {
                    imReceiver.BeginAnimation(OpacityProperty, null);
                }
            }
        }

        private void CellController_CellRemoveRequest(Object Sender)
        {
            // BeginInvoke queues the removal on the UI thread, so the row may already be gone when
            // it runs; that is why it is looked up first. The controller and operation references
            // are cleared before the row is removed.
            DownloadInfoForListBox removeInfo = ((DownloadCellController)Sender).DownloadInfo;
            Dispatcher.BeginInvoke((Action)(() =>
            {
                Boolean bFound = false;
                DownloadInfoForListBox item = null;
                foreach (Object o in DownloadList.Items)
                {
                    item = (DownloadInfoForListBox)o;
                    if (item == removeInfo)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    return;
                }
                item.CellController = null;
                item.DownloadOperation = null;
                DownloadList.Items.Remove(item);
            }));
        }

        private void OnDownloadListBoxGeneratorStatusChanged(Object sender, EventArgs e)
        {
            // Once containers are generated, each pending row that now has one is bound, and rows
            // still missing a container stay queued for the next status change. A copy is iterated
            // because entries are removed inside the loop.
            if (DownloadList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                foreach (DownloadInfoForListBox item in new List<DownloadInfoForListBox>(m_UnvisualDownloadInfosInListBox))
                {
                    if (BindDownloadCellFromDownloadList(item))
                    {
                        m_UnvisualDownloadInfosInListBox.Remove(item);
                    }
                }
            }
        }

        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first search of the visual tree that returns the first descendant of the
            // requested type, checking each child before that child's own descendants; returns
            // null when there is none.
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

        private Boolean BindDownloadCellFromDownloadList(DownloadInfoForListBox item)
        {
            // Returns false, leaving the row queued, when its container or ContentPresenter is not
            // available yet.
            ListBoxItem container = DownloadList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (container == null)
            {
                return false;
            }
            ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(container);
            if (contentPresenter == null)
            {
                return false;
            }
            // FindName resolves names within the template instance applied to this presenter, so
            // each row gets its own controls.
            DataTemplate resource = contentPresenter.ContentTemplate;
            item.CellController.imReceiverConfirmGrid = (Grid)resource.FindName("imReceiverConfirmGrid", contentPresenter);
            item.CellController.imReceiverOpenGrid = (Grid)resource.FindName("imReceiverOpenGrid", contentPresenter);
            item.CellController.imReceiverProgressInfoGrid = (Grid)resource.FindName("imReceiverProgressInfoGrid", contentPresenter);
            item.CellController.imFileName = (TextBlock)resource.FindName("imFileName", contentPresenter);
            item.CellController.imReceiverProgress = (ProgressBar)resource.FindName("imReceiverProgress", contentPresenter);
            item.CellController.imReceiverYes = (Button)resource.FindName("imReceiverYes", contentPresenter);
            item.CellController.imReceiverNo = (Button)resource.FindName("imReceiverNo", contentPresenter);
            item.CellController.imReceiverOpen = (Button)resource.FindName("imReceiverOpen", contentPresenter);

            item.CellController.imReceiverYes.Content = GuiService.GetDefaultGuiService().GetLanuageString("BUTTON_DOWNLOADSESSIONLIST_YES", "DocumentSharePanel", "Yes");
            item.CellController.imReceiverNo.Content = GuiService.GetDefaultGuiService().GetLanuageString("BUTTON_DOWNLOADSESSIONLIST_NO", "DocumentSharePanel", "No");
            item.CellController.imReceiverOpen.Content = GuiService.GetDefaultGuiService().GetLanuageString("BUTTON_DOWNLOADSESSIONLIST_OPEN", "DocumentSharePanel", "Open");

            // All three buttons share the controller's Button_Click handler.
            item.CellController.imReceiverYes.Click += new RoutedEventHandler(item.CellController.Button_Click);
            item.CellController.imReceiverNo.Click += new RoutedEventHandler(item.CellController.Button_Click);
            item.CellController.imReceiverOpen.Click += new RoutedEventHandler(item.CellController.Button_Click);

            // A new row shows only the Yes/No confirm grid; the progress and open grids are
            // hidden.
            item.CellController.imReceiverProgressInfoGrid.Visibility = Visibility.Hidden;
            item.CellController.imReceiverConfirmGrid.Visibility = Visibility.Visible;
            item.CellController.imReceiverOpenGrid.Visibility = Visibility.Hidden;

            return true;
        }

        private void imbtnDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Removes each selected share-list entry along with the m_DroppedFiles entry at the
            // same index; ignored while a share runs.
            if (m_DocumentSessionID != 0)
                return;

            // Always takes the first selected item, because each removal shrinks SelectedItems.
            // Example: with items 0 to 3 and items 1 and 3 selected, item 1 is removed first, the
            // old item 3 moves to index 2, and it is removed next.
            while (ShareFileList.SelectedItems.Count > 0)
            {
                Object RemoveItem = ShareFileList.SelectedItems[0];
                int RemoveIndex = ShareFileList.Items.IndexOf(RemoveItem);
                m_DroppedFiles.RemoveAt(RemoveIndex);
                ShareFileList.Items.RemoveAt(RemoveIndex);
            }
        }

        private void imbtnDeleteAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears both the visible list and the queued files, unless a share is running.
            if (m_DocumentSessionID != 0)
                return;

            ShareFileList.Items.Clear();
            m_DroppedFiles.Clear();
        }

        private void imbtnShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles sharing, starting a session when m_DocumentSessionID is 0 and stopping it
            // otherwise; RunningShareFunction rejects re-entry while this runs.
            if (RunningShareFunction)
                return;

            RunningShareFunction = true;
            // Both the button's own IsEnable flag and the WPF IsEnabled property are cleared for
            // the duration of the call.
            imbtnShare.IsEnable = false;
            imbtnShare.IsEnabled = false;

            if (m_DocumentSessionID == 0)
            {
                // On success the attendee list, drop zone and edit buttons are locked, and the
                // button switches to the stop caption and its working look.
                if (StartShareDocument())
                {
                    AttendeeList.IsEnabled = false;
                    imFileDropZone.IsEnabled = false;
                    imbtnShare.Text = Stop_Share_String;
                    imbtnShare.ToolTip = Stop_Share_String;
                    imbtnDelete.IsEnable = false;
                    imbtnDeleteAll.IsEnable = false;
                    imbtnSelectAll.IsEnable = false;
                    imbtnDeselectAll.IsEnable = false;
                    imbtnShare.IsWorking = true;
                }
            }
            else
            {
                // StopShareDocument always returns true, so this branch restores the editable
                // state and the start caption.
                if (StopShareDocument())
                {
                    AttendeeList.IsEnabled = true;
                    imFileDropZone.IsEnabled = true;
                    imbtnShare.Text = Start_Share_String;
                    imbtnShare.ToolTip = Start_Share_String;
                    imbtnDelete.IsEnable = true;
                    imbtnDeleteAll.IsEnable = true;
                    imbtnSelectAll.IsEnable = true;
                    imbtnDeselectAll.IsEnable = true;
                    imbtnShare.IsWorking = false;
                }
            }

            imbtnShare.IsEnable = true;
            // Reset is applied only when the start caption is shown, which means no share is
            // running, either because it was stopped or because the start failed; a running share
            // keeps its working look.
            if (imbtnShare.Text == Start_Share_String)
                imbtnShare.Reset();

            imbtnShare.IsEnabled = true;

            RunningShareFunction = false;
        }

        private void imbtnSelectAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Select all and deselect all act on AttendeeList and are ignored while a share runs.
            if (m_DocumentSessionID != 0)
                return;

            AttendeeList.SelectAll();
        }

        private void imbtnDeselectAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_DocumentSessionID != 0)
                return;

            AttendeeList.UnselectAll();
        }

        Boolean StartShareDocument()
        {
            // Builds the session payload, retains the document-share feature, starts a session
            // with the queued file paths and notifies the playback controller. After cleaning up
            // and showing a message, it returns false when no files are queued or when the feature
            // or the session cannot be obtained.
            Boolean bIsSucceed = true;
            UInt32 SessionID = 0;

            m_ShareSessionInfo = new Dictionary<String, Object>();

            Int32 nJoinerCount = 0;
            // The full attendee list and its selection are mirrored into AttendeeList_Temp, so
            // RefreshAttendeeList can reselect the same joiners while the share runs; every
            // failure path clears the mirror again.
            foreach (_AttendeeInfoForListBox SelectedAttendee in AttendeeList.Items)
            {
                AttendeeList_Temp.Items.Add(SelectedAttendee);
            }
            foreach (_AttendeeInfoForListBox SelectedAttendee in AttendeeList.SelectedItems)
            {
                // Example: selecting joiners A and B gives Joiner0 = A, Joiner1 = B and
                // JoinerCount = 2.
                String Key = "Joiner" + Convert.ToString(nJoinerCount);
                m_ShareSessionInfo[Key] = SelectedAttendee.JoinerName;
                nJoinerCount++;
                AttendeeList_Temp.SelectedItem = SelectedAttendee;
            }
            m_ShareSessionInfo["JoinerCount"] = nJoinerCount;

            // A feature that is already held is reused.
            if (m_DocumentShareFeature == null)
            {
                m_DocumentShareFeature = m_Server.RetainDocumentShare();
            }

            if ((m_DocumentShareFeature == null) || (m_ShareSessionInfo == null))
            {
                bIsSucceed = false;
            }
            else
            {
                List<String> FilePathes = new List<String>();
                Int32 nFileCount = 0;
                foreach (DroppedFileInfo FileInfo in m_DroppedFiles)
                {
                    String Key = "File" + Convert.ToString(nFileCount);
                    // Paths are sent as Base64 of their UTF-8 bytes under File0, File1 and so on,
                    // with FileCount, while FilePathes keeps the plain paths for
                    // StartShareSession.
                    String value = Convert.ToBase64String(Encoding.UTF8.GetBytes(FileInfo.FilePath));
                    m_ShareSessionInfo[Key] = value;
                    FilePathes.Add(FileInfo.FilePath);
                    nFileCount++;
                }
                m_ShareSessionInfo["FileCount"] = nFileCount;

                // With nothing queued, the feature is released, the payload dropped and a warning
                // shown before returning false.
                if (m_DroppedFiles.Count == 0)//No File to share, Exit flow
                {
                    if (SessionID != 0)
                    {
                        m_DocumentShareFeature.StopShareSession(SessionID);
                    }
                    if (m_DocumentShareFeature != null)
                    {
                        m_Server.ReleaseDocumentShare();
                        m_DocumentShareFeature = null;
                    }
                    if (m_ShareSessionInfo != null)
                    {
                        m_ShareSessionInfo = null;
                    }

                    GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                    string Title = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "WARNING", "WARNING"), "DocumentSharePanel", "Message");
                    string Message = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "NO_SHARED_FILE_WARNING", "NO_SHARED_FILE_WARNING"), "DocumentSharePanel", "File not found, please drag the file to the shared list.");

                    // The message box blocks until it is dismissed; the caller then sees false and
                    // leaves the panel editable.
                    System.Windows.MessageBox.Show(Message, Title, MessageBoxButton.OK, MessageBoxImage.Warning);

                    AttendeeList_Temp.Items.Clear();
                    return false;
                }

                SessionID = m_DocumentShareFeature.StartShareSession(FilePathes);

                // A session id of 0 means the session could not be started.
                if (SessionID == 0)
                {
                    bIsSucceed = false;
                }
                else
                {
                    m_ShareSessionInfo["SessionID"] = SessionID;
                    // The sender id comes from the owner id of the current login record.
                    m_ShareSessionInfo["FromJoinerID"] = m_Server.GetCurrentLoginRecord().m_OwnerID;

                    // A failed notification is only logged; the session is still recorded as
                    // active.
                    if (this.m_CommandAssistant.IssueTo(this.m_Server.PlaybackController,
                        "NotifyDS_ShareSessionStarted",
                        m_ShareSessionInfo,
                        0,
                        false,
                        false) != PMErrorCode.PM_OK)
                    {
                        PMSystem.OutputDebugMessage("Issue command, Notify_DS_ShareSessionStarted failed");
                    }

                    m_DocumentSessionID = SessionID;

                    // The file entries are removed after the start notification, so the payload
                    // kept for the stop notification carries only the joiners, JoinerCount,
                    // SessionID and FromJoinerID.
                    nFileCount = 0;
                    foreach (DroppedFileInfo FileInfo in m_DroppedFiles)
                    {
                        String Key = "File" + Convert.ToString(nFileCount);
                        m_ShareSessionInfo.Remove(Key);
                        nFileCount++;
                    }
                    m_ShareSessionInfo.Remove("FileCount");
                }
            }
            // Failure cleanup: stop any started session, release the feature, drop the payload and
            // show a warning with the stop icon.
            if (!bIsSucceed)
            {
                if (SessionID != 0)
                {
                    m_DocumentShareFeature.StopShareSession(SessionID);
                }
                if (m_DocumentShareFeature != null)
                {
                    m_Server.ReleaseDocumentShare();
                    m_DocumentShareFeature = null;
                }
                if (m_ShareSessionInfo != null)
                {
                    m_ShareSessionInfo = null;
                }

                GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                string Title = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "WARNING", "WARNING"), "DocumentSharePanel", "Message");
                string Message = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "SHARE_FILE_FAILED_WARNING", "SHARE_FILE_FAILED_WARNING"), "DocumentSharePanel", "Share document failed, please try again.");

                System.Windows.MessageBox.Show(Message, Title, MessageBoxButton.OK, MessageBoxImage.Stop);

                AttendeeList_Temp.Items.Clear();
            }

            return bIsSucceed;
        }

        Boolean StopShareDocument()
        {
            // Sends NotifyDS_ShareSessionStopped with the saved payload, stops the session, clears
            // the id and releases the feature. Returns true on every path, including when no
            // session is active.
            if (m_DocumentSessionID == 0)
            {
                return true;
            }

            if (m_ShareSessionInfo != null)
            {
                if (this.m_CommandAssistant.IssueTo(this.m_Server.PlaybackController,
                    "NotifyDS_ShareSessionStopped",
                    m_ShareSessionInfo,
                    0,
                    false,
                    false) != PMErrorCode.PM_OK)
                {
                    PMSystem.OutputDebugMessage("Issue command, Notify_DS_ShareSessionStopped failed");
                }
                m_ShareSessionInfo = null;
            }
            // The feature is still held at this point and is released only after the session is
            // stopped.
            m_DocumentShareFeature.StopShareSession(m_DocumentSessionID);
            m_DocumentSessionID = 0;
            m_Server.ReleaseDocumentShare();
            m_DocumentShareFeature = null;

            // With the mirror cleared, later attendee refreshes no longer restore the shared
            // selection.
            AttendeeList_Temp.Items.Clear();
            return true;
        }

        Boolean RefreshJoinerList()
        {
            // Clears m_JoinerList, asks the playback controller for the joiner list with
            // OnReturnGetJoinerList as the reply handler, then rebuilds AttendeeList from whatever
            // m_JoinerList holds by then. Returns false, leaving AttendeeList untouched, when the
            // command cannot be issued.
            m_JoinerList.Clear();
            Dictionary<String, Object> OutData = new Dictionary<string, object>();
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                "GetJoinerList",
                OutData,
                OnReturnGetJoinerList,
                0,
                true,
                false) != PMErrorCode.PM_OK)
            {
                PMSystem.OutputDebugMessage("issue command failed!!!");
                return false;
            }

            RefreshAttendeeList();
            return true;
        }

        void RefreshAttendeeList()
        {
            int nJoinerCount = 0;
            // The list is cleared before the Functions.ini check, so without that file it stays
            // empty.
            AttendeeList.Items.Clear();
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            string LABEL_JOINERCOUNT = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "LABEL_JOINERCOUNT", "JOINERS"), "DocumentSharePanel", "Joiners");
            string LABEL_JOINER = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "LABEL_JOINER", "JOINER"), "DocumentSharePanel", "Joiner");

            FunctionsIni.Dispose();

            foreach (System.Collections.Generic.KeyValuePair<String, String> nj in m_JoinerList)
            {
                // Read for each entry; the current login's own id is left out and not counted.
                String currentLoginJoinerID = m_Server.GetCurrentLoginRecord().m_OwnerID;
                if (nj.Key == currentLoginJoinerID)
                {
                    // 自己先不顯示
                    continue;
                }
                else
                {
                    _AttendeeInfoForListBox ai = new _AttendeeInfoForListBox();
                    ai.JoinerName = nj.Key;
                    ai.InfoPicPath = null;
                    ai.IsSelected = false;
                    AttendeeList.Items.Add(ai);
                }
                nJoinerCount++;
            }

            // Reselects rebuilt entries that match entries selected in the mirror. Rebuilt entries
            // have a null InfoPicPath and IsSelected false, so a match needs the same name and
            // those same two values in the mirrored entry.
            foreach (_AttendeeInfoForListBox TmpItem in AttendeeList_Temp.SelectedItems)
            {
                foreach (_AttendeeInfoForListBox Item in AttendeeList.Items)
                {
                    if (Item.InfoPicPath == TmpItem.InfoPicPath &&
                        Item.IsSelected == TmpItem.IsSelected &&
                        Item.JoinerName.Equals(TmpItem.JoinerName))
                    {
                        AttendeeList.SelectedItem = Item;
                    }
                }
            }

            return;
        }

        void OnReturnGetJoinerList(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {

            // An empty reply leaves m_JoinerList empty.
            if (InData.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<String, Object> nj in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}", nj.Key, nj.Value);
                // The value's string form serves as both key and value in m_JoinerList; the reply
                // keys are only written to the console.
                String strJoinerName = nj.Value.ToString();
                m_JoinerList.Add(strJoinerName, strJoinerName);
            }

            return;
        }

        void ConnectionStatusChanged(object Sender, int oldValue,
                                        int newValue)
        {
            // The window is enabled at NDS_NONE (logged in) and disabled at NDS_CONNECTED (logged
            // out). Other statuses leave it as it is.
            if (newValue == (int)E_NSSConnectionStatus.NDS_NONE)
            {
                this.IsEnabled = true;
            }
            else if (newValue == (int)E_NSSConnectionStatus.NDS_CONNECTED)
            {
                this.IsEnabled = false;
                m_CommandAssistant.CancelWait();
            }
        }

        public void ResetUI()
        {
            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
        }

        public void FunctionSwitch()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            FunctionsIni.Dispose();
        }

        void OnJoinersChanged(object Sender, int State, Dictionary<string, object> changeList)
        {
            // Dispatcher.Invoke blocks the caller until the UI thread runs the action at
            // ApplicationIdle priority. A join adds entries, a leave removes them, and other
            // states are ignored.
            Dispatcher.Invoke(
                new Action(
                    () => {
                        if (State == (int)NSSServer.JoinerState.kNSSServer_JoinerState_Join)
                        {
                            AddJoiners(changeList);
                        }
                        else if (State == (int)NSSServer.JoinerState.kNSSServer_JoinerState_Leave)
                        {
                            RemoveJoiners(changeList);
                        }
                    }
                    ), System.Windows.Threading.DispatcherPriority.ApplicationIdle
            );
        }

        void AddJoiners(Dictionary<string, object> changeList)
        {
            // Appends one unselected entry per changed joiner, named by the change-list key;
            // nothing is added when Functions.ini is missing.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            string LABEL_JOINERCOUNT = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "LABEL_JOINERCOUNT", "JOINERS"), "DocumentSharePanel", "Joiners");
            string LABEL_JOINER = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "LABEL_JOINER", "JOINER"), "DocumentSharePanel", "Joiner");

            FunctionsIni.Dispose();
            foreach (KeyValuePair<string, object> newJoiner in changeList)
            {
                _AttendeeInfoForListBox ai = new _AttendeeInfoForListBox();
                ai.JoinerName = newJoiner.Key;
                ai.InfoPicPath = null;
                ai.IsSelected = false;
                AttendeeList.Items.Add(ai);
            }
            int jncount = m_Server.Joiners.Count;
        }

        void RemoveJoiners(Dictionary<String, Object> changeList)
        {
            // Each change-list value is cast to NSSJoiner, and the first entry whose name equals
            // its JoinerID is removed. Joiners not in the list are ignored, and nothing is removed
            // when Functions.ini is missing.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            string LABEL_JOINERCOUNT = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "LABEL_JOINERCOUNT", "JOINERS"), "DocumentSharePanel", "Joiners");
            string LABEL_JOINER = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("DocumentSharePanel", "LABEL_JOINER", "JOINER"), "DocumentSharePanel", "Joiner");

            FunctionsIni.Dispose();
            foreach (KeyValuePair<string, object> oldJoiner in changeList)
            {
                _AttendeeInfoForListBox RemovedJoiner = null;
                NSSJoiner Joiner = (NSSJoiner)oldJoiner.Value;
                Boolean bFound = false;
                foreach (Object o in AttendeeList.Items)
                {
                    RemovedJoiner = (_AttendeeInfoForListBox)o;
                    if (RemovedJoiner.JoinerName == Joiner.JoinerID)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (bFound)
                {
                    AttendeeList.Items.Remove(RemovedJoiner);
                }
            }
            int jncount = m_Server.Joiners.Count;
        }

        void OnReturnSetRes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
        }

        private void AttendeeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only for an admin, records the newly selected index. A cleared selection (-1) and a
            // reselection of the same index are ignored.
            if (!m_Server.isAdm)
            {
                return;
            }

            if (AttendeeList.SelectedIndex == -1)
            {
                return;
            }

            if (m_AdmPanel_UserIndex == AttendeeList.SelectedIndex)
            {
                return;
            }

            m_AdmPanel_UserIndex = AttendeeList.SelectedIndex;
            _AttendeeInfoForListBox SelectedInfo = (_AttendeeInfoForListBox)AttendeeList.SelectedItem;

        }

        void ShowNSSError(int result)
        {
            // Shows a localized message box for a nonzero NSS error and then shows this window.
            // Each listed code gives "Error Code :" followed by the number and a localized
            // description. The presenter-exist code shows only its own message and logs the code,
            // and any other code shows the localized word for error.
            string FunctionWindowName = "DocumentSharePanel";

            if (result == (int)E_NSSError.NSSERROR_NONE)
            {
                return;
            }
            else
            {
                if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    return;
                }
                GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                string Warning = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "WARNING", "WARNING"), FunctionWindowName, "Warning");
                string Error = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "ERROR", "ERROR"), FunctionWindowName, "Error");
                string ErrorCode = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "ERROR_CODE", "ERROR_CODE"), FunctionWindowName, "Error Code :");

                switch (result)
                {
                    case (int)NSSModel.E_NSSError.NSSERROR_ARGUMENT_ERROR:
                        Error = ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_ARGUMENT_ERROR_WARNING", "KNSSERROR_ARGUMENT_ERROR_WARNING"), FunctionWindowName, "-Argument error");
                        break;
                    case (int)NSSModel.E_NSSError.NSSERROR_FEATURE_EXIT:
                        Error = ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_FEATURE_EXIT_WARNING", "KNSSERROR_FEATURE_EXIT_WARNING"), FunctionWindowName, "-Feature exist");
                        break;
                    case (int)NSSModel.E_NSSError.NSSERROR_FEATURE_NOT_SUPPORT:
                        Error = ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING"), FunctionWindowName, "-Feature not support");
                        break;
                    case (int)NSSModel.E_NSSError.NSSERROR_GENERIC_ERROR:
                        Error = ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_GENERIC_ERROR_WARNING", "KNSSERROR_GENERIC_ERROR_WARNING"), FunctionWindowName, "-Generic error");
                        break;
                    case (int)NSSModel.E_NSSError.NSSERROR_JOINER_NOT_EXIST:
                        Error = ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_JOINER_NOT_EXIST_WARNING", "KNSSERROR_JOINER_NOT_EXIST_WARNING"), FunctionWindowName, "-Joiner not exist");
                        break;
                    case (int)NSSModel.E_NSSError.NSSERROR_OTHER_TASK_IN_PROGRESS:
                        Error = ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING"), FunctionWindowName, "-Other task in progress");
                        break;
                    case (int)NSSModel.E_NSSError.NSSERROR_PRESENTER_EXIST:
                        PMSystem.OutputDebugMessage_F("Error Code :" + result + "-Presenter exist");
                        Error = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_PRESENTER_EXIST_WARNING", "KNSSERROR_PRESENTER_EXIST_WARNING"), FunctionWindowName, "-Occupied!\nPlease Wait....");
                        break;
                    case (int)NSSModel.E_NSSError.NSSERROR_PRESENTER_NOT_EXIST:
                        Error = ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue(FunctionWindowName, "MESSAGEBOX_KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "KNSSERROR_PRESENTER_NOT_EXIST_WARNING"), FunctionWindowName, "-Presenter not exist");
                        break;
                }
                FunctionsIni.Dispose();

                // Uses the asterisk icon; once the box is dismissed the panel is shown again.
                System.Windows.MessageBox.Show(Error, Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.Show();
            }
        }

        private void ChangeAttendeeStatusInAttendeeList(NSSJoiner Attendee, int Status)
        {
            // Sets the play icon for a presenting joiner and clears it for a joined one; other
            // statuses leave the icon unchanged. A null Attendee targets the entry named
            // m_AdmNameInAttendeeList.
            _AttendeeInfoForListBox AttendeeInListBox = null;
            String JoinerName;
            if (Attendee == null)
            {
                JoinerName = m_AdmNameInAttendeeList;
            }
            else
            {
                JoinerName = Attendee.JoinerID;
            }
            foreach (Object o in AttendeeList.Items)
            {
                AttendeeInListBox = (_AttendeeInfoForListBox)o;
                if (AttendeeInListBox.JoinerName == JoinerName)
                {
                    break;
                }
            }
            // The variable is still null here only when AttendeeList is empty.
            if (AttendeeInListBox == null)
            {
                return;
            }
            if (Status == (int)JoinerStatus.kJoinerState_Presenting) //正在播放
            {
                AttendeeInListBox.InfoPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\DocSharePanel\\Status\\play.png"));
            }
            else if (Status == (int)JoinerStatus.kJoinerState_Joined)
            {
                AttendeeInListBox.InfoPicPath = null;
            }
        }
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Hook installed in Window_Loaded. It returns zero and leaves handled false, so every
            // message goes on to normal processing; it is virtual so a subclass can intercept
            // messages.
            return IntPtr.Zero;
        }

        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            // Alt+F4 goes through the close-button handler, so it hides the window the same way a
            // click on the close image does.
            this.imClose_MouseLeftButtonDown(this, null);
        }
    }

}
