/*
 * Keeps the three array-dimension boxes and the bit box showing empty text while disabled, and
 * their minimum once enabled. Leaving a box blank restores its minimum, except the bit box when
 * the editor filter is ALL, and Dim1 is rounded down to even when it steps by two.
 */
using System;
using System.Windows.Forms;

namespace VELRELIN.Controls
{
    public partial class ABDimesionSettingControl : UserControl
    {
        public ABDimesionSettingControl()
        {
            // 이 호출은 Windows 폼 Designer에 필요합니다.
            InitializeComponent();

            // Only the displayed text is cleared, so the disabled boxes look empty while their
            // Value stays unchanged.
            Dim1.ResetText();
            Dim2.ResetText();
            Dim3.ResetText();
            numericUpDownBit.ResetText();
        }

        private void numericUpDown_EnabledChanged(object sender, EventArgs e)
        {
            if(sender is NumericUpDown numericUpDown)
            {
                if (numericUpDown.Enabled)
                {
                    numericUpDown.Value = numericUpDown.Minimum;
                    // Value may already equal Minimum, so Text is written too, making a box
                    // cleared earlier show the number again.
                    numericUpDown.Text = numericUpDown.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                    numericUpDown.ResetText();
            }
        }

        private void numericUpDown_Leave(object sender, EventArgs e)
        {
            // 아무 값도 없다면 기본 값으로 설정
            if (sender is NumericUpDown numericUpDown)
            {
                if (string.IsNullOrWhiteSpace(numericUpDown.Text))
                {
                    // BIT는 ALL 선택 시 사라져야 되기 때문에 예외 처리
                    if (string.Equals(TCEManager.Instance.EditorFilter, "ALL")
                        && numericUpDown == numericUpDownBit)
                        return;

                    numericUpDown.Value = numericUpDown.Minimum;
                    numericUpDown.Text = numericUpDown.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        private void Dim1_Leave(object sender, EventArgs e)
        {
            // With an increment of 2, an odd value such as 7 becomes 6, while a value at Maximum
            // is left as it is.
            if (Dim1.Increment == 2 && Dim1.Value % 2 != 0 && Dim1.Value < Dim1.Maximum)
                Dim1.Value--;
        }
        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
