namespace TCE.Properties
{
    internal class Resources
    {
        internal static System.Drawing.Bitmap Plus { get { return null; } }
        internal static System.Drawing.Bitmap Minus { get { return null; } }
    }
}
