/*
 * Named string constants for other code to use in place of literals. Being const, each value is
 * copied at compile time into every assembly that uses it, so changing one means rebuilding those
 * callers as well.
 */
namespace VELRELIN.ICore.Data
{
    public class GRAD
    {
        public const string GRAD32 = "32";
        public const string GRAD16 = "16";
        public const string GRADi8 = "i8";
        public const string GRADo16 = "o16";
        public const string GRADw2 = "w2";
        public const string GRADE8192 = "E8192";
        public const string GRADhB96 = "hB96";
        public const string GRADhW8 = "hW8";
        public const string GRADfB16 = "fB16";
        public const string GRADyB64 = "yB64";
        public const string GRADy1024 = "y1024";
        public const string GRADsR9 = "sR9";
        public const string GRADsFR8 = "sFR8";
        public const string GRADa8 = "a8";
        public const string GRADaB = "aB";
        public const string GRADaW = "aW";
        public const string GRADaDW = "aDW";
        public const string GRADy4096 = "y4096";
        public const string GRADy8192 = "y8192";
        public const string GRADsDBW = "sDBW";
        public const string GRADsDBWE = "sDBWE";
        public const string GRAD2 = "2";
        public const string GRAD8 = "8";
        public const string GRAD10 = "10";
        public const string GRADOctet = "IDecOctet";
        public const string GRADDecimal = "IDecDecimal";
        /// <summary>
        /// Compared as a plain case-sensitive string like the others, though its name carries no
        /// GRAD prefix.
        /// </summary>
        public const string UNALLOCATEDTAG = "UnAllocatedTag";
        public const string GRADaS = "aS";
        public const string GRADa41 = "a41";
    }
}
