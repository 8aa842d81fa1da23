/*
 * Acts as the base user control for the editor's pages, holding the GUI controller, the settings
 * object a page edits and whether the page is active. Assigning Controller calls InitSyncRules so
 * a subclass can subscribe to sync points. SetData then refreshes the page through SetDataCore,
 * but only while IsActive is true. Help lookups go through IHelpProvider to GetHelpTopicID, which
 * walks up the settings object's Parent chain for a topic id.
 */
using System.ComponentModel;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// ÊâÄÊúâ‰∏∫FloodWorkbenchÁ®ãÂ∫èÂºÄÂèëÁöÑÁïåÈù¢ÊéßÂä†ÂøÖÈ°ªÁªßÊâøËØ•Á±ª„ÄÇÊ≠§ÊÄßÁ±ª‰∏∫ÊâÄÊúâFWÊéßÂä†ÂÆö‰πâ‰∫ÜÂü∫Á°ÄÂèòÈáè„ÄÇ
    /// </summary>
    public class TabularControlBase : UserControl, IHelpProvider
    {
        private FloodWorkbenchEditorGuiController controller;
        private LANNOLOR.SetupEditorEx.Data.LannolorSePfsBase pfs;
        private System.ComponentModel.IContainer components;

        #region Constructors
        public TabularControlBase()
        {
            InitializeComponent();
            // Subclasses such as BackgroundMapControl set AutoFocus to true after this base
            // constructor has run.
            AutoFocus = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Â¶ÇÊûúÊéßÂä†ÁöÑÈ°µÈù¢Â§Ñ‰∫éÊøÄÊ¥ªÁä∂ÊÄÅÔºåÂàôËØ•Â±ûÊÄßËÆæ‰∏∫TrueÔºåÂê¶Âàô‰∏∫False,Ë°®Á§∫ÂΩìÂâçÈ°µÈù¢Êú™ÈÄâ‰∏≠
        /// </summary>
        [DefaultValue(false)]
        public bool IsActive { get; set; }

        /// <summary>
        /// ÈÄöÂ∏∏È°µÈù¢Á¨¨‰∏ÄÊ¨°ÊòæÁ§∫Êó∂ÔºåÂÖâÊ†áÁöÑÂÆö‰ΩçÈóÆÈ¢òÊó†Ê≥ïËß£ÂÜ≥„ÄÇÂ¶ÇÊûúÊ≠§Â±ûÊÄß‰∏∫TrueÊó∂Ôºå
        /// ÁïåÈù¢ÂºπÂá∫Êó∂ÔºåÊéßÂä†Âú®Ë°®Ê†º‰ΩçÁΩÆÁöÑÂÖâÊ†á‰ºöË¢´Ëá™Âä®ÂÆö‰Ωç
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool AutoFocus { get; protected set; }
        #endregion

        #region InterfaceImplementation: IHelpProvider
        bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
        {
            // A topic id of -1 means none was found, and the method then reports false.
            helpID = GetHelpTopicID();
            return helpID != -1;
        }
        #endregion

        #region Methods-GetData/SetData

        /// <summary>
        /// ÊâÄÊúâÊéßÂä†ÊâòÁÆ°ÁöÑÊéßÂà∂Âô®
        /// </summary> 
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public virtual FloodWorkbenchEditorGuiController Controller
        {
            get { return controller; }
            set
            {
                // The value must be non-null, since its Syncer is read at once; each assignment
                // calls InitSyncRules again.
                controller = value;
                InitSyncRules(controller.Syncer);
            }
        }

        /// <summary>
        /// ÈáçËΩΩÊ≠§ÂáΩÊï∞ÔºåÊèê‰æõÊéßÂä†‰∏éÂÖ∂‰ªñÊéßÂä†ÁöÑÊï∞ÊçÆÂêåÊ≠•Êú∫Âà∂
        /// </summary> 
        protected virtual void InitSyncRules(LANNOLOR.SetupEditorEx.Gui.SyncPump syncer)
        {
        }

        /// <summary>
        /// Ê≠§Â±ûÊÄßÂè™ËÉΩÂ∫èÂàóÂåñ‰∏∫ÊåáÂÆöEnumÔºåÂæÖÈáçÂ§çËÆæËÆ°
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        public LANNOLOR.SetupEditorEx.Data.LannolorSePfsBase Pfs
        {
            // Routed through the virtual GetPfs and SetPfs so that subclasses can narrow or filter
            // the stored object.
            get { return GetPfs(); }
            set { SetPfs(value); }
        }

        /// <summary>
        /// ÈáçËΩΩÊ≠§ÂáΩÊï∞ÔºåÊèê‰æõ‰º†ÂÖ•Êï∞ÊçÆPFSÁöÑÁªÜÂåñ
        /// </summary>
        protected virtual LANNOLOR.SetupEditorEx.Data.LannolorSePfsBase GetPfs()
        {
            return pfs;
        }

        /// <summary>
        /// ÈáçËΩΩÊ≠§ÂáΩÊï∞ÔºåÊèê‰æõËèúÂçïÈ°πÂíåÊúâÂÖ≥ËÅîÁöÑÊéßÂä†‰∏éÊï∞ÊçÆÁöÑÂêåÊ≠•Êú∫Âà∂
        /// </summary> 
        protected virtual void SetPfs(LANNOLOR.SetupEditorEx.Data.LannolorSePfsBase val)
        {
            // A null value is ignored and the previous object is kept.
            if (val == null) return;
            pfs = val;
        }

        /// <summary>
        /// ÈáçËΩΩÊ≠§ÂáΩÊï∞ÔºåÊèê‰æõÊéßÂä†Âú®Ê≠§‰∏ä‰∏ãÊñáÁî®Êà∑ÊåâÊåâÈîÆ‰ΩìÁ≥ªÁªü‰º†ÈÄíÁöÑÈáçËΩΩÊåâÈîÆÈó®Á¥¢
        /// ÈÄöÂ∏∏Â§ßÈóÆÈ¢òÂùáÂú®ËøôÈáåÂ±ïÂºÄÔºåÂèØ‰ª•‰ª•‰æø‰∏éHelpËµÑÊñôÁõ∏ÂØπÂ∫î
        /// </summary> 
        protected virtual int GetHelpTopicID()
        {
            var helpNode = Pfs;
            // The walk stops at the first visible node or the first node with a non-negative topic
            // id. Example: a hidden page with id -1 whose hidden parent has id 42 returns 42. A
            // visible node returns its own id even when that id is negative, and running off the
            // top of the chain returns -1.
            while (helpNode != null && !helpNode.GetVisible(LANNOLOR.SetupEditorEx.Data.PfsModuleIdent.None))
            {
                if (helpNode.HelpTopicId >= 0)
                    break;
                helpNode = helpNode.Parent;
            }
            return helpNode == null ? -1 : helpNode.HelpTopicId;
        }

        /// <summary>
        /// ÁîüÊàêIsActiveÁ±ªÂ±ûÊÄßÔºåÊîØÊåÅÂØπÂΩìÂâçÈ°µÈù¢‰∏ÄÂ§á‰ø°ÊÅØÂêåÊ≠•Êú∫Âà∂
        /// </summary> 
        public void SetData()
        {
            // Inactive pages skip the refresh, so sync notifications that arrive while a page is
            // hidden do not update its controls.
            if (IsActive)
                SetDataCore();
        }

        /// <summary>
        /// ÈáçËΩΩÊ≠§ÂáΩÊï∞ÔºåÂêåÊ≠•Ê≠§È°µÈù¢ÈúÄË¶ÅÊòæÁ§∫Ê≠§Áî®Êà∑ÁïåÈù¢ÁöÑÊï∞ÊçÆ
        /// </summary> 
        protected virtual void SetDataCore()
        {
        }

        #endregion

        #region OverridableMethod: Dispose

        /// <summary>
        /// ÈáçËΩΩÊ≠§ÂáΩÊï∞ÔºåÁî®‰∫éÂΩì‰∏çÂÜç‰ΩøÁî®ÊòæÁ§∫ÂÜÖÂÆπÂêéÊÅ¢Â§çÂÜÖÂ≠òÂç†Áî®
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

        #region Component Designer generated code

        /// <summary>
        /// Applies the localised resources for the control itself; no child controls are created
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources =
                new System.ComponentModel.ComponentResourceManager(typeof(TabularControlBase));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TabularControlBase";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
