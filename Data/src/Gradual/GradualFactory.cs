/*
 * Chooses the Grad implementation that numbers and steps device addresses for a device, keyed by
 * the string in the device property's Gradual setting. GetGradual builds a new instance on each
 * call and hands the same device property to its constructor, so the returned object works on that
 * device's sections and ranges.
 */
using VELRELIN.ICore.Interfaces;

namespace Data.Gradual
{
    public class GradualFactory
    {
        #region| Fields |

        /// <summary>
        /// Shared by all callers through the static Gradual property; GetGradual reads
        /// devProp.Gradual, not this field.
        /// </summary>
        static string gradual;

        #endregion

        #region| Gradual (Variable) |

        public static string Gradual
        {
            get { return GradualFactory.gradual; }
            set { GradualFactory.gradual = value; }
        }

        #endregion


        #region
        public static Grad GetGradual(IDeviceProperty devProp)
        {
            // The match is exact and case-sensitive, so "IDecDecimal" selects DecimalGradual but
            // "idecdecimal" falls to the default.
            switch (devProp.Gradual)
            {
                case "2":
                    return new C2Gradual(devProp);

                case "o16":
                    return new Co16Gradual(devProp);

                case "i8":
                    return new Ci8Gradual(devProp);

                case "32":
                    return new C32Gradual(devProp);

                case "16":
                    return new C16Gradual(devProp);

                case "w2":
                    return new Cw2Gradual(devProp);

                case "E8192":
                    return new CE8192Gradual(devProp);

                case "hB96":
                    return new ChB96Gradual(devProp);

                case "hW8":
                    return new ChW8Gradual(devProp);

                case "fB16":
                    return new CfB16Gradual(devProp);

                case "yB64":
                    return new CyB64Gradual(devProp);

                case "y1024":
                    return new Cy1024Gradual(devProp);

                case "sR9":
                    return new CsR9Gradual(devProp);

                case "sFR8":
                    return new CsFR8Gradual(devProp);

                case "a8":
                    return new Ca8Gradual(devProp);

                case "aB":
                    return new CaBGradual(devProp);

                case "aW":
                    return new CaWGradual(devProp);

                case "aDW":
                    return new CaDWGradual(devProp);

                case "y4096":
                    return new Cy4096Gradual(devProp);

                case "y8192":
                    return new Cy8192Gradual(devProp);

                case "sDBW":
                    return new CsDBWGradual(devProp);

                case "sDBWE":
                    return new CsDBWEGradual(devProp);

                case "8":
                    return new C8Gradual(devProp);

                case "10":
                    return new C10Gradual(devProp);

                // "IDecOctet" gives the octal-style numbering that skips numbers ending in 8 or 9,
                // and "IDecDecimal" below gives plain decimal numbering.
                case "IDecOctet":
                    return new OctetGradual(devProp);

                case "IDecDecimal":
                    return new DecimalGradual(devProp);

                case "aS":
                    return new CaSGradual(devProp);

                case "a41":
                    return new Ca41Gradual(devProp);

                case "UnAllocatedTag":
                    return new DummyGradual(devProp);

                // Any other key, including null, yields null, so callers must check the result
                // before using it.
                default:
                    return null;
            }
        }
        #endregion


    }
}
