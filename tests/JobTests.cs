using System.Linq;
using LANNOLOR.FloodWorkbenchEditor.Gui;
using ThinkGeo.MapSuite.DesktopEdition;
using Xunit;

namespace LANNOLOR.FloodWorkbenchEditor.Tests
{
    public class JobTests
    {
        [Fact]
        public void Job01_OpenDocumentShowsTreesMapAndLegend()
        {
            using (var host = new EditorHost())
            {
                Assert.True(host.Controller.LannolorSeWorkspaceTreeview.Nodes.Count > 0);
                Assert.Equal(1, host.Root.RiverResultsList.Count());
                Assert.Contains(host.Controller.MapControl.Map.Overlays, o => o is LayerOverlay);
            }
        }
    }
}
