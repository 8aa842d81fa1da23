// Stand-in for the maker's map symbology library (LANNOLOR.MapSuite.UserControls.Symbology*): the symbology interfaces,
// option indexes and the symbol setting view.
using System;
using System.Drawing;
using System.Windows.Forms;
using LANNOLOR.MapSuite.UserControls.Symbology.Data;
using LANNOLOR.MapSuite.UserControls.Symbology.Data.Interface;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.MapSuite.UserControls.Symbology.Data.Interface
{
    public interface ISymbologyProperty { }

    /// <summary>A symbology object that SymbolSettingView can edit.</summary>
    public interface ISymbologyUIControlData { }

    public interface ISymbologyBasicOptionScope
    {
        /// <summary>The layer group's visibility switch.</summary>
        bool ShowSymbol { get; set; }
    }

    public interface ISymbologyPointFeatureStyle
    {
        Color FillColor { get; set; }
        float PointSize { get; set; }
        PointSymbolType PointStyle { get; set; }
        Color OutlineColor { get; set; }
        float OutlineThickness { get; set; }
    }

    // Property-grid row tags: 1 = visible, point options 2..49, label options 200..249.
    public enum BasicSymbologyOptionIndex { VisibleOptionIndex = 1 }
    public enum PointSymbologyOptionIndex { FillColorOptionIndex = 2, PointSizeOptionIndex, PointStyleOptionIndex, LineColorOptionIndex, LineThicknessOptionIndex }
    public enum LabelOptionIndex { VisibleOptionIndex = 200, LabelFieldOptionIndex, FontColorOptionIndex, FontSizeOptionIndex }
}

namespace LANNOLOR.MapSuite.UserControls.Symbology.Data
{
    [Flags] public enum BasicSymbologyOption { PointSymbology = 1, PolylineSymbology = 2 }
    [Flags] public enum BasicSymbolControlFlags { PointAppearance = 1, LineAppearance = 2 }
}

namespace LANNOLOR.MapSuite.UserControls
{
    /// <summary>Base of the setting views: a panel with an Apply button at the bottom that raises ApplyButtonClick.</summary>
    public class ApplySettingViewBase : UserControl
    {
        public event EventHandler ApplyButtonClick;

        public ApplySettingViewBase()
        {
            var apply = new Button { Text = "Apply", Dock = DockStyle.Bottom, Height = 26 };
            apply.Click += (s, e) => { OnApply(); ApplyButtonClick?.Invoke(this, EventArgs.Empty); };
            Controls.Add(apply);
        }

        /// <summary>Writes the edited settings back before ApplyButtonClick is raised.</summary>
        protected virtual void OnApply() { }
    }
}

namespace LANNOLOR.MapSuite.UserControls.Symbology
{
    /// <summary>Shows the visibility switch of its SymbologyProperty; Apply writes it back and raises ApplyButtonClick.
    /// Point and line appearance options have no controls here, so switching them off leaves nothing to hide.</summary>
    public class SymbolSettingView : ApplySettingViewBase
    {
        readonly CheckBox showSymbol = new CheckBox { Text = "Show symbol", Dock = DockStyle.Top, Enabled = false };
        ISymbologyUIControlData data;
        bool symbologyEnabled = true;

        public SymbolSettingView()
        {
            Controls.Add(showSymbol);
            showSymbol.BringToFront();
        }

        public ISymbologyUIControlData SymbologyProperty
        {
            get => data;
            set
            {
                data = value;
                var scope = value as ISymbologyBasicOptionScope;
                showSymbol.Checked = scope != null && scope.ShowSymbol;
                showSymbol.Enabled = scope != null && symbologyEnabled;
            }
        }

        public bool SymbologyEnable
        {
            get => symbologyEnabled;
            set { symbologyEnabled = value; showSymbol.Enabled = value && data is ISymbologyBasicOptionScope; }
        }

        /// <summary>Label settings are not part of this view.</summary>
        public bool LabelEnable { get; set; }

        public void EnableSymbologyOptionControl(BasicSymbologyOption options, bool enable) { }
        public void EnableSymbolControl(BasicSymbolControlFlags flags, bool enable) { }

        protected override void OnApply()
        {
            if (data is ISymbologyBasicOptionScope scope && showSymbol.Enabled) scope.ShowSymbol = showSymbol.Checked;
        }
    }
}
