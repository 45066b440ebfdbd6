/*
 * A parameter record that can nest, with childParameter holding sub-parameters of the same struct
 * type. List is a reference type, so copies of a Parameter share one child list.
 */
using System.Collections.Generic;

namespace VELRELIN.Handlers
{
    public struct Parameter
    {
        public string tag;
        public List<Parameter> childParameter;
        public string dataType;
        public string isUserDefined;
        public int used;
        public string dim;
    }
}
