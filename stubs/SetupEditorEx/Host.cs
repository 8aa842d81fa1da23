// Stand-in for the host framework LANNOLOR.SetupEditorEx: host contracts, utilities and slot indexes.
using System.Windows.Forms;

namespace LANNOLOR.SetupEditorEx.Gui
{
    public interface IHelpProvider
    {
        /// <summary>True with helpID filled in, false when there is no topic.</summary>
        bool GetHelpID(Control ctrl, ref int helpID);
    }

    public interface ILannolorSeEditorHost
    {
        void OnDataChanged(bool isModified);
    }

    public interface ILannolorSeEditor
    {
        ILannolorSeEditorHost Host { get; set; }
        bool OnCloseDocument();
        bool OnNewDocument();
        bool OnOpenDocument(string filePath);
        bool OnSaveDocument(string filePath);
        void Undo();
        void Redo();
    }

    public static class LannolorSeUtil
    {
        /// <summary>Result root folder of the host's project; this host has no project folders.</summary>
        public static bool GetProjectResultRoot(ref string resultFolder) { return false; }
    }

    /// <summary>Visibility slots of a data node (0..2 are the tree NIDDs).</summary>
    public enum PfsVisibleIndex { WorkspaceVisibleIndex = 0, SymbologyVisibleIndex = 1, ToolsVisibleIndex = 2, MapObjectVisibleIndex = 3 }

    /// <summary>Title slots of a data node (0..2 are the tree NIDDs).</summary>
    public enum PfsTitleIndex { WorkspaceTitle = 0, SymbologyTitle = 1, ToolsTitle = 2, PropertyTitle = 3 }
}

namespace Microsoft.VisualC.MFC
{
    public interface IView
    {
        void OnActivateView(bool activate);
        void OnInitialUpdate();
        void OnUpdate();
    }
}
