using System.ComponentModel;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// Tabbed document view of the editor holding the Map and Tabular documents.
    /// </summary>
    public class FEditorTabbedView : DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView
    {
        public FEditorTabbedView(IContainer container)
            : base(container)
        {
        }
    }
}
