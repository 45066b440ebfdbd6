namespace VELRELIN.Controls
{
    /// <summary>
    /// Address editor for Emerson ROC devices: a point type and parameter picked from the ROC
    /// catalogue, or a free-form TLP. The control only holds the inputs;
    /// TCEEditorForEmersonDlgHandler fills them, reacts to their events and builds the address.
    /// </summary>
    public partial class TCEEditorForEmersonDialog : System.Windows.Forms.UserControl
    {
        public TCEEditorForEmersonDialog()
        {
            InitializeComponent();
            // The labels carry "TXT=<key>" tags; this replaces their captions with the texts of
            // the loaded language file (a key without a text keeps the key as caption).
            Common.Multilang.ResourceManager.Instance.UpdateStrings(this);
        }
    }
}
