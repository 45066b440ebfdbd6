namespace VELRELIN.Controls
{
    partial class TCEEditorForABBDialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevComponents.DotNetBar.Controls.CheckBoxX appNameChk;
        public DevComponents.DotNetBar.Controls.CheckBoxX bitChkBox;
        public DevComponents.Editors.IntegerInput intApp;
        public DevComponents.Editors.IntegerInput intArray;
        public DevComponents.Editors.IntegerInput intRegister;
        public DevComponents.Editors.IntegerInput intBit;
        public DevComponents.DotNetBar.Controls.ComboBoxEx comboBoxAppName;
        public DevComponents.DotNetBar.Controls.ComboBoxEx comboBoxType;
        private DevComponents.DotNetBar.LabelX appLbl;
        private DevComponents.DotNetBar.LabelX arrayLbl;
        private DevComponents.DotNetBar.LabelX registerLbl;
        private DevComponents.DotNetBar.LabelX typeLbl;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.appLbl = new DevComponents.DotNetBar.LabelX();
            this.intApp = new DevComponents.Editors.IntegerInput();
            this.appNameChk = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.comboBoxAppName = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.arrayLbl = new DevComponents.DotNetBar.LabelX();
            this.intArray = new DevComponents.Editors.IntegerInput();
            this.registerLbl = new DevComponents.DotNetBar.LabelX();
            this.intRegister = new DevComponents.Editors.IntegerInput();
            this.bitChkBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.intBit = new DevComponents.Editors.IntegerInput();
            this.typeLbl = new DevComponents.DotNetBar.LabelX();
            this.comboBoxType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.intApp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.intArray)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.intRegister)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.intBit)).BeginInit();
            this.SuspendLayout();
            // 
            // appLbl
            // 
            this.appLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.appLbl.Location = new System.Drawing.Point(12, 14);
            this.appLbl.Name = "AppLbl";
            this.appLbl.Size = new System.Drawing.Size(110, 16);
            this.appLbl.TabIndex = 0;
            this.appLbl.Text = "App";
            // 
            // intApp
            // 
            this.intApp.BackgroundStyle.Class = "DateTimeInputBackground";
            this.intApp.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.intApp.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.intApp.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.intApp.MaxValue = 255;
            this.intApp.MinValue = 0;
            this.intApp.Value = 0;
            this.intApp.ShowUpDown = true;
            this.intApp.Location = new System.Drawing.Point(130, 12);
            this.intApp.Name = "IntApp";
            this.intApp.Size = new System.Drawing.Size(80, 19);
            this.intApp.TabIndex = 1;
            // 
            // appNameChk
            // 
            this.appNameChk.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.appNameChk.Location = new System.Drawing.Point(12, 40);
            this.appNameChk.Name = "AppNameChk";
            this.appNameChk.Size = new System.Drawing.Size(115, 19);
            this.appNameChk.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.appNameChk.TabIndex = 2;
            this.appNameChk.Text = "Application name";
            // 
            // comboBoxAppName
            // 
            this.comboBoxAppName.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxAppName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAppName.FormattingEnabled = true;
            this.comboBoxAppName.IntegralHeight = false;
            this.comboBoxAppName.ItemHeight = 14;
            this.comboBoxAppName.Location = new System.Drawing.Point(130, 39);
            this.comboBoxAppName.Name = "ComboBoxAppName";
            this.comboBoxAppName.Size = new System.Drawing.Size(160, 20);
            this.comboBoxAppName.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboBoxAppName.TabIndex = 3;
            // 
            // arrayLbl
            // 
            this.arrayLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.arrayLbl.Location = new System.Drawing.Point(12, 70);
            this.arrayLbl.Name = "ArrayLbl";
            this.arrayLbl.Size = new System.Drawing.Size(110, 16);
            this.arrayLbl.TabIndex = 4;
            this.arrayLbl.Text = "Array";
            // 
            // intArray
            // 
            this.intArray.BackgroundStyle.Class = "DateTimeInputBackground";
            this.intArray.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.intArray.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.intArray.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.intArray.MaxValue = 255;
            this.intArray.MinValue = 0;
            this.intArray.Value = 0;
            this.intArray.ShowUpDown = true;
            this.intArray.Location = new System.Drawing.Point(130, 68);
            this.intArray.Name = "IntArray";
            this.intArray.Size = new System.Drawing.Size(80, 19);
            this.intArray.TabIndex = 5;
            // 
            // registerLbl
            // 
            this.registerLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.registerLbl.Location = new System.Drawing.Point(12, 98);
            this.registerLbl.Name = "RegisterLbl";
            this.registerLbl.Size = new System.Drawing.Size(110, 16);
            this.registerLbl.TabIndex = 6;
            this.registerLbl.Text = "Register";
            // 
            // intRegister
            // 
            this.intRegister.BackgroundStyle.Class = "DateTimeInputBackground";
            this.intRegister.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.intRegister.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.intRegister.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.intRegister.MaxValue = 65535;
            this.intRegister.MinValue = 0;
            this.intRegister.Value = 0;
            this.intRegister.ShowUpDown = true;
            this.intRegister.Location = new System.Drawing.Point(130, 96);
            this.intRegister.Name = "IntRegister";
            this.intRegister.Size = new System.Drawing.Size(80, 19);
            this.intRegister.TabIndex = 7;
            // 
            // bitChkBox
            // 
            this.bitChkBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.bitChkBox.Location = new System.Drawing.Point(12, 124);
            this.bitChkBox.Name = "BitChkBox";
            this.bitChkBox.Size = new System.Drawing.Size(110, 19);
            this.bitChkBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bitChkBox.TabIndex = 8;
            this.bitChkBox.Text = "Bit";
            // 
            // intBit
            // 
            this.intBit.BackgroundStyle.Class = "DateTimeInputBackground";
            this.intBit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.intBit.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.intBit.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.intBit.MaxValue = 7;
            this.intBit.MinValue = 0;
            this.intBit.Value = 0;
            this.intBit.ShowUpDown = true;
            this.intBit.Location = new System.Drawing.Point(130, 124);
            this.intBit.Name = "IntBit";
            this.intBit.Size = new System.Drawing.Size(80, 19);
            this.intBit.TabIndex = 9;
            // 
            // typeLbl
            // 
            this.typeLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.typeLbl.Location = new System.Drawing.Point(12, 154);
            this.typeLbl.Name = "TypeLbl";
            this.typeLbl.Size = new System.Drawing.Size(110, 16);
            this.typeLbl.TabIndex = 10;
            this.typeLbl.Text = "Type";
            // 
            // comboBoxType
            // 
            this.comboBoxType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.IntegralHeight = false;
            this.comboBoxType.ItemHeight = 14;
            this.comboBoxType.Location = new System.Drawing.Point(130, 152);
            this.comboBoxType.Name = "ComboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(120, 20);
            this.comboBoxType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboBoxType.TabIndex = 11;
            // 
            // TCEEditorForABBDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxType);
            this.Controls.Add(this.typeLbl);
            this.Controls.Add(this.intBit);
            this.Controls.Add(this.bitChkBox);
            this.Controls.Add(this.intRegister);
            this.Controls.Add(this.registerLbl);
            this.Controls.Add(this.intArray);
            this.Controls.Add(this.arrayLbl);
            this.Controls.Add(this.comboBoxAppName);
            this.Controls.Add(this.appNameChk);
            this.Controls.Add(this.intApp);
            this.Controls.Add(this.appLbl);
            this.Name = "TCEEditorForABBDialog";
            this.Size = new System.Drawing.Size(310, 185);
            ((System.ComponentModel.ISupportInitialize)(this.intApp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.intArray)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.intRegister)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.intBit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
