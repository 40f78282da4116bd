/*
 * Modal WPF dialog that lists the profiles returned by GetReprModeProfiles and preselects the
 * default one. LoadProfiles runs at construction and again after the manager dialog closes.
 * DoModal returns IDOK or IDCANCEL, and the choice stays on ProfileSelectionList.
 */
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using System.Windows;
using System.Windows.Controls;

namespace NavisworksExport
{
    /// <summary>
    /// Interaction logic for ProfileSelectionDialog.xaml
    /// </summary>
    public partial class ProfileSelectionDialog : Window
    {
        public static int IDOK = 1;
        public static int IDCANCEL = -1;

        public int returnValue;

        public ProfileSelectionDialog()
        {
            this.InitializeComponent();
            LoadProfiles();
        }

        public int DoModal()
        {
            // Closing by Esc or the title bar returns cancel; only the OK button sets IDOK.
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

        private void LoadProfiles()
        {
            // Cleared first so that the list rebinds cleanly when it is reloaded.
            ProfileSelectionList.ItemsSource = null;

            string valuePath;
            string displayPath;
            // The out parameters give the column names used as the value and display paths.
            System.Data.DataTable profileList = AstorCurrentAddIn.Instance.GetReprModeProfiles(out valuePath, out displayPath);

            // The DataTable is bound through IListSource.GetList, which yields its default view of
            // rows.
            ProfileSelectionList.ItemsSource = ((System.ComponentModel.IListSource)profileList).GetList();
            ProfileSelectionList.SelectedValuePath = valuePath;
            ProfileSelectionList.DisplayMemberPath = displayPath;

            int key = AstorCurrentAddIn.Instance.GetDefaultReprModeProfileKey();

            ProfileSelectionList.SelectedValue = key;

            // When the default key is -1, the first entry is selected instead.
            if (key == -1)
                ProfileSelectionList.SelectedIndex = 0;
        }

        private void ProfileMgr_Click(object sender, RoutedEventArgs e)
        {
            ReprModeManager Dlg = new ReprModeManager();
            Dlg.Owner = this;
            Dlg.Title = AstCrtlDb.Instance.readGUI_PRP(121003);
            Dlg.DoModal();
            // Reloaded after the manager closes so the list reflects changes made there.
            LoadProfiles();
        }
    }
}
