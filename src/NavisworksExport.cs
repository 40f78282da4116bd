using System;
using System.Windows.Forms;
using System.Runtime.Versioning;
using Autodesk.AdvanceSteel.Runtime;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AdvanceSteel.Utils;
using System.IO;
using System.Diagnostics;

namespace NavisworksExport
{
	/// <summary>
	/// Command class: publishes the active layout of a saved drawing as a 3D DWF beside the
	/// drawing, then optionally opens it in the viewer.
	/// </summary>
	public class NavisworksExport
	{
		[CommandMethod ("ExportComm", "ExportToNav", "ExportToNavisworks", CommandFlags.Session | CommandFlags.Modal | CommandFlags.Redraw)]
		[SupportedOSPlatform ("windows")]
		public void ExportToNav ()
		{
			// Only named drawings go on, because the output folder comes from DWGPREFIX, so an
			// unsaved drawing has no folder to write beside.
			if (!Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.IsNamedDrawing) {
				string oemTitle = AstCrtlDb.Instance.readGUI_PRP (121001);
				MessageBox.Show (AstCrtlDb.Instance.readGUI_PRP (718), oemTitle);
				return;
			}

			string filename = createDWF ();
			
			// Gets config option
			int defaultvalue = Convert.ToInt32 (true);
			Int32 integervalue;
			// The decision is taken from defaultvalue, passed by ref. A return of -1 means no
			// entry and sets it back to true, so the viewer opens by default.
			integervalue = DatabaseUtils.getDwgDataDefault ("C0_OpenExportedModelInNavisworks", ref defaultvalue);
			if (-1 == integervalue) {
				//no entry found, use default
				defaultvalue = Convert.ToInt32 (true);
			}
			bool openInNavisworks = Convert.ToBoolean (defaultvalue);
			
			// It should then attempt to open it in Navisworks
			if (openInNavisworks && File.Exists (filename)) {
				startNavisworks (filename);
			}
		}

		[CommandMethod ("ExportComm", "SelectReprProfile", "SelectReprModeProfile", CommandFlags.Session | CommandFlags.Modal | CommandFlags.Redraw)]
		public void SelectReprProfile ()
		{
			new ProfileSelectionDialog ().DoModal ();
		}

		[SupportedOSPlatform ("windows")]
		private void startNavisworks (string filename)
		{
			// Gets navsiworks exe path from registry
			string type = Microsoft.Win32.Registry.GetValue (
			                   String.Format (@"HKEY_CLASSES_ROOT\{0}", ".nwd"),
			                   String.Empty,
			                   string.Empty) as string;

			// The .nwd extension maps to a type name whose shell open command holds the
			// executable. With no association, the same message as a failed start is shown.
			if (!string.IsNullOrEmpty (type)) {
				string NavisworksExe = Microsoft.Win32.Registry.GetValue (
                            String.Format (@"HKEY_CLASSES_ROOT\{0}\shell\open\command", type),
                            String.Empty,
                            string.Empty) as string;
				
				// Remove the "%1" which will be appended later
				if (NavisworksExe != null && NavisworksExe.Contains ("%1")) {
					// The command is cut at the %1, quoted or not, e.g. "app.exe" "%1" and
					// "app.exe" %1 both become "app.exe".
					int placeholder = NavisworksExe.IndexOf ("%1");
					if (placeholder > 0 && NavisworksExe[placeholder - 1] == '"')
						placeholder--;
					NavisworksExe = NavisworksExe.Remove (placeholder).TrimEnd ();
				}
				
				// Shell to the executable and open the .nwd file
				Process p = new Process ();
				p.StartInfo.FileName = NavisworksExe;
				// The filename is quoted so a path with spaces stays one argument.
				p.StartInfo.Arguments = " " + "\"" + filename + "\"";
				try {
					p.Start ();
				} catch {
					// Any failure to start the process gets the same message as a missing
					// association.
					string requestTitle = AstCrtlDb.Instance.readGUI_PRP (121001);
					MessageBox.Show (AstCrtlDb.Instance.readGUI_PRP (121002), requestTitle);
				}
			} else {
				string requestTitle = AstCrtlDb.Instance.readGUI_PRP (121001);
				MessageBox.Show (AstCrtlDb.Instance.readGUI_PRP (121002), requestTitle);
			}
		}

		private string createDWF ()
		{
			// Sets BACKGROUNDPLOT to 0 to make sure the system waits for the DWF plot operation to finish
			short backgroundPlotFlag = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable ("BACKGROUNDPLOT");
			Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable ("BACKGROUNDPLOT", 0);
			
			// Gets the active drawing and layout
			string dwgName = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable ("DWGNAME");
			string dwgPrefix = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable ("DWGPREFIX");
			
			Autodesk.AutoCAD.ApplicationServices.Document doc =
			    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			
			string filename;
			
			try {
				// Collects the necessary DWF info in a DSD
				using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {
					// Ensures that the existing active layout will bethe one being published
					ObjectId layoutObjId = LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout);
					Layout layout = tr.GetObject(layoutObjId, OpenMode.ForRead) as Layout;
				
					DsdEntryCollection collDsdEntries = new DsdEntryCollection();
					DsdEntry dsdEntry = new DsdEntry();
				
					if (doc.IsNamedDrawing) {
						dsdEntry.DwgName = dwgPrefix + dwgName;
					} else {
						// dwgName already contains full path
						dsdEntry.DwgName = dwgName;
					}
					dsdEntry.Layout = layout.LayoutName;
					dsdEntry.Title = Path.GetFileNameWithoutExtension(dwgName);
					// The sheet number is the layout's tab order.
					dsdEntry.Nps = layout.TabOrder.ToString();
					collDsdEntries.Add(dsdEntry);
				
					// The extension is stripped once, so the .dwf and .dsd share the drawing's base
					// name, e.g. Frame.dwg gives Frame.dwf and Frame.dsd in DWGPREFIX.
					dwgName = Path.GetFileNameWithoutExtension(dwgName);
					// Sets the output filename equal to the DWG name, with .dwf as extension
					DsdData dsdData = new DsdData();
					dsdData.SheetType = SheetType.SingleSheet;
					dsdData.ProjectPath = dwgPrefix; // szOutPath 
					// DWGPREFIX ends with a path separator, so plain concatenation forms a full path.
					filename = dsdData.ProjectPath + dwgName + ".dwf"; //szOutFilename
					dsdData.DestinationName = @filename;
				
					// Good options for Navisworks to read in the DWF, but setting that option doesn't
					// seem to do anything. So instead the DSD is later modified manually.
					dsdData.Dwf3dOptions.PublishWithMaterials = true;   // suppress "would you like to show developer options?" message in Plot & Publish dialog
					dsdData.Dwf3dOptions.GroupByXrefHierarchy = true;	// both true is equivalent to single setting in plot & publish dialog: "show in layers (Referenced)"

					dsdData.SetUnrecognizedData("PwdProtectPublishedDWF", "FALSE"); // no security (=password protect) for the DWF
					dsdData.SetUnrecognizedData("PromptForPwd", "FALSE");			// interrupt publishing with "export password"?
				
					// Additional options that are probably good, in case these options are read in
					dsdData.NoOfCopies = 1;
					dsdData.IsHomogeneous = true;
				
					// Deletes the existing DWF or the program will compile a multi-layout file
					if (System.IO.File.Exists(dsdData.DestinationName)) {
						System.IO.File.Delete(dsdData.DestinationName);
					}
				
					dsdData.SetDsdEntryCollection(collDsdEntries);
				
					// Converts the DSD to a string and outputs as seperate file
					// Outputted seperately to ensure it doesn't violate AutoCAD's 255 character limit
					string dsdFilename = dsdData.ProjectPath + dwgName + ".dsd";
					dsdData.WriteDsd(dsdFilename);
				
					// Beginning of string output method
					StreamReader objReader = new StreamReader(dsdFilename,System.Text.Encoding.Default);
					string fileContents = objReader.ReadToEnd();
					objReader.Close();
				
					// These text edits stand in for the 3D options. Has3DDWF=1 makes the output a 3D
					// DWF, and PromptForDwfName=FALSE keeps publishing from stopping to ask for a
					// name.
					fileContents = fileContents.Replace("Has3DDWF=0", "Has3DDWF=1");
					fileContents = fileContents.Replace("PromptForDwfName=TRUE", "PromptForDwfName=FALSE");
				
					StreamWriter objWriter = new StreamWriter(dsdFilename,false,System.Text.Encoding.Default);
					objWriter.Write(fileContents);
					objWriter.Close();
					// End of string output method
				
					// Reads in the .dsd file and deletes it so it doesn't clutter the directory
					dsdData.ReadDsd(dsdFilename);
					File.Delete(@dsdFilename);
				
					// Gets printer
					using (PlotConfig plotConfig = PlotConfigManager.SetCurrentConfig("DWF6 ePlot.pc3")) {
						// Publishes the active DWG to DWF
						Autodesk.AutoCAD.ApplicationServices.Core.
						Application.Publisher.PublishExecute(dsdData, plotConfig);
					}
				
					// The commit comes after publishing, and the layout was only opened for read.
					tr.Commit ();
				}
			} finally {
				// Restores BACKGROUNDPLOT value, also when publishing fails
				Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable ("BACKGROUNDPLOT", backgroundPlotFlag);
			}
            
			// This path may not exist if publishing failed, so the caller checks File.Exists
			// before using it.
			return filename;
		}
	}
}
