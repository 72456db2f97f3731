using System.Drawing;
using System.Windows.Forms;

namespace EvroTro.UI
{
    public delegate void BeforeEdgeChangedEventHandler( object sender, BeforeEdgeChangedEventArgs e );

    public delegate void ChangesSavedEventHandler( object sender, ChangesSavedEventArgs e );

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
}
