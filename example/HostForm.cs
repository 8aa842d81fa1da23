// Example host: stands in for the setup-editor host program, which is not part of this product.
// It does the host's part only: holds the editor, opens and saves the document, starts the engine
// and shows the context help topic.
using System;
using System.Configuration;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Gui;
using LANNOLOR.SetupEditorEx.Gui;

namespace FloodWorkbenchHost
{
    /// <summary>
    /// Hosts the flood workbench editor control in a window with a File and Run menu and a status
    /// bar, and registers itself as the editor's host. It opens the document named on the command
    /// line, or starts a new one, and then lets the editor finish its setup. The title text comes
    /// from documentPath and modified together. Run always saves first and starts the engine only
    /// if that save succeeds. F1 finds the innermost focused control and reports the first help
    /// topic offered by that control or one of its parents.
    /// </summary>
    public class HostForm : Form, ILannolorSeEditorHost
    {
        private readonly FloodWorkbenchEditorControl editor = new FloodWorkbenchEditorControl();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private string documentPath;
        private bool modified;

        public HostForm(string path)
        {
            Width = 1280;
            Height = 860;
            editor.Dock = DockStyle.Fill;
            // The editor gets its host before any document is opened or created below.
            editor.Host = this;
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(new ToolStripMenuItem("&Save", null, (s, e) => Save(), Keys.Control | Keys.S));
            file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (s, e) => Close()));
            menu.Items.Add(file);
            menu.Items.Add(new ToolStripMenuItem("&Run", null, (s, e) => Run(), Keys.F5));
            var status = new StatusStrip();
            status.Items.Add(statusLabel);
            // The editor is added first, so the menu and status strip added after it dock to the
            // edges first and the editor fills only the space left.
            Controls.Add(editor);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;
            KeyPreview = true;
            // Under Mono the menu's shortcuts do not reach it while the focus is in the editor, so the keys are handled here too.
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F1) ShowHelpTopic();
                else if (e.KeyData == (Keys.Control | Keys.S)) Save();
                else if (e.KeyData == Keys.F5) Run();
                else return;
                e.Handled = true;
            };

            // If there is no path or the open fails, documentPath stays null, so the first Save
            // asks for a file name.
            if (!string.IsNullOrEmpty(path) && editor.OnOpenDocument(path))
                documentPath = path;
            else
                editor.OnNewDocument();
            editor.OnInitialUpdate();
            UpdateTitle();
        }

        public void OnDataChanged(bool isModified)
        {
            modified = isModified;
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            // For example, with no path and modified true the title reads "Flood Workbench -
            // Untitled *".
            Text = "Flood Workbench - " + (documentPath ?? "Untitled") + (modified ? " *" : "");
        }

        private bool Save()
        {
            if (documentPath == null)
            {
                using (var dialog = new SaveFileDialog { Filter = "Flood workbench setup (*.xml)|*.xml|All files (*.*)|*.*" })
                {
                    // A cancelled dialog returns false without saving, and documentPath stays
                    // null.
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return false;
                    // The path is kept even if the save below fails, so later saves write to it
                    // without asking.
                    documentPath = dialog.FileName;
                }
            }
            bool saved = editor.OnSaveDocument(documentPath);
            UpdateTitle();
            return saved;
        }

        private void Run()
        {
            if (!Save())
                return;
            string command = ConfigurationManager.AppSettings["EngineCommand"];
            // Any {0} in the setting is replaced by the saved path, so "-setup {0}" with run.xml
            // gives "-setup run.xml". If the setting is missing, the arguments are empty.
            string arguments = string.Format(ConfigurationManager.AppSettings["EngineArguments"] ?? "", documentPath);
            var launcher = new LannolorEngineSimpleLauncher(command, arguments);
            // The launcher is handed to the editor's controller before it is started.
            editor.EditorController.Launch(launcher);
            launcher.Start();
        }

        // Asks the focused control, then its parents, for a help topic.
        private void ShowHelpTopic()
        {
            Control focused = this;
            while (focused is ContainerControl container && container.ActiveControl != null)
                focused = container.ActiveControl;
            for (Control c = focused; c != null; c = c.Parent)
            {
                // This is reset for each control; a provider sets it only when it returns true.
                int helpID = -1;
                // The innermost focused control is passed, not c, so a parent answers on behalf of
                // the control that has focus.
                if (c is IHelpProvider provider && provider.GetHelpID(focused, ref helpID))
                {
                    statusLabel.Text = "Help topic " + helpID;
                    return;
                }
            }
            statusLabel.Text = "No help topic";
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // The first argument, if given, is the document to open.
            Application.Run(new HostForm(args.Length > 0 ? args[0] : null));
        }
    }
}
