/*
 * Extension entry point whose Initialize and Terminate hooks are both empty, so loading or
 * unloading the add-in runs nothing.
 */
using Autodesk.AdvanceSteel.Runtime;

namespace NavisworksExport
{
    public sealed class NavisworksExportPlugin : IExtensionApplication
    {
        void IExtensionApplication.Initialize()
            {
                
            }

            void IExtensionApplication.Terminate()
            {
                
            }
    }
}
