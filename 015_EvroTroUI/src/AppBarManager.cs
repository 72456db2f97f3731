using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvroTro.UI
{
    public delegate void BeforeEdgeChangedEventHandler( object sender, BeforeEdgeChangedEventArgs e );

    public delegate void EdgeChangedEventHandler( object sender, EdgeChangedEventArgs e );

    public interface IAppBar
    {
        event BeforeEdgeChangedEventHandler BeforeEdgeChanged;

        event EdgeChangedEventHandler EdgeChanged;
        AppBarManager.AppBarEdge Edge { get; set; }
        AppBarManager.AppBarEdges AppBarEdgesAllowed { get; set; }
        System.Windows.Forms.Form Form { get; }
        int HeightDockedTop { get; }
        int HeightDockedBottom { get; }
        int WidthDockedLeft { get; }
        int WidthDockedRight { get; }
        bool GlassEnabled { get; }
        void SaveHeightDockedTop( int n );
        void SaveHeightDockedBottom( int n );
        void SaveWidthDockedLeft( int n );
        void SaveWidthDockedRight( int n );
        int MinHeightDockedTopBottom { get; }
        int MaxHeightDockedTopBottom { get; }
        int MinWidthDockedLeftRight { get; }
        int MaxWidthDockedLeftRight { get; }
        bool MaximizeBoxFloating { get; }
        bool MinimizeBoxFloating { get; }
        Size MinimumSizeFloating { get; }
        Size MaximumSizeFloating { get; }
        FormBorderStyle FormBorderStyleFloating { get; }
        void SetShowInTaskbar(bool b);
        void PCMClose();
    }

    /// <summary>
    /// The edges of a change that is proposed or about to happen; a handler of the proposal may
    /// set NewEdge to another edge, or back to OldEdge to keep the bar where it is.
    /// </summary>
    public class BeforeEdgeChangedEventArgs : EventArgs
    {
        private AppBarManager.AppBarEdge m_eOldEdge;
        private AppBarManager.AppBarEdge m_eNewEdge;

        public BeforeEdgeChangedEventArgs( AppBarManager.AppBarEdge eOldEdge, AppBarManager.AppBarEdge eNewEdge )
        {
            m_eOldEdge = eOldEdge;
            m_eNewEdge = eNewEdge;
        }

        public AppBarManager.AppBarEdge OldEdge { get { return m_eOldEdge; } }
        public AppBarManager.AppBarEdge NewEdge { get { return m_eNewEdge; } set { m_eNewEdge = value; } }
    }

    /// <summary>
    /// Tells that the bar now sits at its edge (read it from the bar).
    /// </summary>
    public class EdgeChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Docks a form to an edge of its screen as a desktop app bar, or lets it float. Docking
    /// registers the bar with the shell, which reserves the strip it takes (after the strips of
    /// the bars already there), gives the form a tool-window frame and keeps it off the taskbar;
    /// floating gives back the frame, the taskbar button and the bounds it had before docking.
    /// A change of edge is first proposed (ProposedEdgeChanged, whose handlers may fix the edge),
    /// then announced (BeforeEdgeChanged), applied, and reported (EdgeChanged). The docked size
    /// comes from the bar and is handed back to it when the bar leaves the edge or is disposed.
    /// </summary>
    public class AppBarManager : IDisposable
    {
        public enum AppBarEdge
        {
            Unknown = -1,
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
            Float = 4
        }

        [Flags]
        public enum AppBarEdges
        {
            AllowLeft = 1,
            AllowTop = 2,
            AllowRight = 4,
            AllowBottom = 8,
            AllowFloat = 16
        }

        public event EdgeChangedEventHandler EdgeChanged;
        public event BeforeEdgeChangedEventHandler BeforeEdgeChanged;
        public event BeforeEdgeChangedEventHandler ProposedEdgeChanged;

        private IAppBar m_appBar;
        private AppBarEdge m_eEdge = AppBarEdge.Float;
        private AppBarEdge m_eEdgeRightNow = AppBarEdge.Float;
        private AppBarEdges m_eEdgesAllowed = AppBarEdges.AllowLeft | AppBarEdges.AllowTop |
            AppBarEdges.AllowRight | AppBarEdges.AllowBottom | AppBarEdges.AllowFloat;
        private Rectangle m_rcFloating = Rectangle.Empty;
        private IntPtr m_hWndRegistered = IntPtr.Zero;
        private bool m_bApplying;

        #region Shell app bar messages

        private const int ABM_NEW = 0;
        private const int ABM_REMOVE = 1;
        private const int ABM_QUERYPOS = 2;
        private const int ABM_SETPOS = 3;

        [StructLayout( LayoutKind.Sequential )]
        private struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public Win32.RECT rc;
            public IntPtr lParam;
        }

        [DllImport( "shell32.dll" )]
        private static extern IntPtr SHAppBarMessage( int dwMessage, ref APPBARDATA pData );

        private static APPBARDATA NewAppBarData( IntPtr hWnd )
        {
            APPBARDATA abd = new APPBARDATA();
            abd.cbSize = Marshal.SizeOf( typeof( APPBARDATA ) );
            abd.hWnd = hWnd;
            return abd;
        }

        #endregion

        /// <summary>
        /// The bar the manager docks. The form sets itself once its window exists and clears
        /// itself when the window goes; a docked bar is registered and placed again each time.
        /// </summary>
        public IAppBar AppBar
        {
            get { return m_appBar; }
            set
            {
                // While an edge is applied the form may make its window again; the manager
                // carries on with the new window.
                if( m_bApplying )
                {
                    m_appBar = value;
                    return;
                }
                if( m_appBar != null )
                    Unregister();
                m_appBar = value;
                if( m_appBar != null )
                    ApplyEdge();
            }
        }

        /// <summary>The edge the bar is to sit at.</summary>
        public AppBarEdge Edge
        {
            get { return m_eEdge; }
            set
            {
                if( value == m_eEdge || !IsAllowed( value ) )
                    return;

                BeforeEdgeChangedEventArgs e = new BeforeEdgeChangedEventArgs( m_eEdge, value );
                if( ProposedEdgeChanged != null )
                    ProposedEdgeChanged( this, e );
                if( e.NewEdge == e.OldEdge || !IsAllowed( e.NewEdge ) )
                    return;

                if( BeforeEdgeChanged != null )
                    BeforeEdgeChanged( this, e );
                m_eEdge = e.NewEdge;
                ApplyEdge();
            }
        }

        /// <summary>The edge the bar sits at now (it follows Edge once the bar has a window).</summary>
        public AppBarEdge EdgeRightNow
        {
            get { return m_eEdgeRightNow; }
        }

        public AppBarEdges AppBarEdgesAllowed
        {
            get { return m_eEdgesAllowed; }
            set { m_eEdgesAllowed = value; }
        }

        private bool IsAllowed( AppBarEdge eEdge )
        {
            switch( eEdge )
            {
                case AppBarEdge.Left: return ( m_eEdgesAllowed & AppBarEdges.AllowLeft ) != 0;
                case AppBarEdge.Top: return ( m_eEdgesAllowed & AppBarEdges.AllowTop ) != 0;
                case AppBarEdge.Right: return ( m_eEdgesAllowed & AppBarEdges.AllowRight ) != 0;
                case AppBarEdge.Bottom: return ( m_eEdgesAllowed & AppBarEdges.AllowBottom ) != 0;
                case AppBarEdge.Float: return ( m_eEdgesAllowed & AppBarEdges.AllowFloat ) != 0;
            }
            return false;
        }

        /// <summary>
        /// Puts the bar where Edge says, if it has a window: a floating bar that floats already is
        /// left alone, a docked one is (re)registered and placed.
        /// </summary>
        private void ApplyEdge()
        {
            IAppBar appBar = m_appBar;
            AppBarEdge eOld = m_eEdgeRightNow;
            if( appBar == null || ( m_eEdge == AppBarEdge.Float && eOld == AppBarEdge.Float ) )
                return;

            Form form = appBar.Form;
            m_bApplying = true;
            try
            {
                if( eOld != m_eEdge )
                {
                    if( eOld == AppBarEdge.Float )
                        m_rcFloating = form.Bounds;
                    else
                        SaveDockedSize( appBar, eOld );
                }

                // The bar's floating frame depends on where it is now, so it is moved first.
                m_eEdgeRightNow = m_eEdge;
                if( m_eEdge == AppBarEdge.Float )
                    Float( appBar, form );
                else
                    Dock( appBar, form, m_eEdge );
            }
            finally
            {
                m_bApplying = false;
            }

            if( eOld != m_eEdgeRightNow && EdgeChanged != null )
                EdgeChanged( this, new EdgeChangedEventArgs() );
        }

        private static void SaveDockedSize( IAppBar appBar, AppBarEdge eEdge )
        {
            Form form = appBar.Form;
            switch( eEdge )
            {
                case AppBarEdge.Top: appBar.SaveHeightDockedTop( form.Height ); break;
                case AppBarEdge.Bottom: appBar.SaveHeightDockedBottom( form.Height ); break;
                case AppBarEdge.Left: appBar.SaveWidthDockedLeft( form.Width ); break;
                case AppBarEdge.Right: appBar.SaveWidthDockedRight( form.Width ); break;
            }
        }

        private void Float( IAppBar appBar, Form form )
        {
            Unregister();
            form.FormBorderStyle = appBar.FormBorderStyleFloating;
            form.MaximizeBox = appBar.MaximizeBoxFloating;
            form.MinimizeBox = appBar.MinimizeBoxFloating;
            form.MinimumSize = appBar.MinimumSizeFloating;
            form.MaximumSize = appBar.MaximumSizeFloating;
            appBar.SetShowInTaskbar( true );
            if( !m_rcFloating.IsEmpty )
                form.Bounds = m_rcFloating;
        }

        private void Dock( IAppBar appBar, Form form, AppBarEdge eEdge )
        {
            int nSize;
            switch( eEdge )
            {
                case AppBarEdge.Top: nSize = appBar.HeightDockedTop; break;
                case AppBarEdge.Bottom: nSize = appBar.HeightDockedBottom; break;
                case AppBarEdge.Left: nSize = appBar.WidthDockedLeft; break;
                default: nSize = appBar.WidthDockedRight; break;
            }
            if( eEdge == AppBarEdge.Top || eEdge == AppBarEdge.Bottom )
                nSize = Math.Max( appBar.MinHeightDockedTopBottom, Math.Min( appBar.MaxHeightDockedTopBottom, nSize ) );
            else
                nSize = Math.Max( appBar.MinWidthDockedLeftRight, Math.Min( appBar.MaxWidthDockedLeftRight, nSize ) );

            // The frame and taskbar changes come first: they may give the form a new window,
            // and the shell must know the window that ends up on the edge.
            form.MinimumSize = Size.Empty;
            form.MaximumSize = Size.Empty;
            form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            appBar.SetShowInTaskbar( false );

            if( m_hWndRegistered != form.Handle )
            {
                Unregister();
                APPBARDATA abdNew = NewAppBarData( form.Handle );
                SHAppBarMessage( ABM_NEW, ref abdNew );
                m_hWndRegistered = form.Handle;
            }

            Rectangle rcScreen = Screen.FromControl( form ).Bounds;
            APPBARDATA abd = NewAppBarData( form.Handle );
            abd.uEdge = (int)eEdge;
            abd.rc.Rectangle = rcScreen;
            KeepSize( ref abd, nSize );

            // The shell moves the proposed strip off the bars already on that edge; the bar
            // keeps its size from the side the shell left it.
            SHAppBarMessage( ABM_QUERYPOS, ref abd );
            KeepSize( ref abd, nSize );
            SHAppBarMessage( ABM_SETPOS, ref abd );

            form.Bounds = abd.rc.Rectangle;
        }

        /// <summary>Gives the strip the size, from the side that lies on its edge.</summary>
        private static void KeepSize( ref APPBARDATA abd, int nSize )
        {
            switch( (AppBarEdge)abd.uEdge )
            {
                case AppBarEdge.Top: abd.rc.bottom = abd.rc.top + nSize; break;
                case AppBarEdge.Bottom: abd.rc.top = abd.rc.bottom - nSize; break;
                case AppBarEdge.Left: abd.rc.right = abd.rc.left + nSize; break;
                case AppBarEdge.Right: abd.rc.left = abd.rc.right - nSize; break;
            }
        }

        private void Unregister()
        {
            if( m_hWndRegistered != IntPtr.Zero )
            {
                APPBARDATA abd = NewAppBarData( m_hWndRegistered );
                SHAppBarMessage( ABM_REMOVE, ref abd );
                m_hWndRegistered = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Hands a docked bar's size back to it and gives up the bar's strip of the screen.
        /// </summary>
        public void Dispose()
        {
            if( m_appBar != null && m_eEdgeRightNow != AppBarEdge.Float )
                SaveDockedSize( m_appBar, m_eEdgeRightNow );
            Unregister();
        }
    }
}
