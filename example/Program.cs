// The host's part, played by hand: loads the plug-in, opens a drawing and runs the commands typed
// on standard input, one a line.
// Usage: mono Example.exe [drawing.dwg] [NAME=VALUE ...] < commands
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AdvanceSteel.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

static class Program
{
	static void Main (string[] args)
	{
		Type[] types;
		try {
			types = Assembly.Load ("NavisworksExport").GetExportedTypes ();
		} catch (ReflectionTypeLoadException e) {
			// Under Mono the WPF dialogs do not load; the other public types do.
			types = e.Types.Where (t => t != null && t.IsPublic).ToArray ();
		}
		var plugins = types.Where (t => typeof (IExtensionApplication).IsAssignableFrom (t))
			.Select (t => (IExtensionApplication)Activator.CreateInstance (t)).ToList ();
		plugins.ForEach (p => p.Initialize ());

		var drawing = new Document (args.FirstOrDefault (a => !a.Contains ("=")));
		foreach (string[] pair in args.Where (a => a.Contains ("=")).Select (a => a.Split (new[] { '=' }, 2)))
			drawing.DwgDataDefaults[pair[0]] = int.Parse (pair[1]);
		Application.DocumentManager.MdiActiveDocument = drawing;
		Console.WriteLine ("Drawing: " + drawing.Name + (drawing.IsNamedDrawing ? "" : " (unsaved)"));

		string typed;
		while ((typed = Console.ReadLine ()) != null) {
			var command = types.SelectMany (t => t.GetMethods ()).FirstOrDefault (m => m.GetCustomAttributes<CommandMethodAttribute> ()
				.Any (a => string.Equals (a.GlobalName, typed.Trim (), StringComparison.OrdinalIgnoreCase) || string.Equals (a.LocalName, typed.Trim (), StringComparison.OrdinalIgnoreCase)));
			Console.WriteLine ("Command: " + typed);
			if (command == null) {
				Console.WriteLine ("Unknown command: " + typed);
				continue;
			}
			try {
				command.Invoke (Activator.CreateInstance (command.DeclaringType), null);
			} catch (TargetInvocationException e) {
				Console.WriteLine ("Command failed: " + e.InnerException.Message);
			}
		}
		plugins.ForEach (p => p.Terminate ());
	}
}
