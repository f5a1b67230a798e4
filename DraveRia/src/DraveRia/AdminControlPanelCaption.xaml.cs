/*
 * Code-behind for a WPF user control whose content comes from its paired XAML markup.
 */
namespace DraveRia {
    
    
    /// <summary>
    /// AdminControlPanelCaption.
    /// </summary>
    public partial class AdminControlPanelCaption : System.Windows.Controls.UserControl {
        
        public AdminControlPanelCaption()
        {
            // Builds the XAML content, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
