/*
 * Gathers static helpers shared across the program: Win32 and WinSparkle imports, window-message
 * and device-change constants, byte conversion for the dongle record, debug logging, default-route
 * changes, WPF dispatcher pumping, DES string encryption, and small conversion and layout helpers,
 * plus the plain data types they pass around. The static constructor runs before any member is
 * first used; it makes sure the settings folder exists, deletes the previous log so each run
 * starts a fresh one, and loads the default settings. OutputDebugMessage is the common logging
 * path the other helpers call, and it appends to the log file through OutputDebugMessageFile.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.IO;
using System.Runtime.InteropServices;
using static TalviVel.WlanClient;
using static TalviVel.Wlan;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.Net.Sockets;
using IxroVo;
using System.Management;
using NAudio.CoreAudioApi;

namespace DraveRia
{
    public class Utility
    {
        #region User32

        /// <summary>
        /// WM_DEVICECHANGE carries one of the DBT_ codes below in wParam; for DBT_DEVICEARRIVAL and
        /// removal, lParam points to a header whose device type can be DBT_DEVTYP_VOLUME.
        /// </summary>
        public const int WM_DEVICECHANGE      = 0x0219;
        public const int WM_CLOSE             = 0x0010;
        /// <summary>
        /// WM_RECALL_NSS and WM_REFRESH_PAIRING_SETTING are the program's own message IDs, so
        /// whoever posts them and the window that handles them must use the same values.
        /// </summary>
        public const int WM_RECALL_NSS        = 0x2001;
        public const int DBT_DEVICEARRIVAL    = 0x8000;
        public const int DBT_DEVICEQUERYREMOVE = 0x8001;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int DBT_CONFIGCHANGED    = 0x0018;
        public const int DBT_CONFIGCHANGECANCELED = 0x0019;
        public const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002;
        public const int DBT_DEVTYP_VOLUME    = 0x0002;
        public const int WM_REFRESH_PAIRING_SETTING = 0x1228;


        /// <summary>
        /// Matches the native volume broadcast layout; each set bit of dbcv_unitmask marks one
        /// drive letter, which DriveMaskToLetter turns into a letter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
        }

        [DllImport("User32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern Boolean PostMessage(int hWnd, uint Msg, int wParam, int lParam);
        #endregion

        #region KERNEL32
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern void OutputDebugString(char[] Text);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);
        #endregion

        #region User32

        public const int WH_KEYBOARD_LL = 13;	//win2000 only
        //this structure contains information about a low - level keyboard input event
        [StructLayout(LayoutKind.Sequential)]
        public struct KBDLLHOOKSTRUCT
        {
            public int vkCode; //Specifies a virtual-key code. The code must be a value in the range 1 to 254
            public int scanCode; // Specifies a hardware scan code for the key 
            public int flags;    // Specifies the extended-key flag, event-injected flag, context code, and transition-state flag. 
            public int time;     // Specifies the time stamp for this message
            public int dwExtraInfo; // Specifies extra information associated with the message. 
        }
        /// <summary>
        /// The delegate passed to SetWindowsHookEx must stay referenced for as long as the hook is
        /// installed, or the garbage collector may free it while Windows still calls it.
        /// </summary>
        public delegate int LowLevelKeyboardProcDelegate(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr GetModuleHandle(String lpModuleName);

        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, LowLevelKeyboardProcDelegate lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);
        #endregion

        #region WinSParkle
        [DllImport("WinSparkle.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_init();

        [DllImport("WinSparkle.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_cleanup();

        /// <summary>
        /// The appcast URL and registry path are marshalled as ANSI, while app details are
        /// marshalled as Unicode, to match the native parameter types of each entry point.
        /// </summary>
        [DllImport("WinSparkle.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_set_appcast_url(string url);

        [DllImport("WinSparkle.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_set_app_details(string company_name, string app_name, string app_version);

        [DllImport("WinSparkle.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_set_registry_path(string path);

        [DllImport("WinSparkle.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_check_update_with_ui();

        #endregion WinSparkle

        #region DongleInfo

        /// <summary>
        /// Implicit values follow the last explicit one, so ClientB is 4, ClientD is 2, Ring is 6
        /// and Clear is 7; ClientC and ClientD sit numerically below ClientA.
        /// </summary>
        public enum eRole
        {
            None = -1,
            Oper = 0,
            ClientA = 3,
            ClientB,
            ClientC = 1,
            ClientD,
            Host = 5,
            Ring,
            Clear,
        }

        /// <summary>
        /// Values run from 0 for LED_ON to 5 for LED_TWINKLE_OFF and are placed into
        /// DongleInfo.nAction as ints.
        /// </summary>
        public enum eLedAction
        {
            LED_ON = 0,
            LED_OFF,
            LED_RING_ON,
            LED_RING_OFF,
            LED_TWINKLE_ON,
            LED_TWINKLE_OFF
        }

        public enum eDongleButton
        {
            /// <summary>
            /// The numeric order differs from the names: ButtonPlay is 3, between Button2 and
            /// Button3.
            /// </summary>
            Button1 = 0x01,
            Button2 = 0x02,
            ButtonPlay = 0x03,
            Button3 = 0x04,
            Button4 = 0x05
        }

        /// <summary>
        /// Sequential layout by default: two ints followed by a 64-character inline string, so the
        /// size reported by Marshal.SizeOf fixes the byte length used by both conversions below.
        /// </summary>
        public struct DongleInfo
        {
            public int nRole;
            public int nAction;

            /// <summary>
            /// ByValTStr pads or truncates sMemo to the fixed 64-character slot when marshalled, so
            /// longer memos are cut off.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string sMemo;

            public Byte[] ToByteArray()
            {
                Byte[] arrg = null;

                IntPtr ptr = IntPtr.Zero;
                try
                {
                    // The marshalled size, not the managed size, sets the length of both the
                    // temporary native buffer and the returned array.
                    short sSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(this);
                    arrg = new byte[sSize];
                    ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(sSize);
                    System.Runtime.InteropServices.Marshal.StructureToPtr(this, ptr, true);
                    System.Runtime.InteropServices.Marshal.Copy(ptr, arrg, 0, sSize);
                }
                catch (Exception e)
                {
                    // Errors are logged and not rethrown, so callers can receive null if the
                    // failure happened before the array was allocated.
                    NSSModel.PMSystem.OutputDebugMessage_F(e.Message);
                }
                finally
                {
                    // FreeHGlobal on IntPtr.Zero does nothing, so this also runs when AllocHGlobal
                    // never did.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }

                return arrg;
            }
        }


        /// <summary>
        /// Reverse of ToByteArray: arr must hold at least the marshalled size of DongleInfo; extra
        /// bytes are ignored, and a shorter array makes Marshal.Copy throw.
        /// </summary>
        public static DongleInfo ToDongleInfo(byte[] arr)
        {
            DongleInfo str = new DongleInfo();

            int size = System.Runtime.InteropServices.Marshal.SizeOf(str);
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);

            System.Runtime.InteropServices.Marshal.Copy(arr, 0, ptr, size);

            str = (DongleInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, str.GetType());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

            return str;
        }
        #endregion //#region DongleInfo

        #region AppSetting
        private static AppSetting m_Setting = null;

        /// <summary>
        /// The key and IV are turned into bytes as UTF-8, so a non-ASCII character uses more than
        /// one of the 8 bytes DES requires.
        /// </summary>
        private static string m_EncryptKey = "KEY_HERE";	// ★注意必須 8 Byte
        private static string m_EncryptIv = "IV__HERE";	// ★注意必須 8 Byte

        #endregion AppSetting

        static Utility()
        {
            if(Directory.Exists(InitWindow.SettingFolder) == false)
            {
                Directory.CreateDirectory(InitWindow.SettingFolder);
            }

            // File.Delete does not throw when the file is missing, so a first run with no log
            // passes through.
            System.IO.File.Delete(InitWindow.SettingFolder + "PMPlayer_UI.log");

            // Runs after the folder check, so anything GetDefaultSetting reads or writes under the
            // settings folder finds the folder present.
            m_Setting = AppSetting.GetDefaultSetting();
        }

        #region DebugMessage
        /// <summary>
        /// Frame 1 is the caller, so the prefix names the method that logged, not this helper;
        /// sFotmat goes through String.Format even with no arguments, so a literal brace must be
        /// written doubled.
        /// </summary>
        public static void OutputDebugMessage(String sFotmat, params object[] objects)
        {
            StackFrame sf = new StackFrame(1, true);
            String sMethodName = sf.GetMethod().Name;
            String sClassName = sf.GetMethod().DeclaringType.Name;
            String sMsg = String.Format(sFotmat, objects);

            // Constructors are reported as .ctor or .cctor, so their dotted name is replaced by
            // the class name, for example Utility:Utility for the static constructor.
            if(sMethodName.StartsWith("."))
            {
                // constructor method
                sMethodName = sClassName;
            }

            // The hh pattern is a 12-hour clock with no AM/PM marker, so morning and afternoon
            // entries show the same hour.
            sMsg = "[NSS] [" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "] " + sClassName + ":" + sMethodName + ", " + sMsg;

            OutputDebugString(sMsg.ToCharArray());
            Console.WriteLine(sMsg.ToCharArray());
            OutputDebugMessageFile(sMsg);
        }

        /// <summary>
        /// Opens, appends and closes the file for each message, so every line reaches disk at once
        /// at the cost of one open per call.
        /// </summary>
        public static void OutputDebugMessageFile(String sDebugMsg)
        {
            String sFile = InitWindow.SettingFolder + "PMPlayer_UI.log";
            try
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(sFile, true, System.Text.Encoding.UTF8);
                // WriteLine adds its own line end after the extra newline, which leaves a blank
                // line between entries.
                sw.WriteLine(sDebugMsg + "\n");
                sw.Close();
            }
            catch (Exception e)
            {
                // A write failure goes only to the debugger and is not passed to
                // OutputDebugMessage, which would try the same file again.
                OutputDebugString(e.Message.ToCharArray());
            }
        }

        /// <summary>
        /// Returns false for an empty or non-numeric interface index before any process is started;
        /// true means route.exe was launched, not that the route change succeeded.
        /// </summary>
        public static bool SetRoutingTable(string sIndex)
        {
            if (sIndex == string.Empty)
            {
                return false;
            }

            uint nIndex;
            if (!uint.TryParse(sIndex, out nIndex))
            {
                return false;
            }

            OutputDebugMessage("In");

            try
            {
                String sRoutePath = System.Environment.SystemDirectory + @"\route.exe";

                string sCmdArg = "change 0.0.0.0 mask 0.0.0.0 192.168.59.254 metric 999 if " + nIndex;

                // runas asks for elevation, and the call does not wait for route.exe to finish or
                // check its exit code.
                Process.Start(new ProcessStartInfo()
                {
                    FileName = sRoutePath,
                    Arguments = sCmdArg,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Verb = "runas"
                });
            }
            catch (Exception e)
            {
                String str = e.Message;
                OutputDebugMessage("Index {0}, Error: {1}", sIndex, str);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Index 0 is ignored; otherwise the request goes through the helper service on a new
        /// thread, so the caller never blocks on it.
        /// </summary>
        public static void SetRoutingTablebyHS(int sIndex)
        {
            if(sIndex == 0)
            {
                return;
            }

            Thread thdHostIpWatch = new Thread(
                () => {

                    OutputDebugMessage("In");

                    HelperServiceBrokerManaged helper = HelperServiceBrokerManaged.defaultHelperServiceBroker();
                    if (helper == null)
                    {
                        // Without a helper broker the thread ends silently, with only the earlier
                        // "In" entry in the log.
                        return;
                    }

                    Dictionary<string, object> dictReqData = new Dictionary<string, object>();
                    dictReqData["GatewayIP"] = "254.59.168.192";
                    dictReqData["IFIndex"] = sIndex;
                    dictReqData["Metric"] = 999;
                    // [IN] GatewayIP, IFIndex, Metric

                    if (!helper.IssueCommand("PM_HS_CMD_Routing_SetMetricByGateway", dictReqData, null))
                    {
                        // Only the failure path logs the index, so a successful command leaves no
                        // entry beyond "In".
                        OutputDebugMessage("Index {0}", sIndex);
                    }
                }
            );
            thdHostIpWatch.Start();
        }

        /// <summary>
        /// Queues a Background-priority callback that ends a nested frame, then pumps messages in
        /// that frame; higher-priority work such as input and rendering runs first, so pending UI
        /// updates are processed before this returns. Must be called on a thread that has a
        /// dispatcher.
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame(true);
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new SendOrPostCallback(
                delegate(object arg)
                {
                    var f = arg as DispatcherFrame;
                    f.Continue = false;
                }
                ), frame);

            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Same nested-frame pumping as DoEvents, but the frame is captured by the closure instead
        /// of passed as an argument.
        /// </summary>
        public static void RedrawUi()
        {
            DispatcherFrame frame = new DispatcherFrame();

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
              new DispatcherOperationCallback(delegate (object parameter)
              {
                  frame.Continue = false;

                  return null;
              }), null);

            Dispatcher.PushFrame(frame);
        }

        #endregion

        #region SocketPacket

        public class SocketPacket
        {
            public System.Net.Sockets.Socket m_currentSocket;
            /// <summary>
            /// The one-byte buffer means each receive into it can deliver at most one byte.
            /// </summary>
            public byte[] dataBuffer = new byte[1];
        }
        #endregion

        #region Type Define

        /// <summary>
        /// Implicit values run from Normal = 0 to MultiCast = 6, stored as ProfileData.essmMode.
        /// </summary>
        public enum eScreenShareMode
        {
            Normal,
            Normal_MultiSaved,
            PlugShare,
            GoShare,
            GoShare_MultiSaved,
            ViewShare,
            MultiCast
        }

        /// <summary>
        /// Implicit values run from Title = 0 to Company = 4; ImgItem.ItemType holds one of these.
        /// </summary>
        public enum eDataType
        {
            Title = 0,
            Saved,
            BelongingRecord,
            ApStation,
            Company,
        }

        // Values as AppSetting and InitWindow store them.
        public enum eSSMode { MirrorMode = 0, ExtendMode = 1 }
        /// <summary>
        /// These enums carry only the members the settings code stores; any other stored number
        /// casts to an unnamed enum value without error.
        /// </summary>
        public enum eSSMirrorDisplay { MirrorMainDisplay = 0, MirrorCustomDisplay = 1 }
        public enum SupportMode { SupportMode_TeamViewerConference = 0 }
        public enum eAxSupportMode { eASM_eHELP = 1, eASM_iWCS = 2 }
        public enum DiscoveryMode { DiscoveryMode_Excluded = 1 }
        public enum eDiscovery { eD_MultiCast = 2 }
        public enum ShareMode { FullScreenShare = 1 }
        public enum eEncoderMode { Time = 1, BestQuality = 2 }
        public enum eRemoteCursorMode { All = 1 }

        public struct SystemInfo
        {
            public Color clFontColor;
            public Color clFontColorHover;
        }

        /// <summary>
        /// A new instance starts disabled with no interface, an empty MAC and an empty record list,
        /// never null.
        /// </summary>
        public class PairingSetting
        {
            public bool bEnable = false;
            public bool bAutoPlay = false;
            public bool bUse5g = false;
            public WlanInterface niWlanInterface = null;
            public string sInterfaceMac = string.Empty;
            public List<PairingRecord> listPairingRecords = new List<PairingRecord>();
        }

        public class PairingRecord
        {
            public string sPairingName { get; set; }
            public string sPairingRouterName { get; set; }
            public string sPairingRouterMac { get; set; }
            public string sPairingRouterWord { get; set; }
            public string sPairingNtvMac { get; set; }
            public string sLoginCode { get; set; }
        }

        /// <summary>
        /// Pairs a profile with a drive name and an activation flag, all set by the constructor.
        /// </summary>
        public class DrivesPool
        {
            public ProfileData pdData;
            public string sDriveName;
            public bool bActivation;
            public DrivesPool(ProfileData data, string name, bool activation)
            {
                this.pdData = data;
                this.sDriveName = name;
                this.bActivation = activation;
            }
        }

        /// <summary>
        /// Every field keeps its default after construction: null strings, false flags and essmMode
        /// Normal.
        /// </summary>
        public class ProfileData
        {
            public string sConfigPath;
            public eScreenShareMode essmMode;
            public bool bCopyFile;
            public bool bCheckLabel;
            public string sLabelName;
            public bool bUsbVidPid;
            public string sUsbVid;
            public string sUsbPid;
            public bool bWifiVidPid;
            public string sWifiVid;
            public string sWifiPid;
            public string sMac;
            public string sUpdateUrl;

            public ProfileData()
            {
            }
        }
        #endregion

        #region Extended function
        /// <summary>
        /// Returns the letter of the highest set bit. For mask 4, pom starts at 2 and halves twice
        /// before reaching 0, so cnt is 2 and the result is 'C'; masks 0 and 1 both give 'A', and a
        /// count of 26 or more gives '\0'.
        /// </summary>
        public static char DriveMaskToLetter(int mask)
        {
            char letter;
            string drives = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            //1 = A
            //2 = B
            //4 = C...
            int cnt = 0;
            int pom = (mask / 2);
            while (pom != 0)
            {
                // while there is any bit set in the mask
                // shift it to the righ...     
                               pom = pom / 2;
                cnt++;
            }

            if (cnt < drives.Length)
                letter = drives[cnt];
            else
                letter = '\0';
            return letter;
        }


       
        /// <summary>
        /// ConvertToHex
        /// </summary>
        /// <param name="asciiString"></param>
        /// <returns></returns>
        public static String ConvertToHex(String asciiString)
        {
            string convert = "";

            string input = asciiString;

            // Each UTF-16 code unit becomes at least two lowercase hex digits, so "A" gives "41",
            // but a character above 0xFF gives more, and the output is not fixed width per
            // character.
            foreach (char charValue in input)
            {
                int value = charValue;
                convert += String.Format("{0:x2}", System.Convert.ToUInt32(value.ToString()));
            }
            return convert;
        }

        public static string Dot11Ssid2String(Dot11Ssid sSsid)
        {
            // Only the first SSIDLength bytes are decoded, so the unused tail of the fixed SSID
            // buffer is left out.
            return Encoding.UTF8.GetString(sSsid.SSID, 0, (int)(sSsid.SSIDLength));
        }
        #endregion

        #region Data Encrypt
        /// <summary>
        /// DES in its default CBC mode with PKCS7 padding, output as Base64; an empty string still
        /// gives one padded 8-byte block, which is 12 Base64 characters.
        /// </summary>
        public static string Encrypt(string sString)
        {
            byte[] byKey = System.Text.Encoding.UTF8.GetBytes(m_EncryptKey);
            byte[] byIV = System.Text.Encoding.UTF8.GetBytes(m_EncryptIv);

            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(sString);
            MemoryStream ms = new MemoryStream();
            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
            CryptoStream cs = new CryptoStream(ms, desProvider.CreateEncryptor(byKey, byIV), CryptoStreamMode.Write);
            cs.Write(byteData, 0, byteData.Length);
            cs.FlushFinalBlock();

            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Reverses Encrypt with the same key and IV; input that is not valid Base64, or that was
        /// not produced with this key, throws instead of returning.
        /// </summary>
        public static string Decrypt(string sString)
        {
            byte[] byData = Convert.FromBase64String(sString);
            byte[] byKey = Encoding.UTF8.GetBytes(m_EncryptKey);	// ★注意 Byte 數必須與 byKey 相同
            byte[] byIV = Encoding.UTF8.GetBytes(m_EncryptIv);		// ★注意 Byte 數必須與 byIV 相同
            MemoryStream ms = new MemoryStream();
            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
            CryptoStream cs = new CryptoStream(ms, desProvider.CreateDecryptor(byKey, byIV), CryptoStreamMode.Write);
            cs.Write(byData, 0, byData.Length);
            cs.FlushFinalBlock();

            return Encoding.UTF8.GetString(ms.ToArray());
        }
        #endregion

        public static void ProcessPairingWizard()
        {
            OutputDebugMessage("In");

            try
            {
                string sPairingWizard = string.Empty;
                // The two relative locations are tried in order and the first existing file wins;
                // if neither exists, the method logs and returns without starting anything.
                if (File.Exists(InitWindow.StartFolder + @"..\..\WifiPairingWizard.exe"))
                {
                    sPairingWizard = InitWindow.StartFolder + @"..\..\WifiPairingWizard.exe";
                }
                else if(File.Exists(InitWindow.StartFolder + @"..\Shortcut\WifiPairingWizard.exe"))
                {
                    sPairingWizard = InitWindow.StartFolder + @"..\Shortcut\WifiPairingWizard.exe";
                }
                if (string.IsNullOrEmpty(sPairingWizard))
                {
                    NSSModel.PMSystem.OutputDebugMessage_F("Empty path when execute WifiPairingWizard.exe");
                    return;
                }

                ProcessStartInfo psi = new ProcessStartInfo()
                {
                    FileName = sPairingWizard,
                    WindowStyle = ProcessWindowStyle.Normal
                };
                Process.Start(psi);
            }
            catch (Exception e)
            {
                OutputDebugMessage("Error: {0}", e.Message);
            }
        }

        /// <summary>
        /// Matches any top-level window whose title is exactly "Warning", whatever its class; only
        /// the first match is closed, and SendMessage waits until that window has handled WM_CLOSE.
        /// </summary>
        public static void CloseWarningMessageBox()
        {
            int fwnd = FindWindow(null, "Warning");
            if (fwnd > 0)
            {
                Utility.SendMessage(fwnd, Utility.WM_CLOSE, 0, 0);
                OutputDebugMessage("Find warning message box");
            }
        }


        #region Extended function 2
        public static Thickness String2Thickness(string sString)
        {
            // Only an empty string gets the zero shortcut; a null string reaches Replace and
            // throws.
            if (sString == "")
                return new Thickness(0, 0, 0, 0);
            // "1,2,3,4" becomes "1, 2, 3, 4" before conversion; the converter accepts one, two or
            // four values, as uniform, left/right and top/bottom, or all four sides.
            sString = sString.Replace(",",", ");
            ThicknessConverter converter = new ThicknessConverter();
            return (Thickness)converter.ConvertFromString(sString);
        }

        public static Thickness String2Thickness(string sString, double dRatio)
        {
            return ThicknessAdjust(String2Thickness(sString), dRatio);
        }


        /// <summary>
        /// Only shrinks: with ratio 0.5, "10,20" becomes left 5, top 10, right 5, bottom 10, while
        /// a ratio of 1 or more returns the thickness unchanged.
        /// </summary>
        public static Thickness ThicknessAdjust(Thickness tThickness, double dRatio)
        {
            if (dRatio < 1.0)
            {
                tThickness.Left *= dRatio;
                tThickness.Right *= dRatio;
                tThickness.Top *= dRatio;
                tThickness.Bottom *= dRatio;
            }
            return tThickness;
        }

       

        /// <summary>
        /// Measures with the current UI culture and left-to-right flow; the brush does not affect
        /// the size.
        /// </summary>
        public static System.Windows.Size MeasureString(string sText, Typeface tTypeface, double dFontSize)
        {
            FormattedText formattedText = new FormattedText(sText, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tTypeface, dFontSize, Brushes.Black);
            return new Size(formattedText.Width, formattedText.Height);
        }

        #endregion


    }


}
