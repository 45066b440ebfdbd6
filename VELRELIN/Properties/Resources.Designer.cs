namespace TCE.Properties
{
    /// <summary>
    /// Strongly typed access to the images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("TCE.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Plus
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Plus"); }
        }

        internal static System.Drawing.Bitmap Minus
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Minus"); }
        }
    }
}
