namespace VELRELIN.Controls
{
    /// <summary>
    /// Address editor for ABB TotalFlow devices ("app.array.register[/bit]:type"). The control only
    /// holds the inputs; TCEEditorForABBDlgHandler fills them, reacts to their events and builds the
    /// address string from them.
    /// </summary>
    public partial class TCEEditorForABBDialog : System.Windows.Forms.UserControl
    {
        public TCEEditorForABBDialog()
        {
            InitializeComponent();
        }
    }
}
