/*
 * Shows a modal dialog with an icon, an error message and a title, after localizing the form's
 * control strings, and closes when OK is clicked.
 */
using System;
using System.Windows.Forms;
using Common.Multilang;

namespace Data
{
    public partial class CustomMessageBox : DevComponents.DotNetBar.Office2007Form
    {
        public CustomMessageBox()
        {
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        public void ShowDialog(IWin32Window dummyWindow, string error, string title, System.Drawing.Icon icon)
        {
            ResourceManager.Instance.UpdateStrings(this);
            pictureBox1.Image = icon.ToBitmap();
            lblErrorText.Text = error;
            TitleText = title;

            // Calls the inherited one-argument overload, so this method blocks until the dialog is
            // closed.
            ShowDialog(dummyWindow);
        }
    }
}
