// Stand-in for the host framework LANNOLOR.SetupEditorEx: property grid showing a collection of rows.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace LANNOLOR.SetupEditorEx.Gui
{
    public enum LabelStyle { Normal, Bold }

    /// <summary>Allowed values of a row, shown as a drop-down list; a chosen value keeps its type.</summary>
    public class LannolorSeChoices
    {
        internal readonly ArrayList Values = new ArrayList();
        public LannolorSeChoices(IEnumerable values) { if (values != null) foreach (object v in values) Values.Add(v); }
    }

    /// <summary>One grid row; an expandable row (IsBrowsable) shows its Children below it.</summary>
    public class LannolorSeProperty
    {
        internal LannolorSeProperty(string name, object value, bool isReadOnly, string category, string description, bool visible)
        {
            Name = name; Value = value; ReadOnly = isReadOnly; Category = category; Description = description; Visible = visible;
            ValueType = value == null ? typeof(string) : value.GetType();
            Children = new LannolorSePropertyCollection(this);
        }

        internal readonly bool ReadOnly, Visible;
        internal readonly string Category, Description;
        internal readonly Type ValueType;

        public string Name { get; private set; }
        public object Value { get; set; }
        public object Tag1 { get; set; }
        public object Tag2 { get; set; }
        public LannolorSeProperty Parent { get; set; }
        public LannolorSePropertyCollection Children { get; private set; }
        public bool IsBrowsable { get; set; }
        public LabelStyle BrowsableLabelStyle { get; set; }
        public LannolorSeChoices Choices { get; set; }
        public UITypeEditor CustomEditor { get; set; }
        public TypeConverter CustomTypeConverter { get; set; }
        /// <summary>Evaluated on every refresh; false hides the row.</summary>
        public Func<LannolorSeProperty, bool> IsVisibleDelegate { get; set; }

        internal bool Shown { get { return Visible && (IsVisibleDelegate == null || IsVisibleDelegate(this)); } }
    }

    /// <summary>Rows of the grid (or of an expandable row); the grid shows it through a custom type descriptor.</summary>
    public class LannolorSePropertyCollection : CollectionBase, ICustomTypeDescriptor
    {
        private readonly LannolorSeProperty owner;

        internal LannolorSePropertyCollection(LannolorSeProperty owner) { this.owner = owner; }

        public LannolorSeProperty Add(string name, object value, bool isReadOnly, string category, object description, bool visible)
        {
            var p = new LannolorSeProperty(name, value, isReadOnly, category, description == null ? null : description.ToString(), visible) { Parent = owner };
            List.Add(p);
            return p;
        }

        public LannolorSeProperty Add(string name, object value, bool isReadOnly, string category, string description)
        {
            return Add(name, value, isReadOnly, category, (object)description, true);
        }

        public LannolorSeProperty Find(Predicate<LannolorSeProperty> match) { return InnerList.Cast<LannolorSeProperty>().FirstOrDefault(p => match(p)); }

        internal PropertyDescriptorCollection Descriptors()
        {
            return new Rows(InnerList.Cast<LannolorSeProperty>().Where(p => p.Shown)
                .Select(p => (PropertyDescriptor)new LannolorSePropertyDescriptor(p)).ToArray());
        }

        /// <summary>Rows stay in the order they were added: sorting returns the same collection.</summary>
        private class Rows : PropertyDescriptorCollection
        {
            public Rows(PropertyDescriptor[] rows) : base(rows, true) { }
            public override PropertyDescriptorCollection Sort() { return this; }
            public override PropertyDescriptorCollection Sort(IComparer comparer) { return this; }
            public override PropertyDescriptorCollection Sort(string[] names) { return this; }
            public override PropertyDescriptorCollection Sort(string[] names, IComparer comparer) { return this; }
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) { return Descriptors(); }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() { return Descriptors(); }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }
        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return new TypeConverter(); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return null; }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return null; }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return null; }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return EventDescriptorCollection.Empty; }
    }

    /// <summary>
    /// Descriptor of one row: reads and writes CustomProperty.Value (edits converted to the row's own
    /// type). An expandable row's value is the row itself, so that its children show below it.
    /// </summary>
    public class LannolorSePropertyDescriptor : PropertyDescriptor
    {
        public LannolorSePropertyDescriptor(LannolorSeProperty property) : base(property.Name ?? string.Empty, null) { CustomProperty = property; }

        public LannolorSeProperty CustomProperty { get; private set; }

        private bool Group { get { return CustomProperty.IsBrowsable; } }
        public override string Category { get { return string.IsNullOrEmpty(CustomProperty.Category) ? base.Category : CustomProperty.Category; } }
        public override string Description { get { return CustomProperty.Description ?? string.Empty; } }
        public override string DisplayName { get { return CustomProperty.Name; } }
        public override Type ComponentType { get { return typeof(LannolorSePropertyCollection); } }
        public override bool IsReadOnly { get { return CustomProperty.ReadOnly || Group; } }
        public override Type PropertyType
        {
            get { return Group ? typeof(LannolorSeProperty) : CustomProperty.Value != null ? CustomProperty.Value.GetType() : CustomProperty.ValueType; }
        }

        public override TypeConverter Converter
        {
            get
            {
                var p = CustomProperty;
                if (Group) return new RowsConverter(p);
                if (p.CustomTypeConverter != null) return p.CustomTypeConverter;
                if (p.Choices != null) return new ChoicesConverter(p.Choices, TypeDescriptor.GetConverter(PropertyType));
                return TypeDescriptor.GetConverter(PropertyType);
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (CustomProperty.CustomEditor != null && editorBaseType == typeof(UITypeEditor)) return CustomProperty.CustomEditor;
            return Group || CustomProperty.Choices != null ? null : TypeDescriptor.GetEditor(PropertyType, editorBaseType);
        }

        public override object GetValue(object component) { return Group ? CustomProperty : CustomProperty.Value; }

        public override void SetValue(object component, object value)
        {
            if (Group) return;
            CustomProperty.Value = Coerce(value, PropertyType);
            OnValueChanged(component, EventArgs.Empty);
        }

        private static object Coerce(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            try
            {
                var c = TypeDescriptor.GetConverter(t);
                if (c.CanConvertFrom(v.GetType())) return c.ConvertFrom(null, CultureInfo.CurrentCulture, v);
                return Convert.ChangeType(v, t, CultureInfo.CurrentCulture);
            }
            catch (Exception) { return v; }
        }

        public override bool CanResetValue(object component) { return false; }
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) { return false; }

        /// <summary>Expands a group row into its visible children; shows the row's Value as its text.</summary>
        private class RowsConverter : TypeConverter
        {
            private readonly LannolorSeProperty row;
            public RowsConverter(LannolorSeProperty row) { this.row = row; }
            public override bool GetPropertiesSupported(ITypeDescriptorContext context) { return true; }
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) { return row.Children.Descriptors(); }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string)) return row.Value == null ? string.Empty : row.Value.ToString();
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        /// <summary>Drop-down list of the choices; text maps back to the choice itself.</summary>
        private class ChoicesConverter : TypeConverter
        {
            private readonly LannolorSeChoices choices;
            private readonly TypeConverter inner;
            public ChoicesConverter(LannolorSeChoices choices, TypeConverter inner) { this.choices = choices; this.inner = inner; }
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) { return new StandardValuesCollection(choices.Values); }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return sourceType == typeof(string) || inner.CanConvertFrom(context, sourceType); }
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                var s = value as string;
                if (s != null)
                    foreach (object c in choices.Values)
                        if (c != null && Text(c, culture) == s) return c;
                return inner.ConvertFrom(context, culture, value);
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string) && value != null) return Text(value, culture);
                return base.ConvertTo(context, culture, value, destinationType);
            }
            private static string Text(object v, CultureInfo culture) { return Convert.ToString(v, culture ?? CultureInfo.CurrentCulture); }
        }
    }

    /// <summary>Converts enum values to display text (camel case split into words) and back.</summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        public LocalizedEnumConverter(Type type) : base(type) { }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && EnumType.IsInstanceOfType(value) && Enum.IsDefined(EnumType, value))
                return Words(value.ToString());
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var s = value as string;
            if (s != null)
                foreach (object v in Enum.GetValues(EnumType))
                    if (string.Equals(Words(v.ToString()), s.Trim(), StringComparison.OrdinalIgnoreCase)) return v;
            return base.ConvertFrom(context, culture, value);
        }

        private static string Words(string name)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '_') { sb.Append(' '); continue; }
                if (i > 0 && char.IsUpper(c) && name[i - 1] != '_' &&
                    (!char.IsUpper(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1])))) sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    /// <summary>Property grid showing its Item rows when ShowCustomProperties is true.</summary>
    public class LannolorSePropertyGrid : PropertyGrid
    {
        private readonly LannolorSePropertyCollection item = new LannolorSePropertyCollection(null);
        private readonly Label title = new Label(), description = new Label();
        private ToolStrip toolStrip;
        private bool showCustom;

        public LannolorSePropertyCollection Item { get { return item; } }

        public bool ShowCustomProperties
        {
            get { return showCustom; }
            set { showCustom = value; if (value) SelectedObject = item; }
        }

        /// <summary>Name of the selected row.</summary>
        public Label DocCommentTitle { get { return title; } }
        /// <summary>Description of the selected row.</summary>
        public Label DocCommentDescription { get { return description; } }
        public Image DocCommentImage { get; set; }

        /// <summary>The grid's own toolbar.</summary>
        public ToolStrip ToolStrip
        {
            get
            {
                if (toolStrip == null)
                    toolStrip = Controls.OfType<ToolStrip>().FirstOrDefault() ?? new ToolStrip();
                return toolStrip;
            }
        }

        protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
        {
            var d = e.NewSelection == null ? null : e.NewSelection.PropertyDescriptor;
            title.Text = d == null ? string.Empty : d.DisplayName;
            description.Text = d == null ? string.Empty : d.Description;
            base.OnSelectedGridItemChanged(e);
        }
    }
}
