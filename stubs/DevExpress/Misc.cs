// Stand-in for the DevExpress UI library: bar items, tab header location, three-state boolean, editor event arguments.
using System;

namespace DevExpress.XtraBars
{
    public class BarItem { }

    public class BarCheckItem : BarItem { }
}

namespace DevExpress.XtraTab
{
    public enum TabHeaderLocation { Top, Bottom, Left, Right } // same order as TabAlignment
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }
}

namespace DevExpress.XtraEditors.Controls
{
    public class ClosedEventArgs : EventArgs { }
}
