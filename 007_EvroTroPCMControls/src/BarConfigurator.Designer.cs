namespace EvroTro.PCM.Controls 
{
	partial class BarConfigurator
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Cleanup after the designer
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

	
		/// <summary>
		/// This method is required to support the Windows Form Designer.
		/// Do not modify the content of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_wndGrid = new DevExpress.XtraGrid.GridControl();
			this.m_view = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.m_colShow = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_repItemCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.m_colGlyph = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_repItemPicture = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
			this.m_colCaption = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_colStyle = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_repItemCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.m_wndBtnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.m_wndBtnOK = new DevExpress.XtraEditors.SimpleButton();
			this.labelMove = new DevExpress.XtraEditors.LabelControl();
			this.m_menuForm = new DevExpress.XtraBars.PopupMenu( this.components );
			this.m_bciAllShow = new DevExpress.XtraBars.BarCheckItem();
			this.m_bsiAllSet = new DevExpress.XtraBars.BarSubItem();
			this.m_bbiAllImageAndText = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiAllImageOnly = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiAllTextOnly = new DevExpress.XtraBars.BarButtonItem();
			this.m_bciSelShow = new DevExpress.XtraBars.BarCheckItem();
			this.m_bsiSelSet = new DevExpress.XtraBars.BarSubItem();
			this.m_bbiSelImageAndText = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiSelImageOnly = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiSelTextOnly = new DevExpress.XtraBars.BarButtonItem();
			this.barManager = new DevExpress.XtraBars.BarManager( this.components );
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.m_bsiBarAllSet = new DevExpress.XtraBars.BarSubItem();
			this.m_bbiBarAllImageAndText = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiBarAllImageOnly = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiBarAllTextOnly = new DevExpress.XtraBars.BarButtonItem();
			this.m_bciBarItemShow = new DevExpress.XtraBars.BarCheckItem();
			this.m_bsiBarItemSet = new DevExpress.XtraBars.BarSubItem();
			this.m_bbiBarItemImageAndText = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiBarItemImageOnly = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiBarItemTextOnly = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiConfig = new DevExpress.XtraBars.BarButtonItem();
			this.m_bbiBarReset = new DevExpress.XtraBars.BarButtonItem();
			this.m_menuBar = new DevExpress.XtraBars.PopupMenu( this.components );
			this.m_wndBtnUp = new DevExpress.XtraEditors.SimpleButton();
			this.m_wndBtnDown = new DevExpress.XtraEditors.SimpleButton();
			( (System.ComponentModel.ISupportInitialize)( this.m_wndGrid ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_view ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_repItemCheck ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_repItemPicture ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_repItemCombo ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_menuForm ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.barManager ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_menuBar ) ).BeginInit();
			this.SuspendLayout();
			// 
			// m_wndGrid
			// 
			this.m_wndGrid.Anchor = ( (System.Windows.Forms.AnchorStyles)(((( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right )));
			this.m_wndGrid.Location = new System.Drawing.Point(0, 0);
			this.m_wndGrid.MainView = this.m_view;
			this.m_wndGrid.Name = "m_wndGrid";
			this.m_wndGrid.RepositoryItems.AddRange( new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_repItemPicture,            this.m_repItemCombo,            this.m_repItemCheck} );
			this.m_wndGrid.Size = new System.Drawing.Size(307, 252);
			this.m_wndGrid.TabIndex = 0;
			this.m_wndGrid.ViewCollection.AddRange( new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_view} );
			this.m_wndGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Grid_MouseClick);
			// 
			// m_view
			// 
			this.m_view.Columns.AddRange( new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.m_colShow,            this.m_colGlyph,            this.m_colCaption,            this.m_colStyle} );
			this.m_view.GridControl = this.m_wndGrid;
			this.m_view.Name = "m_view";
			this.m_view.OptionsCustomization.AllowColumnMoving = false;
			this.m_view.OptionsCustomization.AllowFilter = false;
			this.m_view.OptionsCustomization.AllowGroup = false;
			this.m_view.OptionsCustomization.AllowSort = false;
			this.m_view.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.m_view.OptionsSelection.MultiSelect = true;
			this.m_view.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.m_view.OptionsView.ShowGroupPanel = false;
			// 
			// m_colShow
			// 
			this.m_colShow.Caption = "_Show";
			this.m_colShow.ColumnEdit = this.m_repItemCheck;
			this.m_colShow.FieldName = "Visible";
			this.m_colShow.Name = "m_colShow";
			this.m_colShow.OptionsFilter.AllowAutoFilter = false;
			this.m_colShow.OptionsFilter.AllowFilter = false;
			this.m_colShow.ToolTip = "_Determines whether the button is displayed on the toolbar or not.";
			this.m_colShow.Visible = true;
			this.m_colShow.VisibleIndex = 0;
			this.m_colShow.Width = 32;
			// 
			// m_repItemCheck
			// 
			this.m_repItemCheck.AutoHeight = false;
			this.m_repItemCheck.Name = "m_repItemCheck";
			// 
			// m_colGlyph
			// 
			this.m_colGlyph.Caption = "_Image";
			this.m_colGlyph.ColumnEdit = this.m_repItemPicture;
			this.m_colGlyph.FieldName = "Glyph";
			this.m_colGlyph.Name = "m_colGlyph";
			this.m_colGlyph.OptionsColumn.AllowEdit = false;
			this.m_colGlyph.OptionsFilter.AllowAutoFilter = false;
			this.m_colGlyph.OptionsFilter.AllowFilter = false;
			this.m_colGlyph.Visible = true;
			this.m_colGlyph.VisibleIndex = 1;
			this.m_colGlyph.Width = 64;
			// 
			// m_repItemPicture
			// 
			this.m_repItemPicture.Name = "m_repItemPicture";
			// 
			// m_colCaption
			// 
			this.m_colCaption.Caption = "_Text";
			this.m_colCaption.FieldName = "Caption";
			this.m_colCaption.Name = "m_colCaption";
			this.m_colCaption.OptionsColumn.AllowEdit = false;
			this.m_colCaption.OptionsFilter.AllowAutoFilter = false;
			this.m_colCaption.OptionsFilter.AllowFilter = false;
			this.m_colCaption.Visible = true;
			this.m_colCaption.VisibleIndex = 2;
			this.m_colCaption.Width = 86;
			// 
			// m_colStyle
			// 
			this.m_colStyle.Caption = "_Style";
			this.m_colStyle.ColumnEdit = this.m_repItemCombo;
			this.m_colStyle.FieldName = "UserPaintStyle";
			this.m_colStyle.Name = "m_colStyle";
			this.m_colStyle.OptionsFilter.AllowAutoFilter = false;
			this.m_colStyle.OptionsFilter.AllowFilter = false;
			this.m_colStyle.ToolTip = "_Determines how the button will be displayed on the toolbar.";
			this.m_colStyle.Visible = true;
			this.m_colStyle.VisibleIndex = 3;
			this.m_colStyle.Width = 89;
			// 
			// m_repItemCombo
			// 
			this.m_repItemCombo.AutoHeight = false;
			this.m_repItemCombo.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)} );
			this.m_repItemCombo.Name = "m_repItemCombo";
			this.m_repItemCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// m_wndBtnCancel
			// 
			this.m_wndBtnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_wndBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_wndBtnCancel.Location = new System.Drawing.Point(220, 287);
			this.m_wndBtnCancel.Name = "m_wndBtnCancel";
			this.m_wndBtnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_wndBtnCancel.TabIndex = 4;
			this.m_wndBtnCancel.Text = "_Cancel";
			this.m_wndBtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
			// 
			// m_wndBtnOK
			// 
			this.m_wndBtnOK.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_wndBtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_wndBtnOK.Location = new System.Drawing.Point(139, 287);
			this.m_wndBtnOK.Name = "m_wndBtnOK";
			this.m_wndBtnOK.Size = new System.Drawing.Size(75, 23);
			this.m_wndBtnOK.TabIndex = 3;
			this.m_wndBtnOK.Text = "_OK";
			this.m_wndBtnOK.Click += new System.EventHandler(this.BtnOK_Click);
			// 
			// labelMove
			// 
			this.labelMove.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) );
			this.labelMove.Appearance.Options.UseTextOptions = true;
			this.labelMove.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelMove.AutoEllipsis = true;
			this.labelMove.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelMove.Location = new System.Drawing.Point(12, 261);
			this.labelMove.Name = "labelMove";
			this.labelMove.Size = new System.Drawing.Size(219, 17);
			this.labelMove.TabIndex = 0;
			this.labelMove.Text = "_Move selected items:";
			// 
			// m_menuForm
			// 
			this.m_menuForm.LinksPersistInfo.AddRange( new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_bciAllShow),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bsiAllSet),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bciSelShow, true),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bsiSelSet)} );
			this.m_menuForm.Manager = this.barManager;
			this.m_menuForm.Name = "m_menuForm";
			// 
			// m_bciAllShow
			// 
			this.m_bciAllShow.Caption = "_Show All";
			this.m_bciAllShow.Id = 23;
			this.m_bciAllShow.Name = "m_bciAllShow";
			// 
			// m_bsiAllSet
			// 
			this.m_bsiAllSet.Caption = "_Set All Styles";
			this.m_bsiAllSet.Id = 14;
			this.m_bsiAllSet.LinksPersistInfo.AddRange( new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiAllImageAndText),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiAllImageOnly),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiAllTextOnly)} );
			this.m_bsiAllSet.Name = "m_bsiAllSet";
			// 
			// m_bbiAllImageAndText
			// 
			this.m_bbiAllImageAndText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiAllImageAndText.Caption = "_Image and Text";
			this.m_bbiAllImageAndText.Id = 15;
			this.m_bbiAllImageAndText.Name = "m_bbiAllImageAndText";
			// 
			// m_bbiAllImageOnly
			// 
			this.m_bbiAllImageOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiAllImageOnly.Caption = "_Image Only";
			this.m_bbiAllImageOnly.Id = 16;
			this.m_bbiAllImageOnly.Name = "m_bbiAllImageOnly";
			// 
			// m_bbiAllTextOnly
			// 
			this.m_bbiAllTextOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiAllTextOnly.Caption = "_Text Only";
			this.m_bbiAllTextOnly.Id = 17;
			this.m_bbiAllTextOnly.Name = "m_bbiAllTextOnly";
			// 
			// m_bciSelShow
			// 
			this.m_bciSelShow.Caption = "_Show Selected Items";
			this.m_bciSelShow.Id = 24;
			this.m_bciSelShow.Name = "m_bciSelShow";
			// 
			// m_bsiSelSet
			// 
			this.m_bsiSelSet.Caption = "_Set Selected Items Styles";
			this.m_bsiSelSet.Id = 19;
			this.m_bsiSelSet.LinksPersistInfo.AddRange( new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiSelImageAndText),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiSelImageOnly),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiSelTextOnly)} );
			this.m_bsiSelSet.Name = "m_bsiSelSet";
			// 
			// m_bbiSelImageAndText
			// 
			this.m_bbiSelImageAndText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiSelImageAndText.Caption = "_Image and Text";
			this.m_bbiSelImageAndText.Id = 20;
			this.m_bbiSelImageAndText.Name = "m_bbiSelImageAndText";
			// 
			// m_bbiSelImageOnly
			// 
			this.m_bbiSelImageOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiSelImageOnly.Caption = "_Image Only";
			this.m_bbiSelImageOnly.Id = 21;
			this.m_bbiSelImageOnly.Name = "m_bbiSelImageOnly";
			// 
			// m_bbiSelTextOnly
			// 
			this.m_bbiSelTextOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiSelTextOnly.Caption = "_Text Only";
			this.m_bbiSelTextOnly.Id = 22;
			this.m_bbiSelTextOnly.Name = "m_bbiSelTextOnly";
			// 
			// barManager
			// 
			this.barManager.DockControls.Add( this.barDockControlTop );
			this.barManager.DockControls.Add( this.barDockControlBottom );
			this.barManager.DockControls.Add( this.barDockControlLeft );
			this.barManager.DockControls.Add( this.barDockControlRight );
			this.barManager.Form = this;
			this.barManager.Items.AddRange( new DevExpress.XtraBars.BarItem[] {
            this.m_bsiAllSet,
            this.m_bbiAllImageAndText,
            this.m_bbiAllImageOnly,
            this.m_bbiAllTextOnly,
            this.m_bsiSelSet,
            this.m_bbiSelImageAndText,
            this.m_bbiSelImageOnly,
            this.m_bbiSelTextOnly,
            this.m_bciAllShow,
            this.m_bciSelShow,
            this.m_bsiBarAllSet,
            this.m_bbiBarAllImageAndText,
            this.m_bbiBarAllImageOnly,
            this.m_bbiBarAllTextOnly,
            this.m_bciBarItemShow,
            this.m_bsiBarItemSet,
            this.m_bbiBarItemImageAndText,
            this.m_bbiBarItemImageOnly,
            this.m_bbiBarItemTextOnly,
            this.m_bbiConfig,
            this.m_bbiBarReset} );
			this.barManager.MaxItemId = 45;
			this.barManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barManager_ItemClick);
			// 
			// m_bsiBarAllSet
			// 
			this.m_bsiBarAllSet.Caption = "_Set All Styles";
			this.m_bsiBarAllSet.Id = 29;
			this.m_bsiBarAllSet.LinksPersistInfo.AddRange( new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiBarAllImageAndText),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiBarAllImageOnly),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiBarAllTextOnly)} );
			this.m_bsiBarAllSet.Name = "m_bsiBarAllSet";
			// 
			// m_bbiBarAllImageAndText
			// 
			this.m_bbiBarAllImageAndText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiBarAllImageAndText.Caption = "_Image and Text";
			this.m_bbiBarAllImageAndText.Id = 30;
			this.m_bbiBarAllImageAndText.Name = "m_bbiBarAllImageAndText";
			// 
			// m_bbiBarAllImageOnly
			// 
			this.m_bbiBarAllImageOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiBarAllImageOnly.Caption = "_Image Only";
			this.m_bbiBarAllImageOnly.Id = 31;
			this.m_bbiBarAllImageOnly.Name = "m_bbiBarAllImageOnly";
			// 
			// m_bbiBarAllTextOnly
			// 
			this.m_bbiBarAllTextOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiBarAllTextOnly.Caption = "_Text Only";
			this.m_bbiBarAllTextOnly.Id = 32;
			this.m_bbiBarAllTextOnly.Name = "m_bbiBarAllTextOnly";
			// 
			// m_bciBarItemShow
			// 
			this.m_bciBarItemShow.Caption = "_Show Item";
			this.m_bciBarItemShow.Id = 35;
			this.m_bciBarItemShow.Name = "m_bciBarItemShow";
			// 
			// m_bsiBarItemSet
			// 
			this.m_bsiBarItemSet.Caption = "_Set Item Style";
			this.m_bsiBarItemSet.Id = 36;
			this.m_bsiBarItemSet.LinksPersistInfo.AddRange( new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiBarItemImageAndText),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiBarItemImageOnly),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiBarItemTextOnly)} );
			this.m_bsiBarItemSet.Name = "m_bsiBarItemSet";
			// 
			// m_bbiBarItemImageAndText
			// 
			this.m_bbiBarItemImageAndText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiBarItemImageAndText.Caption = "_Image and Text";
			this.m_bbiBarItemImageAndText.Id = 37;
			this.m_bbiBarItemImageAndText.Name = "m_bbiBarItemImageAndText";
			// 
			// m_bbiBarItemImageOnly
			// 
			this.m_bbiBarItemImageOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiBarItemImageOnly.Caption = "_Image Only";
			this.m_bbiBarItemImageOnly.Id = 38;
			this.m_bbiBarItemImageOnly.Name = "m_bbiBarItemImageOnly";
			// 
			// m_bbiBarItemTextOnly
			// 
			this.m_bbiBarItemTextOnly.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.m_bbiBarItemTextOnly.Caption = "_Text Only";
			this.m_bbiBarItemTextOnly.Id = 39;
			this.m_bbiBarItemTextOnly.Name = "m_bbiBarItemTextOnly";
			// 
			// m_bbiConfig
			// 
			this.m_bbiConfig.Caption = "_Customize";
			this.m_bbiConfig.Glyph = ((System.Drawing.Image)(EvroTro.PCM.Controls.Properties.Resources.ToolbarConfig));
			this.m_bbiConfig.Id = 43;
			this.m_bbiConfig.Name = "m_bbiConfig";
			this.m_bbiConfig.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.m_bbiConfig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ButtonConfig_ItemClick);
			// 
			// m_bbiBarReset
			// 
			this.m_bbiBarReset.Caption = "_Reset Toolbar";
			this.m_bbiBarReset.Id = 44;
			this.m_bbiBarReset.Name = "m_bbiBarReset";
			// 
			// m_menuBar
			// 
			this.m_menuBar.LinksPersistInfo.AddRange( new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiBarReset),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bsiBarAllSet),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bciBarItemShow, true),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bsiBarItemSet),            new DevExpress.XtraBars.LinkPersistInfo(this.m_bbiConfig, true)} );
			this.m_menuBar.Manager = this.barManager;
			this.m_menuBar.Name = "m_menuBar";
			this.m_menuBar.BeforePopup += new System.ComponentModel.CancelEventHandler(this.MenuBar_BeforePopup);
			// 
			// m_wndBtnUp
			// 
			this.m_wndBtnUp.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_wndBtnUp.Location = new System.Drawing.Point(237, 258);
			this.m_wndBtnUp.Name = "m_wndBtnUp";
			this.m_wndBtnUp.Size = new System.Drawing.Size(26, 23);
			this.m_wndBtnUp.TabIndex = 1;
			this.m_wndBtnUp.ToolTip = "_Move Up";
			this.m_wndBtnUp.Click += new System.EventHandler(this.BtnUp_Click);
			// 
			// m_wndBtnDown
			// 
			this.m_wndBtnDown.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_wndBtnDown.Location = new System.Drawing.Point(269, 258);
			this.m_wndBtnDown.Name = "m_wndBtnDown";
			this.m_wndBtnDown.Size = new System.Drawing.Size(26, 23);
			this.m_wndBtnDown.TabIndex = 2;
			this.m_wndBtnDown.ToolTip = "_Move Down";
			this.m_wndBtnDown.Click += new System.EventHandler(this.BtnDown_Click);
			// 
			// BarConfigurator
			// 
			this.AcceptButton = this.m_wndBtnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_wndBtnCancel;
			this.ClientSize = new System.Drawing.Size(307, 322);
			this.Controls.Add( this.m_wndBtnDown );
			this.Controls.Add( this.m_wndBtnUp );
			this.Controls.Add( this.labelMove );
			this.Controls.Add( this.m_wndBtnOK );
			this.Controls.Add( this.m_wndBtnCancel );
			this.Controls.Add( this.m_wndGrid );
			this.Controls.Add( this.barDockControlLeft );
			this.Controls.Add( this.barDockControlRight );
			this.Controls.Add( this.barDockControlBottom );
			this.Controls.Add( this.barDockControlTop );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(315, 348);
			this.Name = "BarConfigurator";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "_Toolbar Configurator";
			( (System.ComponentModel.ISupportInitialize)( this.m_wndGrid ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_view ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_repItemCheck ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_repItemPicture ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_repItemCombo ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_menuForm ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.barManager ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize)( this.m_menuBar ) ).EndInit();
			this.ResumeLayout( false );
		}


		#endregion

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraGrid.GridControl m_wndGrid;
		private DevExpress.XtraGrid.Views.Grid.GridView m_view;
		private DevExpress.XtraGrid.Columns.GridColumn m_colGlyph;
		private DevExpress.XtraGrid.Columns.GridColumn m_colCaption;
		private DevExpress.XtraGrid.Columns.GridColumn m_colStyle;
		private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit m_repItemPicture;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_repItemCombo;
		private DevExpress.XtraEditors.SimpleButton m_wndBtnCancel;
		private DevExpress.XtraEditors.SimpleButton m_wndBtnOK;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit m_repItemCheck;
		private DevExpress.XtraGrid.Columns.GridColumn m_colShow;
		private DevExpress.XtraEditors.LabelControl labelMove;
		private DevExpress.XtraBars.PopupMenu m_menuForm;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarSubItem m_bsiAllSet;
		private DevExpress.XtraBars.BarButtonItem m_bbiAllImageAndText;
		private DevExpress.XtraBars.BarButtonItem m_bbiAllImageOnly;
		private DevExpress.XtraBars.BarButtonItem m_bbiAllTextOnly;
		private DevExpress.XtraBars.BarSubItem m_bsiSelSet;
		private DevExpress.XtraBars.BarButtonItem m_bbiSelImageAndText;
		private DevExpress.XtraBars.BarButtonItem m_bbiSelImageOnly;
		private DevExpress.XtraBars.BarButtonItem m_bbiSelTextOnly;
		private DevExpress.XtraBars.BarCheckItem m_bciAllShow;
		private DevExpress.XtraBars.BarCheckItem m_bciSelShow;
		private DevExpress.XtraBars.PopupMenu m_menuBar;
		private DevExpress.XtraBars.BarSubItem m_bsiBarAllSet;
		private DevExpress.XtraBars.BarButtonItem m_bbiBarAllImageAndText;
		private DevExpress.XtraBars.BarButtonItem m_bbiBarAllImageOnly;
		private DevExpress.XtraBars.BarButtonItem m_bbiBarAllTextOnly;
		private DevExpress.XtraBars.BarCheckItem m_bciBarItemShow;
		private DevExpress.XtraBars.BarSubItem m_bsiBarItemSet;
		private DevExpress.XtraBars.BarButtonItem m_bbiBarItemImageAndText;
		private DevExpress.XtraBars.BarButtonItem m_bbiBarItemImageOnly;
		private DevExpress.XtraBars.BarButtonItem m_bbiBarItemTextOnly;
		private DevExpress.XtraBars.BarButtonItem m_bbiConfig;
		private DevExpress.XtraEditors.SimpleButton m_wndBtnDown;
		private DevExpress.XtraEditors.SimpleButton m_wndBtnUp;
		private DevExpress.XtraBars.BarButtonItem m_bbiBarReset;
	}
}
