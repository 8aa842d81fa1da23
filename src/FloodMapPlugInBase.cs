/*
 * Serves as the base for map plug-ins that each own one overlay on a ThinkGeo map control and keep
 * it in step with the editor's model. The constructor stores the GUI controller. Initialize then
 * records the parent plug-in and map control, calls InitMapData so the subclass can build its
 * overlay, registers sync handlers, and forces a first load by calling OnProjectionChanged with
 * the current coordinate system. Whenever the "CoordSys.Projection" sync point fires from another
 * sender, the plug-in reloads its map objects and refreshes its overlay. Helpers look up other
 * plug-ins' overlays, convert mouse buttons, compare shapes by X coordinate and search the
 * overlay's layers.
 */
using System;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.Projections;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// FloodWorkbench PlugInÂü∫Á±ª
    /// </summary>
    public class FloodMapPlugInBase
    {
        /// <summary>
        /// Set in the constructor; Initialize reads its Syncer and Root, so it must be non-null
        /// before Initialize runs.
        /// </summary>
        protected FloodWorkbenchEditorGuiController _controller;

        #region Properties
        /// <summary>
        /// PlugIn ÂêçÁß∞
        /// </summary>
        public string Name { get; protected set; }
        /// <summary>
        /// Ê†áÁ≠æÊú¨Ë∫´ÊâÄÂ±ûÁöÑÁà∂Á∫ßPlugInÁöÑÂêçÁß∞(ÂåÖÂê´Ôºå‰ΩÜ‰∏ç‰ªÖÂåÖÊã¨Ôºå‰ª•ÂèäMapCtrlÂíåMap)
        /// </summary>
        public FloodMapPlugInBase Outer { get; protected set; }
        /// <summary>
        /// Map ÊéßÂà∂Âô®
        /// </summary>
        public IMapControl MapCtrl { get; protected set; }
        /// <summary>
        /// Map overlay
        /// </summary>
        public Overlay Overlay { get; protected set; }
        /// <summary>
        /// PFS ÂØπË±°ÔºàÂ¶ÇÊûúÊúâÁöÑËØùÔºâ
        /// </summary>
        public LANNOLOR.SetupEditorEx.Data.LannolorSePfsBase Pfs { get; protected set; }
        /// <summary>
        /// ‰∏ñÁïåÂùêÊÝáÊû/// </summary>
        public virtual RectangleShape WorldExtent
        {
            // The base returns a new empty rectangle on every call; subclasses override it to give
            // a real extent.
            get { return new RectangleShape(); }
        }

        #endregion

        /// <summary>
        /// Call after construction. The order matters: InitMapData may use MapCtrl and Outer, and
        /// the final projection call only loads objects when InitMapData has set Overlay to a
        /// LayerOverlay.
        /// </summary>
        public void Initialize(FloodMapPlugInBase outer, IMapControl mapCtrl)
        {
            if (mapCtrl == null) throw new ArgumentNullException("mapCtrl is null");

            Outer = outer;
            MapCtrl = mapCtrl;
            InitMapData();
            InitSyncRules(_controller.Syncer);
            // A null sender never equals this, so the handler's self-check passes and the first
            // load runs with the model's current coordinate system.
            OnProjectionChanged(null,
                new SyncContext("CoordSys.Projection", _controller.Root.CoordinateSystem));
        }


        #region Methods
        public FloodMapPlugInBase(FloodWorkbenchEditorGuiController controller)
        {
            // Name is the runtime type's name, so a subclass named RiverPlugIn gets "RiverPlugIn".
            Name = GetType().Name;
            _controller = controller;
        }

        /// <summary>
        /// When you want to give new format to the existing name.
        /// </summary>
        protected string FormatOverlayName(string name)
        {
            // For example, "Rivers" becomes "Rivers_Overlay".
            return string.Format("{0}_Overlay", name);
        }

        #region Overridable
        /// <summary>
        /// ÈáçËΩΩÊ≠§ÊñπÊ≥ïÔºåÊîØÊåÅÂú∞ÂõæÊéßÂä†Ê≠£Á°ÆÂèñÂæóÊúâÂÖ≥Êï∞ÊçÆÔºåÊòæÁ§∫Âú∞ÂõæÂØπË±°
        /// </summary>
        protected virtual void InitMapData()
        {
        }

        /// <summary>
        /// ÈáçËΩΩÊ≠§ÊñπÊ≥ïÔºåÊîØÊåÅÁݕúÊúâÂÖ≥ËÅîÁöÑÂØπË±°‰∏éÂú∞ÂõæÊéß‰ª∂‰πãÈó¥Ê≠£Á°ÆÂêåÊ≠•
        /// Ê≥®ÊÑèÔºöÊ≠§Â§ÑÊúÄÂ•ΩÊ≤°ÊúâÁõ¥Êé•Êìç‰ΩúÂú∞ÂõæÊéßÂä†ÔºàÊúâÂÖ≥ÂõæÂ±ÇÔºâÁöÑÊìç‰Ω?
        /// </summary>
        /// <param name="syncer">ÊéßÂä†Èó¥ÊèêÁ§∫ÂíåÈÄöÁü•ÁöÑÂêåÊ≠•Âô®ÂØπË±?/param>
        protected virtual void InitSyncRules(SyncPump syncer)
        {
            // Overrides should call the base so that projection changes still reach
            // OnProjectionChanged.
            syncer.SyncPoints["CoordSys.Projection"].Synced += OnProjectionChanged;
        }

        /// <summary>
        /// You should implement a function such as LoadMapObject(true) when any data model class changes.
        /// </summary>
        public virtual void LoadMapObject(bool force)
        {

        }

        /// <summary>
        /// ÊäïÂΩ±ÂèòÊõ¥ÊòæÁ§∫ÂáΩÊï∞
        /// </summary>
        /// <param name="sender">ÊéßÂä†Ë∞ÉÁî®ËÄÖ</param>
        /// <param name="context">ÊäïÂΩ±‰∏ÄÂ§á‰ø°ÊÅØ</param>
        protected virtual void OnProjectionChanged(object sender, SyncContext context)
        {
            // Skips notifications raised by this plug-in itself.
            if (sender == this) return;

            // ÈáçÊñ∞ËΩΩÂÖ•Âú∞ÂõæÂØπË±°
            var layerOverlay = Overlay as LayerOverlay;
            // A plug-in whose overlay is not a LayerOverlay has nothing to reload.
            if (layerOverlay == null) return;

            var coordSys = context.Param as Data.CoordinateSystemPfs;
            var prj = Util.GetProjection(coordSys);
            // The projection for the incoming coordinate system is opened, if not already open,
            // before LoadMapObject(true) reloads the objects.
            if (!prj.IsOpen)
                prj.Open();
            LoadMapObject(true);
            if (Overlay != null)
                Util.RefreshMap(MapCtrl.Map, Overlay);
        }

        #endregion



        #endregion

        /// <summary>
        /// Ëé∑ÂæóÊñΩÁ≠æÊú¨‰Ωì
        /// ‰∏çÂêåÊñΩÁ≠æÊèê‰æõÊúâÂÖ≥Êé•Âè£Ôºå‰ΩÜ‰∏çÂê¶ËÆ§ÊúâÂÖ≥ÊñΩÁ≠æÁöÑ‰πãÈó¥Á¥ßÂØÜÁöÑ‰æùÈô†ÂÖ≥Á≥ª
        /// </summary>
        /// <param name="pluginName">ÊñΩÁ≠æÂêçÁß∞</param>
        /// <returns>ÊåáÂÆöÊñΩÁ≠æ</returns>
        public Overlay GetOverlayByPluginName(string pluginName)
        {
            var plugIn = _controller.PlugIns[pluginName];
            // Returns null when the lookup yields no plug-in.
            return plugIn == null ? null : plugIn.Overlay;
        }

        /// <summary>
        /// ‰ªéThinkGeoÈº†Ê êÈîÆÂÄºËΩ¨Âà∞Âπ≥Âè∞SystemÈº†Ê є
        /// </summary>
        /// <param name="mb"> ThinkGeoÈº†Ê êÈîÆÂÄ?/param>
        /// <returns>SystemÈº†Ê éÈîÆÂÄ?/returns>
        protected MouseButtons GetMouseButton(MapMouseButton mb)
        {
            // Each ThinkGeo button maps to the WinForms button of the same name; any other value
            // gives MouseButtons.None.
            switch (mb)
            {
                case MapMouseButton.Left:
                    return MouseButtons.Left;
                case MapMouseButton.Right:
                    return MouseButtons.Right;
                case MapMouseButton.Middle:
                    return MouseButtons.Middle;
                case MapMouseButton.XButton1:
                    return MouseButtons.XButton1;
                case MapMouseButton.XButton2:
                    return MouseButtons.XButton2;
                default:
                    return MouseButtons.None;
            }
        }

        /// <summary>
        /// ÈÄöËøáÊ≠§ÂáΩÊï∞Êù•Âà§ÊÝÈº†Ê êÊò•ÂäõÁöÑÁÇππ¢క˙Áña ferÂæóÂú∞Âõæ‰∏äÊêúÁ¥¢ÁöÑÁªìÊûúÊòØÂê¶Á¨¶ÂêàËØÑÊÝ
        /// ÁõÆÂâçÂâ≤ÁöÑÂÆûÈ™åÁÇëªÁÇπÂØπÊ§Ç°ÊÝÔºåÊ≥¢Âú∞Âõæ20Ë±°Â∑¶Âè≥ÊÝÔºåÊ±ÇÊàêÁöÑÁÇπ¬±10000‰πãÈó¥„
        /// </summary>
        /// <param name="p1">Ë¶ÅÂàÍÁöÑÁÇπ</param>
        /// <param name="p2">Ë¶ÅÂàÍÁöÑÁÇπ</param>
        /// <returns>TrueË°®Á§∫Á¨¶ÂêàÈ¢ÑÊúü</returns>
        protected bool ComparePointShape(PointShape p1, PointShape p2)
        {
            // Only X coordinates are compared, against a strict bound: X values 5000 and 14000
            // differ by 9000 and match, while 0 and 10000 do not.
            return Math.Abs(p1.X - p2.X) < 10000;
        }

        protected bool CompareLineShape(LineShape l1, LineShape l2)
        {
            // Compares the first vertices and then the last vertices of the two lines, by X only;
            // vertex counts may differ. Example: first X 0 and 3000 with last X 50000 and 61000
            // give left true and right false, so the result is false.
            double firstX1 = l1.Vertices[0].X, firstX2 = l2.Vertices[0].X;
            bool left = Math.Abs(firstX1 - firstX2) < 10000;

            var c1 = l1.Vertices.Count;
            var c2 = l2.Vertices.Count;
            double lastX1 = l1.Vertices[c1 - 1].X, lastX2 = l2.Vertices[c2 - 1].X;
            bool right = Math.Abs(lastX1 - lastX2) < 10000;
            if (left && right) return true;

            return false;
        }

        /// <summary>
        /// Returns the first layer that match accepts, cast to T. If that layer is not a T, the
        /// result is null and later layers are not checked. Also returns null when the overlay is
        /// not a LayerOverlay.
        /// </summary>
        public T FindLayer<T>(Predicate<Layer> match) where T : Layer
        {
            var layerOverlay = Overlay as LayerOverlay;
            if (layerOverlay == null) return null;

            foreach (var item in layerOverlay.Layers)
            {
                if (match(item))
                    return item as T;
            }
            return null;
        }
    }
}
