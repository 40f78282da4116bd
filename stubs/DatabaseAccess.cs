// Stand-in for the CAD host's API (not the host's code): its string tables, its add-in database
// of representation-mode profiles, its base tables and the active drawing's defaults, all in
// memory for the life of the process.
using System;
using System.Data;
using System.Linq;
using Autodesk.AdvanceSteel.DrawingDBAccess;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	public class AstCrtlDb
	{
		public static AstCrtlDb Instance { get; } = new AstCrtlDb ();

		// The host's texts are not here: each answer only names the table and the number.
		public string readGUI_PRP (int number) => "GUI_PRP " + number;
		public string readUPS_PRP (int number) => "UPS_PRP " + number;
	}

	public class AstorCurrentAddIn
	{
		public static AstorCurrentAddIn Instance { get; } = new AstorCurrentAddIn ();

		readonly DataTable profiles = AstorBase.NewTable ("ReprModeProfiles", "Name", "Key");
		readonly DataTable objReprModes = AstorBase.NewTable ("ObjReprModes", null, "ProfileKey", "ObjectType", "ReprMode");
		int lastProfileKey;
		int defaultProfileKey = -1;

		AstorCurrentAddIn ()
		{
			objReprModes.PrimaryKey = new[] { objReprModes.Columns["ProfileKey"], objReprModes.Columns["ObjectType"] };
		}

		public DataTable GetReprModeProfiles (out string keyColumn, out string displayColumn)
		{
			keyColumn = "Key";
			displayColumn = "Name";
			return profiles.Copy ();
		}

		public int AddReprModeProfile (string name)
		{
			profiles.Rows.Add (++lastProfileKey, name);
			return lastProfileKey;
		}

		// A deleted default profile leaves no default behind.
		public void DeleteFromReprModeProfileTable (int key)
		{
			Delete (profiles, "Key", key);
			if (defaultProfileKey == key)
				defaultProfileKey = -1;
		}

		public void DeleteFromObjReprModesTable (int key) => Delete (objReprModes, "ProfileKey", key);

		public DataTable GetObjReprMode (out string keyColumn, out string objectColumn, out string valueColumn)
		{
			keyColumn = "ProfileKey";
			objectColumn = "ObjectType";
			valueColumn = "ReprMode";
			return objReprModes.Copy ();
		}

		// As a data adapter would: the added and changed rows are written, then accepted.
		public void ModifyObjReprMode (DataTable table)
		{
			foreach (DataRow row in table.Rows)
				if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
					objReprModes.LoadDataRow (row.ItemArray, true);
			table.AcceptChanges ();
		}

		public int GetDefaultReprModeProfileKey () => defaultProfileKey;

		public void SetDefaultReprModeProfileKey (int key) => defaultProfileKey = key;

		static void Delete (DataTable table, string column, int key)
		{
			foreach (DataRow row in table.Select ().Where (r => (int)r[column] == key))
				row.Delete ();
			table.AcceptChanges ();
		}
	}
}

namespace Autodesk.AdvanceSteel.DrawingDBAccess
{
	public class AstorBase
	{
		public static AstorBase Instance { get; } = new AstorBase ();

		static readonly string[] modeTables = { "ReprModeBeam", "ReprModePlate", "ReprModeBolt", "ReprModeCamera",
			"ReprModeConnector", "ReprModeFoldedPlate", "ReprModeGrating", "ReprModeSlab", "ReprModeSpecialPart",
			"ReprModeWall", "ReprModeWeld" };

		// Each mode table holds the modes 0 to 7; a name it does not hold gives null.
		public DataTable ReadTable (string name)
		{
			if (Array.IndexOf (modeTables, name) < 0)
				return null;
			DataTable table = NewTable (name, "RunName", "Key");
			for (int key = 0; key <= 7; key++)
				table.Rows.Add (key, name + " " + key);
			return table;
		}

		// Int32 columns, then a text column where one is named.
		internal static DataTable NewTable (string name, string textColumn, params string[] intColumns)
		{
			var table = new DataTable (name);
			foreach (string column in intColumns)
				table.Columns.Add (column, typeof (int));
			if (textColumn != null)
				table.Columns.Add (textColumn, typeof (string));
			return table;
		}
	}
}

namespace Autodesk.AdvanceSteel.Utils
{
	public static class DatabaseUtils
	{
		// The active drawing's default of that name goes into value; -1 when it has none.
		public static int getDwgDataDefault (string name, ref int value)
		{
			var defaults = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.DwgDataDefaults;
			if (!defaults.TryGetValue (name, out int stored))
				return -1;
			value = stored;
			return 0;
		}
	}
}

namespace Autodesk.AdvanceSteel.CADAccess
{
	public class FilerObject
	{
		public enum eObjectType
		{
			kBeamObject, kPlateObject, kBoltObject, kCameraObject, kStudObject, kFoldedPlateObject,
			kGratingObject, kSlabObject, kSpwObject, kWallObject, kWeldObject, kAnchorObject
		}
	}
}

namespace Autodesk.AdvanceSteel.Modelling
{
	// Imported by the plug-in, nothing in it called.
	public static class NamespaceMarker { }
}
