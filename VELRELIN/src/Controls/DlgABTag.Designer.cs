namespace VELRELIN.Controls
{
    partial class DlgABTag
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOk = new DevComponents.DotNetBar.ButtonX();
            this.DatatypeCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ScopeCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.TagNameText = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.Dim0 = new System.Windows.Forms.NumericUpDown();
            this.Dim1 = new System.Windows.Forms.NumericUpDown();
            this.Dim2 = new System.Windows.Forms.NumericUpDown();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.panelEx1.SuspendLayout();
            this.groupPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Dim0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim2)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = (DevComponents.DotNetBar.eDotNetBarStyle)8;
            this.panelEx1.Controls.Add(this.btnCancel);
            this.panelEx1.Controls.Add(this.btnOk);
            this.panelEx1.Controls.Add(this.DatatypeCombo);
            this.panelEx1.Controls.Add(this.ScopeCombo);
            this.panelEx1.Controls.Add(this.TagNameText);
            this.panelEx1.Controls.Add(this.groupPanel1);
            this.panelEx1.Controls.Add(this.labelX3);
            this.panelEx1.Controls.Add(this.labelX2);
            this.panelEx1.Controls.Add(this.labelX1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(292, 192);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = (DevComponents.DotNetBar.eColorSchemePart)51;
            this.panelEx1.Style.BackColor2.ColorSchemePart = (DevComponents.DotNetBar.eColorSchemePart)52;
            this.panelEx1.Style.Border = (DevComponents.DotNetBar.eBorderType)1;
            this.panelEx1.Style.BorderColor.ColorSchemePart = (DevComponents.DotNetBar.eColorSchemePart)53;
            this.panelEx1.Style.ForeColor.ColorSchemePart = (DevComponents.DotNetBar.eColorSchemePart)54;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = (DevComponents.DotNetBar.eButtonColor)3;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(207, 164);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Style = (DevComponents.DotNetBar.eDotNetBarStyle)8;
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Tag = "TXT=CANCEL_0";
            this.btnCancel.Text = "CANCEL_0";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOk.ColorTable = (DevComponents.DotNetBar.eButtonColor)3;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(125, 164);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.Style = (DevComponents.DotNetBar.eDotNetBarStyle)8;
            this.btnOk.TabIndex = 6;
            this.btnOk.Tag = "TXT=OK_0";
            this.btnOk.Text = "OK_0";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // DatatypeCombo
            // 
            this.DatatypeCombo.DisplayMember = "Text";
            this.DatatypeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DatatypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DatatypeCombo.FormattingEnabled = true;
            this.DatatypeCombo.ItemHeight = 14;
            this.DatatypeCombo.Location = new System.Drawing.Point(72, 57);
            this.DatatypeCombo.Name = "DatatypeCombo";
            this.DatatypeCombo.Size = new System.Drawing.Size(210, 20);
            this.DatatypeCombo.Style = (DevComponents.DotNetBar.eDotNetBarStyle)8;
            this.DatatypeCombo.TabIndex = 2;
            this.DatatypeCombo.SelectedIndexChanged += new System.EventHandler(this.DatatypeCombo_SelectedIndexChanged);
            // 
            // ScopeCombo
            // 
            this.ScopeCombo.DisplayMember = "Text";
            this.ScopeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ScopeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScopeCombo.FormattingEnabled = true;
            this.ScopeCombo.ItemHeight = 14;
            this.ScopeCombo.Location = new System.Drawing.Point(71, 31);
            this.ScopeCombo.Name = "ScopeCombo";
            this.ScopeCombo.Size = new System.Drawing.Size(210, 20);
            this.ScopeCombo.Style = (DevComponents.DotNetBar.eDotNetBarStyle)8;
            this.ScopeCombo.TabIndex = 1;
            // 
            // TagNameText
            // 
            this.TagNameText.Border.Class = "TextBoxBorder";
            this.TagNameText.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.TagNameText.Location = new System.Drawing.Point(71, 5);
            this.TagNameText.MaxLength = 40;
            this.TagNameText.Name = "TagNameText";
            this.TagNameText.Size = new System.Drawing.Size(210, 20);
            this.TagNameText.TabIndex = 0;
            this.TagNameText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TagNameText_KeyPress);
            this.TagNameText.TextChanged += new System.EventHandler(this.TagNameText_TextChanged);
            // 
            // groupPanel1
            // 
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupPanel1.Controls.Add(this.Dim0);
            this.groupPanel1.Controls.Add(this.Dim1);
            this.groupPanel1.Controls.Add(this.Dim2);
            this.groupPanel1.Controls.Add(this.labelX4);
            this.groupPanel1.Controls.Add(this.labelX6);
            this.groupPanel1.Controls.Add(this.labelX5);
            this.groupPanel1.DrawTitleBox = false;
            this.groupPanel1.IsShadowEnabled = true;
            this.groupPanel1.Location = new System.Drawing.Point(11, 83);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(271, 75);
            this.groupPanel1.Style.BackColor2SchemePart = (DevComponents.DotNetBar.eColorSchemePart)52;
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BackColorSchemePart = (DevComponents.DotNetBar.eColorSchemePart)51;
            this.groupPanel1.Style.BorderBottom = (DevComponents.DotNetBar.eStyleBorderType)3;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = (DevComponents.DotNetBar.eColorSchemePart)53;
            this.groupPanel1.Style.BorderLeft = (DevComponents.DotNetBar.eStyleBorderType)3;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = (DevComponents.DotNetBar.eStyleBorderType)3;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = (DevComponents.DotNetBar.eStyleBorderType)3;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.Class = "";
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.Style.TextColorSchemePart = (DevComponents.DotNetBar.eColorSchemePart)54;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.Class = "";
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.Class = "";
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 15;
            this.groupPanel1.Tag = "TXT=ARRAY_DIMENSION_0";
            this.groupPanel1.Text = "ARRAY_DIMENSION_0";
            // 
            // Dim0
            // 
            this.Dim0.Location = new System.Drawing.Point(185, 23);
            this.Dim0.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Dim0.Name = "Dim0";
            this.Dim0.Size = new System.Drawing.Size(60, 20);
            this.Dim0.TabIndex = 5;
            this.Dim0.ValueChanged += new System.EventHandler(this.Dim0_ValueChanged);
            // 
            // Dim1
            // 
            this.Dim1.Enabled = false;
            this.Dim1.Location = new System.Drawing.Point(103, 24);
            this.Dim1.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Dim1.Name = "Dim1";
            this.Dim1.Size = new System.Drawing.Size(60, 20);
            this.Dim1.TabIndex = 4;
            this.Dim1.ValueChanged += new System.EventHandler(this.Dim1_ValueChanged);
            // 
            // Dim2
            // 
            this.Dim2.Enabled = false;
            this.Dim2.Location = new System.Drawing.Point(21, 23);
            this.Dim2.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Dim2.Name = "Dim2";
            this.Dim2.Size = new System.Drawing.Size(60, 20);
            this.Dim2.TabIndex = 3;
            // 
            // labelX4
            // 
            this.labelX4.AutoSize = true;
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.BackgroundStyle.Class = "";
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Location = new System.Drawing.Point(21, 3);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(47, 15);
            this.labelX4.TabIndex = 3;
            this.labelX4.Tag = "TXT=DIM_2_0";
            this.labelX4.Text = "DIM_2_0";
            // 
            // labelX6
            // 
            this.labelX6.AutoSize = true;
            this.labelX6.BackColor = System.Drawing.Color.Transparent;
            this.labelX6.BackgroundStyle.Class = "";
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Location = new System.Drawing.Point(185, 3);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(47, 15);
            this.labelX6.TabIndex = 5;
            this.labelX6.Tag = "TXT=DIM_0_0";
            this.labelX6.Text = "DIM_0_0";
            // 
            // labelX5
            // 
            this.labelX5.AutoSize = true;
            this.labelX5.BackColor = System.Drawing.Color.Transparent;
            this.labelX5.BackgroundStyle.Class = "";
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Location = new System.Drawing.Point(103, 3);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(47, 15);
            this.labelX5.TabIndex = 4;
            this.labelX5.Tag = "TXT=DIM_1_0";
            this.labelX5.Text = "DIM_1_0";
            // 
            // labelX3
            // 
            this.labelX3.AutoSize = true;
            this.labelX3.BackColor = System.Drawing.Color.Transparent;
            this.labelX3.BackgroundStyle.Class = "";
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Location = new System.Drawing.Point(10, 57);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(79, 15);
            this.labelX3.TabIndex = 14;
            this.labelX3.Tag = "TXT=DATA_TYPE_1";
            this.labelX3.Text = "DATA_TYPE_1";
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            this.labelX2.BackColor = System.Drawing.Color.Transparent;
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(10, 31);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(53, 15);
            this.labelX2.TabIndex = 13;
            this.labelX2.Tag = "TXT=SCOPE_0";
            this.labelX2.Text = "SCOPE_0";
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 5);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(75, 15);
            this.labelX1.TabIndex = 12;
            this.labelX1.Tag = "TXT=TAG_NAME_1";
            this.labelX1.Text = "TAG_NAME_1";
            // 
            // DlgABTag
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 192);
            this.Controls.Add(this.panelEx1);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgABTag";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "TXT=ALLEN_BRADLEY_TAG_0";
            this.Text = "ALLEN_BRADLEY_TAG_0";
            this.TitleText = "ALLEN_BRADLEY_TAG_0";
            this.Load += new System.EventHandler(this.DlgABTag_Load);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            this.groupPanel1.ResumeLayout(false);
            this.groupPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Dim0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnOk;
        private DevComponents.DotNetBar.Controls.ComboBoxEx DatatypeCombo;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ScopeCombo;
        private DevComponents.DotNetBar.Controls.TextBoxX TagNameText;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private System.Windows.Forms.NumericUpDown Dim0;
        private System.Windows.Forms.NumericUpDown Dim1;
        private System.Windows.Forms.NumericUpDown Dim2;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX labelX1;
    }
}
