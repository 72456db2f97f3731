/*
 * Lets the user configure a toolbar: its item order, which items are visible, and each item's
 * paint style, saved per toolbar under the current user's registry. Attach adds a configure button
 * and a context menu to the bar, then builds this form. The constructor records the bar's layout
 * as built in code, then applies any saved registry layout. The grid edits a list of
 * BarItemWrapper rows, and those edits reach the bar only when OK rebuilds its links and saves
 * them. Toolbar context-menu commands change the links at once and save straight away, and closing
 * the form only hides it so the same instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using Microsoft.Win32;
using EvroTro.PCM.Controls.Properties;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;
using EvroTro.UI;

namespace EvroTro.PCM.Controls 
{
	public partial class BarConfigurator : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Names of the four DWORD values written under each item's own subkey by SaveLayout and
		/// read back by RestoreLayout.
		/// </summary>
		private const string mc_sPos        = "Position";
		private const string mc_sVisible    = "Visible";
		private const string mc_sPaintStyle = "PaintStyle";
		private const string mc_sBeginGroup = "BeginGroup";

		/// <summary>
		/// m_barName is only passed to RegistryData.getLayoutRegistryLocation to find this
		/// toolbar's registry key.
		/// </summary>
		private EvroTro.UI.CustomBar  m_bar;
		private string m_barName;
		/// <summary>
		/// Data source of the grid, rebuilt from the bar each time the form becomes visible; on OK
		/// its order becomes the toolbar's link order.
		/// </summary>
		private System.Collections.Generic.List<BarItemWrapper> m_listButtons;
		/// <summary>
		/// Link under the mouse when the toolbar context menu opened, found in MenuBar_BeforePopup;
		/// null when the click was not over a visible link.
		/// </summary>
		private DevExpress.XtraBars.BarItemLink  m_linkCurrent;
		/// <summary>
		/// Snapshot keyed by item Name, taken once in the constructor before any registry layout is
		/// applied; a duplicate name keeps the later link's settings.
		/// </summary>
		private Dictionary<string,BarItemWrapper> m_dictInitialSettings;
		
		#region Class BarItemWrapper

		/// <summary>
		/// One grid row per toolbar link; the grid columns bind by FieldName to Visible, Glyph,
		/// Caption and UserPaintStyle.
		/// </summary>
		private class BarItemWrapper
		{
			private DevExpress.XtraBars.BarItem m_item;
			private DevExpress.XtraBars.BarItemPaintStyle  m_paintStyle;
			private bool m_bVisible;
			private bool m_bBeginGroup;
			private int m_nPosition;

			public DevExpress.XtraBars.BarItem Item
			{
				get{ return m_item;}
				set{ m_item = value;}
			}

			public DevExpress.XtraBars.BarItemPaintStyle PaintStyle
			{
				get{ return m_paintStyle;}
				set{ m_paintStyle = value;}
			}

			public bool Visible
			{
				get{ return m_bVisible;}
				set{ m_bVisible = value;}
			}

			public bool BeginGroup
			{
				get{ return m_bBeginGroup;}
				set{ m_bBeginGroup = value;}
			}

			public int Position
			{
				get{ return m_nPosition;}
				set{ m_nPosition = value;}
			}

			/// <summary>
			/// Used by RestoreLayout, which sets Item afterwards; Glyph, Caption and the
			/// UserPaintStyle setter need Item to be set. Position stays 0 unless assigned.
			/// </summary>
			public BarItemWrapper() 
			{
				m_bVisible = true;
				m_paintStyle = BarItemPaintStyle.CaptionGlyph;
				m_bBeginGroup = false;
			}

			/// <summary>
			/// Reads the effective style: UserPaintStyle counts only when the PaintStyle flag is
			/// set in UserDefine, otherwise the link's own PaintStyle applies.
			/// </summary>
			public BarItemWrapper(  DevExpress.XtraBars.BarItemLink link ) 
			{
				m_item = link.Item;
				m_bVisible = link.Visible;
				m_bBeginGroup = link.BeginGroup;
				if( (link.UserDefine & BarLinkUserDefines.PaintStyle) == BarLinkUserDefines.PaintStyle)
					m_paintStyle = link.UserPaintStyle;
				else
					m_paintStyle = link.PaintStyle;
			}

			public Image Glyph { get{ return  m_item.Glyph; }}
			/// <summary>
			/// Mnemonic markers are removed from the caption for display only; the item itself is
			/// not changed.
			/// </summary>
			public string Caption { get{ return PCMUtilities.Strip(m_item.Caption, PCMUtilities.StripChars.MnemonicOnly); }}

			/// <summary>
			/// Converts between the enum and the localized strings offered by the combo column.
			/// Standard and CaptionInMenu both show as image only, and any other style shows as an
			/// empty string.
			/// </summary>
			public string UserPaintStyle
			{
				get
				{ 
					switch( m_paintStyle )
					{
						case BarItemPaintStyle.Caption: return LocalizableStrings.PaintStyleTextOnly;
						case BarItemPaintStyle.Standard:
						case BarItemPaintStyle.CaptionInMenu: return LocalizableStrings.PaintStyleImageOnly;
						case BarItemPaintStyle.CaptionGlyph: return LocalizableStrings.PaintStyleImageAndText;
						default: return String.Empty;
					}
					}
				set
				{
					// Image only becomes CaptionInMenu when the item has more than one link, so it
					// still has a caption wherever it also appears, and Standard otherwise; any
					// unrecognized string also gives Standard.
					if( value == LocalizableStrings.PaintStyleImageAndText )
						m_paintStyle = BarItemPaintStyle.CaptionGlyph;
					else if( value == LocalizableStrings.PaintStyleImageOnly )
					{
						if( m_item.Links.Count > 1)
							m_paintStyle = BarItemPaintStyle.CaptionInMenu;
						else
							m_paintStyle = BarItemPaintStyle.Standard;
					}
					else if( value == LocalizableStrings.PaintStyleTextOnly )
						m_paintStyle = BarItemPaintStyle.Caption;
					else
						m_paintStyle = BarItemPaintStyle.Standard;
				}
			}
		};

		#endregion
		// Call when attaching to a toolbar. Attachment makes it easy to old forms with existing toolbars to be configured
		// easily.
		public static void Attach( EvroTro.UI.CustomBar bar, string name  )
		{
			// The configure button's caption marks a bar that is already attached, so a second
			// Attach on the same bar adds nothing.
			foreach(DevExpress.XtraBars.BarItemLink link in bar.ItemLinks)
			{
				if(link.Caption == LocalizableStrings.ToolbarConfigButton)
					return;// attached already
			}

			// The constructor does the attaching itself, by adding the configure button to the bar
			// and setting the bar's popup menu.
			new BarConfigurator(bar, name); // Attach it to this toolbar
		}

		/// <summary>
		/// Order matters here: the configure button is added before SaveInitialSettings so it has a
		/// position in the snapshot, and the snapshot is taken before RestoreLayout(false) so it
		/// holds the code-built layout rather than the saved one.
		/// </summary>
		private BarConfigurator(EvroTro.UI.CustomBar bar, string name)
		{
			m_bar     = bar;
			m_barName = name;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_wndBtnUp.Image = PCMUtilities.GetArrowUpDown (true );
			m_wndBtnDown.Image = PCMUtilities.GetArrowUpDown (false );
			
			AddToolTip(m_bbiConfig,LocalizableStrings.ToolbarConfigButtonTooltip);
			m_bbiConfig.Caption = LocalizableStrings.ToolbarConfigButton;

			// Adds the configure button as the bar's last link; its click handler opens this form.
			m_bar.AddItem(m_bbiConfig);
			// Right-clicking the toolbar opens m_menuBar, and its BeforePopup handler works out
			// which link was clicked.
			m_bar.PopupMenu = m_menuBar;
			
			Text  = LocalizableStrings.ToolbarConfigForm;
			m_colShow.Caption = LocalizableStrings.ToolbarConfigColShow;
			m_colGlyph.Caption = LocalizableStrings.ToolbarConfigColImage;
			m_colCaption.Caption = LocalizableStrings.ToolbarConfigColCaption;
			m_colStyle.Caption = LocalizableStrings.ToolbarConfigColStyle;
			labelMove.Text = LocalizableStrings.ToolbarConfigLabelMove;
			m_wndBtnUp.ToolTip = LocalizableStrings.ToolbarConfigTooltipUp;
			m_wndBtnDown.ToolTip = LocalizableStrings.ToolbarConfigTooltipDown;
			m_wndBtnOK.Text = LocalizableStrings.OK;
			m_wndBtnCancel.Text = LocalizableStrings.Cancel;
			m_bbiBarReset.Caption = LocalizableStrings.ToolbarConfigReset;
			
			m_bsiBarAllSet.Caption = LocalizableStrings.ToolbarConfigSetAllStyles;
			m_bbiBarAllImageAndText.Caption = LocalizableStrings.PaintStyleImageAndText;
			m_bbiBarAllImageOnly.Caption = LocalizableStrings.PaintStyleImageOnly;
			m_bbiBarAllTextOnly.Caption = LocalizableStrings.PaintStyleTextOnly;
				
			m_bciBarItemShow.Caption = LocalizableStrings.ToolbarConfigShowItem;
			m_bsiBarItemSet.Caption = LocalizableStrings.ToolbarConfigSetItemStyle;
			m_bbiBarItemImageAndText.Caption = LocalizableStrings.PaintStyleImageAndText;
			m_bbiBarItemImageOnly.Caption = LocalizableStrings.PaintStyleImageOnly;
			m_bbiBarItemTextOnly.Caption = LocalizableStrings.PaintStyleTextOnly;
				
			m_bciAllShow.Caption = LocalizableStrings.ToolbarConfigShowAll;
			m_bsiAllSet.Caption = LocalizableStrings.ToolbarConfigSetAllStyles;
			m_bbiAllImageAndText.Caption = LocalizableStrings.PaintStyleImageAndText;
			m_bbiAllImageOnly.Caption = LocalizableStrings.PaintStyleImageOnly;
			m_bbiAllTextOnly.Caption = LocalizableStrings.PaintStyleTextOnly;
				
			m_bciSelShow.Caption = LocalizableStrings.ToolbarConfigShowSel;
			m_bsiSelSet.Caption = LocalizableStrings.ToolbarConfigSetSelStyles;
			m_bbiSelImageAndText.Caption = LocalizableStrings.PaintStyleImageAndText;
			m_bbiSelImageOnly.Caption = LocalizableStrings.PaintStyleImageOnly;
			m_bbiSelTextOnly.Caption = LocalizableStrings.PaintStyleTextOnly;

			// The combo entries must be exactly the strings that the BarItemWrapper.UserPaintStyle
			// setter compares against.
			PopulateCombo (m_repItemCombo.Items );

			barManager.ForceInitialize();

			SaveInitialSettings();
			RestoreLayout( false );
		}

		/// <summary> Stores toolbar's original state in a dictionary.</summary>
		private void SaveInitialSettings()
		{
			// Positions follow the current link order: with links A, B and the configure button
			// they are 0, 1 and 2.
			m_dictInitialSettings = new Dictionary<string, BarItemWrapper>();

			int nPosition = 0;
			BarItemWrapper item;
			foreach(DevExpress.XtraBars.BarItemLink link in m_bar.ItemLinks)
			{
				item = new BarItemWrapper( link );
				item.Position = nPosition++;

				m_dictInitialSettings[link.Item.Name] = item;
			}
		}

		/// <summary> Populates repositoryitemcombobox with supported styles. </summary>
		private void PopulateCombo (ComboBoxItemCollection items )
		{
			items.Add (LocalizableStrings.PaintStyleImageAndText  );
			items.Add (LocalizableStrings.PaintStyleImageOnly  );
			items.Add (LocalizableStrings.PaintStyleTextOnly  );
		}

		/// <summary>
		/// Occurs when toolbar form is first shown.
		/// Activates viewer's grid by supplying with toolbar's data.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			// Runs on both show and hide; the list is rebuilt only on show, so edits discarded by
			// Cancel never reach the next session.
			base.OnVisibleChanged (e);

			if( Visible )
			{
				// Retrieve and populate grid with toolbar's current data
				m_listButtons  = new List<BarItemWrapper>();
				// Only links whose item Visibility is Always become rows.
				foreach( BarItemLink link in m_bar.ItemLinks )
					if( link.Item.Visibility == BarItemVisibility.Always  )  // There are invisible clutter bar items!!
					{
						m_listButtons.Add( new BarItemWrapper(link) );
				}
				m_wndGrid.DataSource = m_listButtons;
				m_view.BestFitColumns();
			}
		}

		/// <summary>
		/// Cancels the close and hides the form instead, so the instance stays attached to the bar
		/// and can be shown again.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			Hide();
			e.Cancel = true;
		}

		// Handles configurator button click. Configurator button is always on the toolbar because 
		// the end user has to have an access to it.
		private void ButtonConfig_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Centers the form on the bar manager's form each time. A form that is already open is
			// just activated; otherwise it is shown owned by that form.
			System.Windows.Forms.Control parentForm = m_bar.Manager.Form;
			Location = UIUtilities.CenterOnControl( Size, parentForm);
			if(Visible)
				Activate();
			else
				Show(parentForm);
		}

		// Initializes tooltip.
		private void AddToolTip(DevExpress.XtraBars.BarItem button, string tip)
		{
			// Replaces any existing SuperTip on the item with a single-line tip.
			DevExpress.Utils.SuperToolTip superToolTip  = new DevExpress.Utils.SuperToolTip();
			superToolTip.Items.Add(tip);
			button.SuperTip = superToolTip;
		}

		/// <summary> 
		/// OK button click. Assigns new settings to the toolbar,
		/// saves new settings in the registry.
		///</summary>
		private void BtnOK_Click(object sender, System.EventArgs e)
		{
			// Rebuilds the links from m_listButtons so the grid order becomes the toolbar order.
			// BeginUpdate and EndUpdate batch the relayout, and SaveLayout runs after the rebuild
			// because it reads the bar's links.
			m_bar.BeginUpdate();
			m_bar.ClearLinks();
			BarItemLink link;
			foreach( BarItemWrapper item in m_listButtons )
			{
				link = m_bar.ItemLinks.Add( item.Item);

				CustomizeLink( link, item.Visible, item.PaintStyle, item.BeginGroup);
			}
			m_bar.EndUpdate();
			Hide();
			SaveLayout(); // Save new settings to registry
		}

		/// <summary> Handles Cancel click. Closes dialog without assigning new values. </summary>
		private void BtnCancel_Click(object sender, System.EventArgs e)
		{
			Hide();
		}

		/// <summary>
		/// Sets or flips display style of the specified bar item. 
		/// </summary>
		private void CustomizeLink( BarItemLink link, bool visible, 
			BarItemPaintStyle paintStyle, bool beginGroup)
		{
			// The configure button is forced visible so the user can always reopen the
			// configurator.
			link.Visible = visible || link.Item == m_bbiConfig; // Configurator button visible at any time

			link.BeginGroup = beginGroup;

			// Setting the PaintStyle flag makes UserPaintStyle take effect; the wrapper
			// constructor and SaveLayout test the same flag to read the effective style.
			link.UserDefine |= BarLinkUserDefines.PaintStyle; // Modify standard DX behaviour
			link.UserPaintStyle = paintStyle;
			// Image-only styles get a tooltip built from the caption, with mnemonic and colon
			// stripped, but only when the item has no SuperTip yet.
			if( link.UserPaintStyle == BarItemPaintStyle.CaptionInMenu || // as suggested by DX
				link.UserPaintStyle == BarItemPaintStyle.Standard	  ) // as suggested by DX
				if( link.Item.SuperTip == null )
					AddToolTip ( link.Item, PCMUtilities.Strip( link.Caption, PCMUtilities.StripChars.MnemonicAndColon ));
		}

		// Shows and hides bar items.
		private void ShowItems( List<BarItemWrapper> items, bool bVisible )
		{
			// Changes only the wrappers; RefreshData redraws the grid, and the toolbar is
			// untouched until OK.
			m_view.BeginUpdate();
			foreach( BarItemWrapper item in items )
			{
				item.Visible = bVisible;
			}
			m_view.RefreshData();
			m_view.EndUpdate();
		}

		/// <summary>
		/// Changes display style of the specified bar item. 
		/// Does not apply changes to the toolbar unless OK button is clicked.
		/// </summary>
		private void SetItemsStyle( List<BarItemWrapper> items, string sStyle )
		{
			// Goes through the UserPaintStyle setter, so image only still picks Standard or
			// CaptionInMenu item by item.
			m_view.BeginUpdate();
			foreach( BarItemWrapper item in items )
			{
				item.UserPaintStyle = sStyle;
			}
			m_view.RefreshData();
			m_view.EndUpdate();
		}
		
		/// <summary> Returns a list of selected items. </summary>
		private List<BarItemWrapper> GetSelectedItems()
		{
			// Selected row handles are turned into wrappers via GetRow; with no rows selected the
			// list is empty.
			List<BarItemWrapper> newList = new List<BarItemWrapper>();
			int [] nSelRows = m_view.GetSelectedRows();
			foreach( int nSelRow in nSelRows)
			{
				newList.Add(  m_view.GetRow( nSelRow) as BarItemWrapper );
			}
			return newList;
		}

		// Grid right click. This section shows a list of items and possible operations.
		private void Grid_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The menu states come from the focused row only. BarCheckItem flips Checked on click,
			// so a focused hidden row shows Show All unchecked, and clicking it then makes every
			// item visible.
			if( e.Button == System.Windows.Forms.MouseButtons.Right )
			{
				m_bciAllShow.Checked = m_bciSelShow.Checked = GetShowCheckSuggestion();
				DevExpress.XtraBars.BarItemPaintStyle suggestedStyle = GetPaintStyleSuggestion();
				m_bbiAllImageAndText.Down = m_bbiSelImageAndText.Down = suggestedStyle == DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
				m_bbiAllImageOnly.Down = m_bbiSelImageOnly.Down = (suggestedStyle == DevExpress.XtraBars.BarItemPaintStyle.Standard			   ||
					suggestedStyle == DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu);
				m_bbiAllTextOnly.Down = m_bbiSelTextOnly.Down = suggestedStyle == DevExpress.XtraBars.BarItemPaintStyle.Caption;
				m_menuForm.ShowPopup( m_wndGrid.PointToScreen( e.Location ));
			}
		}

		/// <summary>
		/// Single handler for the grid menu and the toolbar menu. Every branch except reset falls
		/// through to SaveLayout, which writes the bar's current links, not the pending grid list.
		/// </summary>
		private void barManager_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			#region Responds to property grid context menu
			if( e.Item == m_bciAllShow )
			{
				ShowItems( m_listButtons, m_bciAllShow.Checked );
			}
			else if( e.Item == m_bciSelShow )
			{
				ShowItems( GetSelectedItems(), m_bciSelShow.Checked );
			}
			else if( e.Item == m_bbiAllImageAndText )
			{
				SetItemsStyle( m_listButtons, LocalizableStrings.PaintStyleImageAndText  );
			}
			else if( e.Item == m_bbiAllImageOnly )
			{
				SetItemsStyle( m_listButtons, LocalizableStrings.PaintStyleImageOnly );
			}
			else if( e.Item == m_bbiAllTextOnly )
			{
				SetItemsStyle( m_listButtons, LocalizableStrings.PaintStyleTextOnly );
			}
			else if( e.Item == m_bbiSelImageAndText )
			{
				SetItemsStyle( GetSelectedItems(), LocalizableStrings.PaintStyleImageAndText );
			}
			else if( e.Item == m_bbiSelImageOnly )
			{
				SetItemsStyle( GetSelectedItems(), LocalizableStrings.PaintStyleImageOnly  );
			}
			else if( e.Item == m_bbiSelTextOnly )
			{
				SetItemsStyle( GetSelectedItems(), LocalizableStrings.PaintStyleTextOnly  );
			}
			#endregion
			#region responds to toolbar context menu
			else if( e.Item == m_bbiBarReset )
			{
				// The return skips SaveLayout, which would recreate the registry key that
				// ResetLayout has just deleted.
				ResetLayout();
				return; // Reset saves layout first 
			}
			else if( e.Item == m_bbiBarAllImageAndText )
			{
				SetItemsStyleDirect (BarItemPaintStyle.CaptionGlyph  );
			}
			else if( e.Item == m_bbiBarAllImageOnly )
			{
				// Unlike the single-item command, this applies Standard to every link, even items
				// that have more than one link.
				SetItemsStyleDirect (BarItemPaintStyle.Standard  );
			}
			else if( e.Item == m_bbiBarAllTextOnly )
			{
				SetItemsStyleDirect (BarItemPaintStyle.Caption  );
			}
			else if( e.Item == m_bciBarItemShow )
			{
				// You can't hide configurator itself
				if( m_linkCurrent != null && m_linkCurrent.Item != m_bbiConfig )
					m_linkCurrent.Visible = m_bciBarItemShow.Checked;
			}
			else if( e.Item == m_bbiBarItemImageAndText )
			{
				if( m_linkCurrent != null )
				{
					m_linkCurrent.UserDefine |= BarLinkUserDefines.PaintStyle;
					m_linkCurrent.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
				}
			}
			else if( e.Item == m_bbiBarItemImageOnly )
			{
				if( m_linkCurrent != null )
				{
					m_linkCurrent.UserDefine |= BarLinkUserDefines.PaintStyle;
					// An item with more than one link gets CaptionInMenu. A single-link item gets
					// Standard plus a tooltip if it has none, since it will show no text.
					if( m_linkCurrent.Item.Links.Count > 1 )
						m_linkCurrent.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
					else
					{
						m_linkCurrent.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
						if( m_linkCurrent.Item.SuperTip == null )
							AddToolTip ( m_linkCurrent.Item, PCMUtilities.Strip(m_linkCurrent.Caption, PCMUtilities.StripChars.MnemonicOnly ));
					}
				}
			}
			else if( e.Item == m_bbiBarItemTextOnly )
			{
				if( m_linkCurrent != null )
				{
					m_linkCurrent.UserDefine |= BarLinkUserDefines.PaintStyle;
					m_linkCurrent.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
				}
			}
			#endregion
			SaveLayout();
		}

		/// <summary>
		/// Shows or hides toolbar's items. Changes take effect immediately.
		/// </summary>
		private void ShowItemsDirect( bool bVisible )
		{
			m_bar.BeginUpdate();
			foreach( BarItemLink link in m_bar.ItemLinks )
				if( link.Item != m_bbiConfig)
					link.Visible = bVisible;
			m_bar.EndUpdate();
		}

		/// <summary>
		/// Changes toolbar's item paint style. Changes take effect immediately.
		/// </summary>
		private void SetItemsStyleDirect( DevExpress.XtraBars.BarItemPaintStyle style )
		{
			// Applies the style to every link, the configure button included, and adds a
			// mnemonic-stripped tooltip wherever the style leaves only an image.
			m_bar.BeginUpdate();
			foreach( BarItemLink link in m_bar.ItemLinks )
			{
				link.UserDefine |= BarLinkUserDefines.PaintStyle;
				link.UserPaintStyle = style;
				if( link.UserPaintStyle == BarItemPaintStyle.CaptionInMenu || // as suggested by DX
					link.UserPaintStyle == DevExpress.XtraBars.BarItemPaintStyle.Standard	  ) // as suggested by DX
					if( link.Item.SuperTip == null )
						AddToolTip ( link.Item, PCMUtilities.Strip( link.Caption, PCMUtilities.StripChars.MnemonicOnly ));
			}
			m_bar.EndUpdate();
		}

		// Handles toolbar context menu. 
		private void MenuBar_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cleared first so a right-click on empty toolbar space leaves no stale link from an
			// earlier popup.
			m_linkCurrent = null;

			foreach( BarItemLink link in m_bar.ItemLinks )
			{	
				// Only visible links are hit-tested, so a link that is found is always visible and
				// Show Item opens checked.
				if( link.Visible )
				{
					Rectangle rect = link.ScreenBounds;
					if( rect.Contains( System.Windows.Forms.Control.MousePosition ))
					{
						m_linkCurrent = link;
						m_bciBarItemShow.Checked = m_linkCurrent.Visible;

						BarItemPaintStyle paintStyle;
						// The per-item and the all-items style buttons both reflect the clicked
						// link's effective style; when no link is hit, both keep their earlier
						// states.
						if( (link.UserDefine & BarLinkUserDefines.PaintStyle) == BarLinkUserDefines.PaintStyle)
							paintStyle = link.UserPaintStyle;
						else
							paintStyle = link.PaintStyle;
						m_bbiBarItemImageAndText.Down = m_bbiBarAllImageAndText.Down = paintStyle == DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
						m_bbiBarItemImageOnly.Down = m_bbiBarAllImageOnly.Down = ( paintStyle == DevExpress.XtraBars.BarItemPaintStyle.Standard || paintStyle == DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu);
						m_bbiBarItemTextOnly.Down = m_bbiBarAllTextOnly.Down = paintStyle == DevExpress.XtraBars.BarItemPaintStyle.Caption;
						break;
					}
				}
			}
			if( m_linkCurrent != null )
			{
				// Show Item is disabled for the configure button, which must stay visible.
				m_bciBarItemShow.Enabled = m_linkCurrent.Item != m_bbiConfig;
				m_bsiBarItemSet.Enabled = true;
			}
			else
				m_bciBarItemShow.Enabled = m_bsiBarItemSet.Enabled = false;
		}

		/// <summary>
		/// Moves selected items up or down. Takes Up/Down button click as input.
		/// </summary>
		private void MoveSelectedItems( bool bMoveUp )
		{
			// Treats row handles as indices into m_listButtons; the designer turns off sorting,
			// grouping and filtering, so handles follow list order. Moving up with {1,2} selected:
			// 1 swaps with 0, giving [0,2], then 2 swaps with the freed 1, giving [0,1], so the
			// block moves as a whole.
			System.Collections.Generic.List<int> rowHandles = new List <int> (m_view.GetSelectedRows());
			int nRows = rowHandles.Count;
			if(bMoveUp) // Try to move selected items up
			{
				for (int i = 0; i < nRows; i++) // Go down
				{
					int nRow = rowHandles[i], nNewRow = rowHandles[i] - 1;
					// A row stops at the top edge or at another selected row: with {0,2}, row 0
					// stays put and row 2 moves to 1.
					if( ( nNewRow >= 0 ) && !rowHandles.Contains( nNewRow ) ) // Move only if it's possible
					{
						SwapItems( nRow, nNewRow ); // Swap listbox items
						rowHandles[ i ] = nNewRow; // Remember where selected item moved to
					}
				}
			}
			else // Try to move selected items down
			{
				// Iterates from the end when moving down so the lowest row in a block frees its
				// slot for the row above it; the bottom limit is the last list index.
				for (int i = nRows - 1; i >= 0; i--) // Go up
				{
					int nRow = rowHandles[i], nNewRow = rowHandles[i] + 1;
					if( ( nNewRow <= ( m_listButtons.Count - 1 ) ) && !rowHandles.Contains( nNewRow ) ) // Move only if it is possible
					{
						SwapItems( nRow, nNewRow ); // Swap listbox items
						rowHandles[ i ] = nNewRow; // Remember where selected item moved to
					}
				}
			}
			// Re-select moved rows
			m_view.BeginUpdate();
			// Selection is tied to row handles, so the moved rows are selected again at their new
			// handles.
			m_view.ClearSelection();
			foreach( int nRow in rowHandles )
			{
				m_view.SelectRow(nRow );
			}
			m_view.RefreshData();
			m_view.EndUpdate();
		}

		//Swaps two bar items.
		private void SwapItems( int item1, int item2 )
		{
			// Swaps within the list only; the caller's RefreshData updates the grid.
			BarItemWrapper item = m_listButtons[ item1 ];
			m_listButtons[ item1 ] = m_listButtons[ item2 ];
			m_listButtons[ item2 ] = item;
		}

		/// <summary>
		/// Returns a suggested value for Show checkbox.
		/// </summary>
		private bool GetShowCheckSuggestion()
		{
			// FocusedRowHandle matches no wrapper when the grid has no rows; Show then defaults to
			// unchecked.
			BarItemWrapper item = m_view.GetRow( m_view.FocusedRowHandle ) as BarItemWrapper;
			return item == null ? false : item.Visible;
		}

		/// <summary>
		/// Returns a suggested value for a paint style.
		/// </summary>
		private DevExpress.XtraBars.BarItemPaintStyle GetPaintStyleSuggestion()
		{
			BarItemWrapper item = m_view.GetRow( m_view.FocusedRowHandle ) as BarItemWrapper;
			// With no focused row the suggestion falls back to image and text.
			return item == null ? DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph : item.PaintStyle;
		}

		private void BtnUp_Click(object sender, System.EventArgs e)
		{
			MoveSelectedItems( true );
		}

		private void BtnDown_Click(object sender, System.EventArgs e)
		{
			MoveSelectedItems( false );
		}

		/// <summary>
		/// Restores original (as in "preinstalled") config and deletes user layout  from registry.
		/// </summary>
		private void ResetLayout()
		{
			// RestoreLayout returns early when no saved key exists, so a reset with nothing saved
			// leaves the bar unchanged. The delete then throws for a missing key, and that is
			// caught and traced.
			RestoreLayout( true );
			try
			{
				// Remove it all
				Registry.CurrentUser.DeleteSubKeyTree( RegistryData.getLayoutRegistryLocation( m_barName) );
			}
			catch( System.Exception e ) { ShoreTrace.TraceLn( e.ToString() ); }	
		}

		/// <summary> Saves current user's toolbar layout. </summary>
		private void SaveLayout()
		{
			// The whole key is deleted and recreated, so items no longer on the bar leave no old
			// subkeys behind. Each link gets a subkey named after its item, with positions 0, 1, 2
			// in the current link order.
			RegistryKey regKeySection = null;
			try 
			{
				// PCM 3.0: old behaviour - branches were left in the registry and never used at all.
				Registry.CurrentUser.DeleteSubKeyTree( RegistryData.getLayoutRegistryLocation ( m_barName), false );
				regKeySection = Registry.CurrentUser.CreateSubKey( RegistryData.getLayoutRegistryLocation( m_barName ) );
				if( regKeySection == null )
				{
					ShoreTrace.TraceLn( "[BarConfigurator]SaveLayout failed: CreateSubKey returned null." );
					return;
				}
				RegistryKey regKeyItem;
				int nPosition = 0;
				foreach( DevExpress.XtraBars.BarItemLink link in m_bar.ItemLinks )
				{
					regKeyItem = regKeySection.CreateSubKey( link.Item.Name );
					if( regKeyItem != null )
					{
						regKeyItem.SetValue( mc_sVisible, link.Visible ? 1 : 0, RegistryValueKind.DWord );
						// Stores the effective style as the enum's integer value, using the same
						// UserDefine test as BarItemWrapper.
						regKeyItem.SetValue( mc_sPaintStyle, (int)(( link.UserDefine & BarLinkUserDefines.PaintStyle ) == BarLinkUserDefines.PaintStyle ? link.UserPaintStyle : link.PaintStyle ), RegistryValueKind.DWord );
						regKeyItem.SetValue( mc_sBeginGroup, link.BeginGroup ? 1 : 0, RegistryValueKind.DWord );
						regKeyItem.SetValue( mc_sPos, nPosition++, RegistryValueKind.DWord );
						regKeyItem.Close();
					}
				}
			} 
			catch(System.Exception e) 
			{ 
				ShoreTrace.TraceLn( "[BarConfigurator]SaveLayout failed: " + e.ToString() ); 
			}
			finally
			{
				if( regKeySection != null )
					regKeySection.Close();
			}
		}

		/// <summary>
		/// Restores toolbar's layout from the registry. If user's layout is unavailable, restores the original layout.
		/// Sets appropriate size.
		/// </summary>
		private void RestoreLayout( bool bReset )
		{
			// Returns without touching the bar when no saved key exists. An item missing from
			// m_dictInitialSettings throws before ClearLinks; the catch traces it and the bar
			// keeps its links.
			RegistryKey regKeySection = null;
			try
			{
				// Set paint style and visibility for all items 
				regKeySection = Registry.CurrentUser.OpenSubKey( RegistryData.getLayoutRegistryLocation( m_barName ) );
				if( regKeySection == null )
					return;
				Dictionary<string,BarItemWrapper>  wrappers = new Dictionary<string, BarItemWrapper>();
				foreach( DevExpress.XtraBars.BarItemLink link in m_bar.ItemLinks )
				{
					wrappers[link.Item.Name] = new BarItemWrapper();
					wrappers[link.Item.Name].Item = link.Item;
				}

				SortedDictionary<int,BarItemWrapper> orderedLinks = new SortedDictionary<int, BarItemWrapper>();

				string sItemName;
				foreach (var pair in wrappers)
				{
					sItemName = pair.Value.Item.Name;
					
					RegistryKey regKeyItem = regKeySection.OpenSubKey( pair.Value.Item.Name);
					// With bReset set, every item takes its snapshot values even when a saved
					// subkey exists.
					if( regKeyItem == null || bReset )
					{
						// Restore "factory defaults"
						wrappers[sItemName].Visible = m_dictInitialSettings[sItemName].Visible;
						wrappers[sItemName].PaintStyle = m_dictInitialSettings[sItemName].PaintStyle;
						wrappers[sItemName].BeginGroup = m_dictInitialSettings[sItemName].BeginGroup;

						AddElement( orderedLinks,  m_dictInitialSettings[sItemName].Position, wrappers[sItemName] );
  
					}
					else
					{
						// Missing values default to visible, image and text, and no group
						// separator; the casts expect DWORD values like those SaveLayout writes.
						wrappers[sItemName].Visible = ((int) regKeyItem.GetValue( mc_sVisible, 1 ) == 0 ) ? false : true;
						wrappers[sItemName].PaintStyle = (BarItemPaintStyle) regKeyItem.GetValue( mc_sPaintStyle, BarItemPaintStyle.CaptionGlyph );
						wrappers[sItemName].BeginGroup = ((int) regKeyItem.GetValue( mc_sBeginGroup, 0 ) == 0 ) ? false : true;

						// A missing position becomes -1, which AddElement turns into an append.
						int nPosition = (int)regKeyItem.GetValue(mc_sPos,-1);
						AddElement( orderedLinks, nPosition, wrappers[sItemName] );
					}
					if( regKeyItem != null )
						regKeyItem.Close();
				}

				// Remove all links, readd them in the same order
				m_bar.BeginUpdate();
				// Links are added back in ascending key order, so gaps between positions do not
				// matter.
				m_bar.ClearLinks();

				foreach( BarItemWrapper value in orderedLinks.Values )
				{
					BarItemLink link = m_bar.AddItem( value.Item );

					CustomizeLink( link, value.Visible, value.PaintStyle, value.BeginGroup );
				}
		
				m_bar.EndUpdate();
			} 
			catch(System.Exception e) 
			{ 
				ShoreTrace.TraceLn( "[BarConfigurator]RestoreLayout failed: " + e.ToString() ); 
			}
			finally
			{
				if( regKeySection != null )
					regKeySection.Close();
			}
		}

		/// <summary>
		/// A position that is missing or already taken goes to one past the largest key: with keys
		/// {0,1,3}, a second item at 1 lands at 4. With no keys yet and position -1, Max throws,
		/// and RestoreLayout's catch traces it.
		/// </summary>
		private void AddElement( SortedDictionary<int, BarItemWrapper> orderedLinks,  int nPos, BarItemWrapper item )
		{
			if( nPos == -1 || orderedLinks.ContainsKey( nPos ) ) // there is something at the desired position, or value is not provided
				orderedLinks[ orderedLinks.Keys.Max() + 1 ] = item; // append to the end
			else
				orderedLinks[nPos] = item;
		}
	}
}
