/*
 * Modal WPF dialog that puts keyboard focus in InputName once it has loaded, and reports through
 * DoModal whether the OK button closed it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NavisworksExport
{
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : Window
    {
        public static int IDOK = 1;
        public static int IDCANCEL = -1;

        int returnValue;

        public InputDialog()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            this.Loaded += new RoutedEventHandler(InputDialog_Loaded);
        }

        /// <summary>
        /// Focus is set on Loaded rather than in the constructor, because the window is not yet
        /// shown there.
        /// </summary>
        void InputDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(InputName);
        }

        public int DoModal()
        {
            // Preset to IDCANCEL, so closing the window any way other than the OK button reports
            // cancel.
            returnValue = IDCANCEL;
            this.ShowDialog();
            return returnValue;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            returnValue = IDOK;
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            returnValue = IDCANCEL;
            Close();
        }
    }
}
