// Stand-in for the CAD host's API (not the host's code): the sheet set of a publish job, kept as
// the host's INI-style DSD text, and the plot engine. A drawing is not rendered here: the
// published file is text naming each sheet that was published.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.AutoCAD.PlottingServices
{
	public enum SheetType { SingleSheet }

	public class DsdEntry
	{
		public string DwgName { get; set; }
		public string Layout { get; set; }
		public string Title { get; set; }
		public string Nps { get; set; }
		internal bool Has3DDwf;
	}

	public class DsdEntryCollection : List<DsdEntry> { }

	public class Dwf3dOptions
	{
		public bool PublishWithMaterials { get; set; }
		public bool GroupByXrefHierarchy { get; set; }
	}

	public class DsdData
	{
		DsdEntryCollection entries = new DsdEntryCollection ();
		readonly Dictionary<string, string> sheetSetProperties = new Dictionary<string, string> { { "PromptForDwfName", "TRUE" } };

		public SheetType SheetType { get; set; }
		public string ProjectPath { get; set; }
		public string DestinationName { get; set; }
		public Dwf3dOptions Dwf3dOptions { get; } = new Dwf3dOptions ();
		public int NoOfCopies { get; set; }
		public bool IsHomogeneous { get; set; }
		internal IEnumerable<DsdEntry> Entries => entries;

		public void SetUnrecognizedData (string name, string value) => sheetSetProperties[name] = value;

		public void SetDsdEntryCollection (DsdEntryCollection collection) => entries = collection;

		public void WriteDsd (string path)
		{
			var lines = new List<string> ();
			foreach (DsdEntry entry in entries)
				lines.AddRange (new[] { "[Sheet:" + entry.Title + "-" + entry.Layout + "]", "DWG=" + entry.DwgName,
					"Layout=" + entry.Layout, "Title=" + entry.Title, "Nps=" + entry.Nps, "Has3DDWF=" + (entry.Has3DDwf ? 1 : 0) });
			lines.AddRange (new[] { "[Target]", "DWF=" + DestinationName, "[SheetSet Properties]",
				"IsHomogeneous=" + (IsHomogeneous ? "TRUE" : "FALSE"), "NoOfCopies=" + NoOfCopies });
			foreach (KeyValuePair<string, string> property in sheetSetProperties)
				lines.Add (property.Key + "=" + property.Value);
			File.WriteAllLines (path, lines);
		}

		public void ReadDsd (string path)
		{
			entries = new DsdEntryCollection ();
			DsdEntry sheet = null;
			foreach (string line in File.ReadAllLines (path)) {
				if (line.StartsWith ("[")) {
					sheet = line.StartsWith ("[Sheet:") ? new DsdEntry () : null;
					if (sheet != null)
						entries.Add (sheet);
					continue;
				}
				int equals = line.IndexOf ('=');
				if (equals < 0)
					continue;
				string key = line.Substring (0, equals), value = line.Substring (equals + 1);
				if (sheet != null)
					ReadSheetValue (sheet, key, value);
				else if (key == "DWF")
					DestinationName = value;
				else if (key == "IsHomogeneous")
					IsHomogeneous = value == "TRUE";
				else if (key == "NoOfCopies")
					NoOfCopies = int.Parse (value);
				else
					sheetSetProperties[key] = value;
			}
		}

		static void ReadSheetValue (DsdEntry sheet, string key, string value)
		{
			switch (key) {
			case "DWG": sheet.DwgName = value; break;
			case "Layout": sheet.Layout = value; break;
			case "Title": sheet.Title = value; break;
			case "Nps": sheet.Nps = value; break;
			case "Has3DDWF": sheet.Has3DDwf = value == "1"; break;
			}
		}
	}

	public class PlotConfig : IDisposable
	{
		public void Dispose () { }
	}

	public static class PlotConfigManager
	{
		/// <summary>
		/// The name is ignored and a new empty config returned, unlike AutoCAD, which makes the
		/// named plotter configuration current.
		/// </summary>
		public static PlotConfig SetCurrentConfig (string name) => new PlotConfig ();
	}

	public class Publisher
	{
		// Writes a line for each sheet into the destination, after what a file already there holds.
		public void PublishExecute (DsdData data, PlotConfig config)
		{
			// The config argument is ignored here, unlike AutoCAD's Publisher, which publishes
			// through that plot configuration.
			foreach (DsdEntry sheet in data.Entries)
				File.AppendAllText (data.DestinationName, string.Format ("Sheet: DWG={0}; Layout={1}; Title={2}; Nps={3}; 3D={4}\n",
					sheet.DwgName, sheet.Layout, sheet.Title, sheet.Nps, sheet.Has3DDwf ? 1 : 0));
		}
	}
}
