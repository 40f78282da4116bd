// Stand-in for the CAD host's API (not the host's code): the command attribute and the load hooks
// that the host reads from a plug-in.
using System;

namespace Autodesk.AdvanceSteel.Runtime
{
	[Flags]
	public enum CommandFlags
	{
		Modal = 1,
		Session = 2,
		Redraw = 4
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed class CommandMethodAttribute : Attribute
	{
		public CommandMethodAttribute (string groupName, string globalName, string localName, CommandFlags flags)
		{
			GlobalName = globalName;
			LocalName = localName;
		}

		public string GlobalName { get; }
		public string LocalName { get; }
	}

	public interface IExtensionApplication
	{
		void Initialize ();
		void Terminate ();
	}
}
