/*
 * Interactive overlay that can be switched into a one-shot track-zoom mode. Setting TrackZoom to
 * true turns off panning and the normal drag mode. The next mouse down then marks the drag key as
 * held without Shift. The following mouse up switches the mode off, which restores default panning
 * with Shift-drag.
 */
using System.Windows.Forms;
using ThinkGeo.MapSuite.DesktopEdition;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class MapZoomOverlay: ExtentInteractiveOverlay
    {
        private bool _TrackZoom;
        public bool TrackZoom
        {
            get { return _TrackZoom; }
            set
            { 
                _TrackZoom = value;
                if (_TrackZoom)
                {
                    PanMode = MapPanMode.Disabled;
                    LeftClickDragMode = MapLeftClickDragMode.Disabled;
                    LeftClickDragKey = Keys.None;
                }
                else
                {
                    PanMode = MapPanMode.Default;
                    LeftClickDragMode = MapLeftClickDragMode.Default;
                    LeftClickDragKey = Keys.Shift;
                }
            }
        }

        public MapZoomOverlay()
        {
            // Assigned through the property so the default pan mode and the Shift drag key are
            // applied at creation.
            TrackZoom = false;
        }

        protected override InteractiveResult MouseDownCore(InteractionArguments interactionArguments)
        {
            var result = base.MouseDownCore(interactionArguments);
            if (TrackZoom)
                PanAndTrackZoomState.IsLeftClickDragKeyPressed = true;
            return result;
        }

        protected override InteractiveResult MouseUpCore(InteractionArguments interactionArguments)
        {
            var result = base.MouseUpCore(interactionArguments);
            if (TrackZoom)
                TrackZoom = false;
            return result;
        }
    }
}
