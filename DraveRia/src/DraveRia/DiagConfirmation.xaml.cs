using System;
using System.Windows;
using Microsoft.Win32;

namespace DraveRia
{
    /// <summary>
    /// The self-test confirmation that InitWindow.SelfTestConfirmation shows at start while the
    /// registry value DontShowAgain is missing or "NO". Closing it goes on to the setup window,
    /// which the caller does not create; "Don't show again" stores "YES", so later starts open the
    /// setup window directly.
    /// </summary>
    public partial class DiagConfirmation : Window
    {
        public DiagConfirmation()
        {
            InitializeComponent();

            object resource = FindResource("GlobalFontStyle");
            if (resource != null)
                Style = (Style)resource;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (cbDontShowAgain.IsChecked == true)
            {
                RegistryKey rkRoot = Registry.CurrentUser.OpenSubKey(AppSetting.GetDefaultSetting().RegistryKey, true);
                rkRoot.SetValue("DontShowAgain", "YES");
                rkRoot.Close();
            }
            InitWindow.SetupWindowSF = new SetupWindow();
            InitWindow.StartupWindow.Visibility = Visibility.Hidden;
            InitWindow.SetupWindowSF.Show();
        }
    }
}
