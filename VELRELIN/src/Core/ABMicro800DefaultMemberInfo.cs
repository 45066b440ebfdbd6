using System;
using System.Collections.Generic;
using VELRELIN.ICore.Data;

namespace VELRELIN.Core
{
    /// <summary>
    /// AB TAG primitive information are not defined in standard XML
    /// define TAG element reference information for AB
    /// </summary>
    public class ABMicro800DefaultMemberInfo
    {
        /// <summary>
        /// Created on first use of Instance; every caller then shares one dictionary, so a change
        /// made through it is seen everywhere.
        /// </summary>
        private static ABMicro800DefaultMemberInfo defaultInstance = null;
        private Dictionary<string, UserDataType> atomicTypeDictionary = new Dictionary<string, UserDataType>();

        /// <summary>
        /// AB Model AtomicType Table
        /// </summary>
        public Dictionary<string, UserDataType> AtomicTypeDictionary
        {
            get
            {
                return atomicTypeDictionary;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public static ABMicro800DefaultMemberInfo Instance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new ABMicro800DefaultMemberInfo();
                }
                return defaultInstance;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private ABMicro800DefaultMemberInfo()
        {
            // The table is filled once, during the single construction done by Instance.
            LoadABTagDefaultMemberInfo();
        }

        /// <summary>
        /// load micro800 tag default information
        /// </summary>
        private void LoadABTagDefaultMemberInfo()
        {
            //Atomic Type		Base Type
            atomicTypeDictionary.Add("BOOL", new UserDataType("BOOL", "BOOL", null));
            // Keys are upper case and the dictionary uses the default case-sensitive comparer, so
            // lookups must pass upper-case names. Several names share a base type: BYTE maps to
            // USINT, WORD to UINT, and DWORD, DATE and TIME to UDINT. Add throws on a repeated key,
            // so each name may appear only once.
            atomicTypeDictionary.Add("BYTE", new UserDataType("BYTE", "USINT", null));
            atomicTypeDictionary.Add("SINT", new UserDataType("SINT", "SINT", null));
            atomicTypeDictionary.Add("USINT", new UserDataType("USINT", "USINT", null));
            atomicTypeDictionary.Add("INT", new UserDataType("INT", "INT", null));
            atomicTypeDictionary.Add("UINT", new UserDataType("UINT", "UINT", null));
            atomicTypeDictionary.Add("DINT", new UserDataType("DINT", "DINT", null));
            atomicTypeDictionary.Add("UDINT", new UserDataType("UDINT", "UDINT", null));
            atomicTypeDictionary.Add("REAL", new UserDataType("REAL", "REAL", null));
            atomicTypeDictionary.Add("WORD", new UserDataType("WORD", "UINT", null));
            atomicTypeDictionary.Add("DWORD", new UserDataType("DWORD", "UDINT", null));
            atomicTypeDictionary.Add("STRING", new UserDataType("STRING", "STRING", null));
            atomicTypeDictionary.Add("DATE", new UserDataType("DATE", "UDINT", null));
            atomicTypeDictionary.Add("TIME", new UserDataType("TIME", "UDINT", null));
        }
    }
}
