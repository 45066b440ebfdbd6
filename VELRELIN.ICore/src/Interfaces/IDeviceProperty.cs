/*
 * Contract for the definition of a device kind. It covers name, symbol, ID and display text, and
 * whether values are bits or words and read-only. It declares four unsigned Min/Max pairs, digit
 * and count settings, and the lists of device ranges and sections. It also holds integer selection
 * and first-displayed cell indexes with an active-range flag, kept alongside the definition data.
 * Two methods derive values: GetGradual and GetSectionIDForDevice.
 */
using System.Collections.Generic;
using VELRELIN.ICore.Data;
using Common;

namespace VELRELIN.ICore.Interfaces
{
    public interface IDeviceProperty
    {
         string Name
         {
             get;
             set;
         }
         
         string Symbol
         {
             get;
             set;
         }
         
         string ID
         {
             get;
             set;
         }
         
         bool IsBit
         {
             get;
             set;
         }
         
         string WordBit
         {
             get;
             set;
         }
         
         bool IsReadOnly
         {
             get;
             set;
         }
         
         /// <summary>
         /// Min1 to Max4 are uint, so no bound can be negative; implementers must decide how each
         /// pair relates to DeviceRanges.
         /// </summary>
         uint Min1
         {
             get;
             set;
         }
         
         uint Max1
         {
             get;
             set;
         }
         
         uint Min2
         {
             get;
             set;
         }
         
         uint Max2
         {
             get;
             set;
         }
         
         uint Min3
         {
             get;
             set;
         }
         
         uint Max3
         {
             get;
             set;
         }
         uint Min4
         {
             get;
             set;
         }

         uint Max4
         {
             get;
             set;
         }
         
         uint Digit
         {
             get;
             set;
         }

         string Gradual
         {
             get;
             set;
         }

         string ResourceID
         {
             get;
             set;
         }

         string DisplayText
         {
             get;
             set;
         }

         uint Count
         {
             get;
             set;
         }

         string DeviceFormatType
         {
             get;
             set;
         }

         uint Setting
         {
             get;
             set;
         }

         bool IDECOctet
         {
             get;
             set;
         }

         /// <summary>
         /// Declared next to the string Gradual property but returns int, so implementations
         /// produce the numeric form themselves.
         /// </summary>
         int GetGradual();

         List<DeviceRange> DeviceRanges
         {
             get;
             set;
         }

         string Seprator
         {
             get;
             set;
         }

         List<Section> Sections
         {
             get;
             set;
         }

         /// <summary>
         /// Takes the property object as an argument as well as the device, so a caller can look up
         /// a section against a definition other than the one it calls on.
         /// </summary>
         int GetSectionIDForDevice(IDevice dev, IDeviceProperty devprop);

         bool IsActiveRangeCombo 
         { 
             get; 
             set; 
         } 

         /// <summary>
         /// These indexes are plain ints with no range stated here, so consumers must check them
         /// against the current grid size before use.
         /// </summary>
         int SelectedColIndex 
         { 
             get; 
             set; 
         } 

         int SelectedRowIndex 
         { 
             get; 
             set; 
         } 

         int FirstDisplayedCellColIndex 
         { 
             get; 
             set; 
         } 

         int FirstDisplayedCellRowIndex 
         { 
             get; 
             set;
         } 
    }

}
