namespace VELRELIN.Controls
{
    public partial class TCEEditorForABBDialog : System.Windows.Forms.UserControl
    {
    }
}
