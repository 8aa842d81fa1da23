namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    partial class MapControl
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapControl));
            this.map = new ThinkGeo.MapSuite.DesktopEdition.WinformsMap();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnZoomFullExtent = new System.Windows.Forms.Button();
            this.btnZoomNext = new System.Windows.Forms.Button();
            this.btnZoomPrev = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnCustomedZoomIn = new System.Windows.Forms.Button();
            this.btnPan = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblScaleValue = new System.Windows.Forms.Label();
            this.lblYValue = new System.Windows.Forms.Label();
            this.lblXValue = new System.Windows.Forms.Label();
            this.lblScale = new System.Windows.Forms.Label();
            this.lblY = new System.Windows.Forms.Label();
            this.lblX = new System.Windows.Forms.Label();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // map
            // 
            this.map.BackColor = System.Drawing.Color.White;
            this.map.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.map.CurrentScale = 590591790D;
            this.map.Dock = System.Windows.Forms.DockStyle.Fill;
            this.map.DrawingQuality = ThinkGeo.MapSuite.Core.DrawingQuality.Default;
            this.map.Location = new System.Drawing.Point(0, 0);
            this.map.MapFocusMode = ThinkGeo.MapSuite.DesktopEdition.MapFocusMode.Default;
            this.map.MapResizeMode = ThinkGeo.MapSuite.Core.MapResizeMode.PreserveScale;
            this.map.MapUnit = ThinkGeo.MapSuite.Core.GeographyUnit.DecimalDegree;
            this.map.MaximumScale = 80000000000000D;
            this.map.MinimumScale = 200D;
            this.map.Name = "map";
            this.map.Size = new System.Drawing.Size(658, 448);
            this.map.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            this.map.TabIndex = 0;
            this.map.Text = "winformsMap1";
            this.map.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            this.map.ThreadingMode = ThinkGeo.MapSuite.DesktopEdition.MapThreadingMode.Default;
            this.map.ZoomLevelSnapping = ThinkGeo.MapSuite.DesktopEdition.ZoomLevelSnappingMode.Default;
            this.map.MouseMove += new System.Windows.Forms.MouseEventHandler(this.map_MouseMove);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnZoomFullExtent);
            this.panel1.Controls.Add(this.btnZoomNext);
            this.panel1.Controls.Add(this.btnZoomPrev);
            this.panel1.Controls.Add(this.btnZoomOut);
            this.panel1.Controls.Add(this.btnZoomIn);
            this.panel1.Controls.Add(this.btnCustomedZoomIn);
            this.panel1.Controls.Add(this.btnPan);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(210, 30);
            this.panel1.TabIndex = 2;
            // 
            // btnZoomFullExtent
            // 
            this.btnZoomFullExtent.FlatAppearance.BorderSize = 0;
            this.btnZoomFullExtent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomFullExtent.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomFullExtent.Image")));
            this.btnZoomFullExtent.Location = new System.Drawing.Point(180, 0);
            this.btnZoomFullExtent.Name = "btnZoomFullExtent";
            this.btnZoomFullExtent.Size = new System.Drawing.Size(30, 30);
            this.btnZoomFullExtent.TabIndex = 6;
            this.toolTips.SetToolTip(this.btnZoomFullExtent, "Zoom to full extent");
            this.btnZoomFullExtent.UseVisualStyleBackColor = true;
            this.btnZoomFullExtent.Click += new System.EventHandler(this.btnZoomFullExtent_Click);
            // 
            // btnZoomNext
            // 
            this.btnZoomNext.FlatAppearance.BorderSize = 0;
            this.btnZoomNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomNext.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomNext.Image")));
            this.btnZoomNext.Location = new System.Drawing.Point(150, 0);
            this.btnZoomNext.Name = "btnZoomNext";
            this.btnZoomNext.Size = new System.Drawing.Size(30, 30);
            this.btnZoomNext.TabIndex = 5;
            this.toolTips.SetToolTip(this.btnZoomNext, "Zoom to next");
            this.btnZoomNext.UseVisualStyleBackColor = true;
            this.btnZoomNext.Click += new System.EventHandler(this.btnZoomNext_Click);
            // 
            // btnZoomPrev
            // 
            this.btnZoomPrev.FlatAppearance.BorderSize = 0;
            this.btnZoomPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomPrev.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomPrev.Image")));
            this.btnZoomPrev.Location = new System.Drawing.Point(120, 0);
            this.btnZoomPrev.Name = "btnZoomPrev";
            this.btnZoomPrev.Size = new System.Drawing.Size(30, 30);
            this.btnZoomPrev.TabIndex = 4;
            this.toolTips.SetToolTip(this.btnZoomPrev, "Zoom to previous");
            this.btnZoomPrev.UseVisualStyleBackColor = true;
            this.btnZoomPrev.Click += new System.EventHandler(this.btnZoomPrev_Click);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.FlatAppearance.BorderSize = 0;
            this.btnZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.Image")));
            this.btnZoomOut.Location = new System.Drawing.Point(90, 0);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(30, 30);
            this.btnZoomOut.TabIndex = 3;
            this.toolTips.SetToolTip(this.btnZoomOut, "Fixed zoom out");
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.FlatAppearance.BorderSize = 0;
            this.btnZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.Image")));
            this.btnZoomIn.Location = new System.Drawing.Point(60, 0);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(30, 30);
            this.btnZoomIn.TabIndex = 2;
            this.toolTips.SetToolTip(this.btnZoomIn, "Fixed zoom in");
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnCustomedZoomIn
            // 
            this.btnCustomedZoomIn.FlatAppearance.BorderSize = 0;
            this.btnCustomedZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCustomedZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnCustomedZoomIn.Image")));
            this.btnCustomedZoomIn.Location = new System.Drawing.Point(30, 0);
            this.btnCustomedZoomIn.Name = "btnCustomedZoomIn";
            this.btnCustomedZoomIn.Size = new System.Drawing.Size(30, 30);
            this.btnCustomedZoomIn.TabIndex = 1;
            this.toolTips.SetToolTip(this.btnCustomedZoomIn, "Zoom in");
            this.btnCustomedZoomIn.UseVisualStyleBackColor = true;
            this.btnCustomedZoomIn.Click += new System.EventHandler(this.btnCustomedZoomIn_Click);
            // 
            // btnPan
            // 
            this.btnPan.FlatAppearance.BorderSize = 0;
            this.btnPan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPan.Image = ((System.Drawing.Image)(resources.GetObject("btnPan.Image")));
            this.btnPan.Location = new System.Drawing.Point(0, 0);
            this.btnPan.Name = "btnPan";
            this.btnPan.Size = new System.Drawing.Size(30, 30);
            this.btnPan.TabIndex = 0;
            this.toolTips.SetToolTip(this.btnPan, "Pan");
            this.btnPan.UseVisualStyleBackColor = true;
            this.btnPan.Click += new System.EventHandler(this.btnPan_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblScaleValue);
            this.panel2.Controls.Add(this.lblYValue);
            this.panel2.Controls.Add(this.lblXValue);
            this.panel2.Controls.Add(this.lblScale);
            this.panel2.Controls.Add(this.lblY);
            this.panel2.Controls.Add(this.lblX);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 422);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(658, 26);
            this.panel2.TabIndex = 3;
            // 
            // lblScaleValue
            // 
            this.lblScaleValue.AutoSize = true;
            this.lblScaleValue.Location = new System.Drawing.Point(416, 6);
            this.lblScaleValue.Name = "lblScaleValue";
            this.lblScaleValue.Size = new System.Drawing.Size(22, 13);
            this.lblScaleValue.TabIndex = 5;
            this.lblScaleValue.Text = "0.0";
            // 
            // lblYValue
            // 
            this.lblYValue.AutoSize = true;
            this.lblYValue.Location = new System.Drawing.Point(186, 6);
            this.lblYValue.Name = "lblYValue";
            this.lblYValue.Size = new System.Drawing.Size(22, 13);
            this.lblYValue.TabIndex = 4;
            this.lblYValue.Text = "0.0";
            // 
            // lblXValue
            // 
            this.lblXValue.AutoSize = true;
            this.lblXValue.Location = new System.Drawing.Point(25, 6);
            this.lblXValue.Name = "lblXValue";
            this.lblXValue.Size = new System.Drawing.Size(22, 13);
            this.lblXValue.TabIndex = 3;
            this.lblXValue.Text = "0.0";
            // 
            // lblScale
            // 
            this.lblScale.AutoSize = true;
            this.lblScale.Location = new System.Drawing.Point(358, 6);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(59, 13);
            this.lblScale.TabIndex = 2;
            this.lblScale.Text = "Map scale:";
            // 
            // lblY
            // 
            this.lblY.AutoSize = true;
            this.lblY.Location = new System.Drawing.Point(163, 6);
            this.lblY.Name = "lblY";
            this.lblY.Size = new System.Drawing.Size(17, 13);
            this.lblY.TabIndex = 1;
            this.lblY.Text = "Y:";
            // 
            // lblX
            // 
            this.lblX.AutoSize = true;
            this.lblX.Location = new System.Drawing.Point(3, 6);
            this.lblX.Name = "lblX";
            this.lblX.Size = new System.Drawing.Size(17, 13);
            this.lblX.TabIndex = 0;
            this.lblX.Text = "X:";
            // 
            // toolTips
            // 
            this.toolTips.AutomaticDelay = 100;
            // 
            // MapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.map);
            this.Name = "MapControl";
            this.Size = new System.Drawing.Size(658, 448);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ThinkGeo.MapSuite.DesktopEdition.WinformsMap map;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnPan;
        private System.Windows.Forms.Button btnCustomedZoomIn;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.Button btnZoomPrev;
        private System.Windows.Forms.Button btnZoomNext;
        private System.Windows.Forms.Button btnZoomFullExtent;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblX;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.Label lblScale;
        private System.Windows.Forms.Label lblYValue;
        private System.Windows.Forms.Label lblXValue;
        private System.Windows.Forms.Label lblScaleValue;
        private System.Windows.Forms.ToolTip toolTips;
    }
}
