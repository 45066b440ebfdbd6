/*
 * Contract for a device entry used on the cross-reference side. It declares the same members as
 * IDevice, and only CrossRefList differs, holding CrossReference_CrossREF items. ReplaceDevice
 * casts implementations of this interface to Device_CrossREF. An implementation of any other type
 * therefore fails there.
 */
using System;
using System.Collections.Generic;
using VELRELIN.ICore.Data;

namespace VELRELIN.ICore.Interfaces
{
    public interface IDevice_CrossREF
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
        /// The element type is CrossReference_CrossREF, not the CrossReference type that IDevice
        /// uses, so lists cannot be assigned between the two interfaces.
        /// </summary>
        List<CrossReference_CrossREF> CrossRefList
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
