namespace TCE.Window
{
    public class CrossRefWnd : System.Windows.Forms.Form
    {
    }
    public class CRWEditorWindow : System.Windows.Forms.Form
    {
    }
    public class CrossRefManager
    {
        public static CrossRefManager Instance { get; } = new CrossRefManager();
    }
}
