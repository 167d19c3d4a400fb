/*
 * Declares the callback shape and the flag enums for calling Win32 window and monitor functions
 * from managed code. Their numeric values follow the native Win32 constants, so each member can be
 * cast and passed straight through as an integer. Several members share a value or are zero, which
 * limits what a flag test on a combined value can tell apart.
 */
using System;
using System.Security.Principal;
using System.Windows;

namespace LorveTro
{
    internal delegate bool EnumMonitorsDelegate(IntPtr hMonitor, IntPtr hdcMonitor,
        ref Win32Rect lprcMonitor, IntPtr dwData);

    /// <summary>
    /// The choice only matters when the window or point lies on no monitor: Null yields no handle,
    /// Primary the primary monitor, Nearest the closest one.
    /// </summary>
    internal enum MonitorDefaultOption : uint
    {
        Null = 0x00000000,
        Primary = 0x00000001,
        Nearest = 0x00000002,
    }

    internal enum MonitorDpiType : uint
    {
        Effective = 0,
        Angular = 1,
        Raw = 2,
        /// <summary>
        /// Default is an alias, so Default and Effective both convert to 0 and print as the same
        /// value.
        /// </summary>
        Default = Effective,
    }
    
    internal enum WindowLongFlags : int
    {
        GWLP_USERDATA = -21,
        GWL_EXSTYLE = -20,
        GWL_STYLE = -16,
        GWLP_ID = -12,
        GWLP_HWNDPARENT = -8,
        GWLP_HINSTANCE = -6,
        GWLP_WNDPROC = -4,
        DWLP_MSGRESULT = 0x0,
        DWLP_DLGPROC = 4,
        DWLP_USER = 8
    }

    [Flags]
    internal enum WindowStyles : uint
    {
        Overlapped = 0x00000000,
        MaximizeBox = 0x00010000,
        /// <summary>
        /// TabStop and MaximizeBox share one bit, as do Group and MinimizeBox, so a flag test
        /// cannot tell which meaning a window has.
        /// </summary>
        TabStop = MaximizeBox,
        Group = 0x00020000,
        MinimizeBox = Group,
        SizeFrame = 0x00040000,
        SysMenu = 0x00080000,
        HScroll = 0x00100000,
        VScroll = 0x00200000,
        DialogFrame = 0x00400000,
        Border = 0x00800000,
        /// <summary>
        /// Caption is Border 0x00800000 plus DialogFrame 0x00400000, so HasFlag(Caption) is true
        /// only when both bits are set.
        /// </summary>
        Caption = 0x00C00000,
        Maximize = 0x01000000,
        ClipChildren = 0x02000000,
        ClipSiblings = 0x04000000,
        Disabled = 0x08000000,
        Visible = 0x10000000,
        Minimize = 0x20000000,
        Child = 0x40000000,
        Popup = 0x80000000,
        PopupWindow = Popup | Border | SysMenu,
        /// <summary>
        /// 0x00CF0000 is Caption 0x00C00000, SysMenu 0x00080000, SizeFrame 0x00040000, MinimizeBox
        /// 0x00020000 and MaximizeBox 0x00010000 added together.
        /// </summary>
        OverlappedWindow = 0x00CF0000
    }

    [Flags]
    internal enum WindowStylesEx : uint
    {
        /// <summary>
        /// Left, LTRReading and RightScrollbar are zero, so HasFlag on them is true for any value;
        /// they only name the default.
        /// </summary>
        Left = 0x00000000,
        LTRReading = 0x00000000,
        RightScrollbar = 0x00000000,
        DialogModalFrame = 0x00000001,
        NoParentNotify = 0x00000004,
        TopMost = 0x00000008,
        Acceptfiles = 0x00000010,
        Transparent = 0x00000020,
        MDIChild = 0x00000040,
        ToolWindow = 0x00000080,
        WindowEdge = 0x00000100,
        ClientEdge = 0x00000200,
        ContextHelp = 0x00000400,
        Right = 0x00001000,
        RTLReading = 0x00002000,
        LeftScrollbar = 0x00004000,
        ControlParent = 0x00010000,
        StaticEdge = 0x00020000,
        AppWindow = 0x00040000,
        Layered = 0x00080000,
        NoInheritLayout = 0x00100000,
        NoRedirectionBitmap = 0x00200000,
        LayoutRTL = 0x00400000,
        Composited = 0x02000000,
        NoActivate = 0x08000000,
        /// <summary>
        /// Combines to 0x188: WindowEdge 0x100, ToolWindow 0x80 and TopMost 0x8.
        /// </summary>
        PALETTEWINDOW = WindowEdge | ToolWindow | TopMost,
        OVERLAPPEDWINDOW = WindowEdge | ClientEdge
    }
}
