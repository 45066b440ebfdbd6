/*
 * Shares one process-wide device map with every caller through a static field.
 */
namespace VELRELIN.ICore.Data
{
    public class CrossReferenceGloabal
    {
        public static CrossReferenceDict_CrossREF CrossREFMaster = new CrossReferenceDict_CrossREF();

        public CrossReferenceGloabal()
        {
        }
    }

}
