/*
 * Lets the user edit named profiles that map each of twelve Advance Steel object types to a
 * representation mode. On construction the window reads localized labels, gives each object type
 * its own combo box filled from a mode table, loads the stored object-to-mode table and the
 * profile list, then selects the default profile. Selecting a profile fills the list view with one
 * ReprModeData item per object type, taken from stored rows or from built-in defaults. Each combo
 * change writes the chosen mode back into its item and sets isChanged. Saving copies the list
 * items into one shared in-memory table, and only saves with WriteToDatabase set hand that table
 * to the add-in for storage.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Autodesk.AdvanceSteel.DrawingDBAccess;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;

using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
using System.Windows.Data;
using System.Windows.Shell;


namespace NavisworksExport
{
    /// <summary>
    /// Interaction logic for ReprModeManager.xaml
    /// </summary>
    public partial class ReprModeManager : Window
    {
        /// <summary>
        /// One list-view row. It is a value type, so each Items.Add stores its own copy, and a
        /// change to a row read back from Items takes effect only once it is written back.
        /// ReprModeList refers to the shared combo for the object type, so every row of the same
        /// type uses that one control.
        /// </summary>
        struct ReprModeData
        {
            public string ObjectName;
            public eObjectType ObjectType;
            public ComboBox ReprModeList;
            /// <summary>
            /// Selected mode as a Key value from the combo's table; ReprModes_SelectionChanged
            /// keeps it in step with the combo.
            /// </summary>
            public int ReprMode;
            /// <summary>
            /// Read-only view of ObjectName; SortListViewAlphabetically sorts the list by this
            /// property name.
            /// </summary>
            public string Name
            {
                get { return ObjectName; }
            }

            /// <summary>
            /// Returns the shared combo box for this row's object type as the row's content.
            /// </summary>
            public System.Object Content
            {
                get { return ReprModeList; }
            }
        }

        /// <summary>
        /// Localized display names per object type, filled by LoadDisplayStrings and looked up
        /// through GetDisplayString.
        /// </summary>
        string BeamString;
        string PlateString; 
        string BoltString;
        string CameraString; 
        string StudsString;
        string FoldedPlateString; 
        string GratingString;
        string SlabString;
        string SpecialPartString;
        string WallString;
        string WeldString;
        string AnchorString;
        /// <summary>
        /// Set by any combo edit and by creating a profile, and cleared only by SaveProfile_Click.
        /// It decides whether switching profiles buffers the edits in memory and whether Close asks
        /// to save.
        /// </summary>
        bool isChanged;
        /// <summary>
        /// Rows of every profile's object-to-mode settings, kept in memory for the whole session;
        /// the three column names below come back from GetObjReprMode together with it.
        /// </summary>
        DataTable ReprModeObjects;
        string ReprModeObjectsKeyCol;
        string ReprModeObjectsObjCol;
        string ReprModeObjectsValueCol;

        /// <summary>
        /// One combo per object type, shared by every list row of that type; InitializeAllCombos
        /// and LoadAllComboLists attach their handler and item sources.
        /// </summary>
        ComboBox BeamModes = new ComboBox();
        ComboBox PlateModes = new ComboBox();
        ComboBox BoltModes = new ComboBox();
        ComboBox CameraModes = new ComboBox();
        ComboBox StudModes = new ComboBox();
        ComboBox FoldedPlateModes = new ComboBox();
        ComboBox GratingModes = new ComboBox();
        ComboBox SlabModes = new ComboBox();
        ComboBox SpecialPartModes = new ComboBox();
        ComboBox WallModes = new ComboBox();
        ComboBox WeldModes = new ComboBox();
        ComboBox AnchorModes = new ComboBox();

        /// <summary>
        /// The order matters: names and combos must be ready, and the stored table loaded, before
        /// SetDefaultProfile builds the rows of the first profile shown from them.
        /// </summary>
        public ReprModeManager()
        {
            InitializeComponent();

            LoadDisplayStrings();
            InitializeAllCombos();
            LoadAllComboLists();
            LoadStoredReprModes();
            LoadProfiles();
            SetDefaultProfile();

        }

        /// <summary>
        /// Rebinds the profile list to a fresh table on each call, using whichever key and display
        /// columns the add-in reports; replacing the source can itself change the selection.
        /// </summary>
        void LoadProfiles()
        {
            string KeyCol, DisplayCol;
            DataTable Profiles = AstorCurrentAddIn.Instance.GetReprModeProfiles(out KeyCol, out DisplayCol);
            ProfileSelectionList.ItemsSource = Profiles.DefaultView;
            ProfileSelectionList.SelectedValuePath = KeyCol;
            ProfileSelectionList.DisplayMemberPath = DisplayCol;
        }

        void SetDefaultProfile()
        {
            int DefaultProfileKey = AstorCurrentAddIn.Instance.GetDefaultReprModeProfileKey();
            // -1 means no stored default: the first profile is selected instead, and its selection
            // change loads its objects.
            if (DefaultProfileKey == -1)
            {
                ProfileSelectionList.SelectedIndex = 0;
                return;
            }
            // Selecting by key raises SelectionChanged only when the selection actually changes,
            // so the explicit load below makes the list match the default profile either way; when
            // both run, the list is rebuilt twice.
            ProfileSelectionList.SelectedValue = DefaultProfileKey;
            LoadProfileObjects(DefaultProfileKey);
        }

        void LoadStoredReprModes()
        {
            // Read once here; every later save updates this same table rather than reading it
            // again.
            ReprModeObjects = AstorCurrentAddIn.Instance.GetObjReprMode(out ReprModeObjectsKeyCol, out ReprModeObjectsObjCol, out ReprModeObjectsValueCol);
        }

        /// <summary>
        /// Maps an object type to its localized name; any type outside the twelve handled cases
        /// yields an empty string.
        /// </summary>
        string GetDisplayString(eObjectType objType)
        {
            string str = "";
            switch (objType)
            {
                case eObjectType.kBeamObject:
                    str = BeamString;
                    break;
                case eObjectType.kBoltObject:
                    str = BoltString;
                    break;
                case eObjectType.kPlateObject:
                    str = PlateString;
                    break;
                case eObjectType.kCameraObject:
                    str = CameraString;
                    break;
                case eObjectType.kStudObject:
                    str = StudsString;
                    break;
                case eObjectType.kFoldedPlateObject:
                    str = FoldedPlateString;
                    break;
                case eObjectType.kGratingObject:
                    str = GratingString;
                    break;
                case eObjectType.kSlabObject:
                    str = SlabString;
                    break;
                case eObjectType.kSpwObject:
                    str = SpecialPartString;
                    break;
                case eObjectType.kWallObject:
                    str = WallString;
                    break;
                case eObjectType.kWeldObject:
                    str = WeldString;
                    break;
                case eObjectType.kAnchorObject:
                    str = AnchorString;
                    break;
            }
            return str;
        }

        void LoadDisplayStrings()
        {
            // Object names and the button and label captions are read by numeric resource id,
            // through separate UPS and GUI readers.
            BeamString = AstCrtlDb.Instance.readUPS_PRP(1);
            PlateString = AstCrtlDb.Instance.readUPS_PRP(31205);
            BoltString = AstCrtlDb.Instance.readUPS_PRP(31206);
            CameraString = AstCrtlDb.Instance.readUPS_PRP(28);
            StudsString = AstCrtlDb.Instance.readUPS_PRP(31208);
            FoldedPlateString = AstCrtlDb.Instance.readUPS_PRP(31212);
            GratingString = AstCrtlDb.Instance.readUPS_PRP(31213);
            SlabString = AstCrtlDb.Instance.readUPS_PRP(31216);
            SpecialPartString = AstCrtlDb.Instance.readUPS_PRP(31210);
            WallString = AstCrtlDb.Instance.readUPS_PRP(31215);
            WeldString = AstCrtlDb.Instance.readUPS_PRP(31207);
            AnchorString = AstCrtlDb.Instance.readUPS_PRP(31224);

            NewProfile.Content = AstCrtlDb.Instance.readUPS_PRP(33555);
            SaveProfile.Content = AstCrtlDb.Instance.readGUI_PRP(27106);
            DefaultProfile.Content = AstCrtlDb.Instance.readUPS_PRP(20049);
            DeleteCurrentProfile.Content = AstCrtlDb.Instance.readGUI_PRP(27137);
            CloseMgr.Content = AstCrtlDb.Instance.readGUI_PRP(45029); //close button
            ProfileLabel.Content = AstCrtlDb.Instance.readUPS_PRP(21069); //profile

        }

        void InitializeAllCombos()
        {
            InitializeCombo(BeamModes);
            InitializeCombo(PlateModes);
            InitializeCombo(BoltModes);
            InitializeCombo(CameraModes);
            InitializeCombo(StudModes);
            InitializeCombo(FoldedPlateModes);
            InitializeCombo(GratingModes);
            InitializeCombo(SlabModes);
            InitializeCombo(SpecialPartModes);
            InitializeCombo(WallModes);
            InitializeCombo(WeldModes);
            InitializeCombo(AnchorModes);
        }

        /// <summary>
        /// Every mode table is expected to have a Key column, used as the selected value that
        /// ReprMode holds, and a RunName column shown to the user. Each combo reports its edits
        /// through ReprModes_SelectionChanged.
        /// </summary>
        void InitializeCombo(ComboBox combo)
        {

            string ValueCol = "Key";
            string DisplayText = "RunName";
            combo.Width = 120;
            combo.SelectedValuePath = ValueCol;
            combo.DisplayMemberPath = DisplayText;
            combo.SelectionChanged += ReprModes_SelectionChanged;
        }

        void LoadAllComboLists()
        {
            LoadComboList(BeamModes, "ReprModeBeam");
            LoadComboList(PlateModes, "ReprModePlate");
            LoadComboList(BoltModes, "ReprModeBolt");
            LoadComboList(CameraModes, "ReprModeCamera");
            LoadComboList(StudModes, "ReprModeConnector");
            LoadComboList(FoldedPlateModes, "ReprModeFoldedPlate");
            LoadComboList(GratingModes, "ReprModeGrating");
            LoadComboList(SlabModes, "ReprModeSlab");
            LoadComboList(SpecialPartModes, "ReprModeSpecialPart");
            LoadComboList(WallModes, "ReprModeWall");
            LoadComboList(WeldModes, "ReprModeWeld");
            // Anchors read the same mode table as bolts, so both combos offer the same choices.
            LoadComboList(AnchorModes, "ReprModeBolt");
        }

        /// <summary>
        /// When the table cannot be read and comes back null, the combo keeps no item source, so
        /// setting a value on it selects nothing.
        /// </summary>
        void LoadComboList(ComboBox combo, string tableName)
        {
            DataTable Modes = AstorBase.Instance.ReadTable(tableName);
            if (Modes != null)
            {
                combo.ItemsSource = Modes.DefaultView;
            }
        }
            
        /// <summary>
        /// Same twelve cases as GetDisplayString; any other type returns null.
        /// </summary>
        ComboBox GetCombo(eObjectType objType)
        {
            ComboBox theCombo = null;
            switch (objType)
            {
                case eObjectType.kBeamObject:
                    theCombo = BeamModes;
                    break;
                case eObjectType.kBoltObject:
                    theCombo = BoltModes;
                    break;
                case eObjectType.kPlateObject:
                    theCombo = PlateModes;
                    break;
                case eObjectType.kCameraObject:
                    theCombo = CameraModes;
                    break;
                case eObjectType.kStudObject:
                    theCombo = StudModes;
                    break;
                case eObjectType.kFoldedPlateObject:
                    theCombo = FoldedPlateModes;
                    break;
                case eObjectType.kGratingObject:
                    theCombo = GratingModes;
                    break;
                case eObjectType.kSlabObject:
                    theCombo = SlabModes;
                    break;
                case eObjectType.kSpwObject:
                    theCombo = SpecialPartModes;
                    break;
                case eObjectType.kWallObject:
                    theCombo = WallModes;
                    break;
                case eObjectType.kWeldObject:
                    theCombo = WeldModes;
                    break;
                case eObjectType.kAnchorObject:
                    theCombo = AnchorModes;
                    break;
            }
            return theCombo;
        }
        /// <summary>
        /// Builds default rows for a profile that has no stored objects. One struct variable is
        /// reused: each Add stores a boxed copy, so the later changes to row do not alter items
        /// already in the list.
        /// </summary>
        void InitializeProfileObjects()
        {
            ProfileObjectView.Items.Clear();
            var row = new ReprModeData();

            row.ObjectType = eObjectType.kBeamObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            // Modes are matched against the combo's Key column; a value absent from the mode table
            // leaves that combo without a selection.
            row.ReprMode = 7;
            // The selection is set before the row is added, so any SelectionChanged raised here
            // finds no list item holding this combo, and building defaults does not set isChanged.
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kBoltObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 3;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kPlateObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 1;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kCameraObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 0;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kStudObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 2;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kFoldedPlateObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 1;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kGratingObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 1;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kSlabObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 1;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kSpwObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 1;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kWallObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 1;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kWeldObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 1;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

            row.ObjectType = eObjectType.kAnchorObject;
            row.ObjectName = GetDisplayString(row.ObjectType);
            row.ReprModeList = GetCombo(row.ObjectType);
            row.ReprMode = 3;
            row.ReprModeList.SelectedValue = row.ReprMode;
            ProfileObjectView.Items.Add(row);

        }

        /// <summary>
        /// Fills the list from one profile's stored rows, or with defaults when it has none, then
        /// sorts it by name.
        /// </summary>
        void LoadProfileObjects(int ProfileKey)
        {

            // DataTable.Select filter; for example, key 4 gives "<key column> = 4". The key is
            // numeric, so it needs no quoting.
            string filterRule = ReprModeObjectsKeyCol + " = " + ProfileKey.ToString();
            DataRow[] rows = ReprModeObjects.Select(filterRule);
            if (rows.Length != 0)
            {
                // This is needed because we may already have partially added the required objects
                ProfileObjectView.Items.Clear();
            }
            else
            {
                InitializeProfileObjects();
            }
            // After InitializeProfileObjects has run, rows is empty and this loop adds nothing.
            foreach (var row in rows)
            {
                var r = new ReprModeData();
                // The object column holds the numeric object type, which is cast back to the enum
                // to pick the row's name and combo.
                r.ObjectType = (eObjectType)row[ReprModeObjectsObjCol];
                r.ObjectName = GetDisplayString(r.ObjectType);
                r.ReprModeList = GetCombo(r.ObjectType);
                r.ReprMode = Convert.ToInt32(row[ReprModeObjectsValueCol]);
                // As in InitializeProfileObjects, the selection is set before Add on a cleared
                // list, so loading does not mark the profile changed.
                r.ReprModeList.SelectedValue = r.ReprMode;

                ProfileObjectView.Items.Add(r);

            }
            SortListViewAlphabetically();
        }

        /// <summary>
        /// Copies every list row into ReprModeObjects under the given profile key, updating the
        /// first existing row for that profile and object type or adding a new one. With
        /// WriteToDatabase false the change stays in memory. With true, the whole table, including
        /// edits buffered earlier for other profiles, goes to ModifyObjReprMode.
        /// </summary>
        void SaveProfileObjects(int ProfileKey, bool WriteToDatabase = true)
        {
            for (
                int idx = 0;
                idx < ProfileObjectView.Items.Count;
                idx++
            )
            {
                var thedata = (ReprModeData)(ProfileObjectView.Items[idx]);
                // For example, profile 4 and an object type whose numeric value is 2 give "<key
                // column> = 4 AND <object column> = 2".
                string filterRule = ReprModeObjectsKeyCol + " = " + ProfileKey.ToString() +
                    " AND " + ReprModeObjectsObjCol + " = " + ((int)thedata.ObjectType).ToString();
                DataRow[] rows = ReprModeObjects.Select(filterRule);
                if (rows.Length != 0)
                {
                    rows[0][ReprModeObjectsValueCol] = thedata.ReprMode;
                }
                else
                {
                    DataRow newRow = ReprModeObjects.NewRow();
                    newRow[ReprModeObjectsKeyCol] = ProfileKey;
                    newRow[ReprModeObjectsObjCol] = (int)thedata.ObjectType;
                    newRow[ReprModeObjectsValueCol] = thedata.ReprMode;
                    ReprModeObjects.Rows.Add(newRow);

                }
            }
            if (WriteToDatabase)
                AstorCurrentAddIn.Instance.ModifyObjReprMode(ReprModeObjects);
        }

        /// <summary>
        /// Shows the window modally and returns 1 whatever the user did.
        /// </summary>
        public int DoModal()
        {
            this.ShowDialog();
            return 1;
        }

        /// <summary>
        /// Asks for a name. A cancelled dialog or an empty entry leaves newName empty, and then
        /// nothing changes.
        /// </summary>
        void CreateNewProfile()
        {
            string newName = "";

            InputDialog inputDialog = new InputDialog();
            inputDialog.Owner = this;
            inputDialog.Title = AstCrtlDb.Instance.readUPS_PRP(21068);
            inputDialog.NameLabel.Text = AstCrtlDb.Instance.readUPS_PRP(21069);
            inputDialog.buttonCancel.Content = AstCrtlDb.Instance.readUPS_PRP(21071);
            inputDialog.buttonOK.Content = AstCrtlDb.Instance.readUPS_PRP(21070);
            if (inputDialog.DoModal() == InputDialog.IDOK)
            {
                newName = inputDialog.InputName.Text;
            }


            if (newName != "")
            {
                // As on a switch, unsaved edits of the profile shown so far stay in the table.
                if (isChanged)
                    SaveProfileObjects(Convert.ToInt32(ProfileSelectionList.SelectedValue), false);
                // The add-in creates the profile and returns its key. Reloading the list and then
                // selecting that key lets SelectionChanged load the new profile, which has no
                // stored rows and so gets the defaults.
                int newKey = AstorCurrentAddIn.Instance.AddReprModeProfile(newName);
                LoadProfiles();
                ProfileSelectionList.SelectedValue = newKey;
                // Marked as changed so that Close offers to store the default rows of the new
                // profile.
                isChanged = true;
            }
        }

        /// <summary>
        /// Removes the selected profile from both the profile table and the object-mode table
        /// through the add-in. It then reloads the list and selects the default again, or the first
        /// profile when no default is stored.
        /// </summary>
        void DeleteProfile()
        {
            if (ProfileSelectionList.SelectedValue != null)
            {
                int delKey = Convert.ToInt32(ProfileSelectionList.SelectedValue);
                AstorCurrentAddIn.Instance.DeleteFromReprModeProfileTable(delKey);
                AstorCurrentAddIn.Instance.DeleteFromObjReprModesTable(delKey);
                LoadProfiles();
                SetDefaultProfile();
            }
        }

        /// <summary>
        /// Finds the list row whose shared combo raised the event and stores the newly selected Key
        /// value in that row.
        /// </summary>
        void ReprModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var theCombo = sender as ComboBox;
            for (
                int idx = 0;
                idx < ProfileObjectView.Items.Count;
                idx++
            )
            {
                var thedata = (ReprModeData)(ProfileObjectView.Items[idx]);
                if (thedata.ReprModeList == sender)
                {
                    isChanged = true;
                    // Takes the selected row of the mode table and reads its Key column, the
                    // SelectedValuePath set in InitializeCombo.
                    var drv = theCombo.Items[theCombo.SelectedIndex] as DataRowView;
                    thedata.ReprMode = Convert.ToInt32(drv[theCombo.SelectedValuePath]);
                    // thedata is an unboxed copy of the struct; writing it back into Items is what
                    // makes the new mode visible to SaveProfileObjects.
                    ProfileObjectView.Items[idx] = thedata;
                    break;
                }
            }
        }

        private void ProfileSelectionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is loaded while the list has no selection.
            if (ProfileSelectionList.SelectedIndex > -1)
            {
                // The new key is read from the selected DataRowView through the same key column
                // that SelectedValue uses.
                var drv = ProfileSelectionList.Items[ProfileSelectionList.SelectedIndex] as DataRowView;
                int ProfileKey = Convert.ToInt32(drv[ProfileSelectionList.SelectedValuePath]);
                // Unsaved edits of the profile switched away from stay in the table in memory, so
                // Close can still save them.
                if (isChanged && e.RemovedItems.Count > 0)
                    SaveProfileObjects(Convert.ToInt32((e.RemovedItems[0] as DataRowView)[ProfileSelectionList.SelectedValuePath]), false);
                LoadProfileObjects(ProfileKey);
            }
        }

        /// <summary>
        /// Passes the key to the add-in as the default, which SetDefaultProfile later reads back
        /// through GetDefaultReprModeProfileKey; the profile's rows are not touched.
        /// </summary>
        void SaveDefaultProfile(int key)
        {
            AstorCurrentAddIn.Instance.SetDefaultReprModeProfileKey(key);
        }


        /* Button callbacks */
        private void NewProfile_Click(object sender, RoutedEventArgs e)
        {
            CreateNewProfile();
        }
        /// <summary>
        /// Logic executed when the save profile button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveProfile_Click(object sender, RoutedEventArgs e)
        {
            // Stores the shown profile's rows and the whole in-memory table, then clears
            // isChanged, so Close no longer asks.
            int ProfileKey = Convert.ToInt32(ProfileSelectionList.SelectedValue);
            SaveProfileObjects(ProfileKey);
            isChanged = false;
        }
        private void DefaultProfile_Click(object sender, RoutedEventArgs e)
        {
            int ProfileKey = Convert.ToInt32(ProfileSelectionList.SelectedValue);
            //This should only save the default profile key
            SaveDefaultProfile(ProfileKey);
        }
        private void CloseMgr_Click(object sender, RoutedEventArgs e)
        {
            // With unsaved edits, a yes/no question is shown, its text read by resource id. Yes
            // saves the shown profile, which also stores edits buffered for other profiles. The
            // window closes either way.
            if (isChanged)
            {
                string text = AstCrtlDb.Instance.readGUI_PRP(0x1FBE6);
                string caption = "";
                MessageBoxResult result = MessageBox.Show(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    int ProfileKey = Convert.ToInt32(ProfileSelectionList.SelectedValue);
                    SaveProfileObjects(ProfileKey);
                }
            }
            Close();
        }

        private void DeleteCurrentProfile_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected profile nothing happens; deletion runs only after the user
            // confirms.
            if (ProfileSelectionList.SelectedValue != null)
            {
                string text = AstCrtlDb.Instance.readGUI_PRP(0x1D8AD);
                string caption = AstCrtlDb.Instance.readGUI_PRP(0x1D8AC);
                MessageBoxResult result = MessageBox.Show(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    DeleteProfile();
                }
            }
        }

        /// <summary>
        /// Sorts the default collection view of the list items by the Name property of
        /// ReprModeData, ascending. Clearing first keeps a single sort description across repeated
        /// loads.
        /// </summary>
        void SortListViewAlphabetically()
        {
            ICollectionView View = CollectionViewSource.GetDefaultView(ProfileObjectView.Items);
            if (View != null)
            {
                View.SortDescriptions.Clear();
                SortDescription SD = new SortDescription("Name", ListSortDirection.Ascending);
                View.SortDescriptions.Add(SD);
                View.Refresh();
            }
        }


    }
}
