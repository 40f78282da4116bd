/*
 * Tests that run the export command against the in-memory host and check what it leaves on disk.
 * Each test instance gets its own temporary folder, makes a drawing there the active document, and
 * may register a shell-script viewer for .nwd under a per-process Mono registry that the static
 * constructor sets up once. RunExport then runs the command while recording and closing any
 * message boxes. Dispose removes both registry keys and the folder, so no test sees another's
 * files or viewer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using Xunit;
using HostApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

public class ExportToNavisworksTests : IDisposable
{
	const string OpenOption = "C0_OpenExportedModelInNavisworks";
	/// <summary>
	/// xUnit creates one instance per test, so each test gets a fresh random folder, which Dispose
	/// deletes with everything written to it.
	/// </summary>
	readonly string folder = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName;
	readonly string messageTitle = AstCrtlDb.Instance.readGUI_PRP (121001);

	static ExportToNavisworksTests ()
	{
		// Mono keeps HKEY_CLASSES_ROOT under this path: a viewer registered on the machine stays as it is.
		Environment.SetEnvironmentVariable ("MONO_REGISTRY_PATH", Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ()));
	}

	public void Dispose ()
	{
		// With false, a key that is not there raises no error, which covers tests that registered
		// no viewer.
		Registry.ClassesRoot.DeleteSubKeyTree (".nwd", false);
		Registry.ClassesRoot.DeleteSubKeyTree ("TestNwdViewer", false);
		Directory.Delete (folder, true);
	}

	Document OpenDrawing (string fileName)
	{
		// A null name stays null so the Document stub makes an unsaved drawing; any other name
		// puts the drawing in the test folder, so its dwf lands there too.
		var drawing = new Document (fileName == null ? null : Path.Combine (folder, fileName));
		HostApplication.DocumentManager.MdiActiveDocument = drawing;
		return drawing;
	}

	// A viewer that writes the path it was asked to open into the file "opened".
	string RegisterViewer (bool existing = true, string placeholder = " \"%1\"")
	{
		string program = Path.Combine (folder, "viewer");
		if (existing) {
			// The script records its first argument, so the test sees whether the placeholder,
			// quoted or not, received the dwf path; chmod makes it runnable.
			File.WriteAllText (program, "#!/bin/sh\nprintf %s \"$1\" > \"" + folder + "/opened\"\n");
			Process.Start ("chmod", "+x " + program).WaitForExit ();
		}
		// With existing false, the open command names a program file that was never written.
		Registry.SetValue (@"HKEY_CLASSES_ROOT\.nwd", "", "TestNwdViewer");
		Registry.SetValue (@"HKEY_CLASSES_ROOT\TestNwdViewer\shell\open\command", "", program + placeholder);
		return Path.Combine (folder, "opened");
	}

	// Runs the command as the host does; each message box it shows is closed and its title kept.
	static List<string> RunExport ()
	{
		var titles = new List<string> ();
		// A Forms timer ticks on the thread pumping messages, so it fires even while a modal
		// message box is up; every 200 ms it records and closes each open form.
		using (var timer = new System.Windows.Forms.Timer { Interval = 200 }) {
			timer.Tick += (sender, e) => {
				// The forms are copied into a list first, because closing one changes OpenForms
				// while it is being enumerated.
				foreach (Form box in Application.OpenForms.Cast<Form> ().ToList ()) {
					titles.Add (box.Text);
					box.Close ();
				}
			};
			timer.Start ();
			new global::NavisworksExport.NavisworksExport ().ExportToNav ();
		}
		return titles;
	}

	static bool WaitFor (string path)
	{
		// The viewer runs as a separate process, so this polls up to 50 times, 100 ms apart, about
		// five seconds in all.
		for (int i = 0; i < 50 && !File.Exists (path); i++)
			Thread.Sleep (100);
		return File.Exists (path);
	}

	[Fact]
	public void PublishesTheActiveLayoutAsA3dDwfBesideTheDrawing ()
	{
		Document drawing = OpenDrawing ("Frame.dwg");
		drawing.DwgDataDefaults[OpenOption] = 0;
		drawing.Database.Layouts.Add (new Layout ("Sheet 2", 2));
		drawing.Database.CurrentLayout = "Sheet 2";
		// BACKGROUNDPLOT starts at 2 in the stub; setting 1 lets the last assertion check that the
		// command leaves the value as it found it.
		HostApplication.SetSystemVariable ("BACKGROUNDPLOT", 1);
		// The Publisher stub appends, so this earlier line must be gone afterwards for only the
		// one new sheet line to remain.
		File.WriteAllText (Path.Combine (folder, "Frame.dwf"), "Sheet: an earlier publish\n");

		Assert.Empty (RunExport ());

		Assert.Equal (new[] { "Sheet: DWG=" + drawing.Name + "; Layout=Sheet 2; Title=Frame; Nps=2; 3D=1" },
			File.ReadAllLines (Path.Combine (folder, "Frame.dwf")));
		// No Frame.dsd may be left beside the drawing.
		Assert.False (File.Exists (Path.Combine (folder, "Frame.dsd")));
		Assert.Equal ((short)1, HostApplication.GetSystemVariable ("BACKGROUNDPLOT"));
	}

	[Theory]
	[InlineData (null, true, " \"%1\"")]
	[InlineData (null, true, " %1")]
	[InlineData (0, false, " \"%1\"")]
	public void OpensTheDwfInTheViewerUnlessTheDrawingSaysNot (int? openOption, bool opened, string placeholder)
	{
		Document drawing = OpenDrawing ("Frame.dwg");
		// With no stored default, getDwgDataDefault returns -1 and the viewer is expected to open;
		// a stored 0 keeps it closed.
		if (openOption != null)
			drawing.DwgDataDefaults[OpenOption] = openOption.Value;
		string openedRecord = RegisterViewer (placeholder: placeholder);

		Assert.Empty (RunExport ());

		Assert.Equal (opened, WaitFor (openedRecord));
		if (opened)
			Assert.Equal (Path.Combine (folder, "Frame.dwf"), File.ReadAllText (openedRecord));
	}

	[Fact]
	public void AnUnsavedDrawingGetsTheMessageAndNothingIsPublished ()
	{
		Document drawing = OpenDrawing (null);

		// The message is expected exactly once, titled with the GUI_PRP text the stub gives for
		// 121001.
		Assert.Equal (new[] { messageTitle }, RunExport ());

		// drawing.Name is Drawing1.dwg made absolute against the working directory, not the test
		// folder.
		Assert.False (File.Exists (Path.ChangeExtension (drawing.Name, ".dwf")));
	}

	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void WithNoViewerToStartTheMessageIsShown (bool registered)
	{
		OpenDrawing ("Frame.dwg");
		// With false no viewer is registered; with true its program is missing. In both cases the
		// message is expected, yet the dwf must still be written.
		if (registered)
			RegisterViewer (existing: false);

		Assert.Equal (new[] { messageTitle }, RunExport ());

		Assert.True (File.Exists (Path.Combine (folder, "Frame.dwf")));
	}
}
