/*
 * Contract for one device entry. It covers the device's property definition, type, allocation
 * number, tag, comment, use count and cross-reference list. It also records the owning program and
 * tag file, a color code, a key, and the address parts: address, ID, port and bit. Only properties
 * are declared here; there are no methods.
 */
using System;
using System.Collections.Generic;
using VELRELIN.ICore.Data;

namespace VELRELIN.ICore.Interfaces
{
    public interface IDevice
    {
        DeviceProperty DevProp
        {
            get;
            set;
        }

        string DeviceType
        {
            get;
            set;
        }

        int Type
        {
            get;
            set;
        }

        string AllocationNo
        {
            get;
            set;
        }

        string Tag
        {
            get;
            set;
        }

        string Comment
        {
            get;
            set;
        }

        int Used
        {
            get;
            set;
        }

        /// <summary>
        /// Holds CrossReference items; IDevice_CrossREF declares the same members but uses
        /// CrossReference_CrossREF here.
        /// </summary>
        List<CrossReference> CrossRefList
        {
            get;
            set;
        }

        string ProgramFileName
        {
            get;
            set;
        }

        uint ColorCode
        {
            get;
            set;
        }

        string Key
        {
            get;
            set;
        }

        string DeviceAddress
        {
            get;
            set;
        }

        string DeviceID
        {
            get;
            set;
        }

        string PortNo
        {
            get;
            set;
        }

        string Bit
        {
            get;
            set;
        }

        string Originator
        {
            get;
            set;
        }

        string TagFileName
        {
            get;
            set;
        }
    }
}
