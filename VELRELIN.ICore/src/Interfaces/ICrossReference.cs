/*
 * Contract for a store of attribute strings, read with Get and written with Set. It also exposes a
 * tag dictionary and can clone itself.
 */
using System.Collections.Generic;

namespace VELRELIN.ICore.Interfaces
{
    public interface ICrossReference
    {
        string Get(string attribute);

        Dictionary<string, string> Tags
        {
            get;
        }

        void Set(string attribute, string value);

        ICrossReference Clone();
    }
}
