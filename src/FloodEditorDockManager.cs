using System.ComponentModel;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// Dock manager of the editor: the docking panels of the trees, property, validation and run log views.
    /// </summary>
    public class FloodEditorDockManager : DevExpress.XtraBars.Docking.DockManager
    {
        public FloodEditorDockManager(IContainer container)
            : base(container)
        {
        }
    }
}
