using DevComponents.DotNetBar;

namespace VELRELIN.Controls
{
    partial class ABDimesionSettingControl
    {
        /// <summary> 
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code
        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.Dim1 = new System.Windows.Forms.NumericUpDown();
            this.Dim2 = new System.Windows.Forms.NumericUpDown();
            this.Dim3 = new System.Windows.Forms.NumericUpDown();
            this.lblDimensions = new LabelX();
            this.lblBit = new LabelX();
            this.numericUpDownBit = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.Dim1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBit)).BeginInit();
            this.SuspendLayout();
            // 
            // Dim1
            // 
            this.Dim1.Enabled = false; // Default 비활성
            this.Dim1.Location = new System.Drawing.Point(311, 8);
            this.Dim1.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Dim1.Name = "Dim1";
            this.Dim1.Size = new System.Drawing.Size(70, 21);
            this.Dim1.TabIndex = 3;
            this.Dim1.EnabledChanged += new System.EventHandler(this.numericUpDown_EnabledChanged);
            this.Dim1.Leave += new System.EventHandler(this.Dim1_Leave);
            this.Dim1.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // Dim2
            // 
            this.Dim2.Enabled = false; // Default 비활성
            this.Dim2.Location = new System.Drawing.Point(216, 8);
            this.Dim2.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Dim2.Name = "Dim2";
            this.Dim2.Size = new System.Drawing.Size(70, 21);
            this.Dim2.TabIndex = 2;
            this.Dim2.EnabledChanged += new System.EventHandler(this.numericUpDown_EnabledChanged);
            this.Dim2.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // Dim3
            // 
            this.Dim3.Enabled = false; // Default 비활성
            this.Dim3.Location = new System.Drawing.Point(120, 8);
            this.Dim3.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Dim3.Name = "Dim3";
            this.Dim3.Size = new System.Drawing.Size(70, 21);
            this.Dim3.TabIndex = 1;
            this.Dim3.EnabledChanged += new System.EventHandler(this.numericUpDown_EnabledChanged);
            this.Dim3.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // lblDimensions
            // 
            this.lblDimensions.AutoSize = true;
            this.lblDimensions.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblDimensions.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDimensions.Location = new System.Drawing.Point(3, 10);
            this.lblDimensions.Name = "lblDimensions";
            this.lblDimensions.Size = new System.Drawing.Size(97, 17);
            this.lblDimensions.TabIndex = 0;
            this.lblDimensions.Tag = "TXT=TCE_ARRAY_DIMENSION_0"; // 다국어 추가
            this.lblDimensions.Text = "&Array Dimensions:";
            // 
            // lblBit
            // 
            this.lblBit.AutoSize = true;
            this.lblBit.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblBit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBit.Location = new System.Drawing.Point(3, 35);
            this.lblBit.Name = "lblBit";
            this.lblBit.Size = new System.Drawing.Size(66, 17);
            this.lblBit.TabIndex = 4;
            this.lblBit.Tag = "TXT=BIT_0"; // 다국어 추가
            this.lblBit.Text = "&Bit Number:";
            // 
            // numericUpDownBit
            // 
            this.numericUpDownBit.Enabled = false;
            this.numericUpDownBit.Location = new System.Drawing.Point(120, 35);
            this.numericUpDownBit.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.numericUpDownBit.Name = "numericUpDownBit";
            this.numericUpDownBit.Size = new System.Drawing.Size(70, 21);
            this.numericUpDownBit.TabIndex = 5;
            this.numericUpDownBit.EnabledChanged += new System.EventHandler(this.numericUpDown_EnabledChanged);
            this.numericUpDownBit.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // ABDimesionSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.numericUpDownBit);
            this.Controls.Add(this.lblBit);
            this.Controls.Add(this.Dim1);
            this.Controls.Add(this.Dim2);
            this.Controls.Add(this.Dim3);
            this.Controls.Add(this.lblDimensions);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ABDimesionSettingControl";
            this.Size = new System.Drawing.Size(384, 64);
            ((System.ComponentModel.ISupportInitialize)(this.Dim1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dim3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.NumericUpDown Dim1;
        public System.Windows.Forms.NumericUpDown Dim2;
        public System.Windows.Forms.NumericUpDown Dim3;
        private LabelX lblDimensions;
        private LabelX lblBit;
        public System.Windows.Forms.NumericUpDown numericUpDownBit;
    }
}
