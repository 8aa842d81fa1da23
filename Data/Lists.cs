/*
 * Builds the nine file lists of the workbench on one generic base. The base ties each list to its
 * element type, its titles, its view class names and an optional map symbology. It validates rows
 * and duplicate IDs, keeps visibility slot 3 in step with the symbology's ShowSymbol, and reads or
 * writes its own document element as a Symbology child followed by one child per row. Each
 * concrete list supplies only its names, its default symbology and CreateElement. Adding or
 * removing rows flags the root document modified, except while a document loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using LANNOLOR.SetupEditorEx.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Data
{
    /// <summary>
    /// Common part of the nine file lists: titles and view class names per tree, validation of the
    /// elements, the map-object visibility slot (3) kept in the symbology, and the document element
    /// (one child element per list element).
    /// </summary>
    public abstract class FloodListPfs<T> : LannolorSEPfsListBase<T>, IDocumentNode where T : FloodObjectBase
    {
        private readonly string title, elementName, itemElementName, tabularClass, propertyClass, symbologyTabularClass;
        private readonly SymbologyStylePropertyPfs symbology;

        protected FloodListPfs(RootPfs root, string title, string elementName, string itemElementName,
            string tabularClass, string propertyClass, SymbologyStylePropertyPfs symbology = null, string symbologyTabularClass = null)
        {
            Root = root;
            this.title = title;
            this.elementName = elementName;
            this.itemElementName = itemElementName;
            this.tabularClass = tabularClass;
            this.propertyClass = propertyClass;
            this.symbology = symbology;
            this.symbologyTabularClass = symbologyTabularClass;
            // Sets the same text for the data and symbology trees. Slot 0 (data tree) is always
            // shown, while slot 1 (symbology tree) is shown only when the list has a symbology.
            RootPfs.Titles(this, title, title);
            SetVisible(0, true);
            if (symbology != null) SetVisible(1, true);
        }

        public RootPfs Root { get; private set; }

        /// <summary>An added or removed row flags the document modified.</summary>
        protected override void OnListChanged()
        {
            // The root ignores this while a document is loading, so the Add and Remove calls in
            // ReadXml do not flag the document.
            if (Root != null) Root.SetModified();
        }

        /// <summary>Creates an element of this list (not yet added).</summary>
        protected abstract T CreateElement();

        public SymbologyStylePropertyPfs MapSymbology { get { return symbology; } }

        public override string GetDlgRuntimeClassName(int nidd)
        {
            // View index 0 gets the list's tabular control, and index 1 gets the symbology control
            // only when one was given; otherwise the base decides.
            if (nidd == 0) return tabularClass;
            if (nidd == 1 && symbologyTabularClass != null) return symbologyTabularClass;
            return base.GetDlgRuntimeClassName(nidd);
        }

        public override string GetPropertyViewRuntimeClassName(int nidd)
        {
            if (nidd == 0) return propertyClass;
            if (nidd == 1 && symbology != null) return "GeneralSymbolPropertyControl";
            return base.GetPropertyViewRuntimeClassName(nidd);
        }

        /// <summary>Slot 3 (map objects visible) is the symbology's ShowSymbol when the list has one.</summary>
        public override bool GetVisible(int index)
        {
            // Lists without a symbology keep slot 3 in the base like any other slot.
            return index == 3 && symbology != null ? symbology.ShowSymbol : base.GetVisible(index);
        }

        public override void SetVisible(int index, bool visible)
        {
            // The base is updated as well, so after a set both stores hold the same value.
            if (index == 3 && symbology != null) symbology.ShowSymbol = visible;
            base.SetVisible(index, visible);
        }

        protected override void ValidateCore(int nidd, IList<string> messages)
        {
            // Only the data tree (0) is validated. Each row first reports its own file problems;
            // then non-empty IDs are checked for repeats, with one message per extra occurrence,
            // so three rows with ID A give two messages. Empty IDs are never counted as
            // duplicates.
            if (nidd != 0) return;
            HashSet<string> ids = new HashSet<string>();
            foreach (T item in this)
            {
                item.ValidateElement(title, messages);
                if (item.ID.Length > 0 && !ids.Add(item.ID))
                    messages.Add(string.Format("{0} {1}: the ID is used more than once.", title, item.ID));
            }
        }

        string IDocumentNode.ElementName { get { return elementName; } }

        /// <summary>Reads the elements into the existing ones in order (keeping their ObjectIDs), adding or removing the rest.</summary>
        void IDocumentNode.ReadXml(XElement e)
        {
            // A missing Symbology child is replaced by an empty element, so the symbology's reader
            // always runs.
            if (symbology != null) symbology.ReadXml(e.Element("Symbology") ?? new XElement("Symbology"));
            List<XElement> rows = e.Elements(itemElementName).ToList();
            // existing is a copy, so removing from the list below does not disturb it. Rows are
            // matched by position: row i reuses element i, extra rows create and add new elements,
            // and elements past the row count are removed from the end. For example, 3 elements
            // and 2 rows update the first two and remove the third.
            List<T> existing = this.ToList();
            for (int i = 0; i < rows.Count; i++)
            {
                T item = i < existing.Count ? existing[i] : CreateElement();
                item.ReadXml(rows[i]);
                if (i >= existing.Count) Add(item);
            }
            for (int i = existing.Count - 1; i >= rows.Count; i--) Remove(existing[i]);
            T first = this.FirstOrDefault();
            // If the current selection is no longer in the list, the first element becomes
            // current; an empty list leaves CurrentObjectID as it is.
            if (first != null && this[CurrentObjectID] == null) CurrentObjectID = first.ObjectID;
        }

        void IDocumentNode.WriteXml(XElement e)
        {
            if (symbology != null)
            {
                // The Symbology child is written before the rows, in the shape ReadXml expects.
                XElement s = new XElement("Symbology");
                symbology.WriteXml(s);
                e.Add(s);
            }
            foreach (T item in this)
            {
                XElement row = new XElement(itemElementName);
                item.WriteXml(row);
                e.Add(row);
            }
        }
    }

    /// <summary>
    /// River results and cross sections draw with a polyline symbology edited through the polyline
    /// tabular control.
    /// </summary>
    public class RiverResultsListPfs : FloodListPfs<RiverResultsPfs>, IMapObjectSymbology
    {
        public RiverResultsListPfs(RootPfs root)
            : base(root, "River Results", "RiverResults", "RiverResult", "RiverResultsControl", "RiverResultPropertyControl",
                   new PolylineSymbologyStylePfs(root, Color.Blue, 2f), "PolylineSymbolTabularControl") { HelpTopicId = 1004; }
        protected override RiverResultsPfs CreateElement() { return new RiverResultsPfs(Root); }
    }

    public class CartesianGridListPfs : FloodListPfs<CartesianFloodPlainResultsPfs>
    {
        public CartesianGridListPfs(RootPfs root)
            : base(root, "Result Grids", "ResultGrids", "ResultGrid", "CartesianGridControl", "CartesianGridPropertyControl") { HelpTopicId = 1005; }
        protected override CartesianFloodPlainResultsPfs CreateElement() { return new CartesianFloodPlainResultsPfs(Root); }
    }

    public class FlexibleMeshListPfs : FloodListPfs<FlexibleMeshResultsPfs>
    {
        public FlexibleMeshListPfs(RootPfs root)
            : base(root, "Result Meshes", "ResultMeshes", "ResultMesh", "FlexibleMeshControl", "FlexibleMeshPropertyControl") { HelpTopicId = 1006; }
        protected override FlexibleMeshResultsPfs CreateElement() { return new FlexibleMeshResultsPfs(Root); }
    }

    public class CartesianGridTopoListPfs : FloodListPfs<CartesianGridPfs>
    {
        public CartesianGridTopoListPfs(RootPfs root)
            : base(root, "Terrain Grids", "TerrainGrids", "TerrainGrid", "CartesianGridTopoControl", "CartesianGridTopoPropertyControl") { HelpTopicId = 1007; }
        protected override CartesianGridPfs CreateElement() { return new CartesianGridPfs(Root); }
    }

    public class FlexibleMeshTopoListPfs : FloodListPfs<FlexibleMeshPfs>
    {
        public FlexibleMeshTopoListPfs(RootPfs root)
            : base(root, "Terrain Meshes", "TerrainMeshes", "TerrainMesh", "FlexibleMeshTopoControl", "FlexibleMeshTopoPropertyControl") { HelpTopicId = 1008; }
        protected override FlexibleMeshPfs CreateElement() { return new FlexibleMeshPfs(Root); }
    }

    public class AdditionalFloodedAreaListPfs : FloodListPfs<AdditionalFloodedAreaPfs>
    {
        public AdditionalFloodedAreaListPfs(RootPfs root)
            : base(root, "Additional Flooded Areas", "AdditionalFloodedAreas", "AdditionalFloodedArea", "AdditionalAreaControl", "AdditionalAreaPropertyControl") { HelpTopicId = 1009; }
        protected override AdditionalFloodedAreaPfs CreateElement() { return new AdditionalFloodedAreaPfs(Root); }
    }

    public class CrossSectionListPfs : FloodListPfs<CrossSectionsPfs>, IMapObjectSymbology
    {
        public CrossSectionListPfs(RootPfs root)
            : base(root, "Cross Sections", "CrossSections", "CrossSection", "CrossSectionControl", "CrossSectionPropertyControl",
                   new PolylineSymbologyStylePfs(root, Color.Red, 1f), "PolylineSymbolTabularControl") { HelpTopicId = 1010; }
        protected override CrossSectionsPfs CreateElement() { return new CrossSectionsPfs(Root); }
    }

    public class DikeListPfs : FloodListPfs<DikesPfs>, IMapObjectSymbology
    {
        public DikeListPfs(RootPfs root)
            : base(root, "Dikes", "Dikes", "Dike", "DikesControl", "DikesPropertyControl",
                   new PolygonSymbologyStylePfs(root, Color.FromArgb(160, Color.SaddleBrown), Color.SaddleBrown), "GeneralSymbolTabularControl") { HelpTopicId = 1011; }
        /// <summary>
        /// New rows are given the list's symbology, so every dike created here shares one style
        /// object; other elements fall back to the list through ListSymbology.
        /// </summary>
        protected override DikesPfs CreateElement() { return new DikesPfs(Root) { MapSymbology = MapSymbology }; }
    }

    public class BuildingListPfs : FloodListPfs<BuildingsPfs>, IMapObjectSymbology
    {
        public BuildingListPfs(RootPfs root)
            : base(root, "Buildings", "Buildings", "Building", "BuildingsControl", "BuildingsPropertyControl",
                   new PolygonSymbologyStylePfs(root, Color.FromArgb(160, Color.DimGray), Color.Black), "GeneralSymbolTabularControl") { HelpTopicId = 1012; }
        /// <summary>
        /// New buildings share the building list's symbology in the same way as dikes.
        /// </summary>
        protected override BuildingsPfs CreateElement() { return new BuildingsPfs(Root) { MapSymbology = MapSymbology }; }
    }
}
