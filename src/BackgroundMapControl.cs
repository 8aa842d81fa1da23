/*
 * Edits a background map settings object through a WinForms panel. A radio group picks no map, a
 * Google map or a shape-file map, a combo box holds the Google map style, and check boxes hold
 * visibility and the shape-file colour ramp. SetDataCore loads the current settings into a binding
 * source and the controls. OnDataChanged writes each user edit back, updates which options are
 * enabled and publishes the change on the "BackgroundMapPfs.General" sync point. That same sync
 * point brings edits made elsewhere back in through OnSynced, which ignores notifications this
 * control raised itself.
 */
using System;
using System.Windows.Forms;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// ËÉåÊôØÂú∞Âõæ
    /// </summary>

    public class BackgroundMapControl : TabularControlBase
    {
        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkVisible;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkColorRamp;
        private System.Windows.Forms.ComboBox cmbGoogleMapStyle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rbShapeFileMap;
        private System.Windows.Forms.RadioButton rbGoogleMap;
        private System.Windows.Forms.RadioButton rbNone;
        /// <summary>
        /// Bound to the settings object in SetDataCore; the check boxes and the combo box bind
        /// through it, while the radio buttons are set by hand.
        /// </summary>
        private System.Windows.Forms.BindingSource backgroundMapBindingSource;

        #region Constructors
        /// <summary>
        /// ÊûÑÈÄ†ÂáΩÊï∞, ÂàùÂßãÂåñÊéß‰ª∂
        /// </summary>
        public BackgroundMapControl()
        {
            InitializeComponent();
            AutoFocus = true;
            // The combo box lists every EnumGoogleMapStyle value, and its SelectedItem is bound to
            // GoogleMapStyle in InitializeComponent, so the stored style selects one of these
            // entries.
            cmbGoogleMapStyle.DataSource =
                Enum.GetValues(typeof(LANNOLOR.FloodWorkbenchEditor.Data.EnumGoogleMapStyle));
        }
        #endregion
        #endregion
        #region Properties

        /// <summary>
        /// Ëé∑ÂæóÊàñËÄÖËÆæÁΩÆÊµÅÂüüËÉåÊôØÂú∞ÂõæÂ±ûÊÄßÊï∞ÊçÆ
        /// </summary>

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
             System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Data.BackgroundMapPfs Pfs
        {
            // Returns null when the stored settings object is not a BackgroundMapPfs, since the
            // cast uses as.
            get { return GetPfs() as Data.BackgroundMapPfs; }
            set { SetPfs(value); }
        }
        #endregion
        #region OverrideMethods
        /// <summary>
        /// ÂàùÂßãÂåñÊéß‰ª∂ÂêåÊ≠•ËßÑÂàô
        /// </summary>
        /// <param name="syncer">SyncPumpÂØπË±°</param>
        protected override void InitSyncRules(LANNOLOR.SetupEditorEx.Gui.SyncPump syncer)
        {
            // Runs from the base class's Controller setter, so the handler is added each time
            // Controller is assigned.
            syncer.SyncPoints["BackgroundMapPfs.General"].Synced += OnSynced;
        }

        /// <summary>
        /// ÂêåÊ≠•ÂáΩÊï∞
        /// </summary>
        /// <param name="sender">ÊéßÂä†Ë∞ÉÁî®ËÄÖ</param>
        /// <param name="context">ÂèÇÊï∞ÂåÖÂê´ÁöÑÊï∞ÊçÆ</param>
        private void OnSynced(object sender, LANNOLOR.SetupEditorEx.Gui.SyncContext context)
        {
            // SyncDataChanges passes this control as sender, so its own edits are not reloaded on
            // top of the values it has just written.
            if (sender == this) return;
            // SetData refreshes the controls only while the page is active (IsActive).
            SetData();
        }

        /// <summary>
        ///  ÊòæÁ§∫ÊéßÂä†‰∫ã‰ª∂
        /// </summary>
        protected override void SetDataCore()
        {
            base.SetDataCore();
            // ÁªëÂÆöÊï∞ÊçÆ
            backgroundMapBindingSource.DataSource = Pfs;
            // Pushes the new object's values into the bound controls; false means the property
            // list itself is unchanged.
            backgroundMapBindingSource.ResetBindings(false);
            // Radio buttons carry no binding, so the stored MapType is shown by checking the
            // matching button; a value outside the three cases leaves the radio buttons as they
            // were.
            switch (Pfs.MapType)
            {
                case Data.EnumBackgroundMapType.None:
                    rbNone.Checked = true;
                    break;
                case Data.EnumBackgroundMapType.GoogleMap:
                    rbGoogleMap.Checked = true;
                    break;
                case Data.EnumBackgroundMapType.ShapeFileMap:
                    rbShapeFileMap.Checked = true;
                    break;
            }
            // The style choice applies only to Google maps and the colour ramp only to shape-file
            // maps, so each is enabled only while its map type is selected.
            cmbGoogleMapStyle.Enabled = rbGoogleMap.Checked;
            chkColorRamp.Enabled = rbShapeFileMap.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region EventHandlers
        private void OnDataChanged(object sender, EventArgs e)
        {
            // Writes the control's bound value into the settings object now rather than waiting
            // for the binding's own update, so Pfs already holds the edit when it is synced; radio
            // buttons have no bindings and skip this step.
            if ((sender as Control).DataBindings.Count > 0)
                (sender as Control).DataBindings[0].WriteValue();

            if (sender is RadioButton)
            {
                var rb = sender as RadioButton;
                // The Tags "0", "1" and "2" are set on rbNone, rbGoogleMap and rbShapeFileMap in
                // InitializeComponent and map to None, GoogleMap and ShapeFileMap.
                switch (rb.Tag as string)
                {
                    case "0":
                        Pfs.MapType = Data.EnumBackgroundMapType.None;
                        break;
                    case "1":
                        {
                            // ‰ΩøÁî®GoogleMapÂÝÖÂ¢ûÈïøÂä†ÂúÜÂúàÊ®°Âºè
                            if (!LANNOLOR.Projections.MapProjection.AreIdentical(
                                Controller.Root.CoordinateSystem.MapProjection,
                                LANNOLOR.Projections.MapProjection.GoogleMapProjectionString))
                            {
                                // A Google map requires the model's coordinate system to match the
                                // Google map projection; otherwise the user is warned and the
                                // choice falls back to a shape-file map, with the radio button
                                // moved to match.
                                System.Windows.Forms.MessageBox.Show(
                                    LANNOLOR.FloodWorkbenchEditor.Gui.Properties.Resources.Msg_SphereMercatorRequired,
                                    LANNOLOR.FloodWorkbenchEditor.Gui.Properties.Resources.Flood_Workbench,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                                rbShapeFileMap.Checked = true;
                                Pfs.MapType = Data.EnumBackgroundMapType.ShapeFileMap;
                                break;
                            }
                            Pfs.MapType = Data.EnumBackgroundMapType.GoogleMap;
                            break;
                        }
                    case "2":
                        Pfs.MapType = Data.EnumBackgroundMapType.ShapeFileMap;
                        break;
                    default:
                        // Reached only for a radio button with an unknown Tag, and returns before
                        // enabling or syncing anything.
                        return;
                }
            }
            // Reached for check box and combo box edits as well as radio buttons, so every edit
            // also reaches the sync step.
            cmbGoogleMapStyle.Enabled = rbGoogleMap.Checked;
            chkColorRamp.Enabled = rbShapeFileMap.Checked;
            // ÂêåÊ≠•
            SyncDataChanges();
        }
        #endregion

        #region Methods

        private void SyncDataChanges()
        {
            // Publishes the whole settings object with this control as sender, which lets OnSynced
            // skip the update in this control.
            Controller.Syncer.RunSynced("BackgroundMapPfs.General", this, Pfs);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The binding source starts with the BackgroundMapPfs type so bindings resolve before
        /// SetDataCore assigns a real object. Every editable control routes its Click or
        /// SelectionChangeCommitted event to OnDataChanged.
        /// </summary>
        private void InitializeComponent()
        {
            var resources =
                new System.ComponentModel.ComponentResourceManager(typeof(BackgroundMapControl));
            this.chkVisible = new System.Windows.Forms.CheckBox();
            this.backgroundMapBindingSource = new System.Windows.Forms.BindingSource();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkColorRamp = new System.Windows.Forms.CheckBox();
            this.cmbGoogleMapStyle = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rbShapeFileMap = new System.Windows.Forms.RadioButton();
            this.rbGoogleMap = new System.Windows.Forms.RadioButton();
            this.rbNone = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.backgroundMapBindingSource)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkVisible
            // 
            resources.ApplyResources(this.chkVisible, "chkVisible");
            this.chkVisible.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.backgroundMapBindingSource, "MapVisible", true));
            this.chkVisible.Name = "chkVisible";
            this.chkVisible.UseVisualStyleBackColor = true;
            this.chkVisible.Click += new System.EventHandler(this.OnDataChanged);
            // 
            // backgroundMapBindingSource
            // 
            this.backgroundMapBindingSource.DataSource = typeof(LANNOLOR.FloodWorkbenchEditor.Data.BackgroundMapPfs);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.chkColorRamp);
            this.groupBox1.Controls.Add(this.cmbGoogleMapStyle);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.rbShapeFileMap);
            this.groupBox1.Controls.Add(this.rbGoogleMap);
            this.groupBox1.Controls.Add(this.rbNone);
            this.groupBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkColorRamp
            // 
            resources.ApplyResources(this.chkColorRamp, "chkColorRamp");
            this.chkColorRamp.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.backgroundMapBindingSource, "ShapeFileColorRamp", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkColorRamp.Name = "chkColorRamp";
            this.chkColorRamp.UseVisualStyleBackColor = true;
            this.chkColorRamp.Click += new System.EventHandler(this.OnDataChanged);
            // 
            // cmbGoogleMapStyle
            // 
            this.cmbGoogleMapStyle.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.backgroundMapBindingSource, "GoogleMapStyle", true));
            this.cmbGoogleMapStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGoogleMapStyle.FormattingEnabled = true;
            resources.ApplyResources(this.cmbGoogleMapStyle, "cmbGoogleMapStyle");
            this.cmbGoogleMapStyle.Name = "cmbGoogleMapStyle";
            this.cmbGoogleMapStyle.SelectionChangeCommitted += new System.EventHandler(this.OnDataChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbShapeFileMap
            // 
            resources.ApplyResources(this.rbShapeFileMap, "rbShapeFileMap");
            this.rbShapeFileMap.Name = "rbShapeFileMap";
            this.rbShapeFileMap.TabStop = true;
            this.rbShapeFileMap.Tag = "2";
            this.rbShapeFileMap.UseVisualStyleBackColor = true;
            this.rbShapeFileMap.Click += new System.EventHandler(this.OnDataChanged);
            // 
            // rbGoogleMap
            // 
            resources.ApplyResources(this.rbGoogleMap, "rbGoogleMap");
            this.rbGoogleMap.Name = "rbGoogleMap";
            this.rbGoogleMap.TabStop = true;
            this.rbGoogleMap.Tag = "1";
            this.rbGoogleMap.UseVisualStyleBackColor = true;
            this.rbGoogleMap.Click += new System.EventHandler(this.OnDataChanged);
            // 
            // rbNone
            // 
            resources.ApplyResources(this.rbNone, "rbNone");
            this.rbNone.Name = "rbNone";
            this.rbNone.TabStop = true;
            this.rbNone.Tag = "0";
            this.rbNone.UseVisualStyleBackColor = true;
            this.rbNone.Click += new System.EventHandler(this.OnDataChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkVisible);
            this.Name = "BackgroundMapControl";
            ((System.ComponentModel.ISupportInitialize)(this.backgroundMapBindingSource)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
