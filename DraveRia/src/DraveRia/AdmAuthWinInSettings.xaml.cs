using System;
using System.Windows;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// Asks for the moderator password and enters conference control with it
    /// (NSSServer.EnableConferenceControl). PanelForm.ConfCtrl_Click hides the panel, sets
    /// m_Server and shows this dialog, or calls AutoLogin with the stored password. On success the
    /// password is kept in AppSetting.strAdmPwd and the admin panel is shown; when the dialog is
    /// cancelled the main panel comes back.
    /// </summary>
    public partial class AdmAuthWinInSettings : Window
    {
        public NSSServer m_Server;
        private bool m_bLoggedIn = false;

        public AdmAuthWinInSettings()
        {
            InitializeComponent();

            object resource = FindResource("GlobalFontStyle");
            if (resource != null)
                Style = (Style)resource;
        }

        /// <summary>
        /// Returns true when the receiver accepted the password and this client is now the admin
        /// (EnableConferenceControl gives 1 when this first password became the admin password).
        /// </summary>
        private bool Login(string password)
        {
            if (m_Server.EnableConferenceControl(Environment.MachineName, password) < 0)
                return false;
            m_bLoggedIn = true;
            AppSetting.GetDefaultSetting().strAdmPwd = password;
            InitWindow.ShowAdminControlPanel();
            return true;
        }

        /// <summary>
        /// Logs in with the stored password and hides the "changing mode" window shown meanwhile.
        /// If the password is refused, the dialog is shown to ask for it.
        /// </summary>
        public void AutoLogin()
        {
            bool ok = Login(AppSetting.GetDefaultSetting().strAdmPwd);
            InitWindow.StartupWindow.Visibility = Visibility.Hidden;
            if (!ok)
                ShowDialog();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Hiding ends ShowDialog and keeps the window for the AutoLogin that may follow.
            if (Login(pbPassword.Password))
            {
                Hide();
                return;
            }
            MessageBox.Show(this, GuiService.GetDefaultGuiService().GetLanuageString("PASSWORD_INCORRECT", "SetAdmPwd", "The password is not correct."),
                GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "SetAdmPwd", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
            pbPassword.Clear();
            pbPassword.Focus();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            InitWindow.MainPanel.Show();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (!m_bLoggedIn)
                InitWindow.MainPanel.Show();
        }
    }
}
