// Stand-in for the maker's DFS selection library (LANNOLOR.Generic.DfsSelection.*): a dialog choosing a file and its items.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.Generic.MikeZero.DFS;

namespace LANNOLOR.Generic.DfsSelection.Constraints
{
    /// <summary>One item to choose: its label and the dimension it must have (0 = any).</summary>
    public class ConstraintsItemRequest
    {
        public string SelectionDescr { get; set; }
        public int Dimensions { get; set; }
    }

    public class Constraints
    {
        internal IList<ConstraintsItemRequest> ItemRequests { get; } = new List<ConstraintsItemRequest>();

        public ConstraintsItemRequest AddItemRequest()
        {
            var r = new ConstraintsItemRequest();
            ItemRequests.Add(r);
            return r;
        }
    }
}

namespace LANNOLOR.Generic.DfsSelection.GUI
{
    using ConstraintSet = LANNOLOR.Generic.DfsSelection.Constraints.Constraints;

    /// <summary>The user picks a DFS file and, for each item request, one item of the requested dimension.
    /// After OK, ItemNumbers holds the chosen 1-based item numbers, one per request.</summary>
    public class SelectDfsFileDialog : Form
    {
        readonly ConstraintSet constraints;
        readonly TextBox file = new TextBox();
        readonly List<ComboBox> itemBoxes = new List<ComboBox>();
        readonly Label info = new Label { ForeColor = Color.DarkRed, AutoSize = false };
        string loaded;

        public SelectDfsFileDialog(ConstraintSet constraints)
        {
            this.constraints = constraints ?? new ConstraintSet();
            if (this.constraints.ItemRequests.Count == 0) this.constraints.AddItemRequest();
            Text = "Select file and item";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Controls.Add(new Label { Text = "File:", Location = new Point(10, 13), AutoSize = true });
            file.SetBounds(60, 10, 330, 22);
            file.Leave += (s, e) => LoadItems();
            Controls.Add(file);
            var browse = new Button { Text = "...", Bounds = new Rectangle(395, 9, 75, 24) };
            browse.Click += (s, e) => Browse();
            Controls.Add(browse);
            int y = 45;
            foreach (var req in this.constraints.ItemRequests)
            {
                Controls.Add(new Label { Text = string.IsNullOrEmpty(req.SelectionDescr) ? "Item:" : req.SelectionDescr + ":", Bounds = new Rectangle(10, y + 3, 140, 20) });
                var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(155, y, 315, 22) };
                itemBoxes.Add(box);
                Controls.Add(box);
                y += 30;
            }
            info.SetBounds(10, y, 460, 36);
            Controls.Add(info);
            var ok = new Button { Text = "OK", Bounds = new Rectangle(314, y + 42, 75, 25) };
            ok.Click += (s, e) => Accept();
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(395, y + 42, 75, 25) };
            Controls.Add(ok); Controls.Add(cancel);
            AcceptButton = ok; CancelButton = cancel;
            ClientSize = new Size(480, y + 77);
        }

        /// <summary>File filter of the browse dialog, e.g. "Grid files|*.dfs2".</summary>
        public string Filter { get; set; }

        public string FileName { get => file.Text; set => file.Text = value ?? ""; }

        public int[] ItemNumbers { get; private set; } = new int[0];

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadItems();
        }

        void Browse()
        {
            using (var d = new OpenFileDialog())
            {
                if (!string.IsNullOrEmpty(Filter)) d.Filter = Filter;
                if (System.IO.File.Exists(FileName)) d.FileName = FileName;
                if (d.ShowDialog(this) != DialogResult.OK) return;
                FileName = d.FileName;
            }
            LoadItems();
        }

        /// <summary>Lists, per request, the file's items that have the requested dimension.</summary>
        void LoadItems()
        {
            if (FileName == loaded) return;
            loaded = FileName;
            info.Text = "";
            foreach (ComboBox b in itemBoxes) b.Items.Clear();
            if (string.IsNullOrWhiteSpace(FileName)) return;
            try
            {
                DfsFile f = DfsFile.Open(FileName);
                int dims = f.Items.Count > 0 ? 2 : 0;  // .dfs2 and .dfsu items are 2-dimensional
                for (int k = 0; k < itemBoxes.Count; k++)
                {
                    int want = constraints.ItemRequests[k].Dimensions;
                    foreach (DfsItem it in f.Items.Where(i => want <= 0 || want == dims))
                        itemBoxes[k].Items.Add(new Entry { Number = it.Number, Text = it.Number + ": " + it.Name + " (" + it.Type + ")" });
                    if (itemBoxes[k].Items.Count > 0) itemBoxes[k].SelectedIndex = 0;
                    else info.Text = "The file has no item that fits '" + (constraints.ItemRequests[k].SelectionDescr ?? "item " + (k + 1)) + "'.";
                }
            }
            catch (Exception ex)
            {
                info.Text = ex.Message;
            }
        }

        void Accept()
        {
            LoadItems();
            if (itemBoxes.Any(b => b.SelectedItem == null))
            {
                if (info.Text.Length == 0) info.Text = "Choose a file and an item.";
                return;
            }
            ItemNumbers = itemBoxes.Select(b => ((Entry)b.SelectedItem).Number).ToArray();
            DialogResult = DialogResult.OK;
        }

        class Entry
        {
            public int Number;
            public string Text;
            public override string ToString() => Text;
        }
    }
}
