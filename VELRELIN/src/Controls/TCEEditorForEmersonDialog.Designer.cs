namespace VELRELIN.Controls
{
    partial class TCEEditorForEmersonDialog
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevComponents.DotNetBar.LabelX pointTypeLbl;
        public DevComponents.DotNetBar.LabelX parameterLbl;
        public System.Windows.Forms.TreeView pointTypeListBox;
        public System.Windows.Forms.TreeView parameterListBox;
        public DevComponents.DotNetBar.LabelX locationLbl;
        public DevComponents.Editors.IntegerInput locationNum;
        public DevComponents.DotNetBar.LabelX dataTypeLbl;
        public DevComponents.DotNetBar.LabelX editableTLP_TLPLbl;
        public DevComponents.DotNetBar.Controls.TextBoxX dataTypeTextBox;
        public DevComponents.DotNetBar.Controls.TextBoxX tLPTextBox;
        public DevComponents.DotNetBar.Controls.CheckBoxX editableTLP_InputTLPCheckBox;
        private System.Windows.Forms.Panel editableTLPPanel;
        public DevComponents.DotNetBar.Controls.TextBoxX editableTLP_TLPTextBox;
        public DevComponents.DotNetBar.Controls.ComboBoxEx editableTLP_DataTypeCombo;
        public DevComponents.DotNetBar.Controls.CheckBoxX editableTLP_BitCheckBox;
        public DevComponents.Editors.IntegerInput editableTLP_BitNum;
        public DevComponents.DotNetBar.LabelX editableTLP_DataTypeLbl;
        public DevComponents.DotNetBar.LabelX tLPLbl;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナー骨格
        private void InitializeComponent()
        {
            this.pointTypeLbl = new DevComponents.DotNetBar.LabelX();
            this.parameterLbl = new DevComponents.DotNetBar.LabelX();
            this.pointTypeListBox = new System.Windows.Forms.TreeView();
            this.parameterListBox = new System.Windows.Forms.TreeView();
            this.locationLbl = new DevComponents.DotNetBar.LabelX();
            this.locationNum = new DevComponents.Editors.IntegerInput();
            this.dataTypeLbl = new DevComponents.DotNetBar.LabelX();
            this.editableTLP_TLPLbl = new DevComponents.DotNetBar.LabelX();
            this.dataTypeTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.tLPTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.editableTLP_InputTLPCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.editableTLPPanel = new System.Windows.Forms.Panel();
            this.editableTLP_TLPTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.editableTLP_BitCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.editableTLP_BitNum = new DevComponents.Editors.IntegerInput();
            this.editableTLP_DataTypeLbl = new DevComponents.DotNetBar.LabelX();
            this.editableTLP_DataTypeCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.tLPLbl = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.locationNum)).BeginInit();
            this.editableTLPPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editableTLP_BitNum)).BeginInit();
            this.SuspendLayout();
            // 
            // pointTypeLbl
            // 
            this.pointTypeLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pointTypeLbl.Location = new System.Drawing.Point(11, 20);
            this.pointTypeLbl.Name = "PointTypeLbl";
            this.pointTypeLbl.Size = new System.Drawing.Size(62, 12);
            this.pointTypeLbl.TabIndex = 0;
            this.pointTypeLbl.Tag = "TXT=EMERSON_POINTTYPELBL";
            this.pointTypeLbl.Text = "EMERSON_POINTTYPELBL";
            // 
            // parameterLbl
            // 
            this.parameterLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.parameterLbl.Location = new System.Drawing.Point(344, 19);
            this.parameterLbl.Name = "ParameterLbl";
            this.parameterLbl.Size = new System.Drawing.Size(100, 12);
            this.parameterLbl.TabIndex = 0;
            this.parameterLbl.Tag = "TXT=EMERSON_PARAMETERLBL";
            this.parameterLbl.Text = "EMERSON_PARAMETERLBL";
            // 
            // pointTypeListBox
            // 
            this.pointTypeListBox.ItemHeight = 14;
            this.pointTypeListBox.Location = new System.Drawing.Point(13, 45);
            this.pointTypeListBox.Name = "PointTypeListBox";
            this.pointTypeListBox.Size = new System.Drawing.Size(300, 244);
            this.pointTypeListBox.TabIndex = 2;
            this.pointTypeListBox.HideSelection = false;
            // 
            // parameterListBox
            // 
            this.parameterListBox.ItemHeight = 14;
            this.parameterListBox.Location = new System.Drawing.Point(346, 44);
            this.parameterListBox.Name = "ParameterListBox";
            this.parameterListBox.Size = new System.Drawing.Size(300, 244);
            this.parameterListBox.TabIndex = 2;
            this.parameterListBox.HideSelection = false;
            // 
            // locationLbl
            // 
            this.locationLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.locationLbl.Location = new System.Drawing.Point(11, 310);
            this.locationLbl.Name = "LocationLbl";
            this.locationLbl.Size = new System.Drawing.Size(50, 12);
            this.locationLbl.TabIndex = 0;
            this.locationLbl.Tag = "TXT=EMERSON_LOCATIONLBL";
            this.locationLbl.Text = "EMERSON_LOCATIONLBL";
            // 
            // locationNum
            // 
            this.locationNum.BackgroundStyle.Class = "DateTimeInputBackground";
            this.locationNum.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.locationNum.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.locationNum.MaxValue = 255;
            this.locationNum.MinValue = 0;
            this.locationNum.Value = 0;
            this.locationNum.ShowUpDown = true;
            this.locationNum.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.locationNum.Location = new System.Drawing.Point(106, 308);
            this.locationNum.Name = "LocationNum";
            this.locationNum.Size = new System.Drawing.Size(70, 19);
            this.locationNum.TabIndex = 1;
            // 
            // dataTypeLbl
            // 
            this.dataTypeLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dataTypeLbl.Location = new System.Drawing.Point(344, 309);
            this.dataTypeLbl.Name = "DataTypeLbl";
            this.dataTypeLbl.Size = new System.Drawing.Size(60, 12);
            this.dataTypeLbl.TabIndex = 0;
            this.dataTypeLbl.Tag = "TXT=EMERSON_DATATYPELBL";
            this.dataTypeLbl.Text = "EMERSON_DATATYPELBL";
            // 
            // dataTypeTextBox
            // 
            this.dataTypeTextBox.Border.Class = "TextBoxBorder";
            this.dataTypeTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dataTypeTextBox.Location = new System.Drawing.Point(447, 307);
            this.dataTypeTextBox.Name = "DataTypeTextBox";
            this.dataTypeTextBox.Size = new System.Drawing.Size(100, 19);
            this.dataTypeTextBox.TabIndex = 1;
            // 
            // tLPTextBox
            // 
            this.tLPTextBox.Border.Class = "TextBoxBorder";
            this.tLPTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tLPTextBox.Location = new System.Drawing.Point(447, 333);
            this.tLPTextBox.Name = "TLPTextBox";
            this.tLPTextBox.Size = new System.Drawing.Size(100, 19);
            this.tLPTextBox.TabIndex = 1;
            // 
            // editableTLP_InputTLPCheckBox
            // 
            this.editableTLP_InputTLPCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.editableTLP_InputTLPCheckBox.Location = new System.Drawing.Point(3, 3);
            this.editableTLP_InputTLPCheckBox.Name = "EditableTLP_InputTLPCheckBox";
            this.editableTLP_InputTLPCheckBox.Size = new System.Drawing.Size(150, 16);
            this.editableTLP_InputTLPCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.editableTLP_InputTLPCheckBox.TabIndex = 6;
            this.editableTLP_InputTLPCheckBox.Tag = "TXT=EMERSON_EDITABLETLP_INPUTTLPCHECKBOX";
            this.editableTLP_InputTLPCheckBox.Text = "EMERSON_EDITABLETLP_INPUTTLPCHECKBOX";
            // 
            // editableTLPPanel
            // 
            this.editableTLPPanel.Controls.Add(this.editableTLP_DataTypeCombo);
            this.editableTLPPanel.Controls.Add(this.editableTLP_BitCheckBox);
            this.editableTLPPanel.Controls.Add(this.editableTLP_TLPTextBox);
            this.editableTLPPanel.Controls.Add(this.editableTLP_InputTLPCheckBox);
            this.editableTLPPanel.Controls.Add(this.editableTLP_TLPLbl);
            this.editableTLPPanel.Controls.Add(this.editableTLP_BitNum);
            this.editableTLPPanel.Controls.Add(this.editableTLP_DataTypeLbl);
            this.editableTLPPanel.Location = new System.Drawing.Point(13, 367);
            this.editableTLPPanel.Name = "EditableTLPPanel";
            this.editableTLPPanel.Size = new System.Drawing.Size(592, 68);
            this.editableTLPPanel.TabIndex = 5;
            // 
            // editableTLP_TLPLbl
            // 
            this.editableTLP_TLPLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.editableTLP_TLPLbl.Location = new System.Drawing.Point(33, 31);
            this.editableTLP_TLPLbl.Name = "EditableTLP_TLPLbl";
            this.editableTLP_TLPLbl.Size = new System.Drawing.Size(27, 12);
            this.editableTLP_TLPLbl.TabIndex = 0;
            this.editableTLP_TLPLbl.Tag = "TXT=EMERSON_EDITABLETLP_TLPLBL";
            this.editableTLP_TLPLbl.Text = "EMERSON_EDITABLETLP_TLPLBL";
            // 
            // editableTLP_TLPTextBox
            // 
            this.editableTLP_TLPTextBox.Border.Class = "TextBoxBorder";
            this.editableTLP_TLPTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.editableTLP_TLPTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.editableTLP_TLPTextBox.Location = new System.Drawing.Point(80, 29);
            this.editableTLP_TLPTextBox.Name = "EditableTLP_TLPTextBox";
            this.editableTLP_TLPTextBox.Size = new System.Drawing.Size(100, 19);
            this.editableTLP_TLPTextBox.TabIndex = 1;
            // 
            // editableTLP_BitCheckBox
            // 
            this.editableTLP_BitCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.editableTLP_BitCheckBox.Location = new System.Drawing.Point(223, 30);
            this.editableTLP_BitCheckBox.Name = "EditableTLP_BitCheckBox";
            this.editableTLP_BitCheckBox.Size = new System.Drawing.Size(41, 16);
            this.editableTLP_BitCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.editableTLP_BitCheckBox.TabIndex = 2;
            this.editableTLP_BitCheckBox.Tag = "TXT=EMERSON_EDITABLETLP_BITCHECKBOX";
            this.editableTLP_BitCheckBox.Text = "EMERSON_EDITABLETLP_BITCHECKBOX";
            // 
            // editableTLP_BitNum
            // 
            this.editableTLP_BitNum.BackgroundStyle.Class = "DateTimeInputBackground";
            this.editableTLP_BitNum.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.editableTLP_BitNum.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.editableTLP_BitNum.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.editableTLP_BitNum.MaxValue = 31;
            this.editableTLP_BitNum.MinValue = 0;
            this.editableTLP_BitNum.Value = 0;
            this.editableTLP_BitNum.ShowUpDown = true;
            this.editableTLP_BitNum.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.editableTLP_BitNum.Location = new System.Drawing.Point(270, 29);
            this.editableTLP_BitNum.Name = "EditableTLP_BitNum";
            this.editableTLP_BitNum.Size = new System.Drawing.Size(70, 19);
            this.editableTLP_BitNum.TabIndex = 3;
            // 
            // editableTLP_DataTypeLbl
            // 
            this.editableTLP_DataTypeLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.editableTLP_DataTypeLbl.Location = new System.Drawing.Point(370, 31);
            this.editableTLP_DataTypeLbl.Name = "EditableTLP_DataTypeLbl";
            this.editableTLP_DataTypeLbl.Size = new System.Drawing.Size(60, 12);
            this.editableTLP_DataTypeLbl.TabIndex = 4;
            this.editableTLP_DataTypeLbl.Tag = "TXT=EMERSON_EDITABLETLP_DATATYPELBL";
            this.editableTLP_DataTypeLbl.Text = "EMERSON_EDITABLETLP_DATATYPELBL";
            // 
            // editableTLP_DataTypeCombo
            // 
            this.editableTLP_DataTypeCombo.DisplayMember = "Text";
            this.editableTLP_DataTypeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.editableTLP_DataTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.editableTLP_DataTypeCombo.FormattingEnabled = true;
            this.editableTLP_DataTypeCombo.ItemHeight = 14;
            this.editableTLP_DataTypeCombo.Location = new System.Drawing.Point(440, 26);
            this.editableTLP_DataTypeCombo.Name = "EditableTLP_DataTypeCombo";
            this.editableTLP_DataTypeCombo.Size = new System.Drawing.Size(121, 20);
            this.editableTLP_DataTypeCombo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.editableTLP_DataTypeCombo.TabIndex = 5;
            this.editableTLP_DataTypeCombo.IntegralHeight = false;
            // 
            // tLPLbl
            // 
            this.tLPLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tLPLbl.Location = new System.Drawing.Point(344, 336);
            this.tLPLbl.Name = "TLPLbl";
            this.tLPLbl.Size = new System.Drawing.Size(27, 12);
            this.tLPLbl.TabIndex = 0;
            this.tLPLbl.Tag = "TXT=EMERSON_TLPLBL";
            this.tLPLbl.Text = "EMERSON_TLPLBL";
            // 
            // TCEEditorForEmersonDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editableTLPPanel);
            this.Controls.Add(this.tLPTextBox);
            this.Controls.Add(this.dataTypeTextBox);
            this.Controls.Add(this.tLPLbl);
            this.Controls.Add(this.parameterListBox);
            this.Controls.Add(this.pointTypeListBox);
            this.Controls.Add(this.locationNum);
            this.Controls.Add(this.parameterLbl);
            this.Controls.Add(this.dataTypeLbl);
            this.Controls.Add(this.locationLbl);
            this.Controls.Add(this.pointTypeLbl);
            this.Name = "TCEEditorForEmersonDialog";
            this.Size = new System.Drawing.Size(656, 474);
            ((System.ComponentModel.ISupportInitialize)(this.locationNum)).EndInit();
            this.editableTLPPanel.ResumeLayout(false);
            this.editableTLPPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editableTLP_BitNum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
