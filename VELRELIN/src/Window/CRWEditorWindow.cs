namespace TCE.Window
{
    /// <summary>
    /// Cross-reference window of the editor mode (TCE hosted by an editor dialog, with the editor
    /// documents active). It shows and steps like CrossRefWnd; CrossRefManager fills it from
    /// RefreshDeviceForEditorPrgFile.
    /// </summary>
    public class CRWEditorWindow : CrossRefWnd
    {
        #region CTOR
        public CRWEditorWindow()
        {
            // The editor dialog that hosts TCE is modal, so the window stays above it.
            this.TopMost = true;
        }
        #endregion
    }
}
