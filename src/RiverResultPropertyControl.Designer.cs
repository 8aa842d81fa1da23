namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    partial class RiverResultPropertyControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RiverResultPropertyControl));
            this.SuspendLayout();
            // 
            // lannolorSePropertyGrid
            // 
            this.lannolorSePropertyGrid.DocCommentDescription.AccessibleName = resources.GetString("lannolorSePropertyGrid.DocCommentDescription.AccessibleName");
            this.lannolorSePropertyGrid.DocCommentDescription.AutoEllipsis = true;
            this.lannolorSePropertyGrid.DocCommentDescription.Cursor = System.Windows.Forms.Cursors.Default;
            this.lannolorSePropertyGrid.DocCommentDescription.Location = ((System.Drawing.Point)(resources.GetObject("lannolorSePropertyGrid.DocCommentDescription.Location")));
            this.lannolorSePropertyGrid.DocCommentDescription.Name = "";
            this.lannolorSePropertyGrid.DocCommentDescription.Size = ((System.Drawing.Size)(resources.GetObject("lannolorSePropertyGrid.DocCommentDescription.Size")));
            this.lannolorSePropertyGrid.DocCommentDescription.TabIndex = ((int)(resources.GetObject("lannolorSePropertyGrid.DocCommentDescription.TabIndex")));
            this.lannolorSePropertyGrid.DocCommentTitle.Cursor = System.Windows.Forms.Cursors.Default;
            this.lannolorSePropertyGrid.DocCommentTitle.Font = ((System.Drawing.Font)(resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.Font")));
            this.lannolorSePropertyGrid.DocCommentTitle.Location = ((System.Drawing.Point)(resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.Location")));
            this.lannolorSePropertyGrid.DocCommentTitle.Name = "";
            this.lannolorSePropertyGrid.DocCommentTitle.Size = ((System.Drawing.Size)(resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.Size")));
            this.lannolorSePropertyGrid.DocCommentTitle.TabIndex = ((int)(resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.TabIndex")));
            this.lannolorSePropertyGrid.DocCommentTitle.UseMnemonic = false;
            this.lannolorSePropertyGrid.ToolStrip.AccessibleName = resources.GetString("lannolorSePropertyGrid.ToolStrip.AccessibleName");
            this.lannolorSePropertyGrid.ToolStrip.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.lannolorSePropertyGrid.ToolStrip.AllowMerge = false;
            this.lannolorSePropertyGrid.ToolStrip.AutoSize = ((bool)(resources.GetObject("lannolorSePropertyGrid.ToolStrip.AutoSize")));
            this.lannolorSePropertyGrid.ToolStrip.CanOverflow = false;
            this.lannolorSePropertyGrid.ToolStrip.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lannolorSePropertyGrid.ToolStrip.Dock")));
            this.lannolorSePropertyGrid.ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.lannolorSePropertyGrid.ToolStrip.Location = ((System.Drawing.Point)(resources.GetObject("lannolorSePropertyGrid.ToolStrip.Location")));
            this.lannolorSePropertyGrid.ToolStrip.Name = "";
            this.lannolorSePropertyGrid.ToolStrip.Padding = ((System.Windows.Forms.Padding)(resources.GetObject("lannolorSePropertyGrid.ToolStrip.Padding")));
            this.lannolorSePropertyGrid.ToolStrip.Size = ((System.Drawing.Size)(resources.GetObject("lannolorSePropertyGrid.ToolStrip.Size")));
            this.lannolorSePropertyGrid.ToolStrip.TabIndex = ((int)(resources.GetObject("lannolorSePropertyGrid.ToolStrip.TabIndex")));
            this.lannolorSePropertyGrid.ToolStrip.TabStop = true;
            this.lannolorSePropertyGrid.ToolStrip.Text = resources.GetString("lannolorSePropertyGrid.ToolStrip.Text");
            this.lannolorSePropertyGrid.ToolStrip.Visible = ((bool)(resources.GetObject("lannolorSePropertyGrid.ToolStrip.Visible")));
            // 
            // RiverResultPropertyControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RiverResultPropertyControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
