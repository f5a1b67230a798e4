/*
 * Lets a user enter a backend address and a device token, log in to the backend, fetch the
 * device's gateway configuration into an editable text box, and post the edited configuration
 * back. btnGet_Click runs two requests in order: login stores the token, and the configuration
 * request then sends that token as its Authorization header. Only a successful fetch enables the
 * Send button. The debug check box is read on each Get click and chooses port 8081 with a /v1 path
 * or port 8080 with an /api/v1 path for all three requests. The window also restyles itself from
 * Position.ini and can be dragged by its border, and FocusChangeExtension adds an attached
 * property that focuses an element when it is set to true.
 */
using NSSModel;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Net.Http;
using System.Linq;
using System.Windows.Media;
using System.Threading.Tasks;

namespace DraveRia
{
    /** \brief CMS 界面类
* \details 设定backend IP、device token，读取并发送gateway config
*/
    public partial class CMSWindow : Window
    {
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        HwndSource hwndSource;
        HwndSourceHook hshHwndSourceHook;
        /// <summary>
        /// Address passed to the constructor; it is appended to the product label, and a null or
        /// empty value makes Get stop with a message.
        /// </summary>
        string myip;
        /// <summary>
        /// Set by WaitAsynchronouslyLogin and sent unchanged as the Authorization header of the
        /// configuration fetch and send requests; it stays null until a login response contains
        /// tokenId.
        /// </summary>
        string m_TokenID ;
        /// <summary>
        /// Raw response body of the last configuration fetch, shown in tboxGatway.
        /// </summary>
        string m_gatewayconfig;
        /// <summary>
        /// Text taken from tboxGatway at Send time, so the user's edits are what gets posted.
        /// </summary>
        string m_gatewayconfig_Send;
        /// <summary>
        /// Address, token and debug flag are captured from the form on each Get click and reused by
        /// Send, so Send uses the values of the last Get, not the current field contents.
        /// </summary>
        string m_backendIP;

        string m_deviceToken;
        bool m_isDebug;


        public CMSWindow(string ip = null)
        {
           
            InitializeComponent();
            object r = FindResource("GlobalFontStyle");
            if (r != null)
                this.Style = (Style)r;

            // ChangeLocation runs after InitializeComponent because it writes to named elements
            // such as brBase and imCompanyLogo.
            ChangeLocation();

            myip = ip;
            if (myip != null)
                lbProductName.Content += myip;

            // Send stays disabled until a Get has fetched a configuration.
            btnSend.IsEnabled = false;

            m_backendIP = "0.0.0.0";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists only once the window is loaded, so the message hook is
            // attached here rather than in the constructor.
            this.hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (this.hwndSource != null)
            {
                this.hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                this.hwndSource.AddHook(this.hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Hook for subclasses; this version returns zero and leaves handled false, so every
        /// message continues to WPF's normal processing.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// 変更箇所記述位置
        /// </summary>
        public void ChangeLocation()
        {
            // Without Position.ini the XAML colors and logo layout stay as they are.
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                return;
            }          //INIファイル読み込み
            GetIniFile positionIni = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");

            try
            {
                //Boder色変更
                BrushConverter bc = new BrushConverter();
                string StColorKey = positionIni.GetStrValue("Company", "Color", "#FFF0F0F0");
                // One color string styles both the border and the base grid; an unparsable value
                // throws before any logo setting is applied, and the catch below then leaves the
                // logo at its XAML values.
                brBase.Background = (Brush)bc.ConvertFrom(StColorKey);

                //Base背景色変更
                grBase.Background = (Brush)bc.ConvertFrom(StColorKey);
                // Any nonzero Visible value shows the logo; the default 0 collapses it.
                if (Convert.ToBoolean(positionIni.GetIntValue("Company", "Visible", 0)))
                {
                    imCompanyLogo.Visibility = Visibility.Visible;
                }
                else
                {
                    imCompanyLogo.Visibility = Visibility.Collapsed;
                }
                imCompanyLogo.Height = positionIni.GetIntValue("Company", "Height", 30);
                imCompanyLogo.Width = positionIni.GetIntValue("Company", "Width", 113);
                // Default placement puts a 113 by 30 logo 10 from the left and 4 from the top,
                // with zero right and bottom margins.
                imCompanyLogo.Margin = new Thickness(
                    positionIni.GetIntValue("Company", "Left", 10),
                    positionIni.GetIntValue("Company", "Top", 4),
                    0, 0);
            }
            catch
            {
                ;
            }
            // Dispose runs after the catch, so the ini reader is released even when a setting
            // fails.
            positionIni.Dispose();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void btnGet_Click(object sender, RoutedEventArgs e)
        {
            // An address shorter than three characters is rejected before any field is captured.
            if (backendip.Text.Length < 3)
            {
                MessageBox.Show("No backend ip" , "error");
                return;
            }

            m_backendIP = backendip.Text;
            m_deviceToken = deviceToken.Text;
            m_isDebug = ckDebug.IsChecked.Value;

            if (!string.IsNullOrEmpty(myip))
            {
                
                // Login must finish first because the configuration request sends m_TokenID, which
                // login sets.
                if (await WaitAsynchronouslyLogin() == true)
                {
                    if (await WaitAsynchronouslyGetGatewayConfig() == true)
                    {
                        // The fetched body goes into the text box unchanged, for the user to edit
                        // before sending.
                        tboxGatway.Text = m_gatewayconfig;
                        btnSend.IsEnabled = true;
                    }
                    else
                        MessageBox.Show("Get GatwayConfig", "Error");
                }
                else
                    MessageBox.Show("Login" , "Error");
                  
            }    
            else
                MessageBox.Show("No data" , myip);
        }

        private async void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Whatever the box holds now is sent, including edits made after the fetch.
            m_gatewayconfig_Send = tboxGatway.Text;
            if (await WaitAsynchronouslySend() == false)
                MessageBox.Show("send" , "error");
            else
                MessageBox.Show(m_gatewayconfig_Send, "send success!" , MessageBoxButton.OK);
            
        }

        /// <summary>
        /// Returns true once the POST completes without an exception; the response status and body
        /// are not read. An empty text box makes Substring throw, and the catch turns that into
        /// false.
        /// </summary>
        public async Task<bool> WaitAsynchronouslySend()
        {
            bool b;
            try
            {

                using (HttpClient httpClient = new HttpClient())
                {
                    
                    //20-08-27 為了區別server，當為debug server時號碼為8081. 當為normal server時號碼為8080
                    String apiEndpoint;
                    if (m_isDebug == true)
                    {
                        apiEndpoint = "http://"+m_backendIP+":8081/v1/AQ/devices/setByAccessToken";
                    }
                    else
                    {
                        apiEndpoint = "http://" + m_backendIP+ ":8080/api/v1/AQ/devices/setByAccessToken";
                    }

                    using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), apiEndpoint))
                    {
                        request.Headers.TryAddWithoutValidation("Accept", "application/xml");
                        request.Headers.TryAddWithoutValidation("Authorization", m_TokenID);
                        
                        // The first character of the edited configuration is dropped and the
                        // platform and accessToken fields are put in front of the rest; for a box
                        // holding {"a":1} and token T the body is {"platform":
                        // "Android","accessToken":"T","a":1}, plus line breaks.
                        var json = "{\n  \"platform\": \"Android\",\n  \"accessToken\":\"" + m_deviceToken + "\"," +
                                    m_gatewayconfig_Send.Substring(1, m_gatewayconfig_Send.Length-1);
                        request.Content = new StringContent(json);
                        request.Content.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");

                        await httpClient.SendAsync(request);
                    }
                    b = true;
                    return b;
                }
            }
            catch (Exception)
            {
            }

            b = false;
            return b;
            
        }

        /// <summary>
        /// Returns true whenever a response body is read, even one without tokenId; in that case
        /// m_TokenID keeps its earlier value.
        /// </summary>
        public async Task<bool> WaitAsynchronouslyLogin()
        {

            try
            {

                using (HttpClient httpClient = new HttpClient())
                {
                    //20-08-27 為了區別server，當為debug server時號碼為8081. 當為normal server時號碼為8080
                    String apiEndpoint;
                    if (m_isDebug == true)
                    {
                        apiEndpoint = "http://" + m_backendIP + ":8081/v1/authentication/apikey";
                    }
                    else
                    {
                        apiEndpoint = "http://" + m_backendIP + ":8080/api/v1/authentication/apikey";
                    }
                  
                    using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), apiEndpoint))
                    {
                        request.Headers.TryAddWithoutValidation("Accept", "application/json");                     
                        request.Content = new StringContent("{\n  \"apiKey\": \"YOUR_API_KEY\"\n}");
                        request.Content.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");                  
                        var response = await httpClient.SendAsync(request);
                        var result = await response.Content.ReadAsStringAsync();
                        // The JSON body is split on commas rather than parsed, and the first piece
                        // that contains tokenId is used.
                        var resultString = result.Split(',').ToList();

                        for (int i = 0; i < resultString.Count(); i++)
                        {
                            if (resultString[i].Contains("tokenId"))
                            {
                                m_TokenID = resultString[i];
                                // Drops the 11 characters of "tokenId":" and then the closing
                                // quote, so the piece "tokenId":"abc" yields abc.
                                m_TokenID = m_TokenID.Substring(11);
                                m_TokenID = m_TokenID.Remove(m_TokenID.Length - 1, 1);
                                break;
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                // Failures are only written to the console; the caller sees false.
                Console.WriteLine(msg);
            }
            return false;
        }

        /// <summary>
        /// Posts the platform and device token and keeps the whole response body in
        /// m_gatewayconfig; any completed request returns true, whatever its status.
        /// </summary>
        public async Task<bool> WaitAsynchronouslyGetGatewayConfig()
        {

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    String apiEndpoint;

                    //20-08-27 為了區別server，當為debug server時號碼為8081. 當為normal server時號碼為8080
                   if( m_isDebug == true)
                        apiEndpoint = ":8081/v1/AQ/devices/getAndroidGatewayConfigByAccessToken";
                   else
                        apiEndpoint = ":8080/api/v1/AQ/devices/getAndroidGatewayConfigByAccessToken";
                    // apiEndpoint holds only the port and path here, so the scheme and address are
                    // prepended when the request is built.
                    using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"),
                                                        "http://" + m_backendIP + apiEndpoint))
                    {
                        request.Headers.TryAddWithoutValidation("Accept", "application/xml");
                        request.Headers.TryAddWithoutValidation("Authorization", m_TokenID);

                        String json = "{\n  \"platform\": \"Android\",\n  \"accessToken\":\""+ m_deviceToken +"\"\n}";
                        request.Content = new StringContent(json);
                        request.Content.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                        
                        var response = await httpClient.SendAsync(request);
                        var result = await response.Content.ReadAsStringAsync();

                        m_gatewayconfig = result;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Console.WriteLine(msg);
            }
            return false;
        }

        private void brBase_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is held, which lets the user move
                // the window by its border.
                this.DragMove();
            }
        }

        private void brBase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The first left press on the border turns resizing off; after that ResizeMode is
            // NoResize and this check is skipped.
            if ((e.LeftButton == MouseButtonState.Pressed)
                && (this.ResizeMode != ResizeMode.NoResize))
            {
                this.ResizeMode = ResizeMode.NoResize;
                this.UpdateLayout();
            }
        }

       

    }

    /// <summary>
    /// DraveRia 拡張AttachedProperties定義クラス
    /// </summary>
    public static class FocusChangeExtension
    {
        /// <summary>
        /// IsFocused 依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached(
                "IsFocused",
                typeof(bool),
                typeof(FocusChangeExtension),
                new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        /// <summary>
        /// IsFocused Setメソッド
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        /// <summary>
        /// IsFocused Getメソッド
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        /// <summary>
        /// IsFocusedPropertyプロパティ値変更通知
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private static void OnIsFocusedPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The target must be a UIElement; any other DependencyObject makes this cast throw.
            UIElement uie = (UIElement)d;

            // IsFocusPropertyプロパティがTrueの場合、
            // 対象オブジェクトのFocus()メソッドを実行する
            if ((bool)e.NewValue)
            {
                // Focus is requested only on a change to true, and the callback runs only when the
                // value changes, so the property must go back to false before another true focuses
                // the element again.
                uie.Focus();
            }
        }
    }
}
