/*
 * Builds one shared catalog of tag data types, split into atomic types and predefined structured
 * types, each keyed by type name. The instance is created on the first read of Instance, and its
 * constructor fills both dictionaries once. Structured types get member lists parsed from
 * "name:type" definition strings by GetSubDataTypes.
 */
using System.Collections.Generic;
using VELRELIN.ICore.Data;

namespace VELRELIN.Core
{
    public class ABDefaultMemberInfo
    {
        private static ABDefaultMemberInfo defaultInstance;

        private Dictionary<string, UserDataType> atomicTypeDictionary = new Dictionary<string, UserDataType>();
        private Dictionary<string, UserDataType> pdtDictionary = new Dictionary<string, UserDataType>();

        /// <summary>
        /// The same dictionary objects are returned, so changes made by callers are seen by every
        /// user of Instance.
        /// </summary>
        public Dictionary<string, UserDataType> AtomicTypeDictionary => atomicTypeDictionary;
        public Dictionary<string, UserDataType> PDTDictionary => pdtDictionary;

        public static ABDefaultMemberInfo Instance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new ABDefaultMemberInfo();
                }
                return defaultInstance;
            }
        }

        private ABDefaultMemberInfo()
        {
            this.LoadABTagDefaultMemberInfo();
        }

        private void LoadABTagDefaultMemberInfo()
        {
            // Atomic types have no members, so the member list is null, and the key, name and type
            // text are the same string.
            this.atomicTypeDictionary.Add("BOOL", new UserDataType("BOOL", "BOOL", null));
            this.atomicTypeDictionary.Add("SINT", new UserDataType("SINT", "SINT", null));
            this.atomicTypeDictionary.Add("INT", new UserDataType("INT", "INT", null));
            this.atomicTypeDictionary.Add("DINT", new UserDataType("DINT", "DINT", null));
            this.atomicTypeDictionary.Add("REAL", new UserDataType("REAL", "REAL", null));
            this.atomicTypeDictionary.Add("SINT(STRING)", new UserDataType("SINT(STRING)", "SINT(STRING)", null));

            this.pdtDictionary.Add("TIMER", new UserDataType("TIMER", "TIMER", GetSubDataTypes("PRE:DINT,ACC:DINT,EN:BOOL,TT:BOOL,DN:BOOL")));
            this.pdtDictionary.Add("COUNTER", new UserDataType("COUNTER", "COUNTER", GetSubDataTypes("PRE:DINT,ACC:DINT,CU:BOOL,CD:BOOL,DN:BOOL,OV:BOOL,UN:BOOL")));
            this.pdtDictionary.Add("CONTROL", new UserDataType("CONTROL", "CONTROL", GetSubDataTypes("LEN:DINT,POS:DINT,EN:BOOL,EU:BOOL,DN:BOOL,EM:BOOL,ER:BOOL,UL:BOOL,IN:BOOL,FD:BOOL")));
            // The array length stays in the type text, so DATA gets the type "SINT(STRING)[82]"
            // unchanged.
            this.pdtDictionary.Add("STRING", new UserDataType("STRING", "STRING", GetSubDataTypes("LEN:DINT,DATA:SINT(STRING)[82]")));
        }

        private List<UserDataType> GetSubDataTypes(string memberDefineString)
        {
            List<UserDataType> list = new List<UserDataType>();
            // Each comma-separated entry is split at ':', so "PRE:DINT" yields member PRE of type
            // DINT, kept in definition order. An entry with no colon makes c[1] throw.
            foreach (var s in memberDefineString.Split(','))
            {
                var c = s.Split(':');
                 list.Add(new UserDataType(c[0], c[1], null));
            }

            return list;
        }

    }
}
