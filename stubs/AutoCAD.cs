// Stand-in for the CAD host's API (not the host's code): the open drawing, its system variables,
// layouts and transactions. Drawings are not read; a drawing is its file name and its state here.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.PlottingServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
	public class Document
	{
		// A null file name makes an unsaved drawing.
		public Document (string fileName)
		{
			IsNamedDrawing = fileName != null;
			Name = Path.GetFullPath (fileName ?? "Drawing1.dwg");
		}

		public string Name { get; }
		public bool IsNamedDrawing { get; }
		public Database Database { get; } = new Database ();
		public Dictionary<string, int> DwgDataDefaults { get; } = new Dictionary<string, int> ();
	}

	public class DocumentCollection
	{
		public Document MdiActiveDocument { get; set; } = new Document (null);
	}
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
	public static class Application
	{
		static readonly Dictionary<string, object> variables = new Dictionary<string, object> { { "BACKGROUNDPLOT", (short)2 } };

		public static DocumentCollection DocumentManager { get; } = new DocumentCollection ();
		public static Publisher Publisher { get; } = new Publisher ();

		public static object GetSystemVariable (string name)
		{
			string fileName = DocumentManager.MdiActiveDocument.Name;
			if (name == "DWGNAME")
				return Path.GetFileName (fileName);
			if (name == "DWGPREFIX")
				return Path.GetDirectoryName (fileName) + Path.DirectorySeparatorChar;
			return variables[name];
		}

		// The value keeps the type the variable holds.
		public static void SetSystemVariable (string name, object value)
		{
			variables[name] = Convert.ChangeType (value, variables[name].GetType ());
		}
	}
}

namespace Autodesk.AutoCAD.DatabaseServices
{
	public enum OpenMode { ForRead, ForWrite }

	public class DBObject { }

	public class Layout : DBObject
	{
		public Layout (string layoutName, int tabOrder)
		{
			LayoutName = layoutName;
			TabOrder = tabOrder;
		}

		public string LayoutName { get; }
		public int TabOrder { get; }
	}

	// Here an id holds the object it names.
	public struct ObjectId
	{
		internal DBObject Target;
	}

	public class Database
	{
		public List<Layout> Layouts { get; } = new List<Layout> { new Layout ("Model", 0) };
		public string CurrentLayout { get; set; } = "Model";
		public TransactionManager TransactionManager { get; } = new TransactionManager ();
	}

	public class TransactionManager
	{
		public Transaction StartTransaction () => new Transaction ();
	}

	public class Transaction : IDisposable
	{
		public DBObject GetObject (ObjectId id, OpenMode mode) => id.Target;
		public void Commit () { }
		public void Dispose () { }
	}

	// The layouts of the active drawing.
	public class LayoutManager
	{
		public static LayoutManager Current { get; } = new LayoutManager ();

		static Database ActiveDatabase => ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

		public string CurrentLayout => ActiveDatabase.CurrentLayout;

		public ObjectId GetLayoutId (string name) => new ObjectId { Target = ActiveDatabase.Layouts.Find (l => l.LayoutName == name) };
	}
}
