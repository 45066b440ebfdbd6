/*
 * Handles device addresses in an octal style, where each number is written in decimal digits but
 * its last digit only runs from 0 to 7, so 7 is followed by 10. PopulateData builds the same
 * cached, section-by-section address rows as the decimal variant but skips numbers ending in 8 or
 * 9. Inc and Dec step to the next or previous such number inside DevProp.DeviceRanges. Two helpers
 * convert between this notation and plain integers. ValidateDeviceAddress checks the bounds plus
 * the last digit, and PopulateData advances the inherited CurrentSection as it goes.
 */
using System;
using System.Collections.Generic;
using VELRELIN.ICore.Interfaces;
using System.Data;
using VELRELIN.ICore.Data;

namespace Data.Gradual
{
    public class OctetGradual : Grad
    {

        public OctetGradual(IDeviceProperty devprop)
            : base(devprop)
        {

        }

        /// <summary>
        /// Treats the tens part as a count of eights: 17 gives 1 * 8 + 7 = 15.
        /// </summary>
        public UInt32 TalviniaOctalToInteger(uint a_uTalviniaOctal)
        {
            return ((a_uTalviniaOctal / 10) * 8) + (a_uTalviniaOctal % 10);
        }

        /// <summary>
        /// Reverses TalviniaOctalToInteger for small values: 15 gives 1 * 10 + 7 = 17. Inputs with
        /// the top bit set read as negative when cast to int and return 0.
        /// </summary>
        public UInt32 IntegerToTalviniaOctal(uint a_iInteger)
        {
            if ((int)a_iInteger < 0)
                return 0;

            return ((a_iInteger / 8) * 10) + (a_iInteger % 8);

        }

        /// <summary>
        /// Filling the Data
        /// </summary>
        /// <param name="DsDevice"></param>
        /// <param name="DeviceTable"></param>
        /// <param name="Devices"></param>
        /// <returns></returns>
        #region| Octet System (Function) |

        public override bool PopulateData(DataSet DsDevice, DataTable DeviceTable, Dictionary<string, IDevice> Devices)
        {
            // Exceptions are swallowed and true is returned either way, so a failure mid-fill
            // leaves whatever rows were already merged.
            try
            {
                DataRow dr;
                DataSet DsDeviceTemp = new DataSet();
                DataTable DeviceTempTable = new DataTable();
                string deviceFormat = string.Empty;
                int PrevCurrentSection = this.CurrentSection;
                int CurrTable = 0;


                DsDeviceTemp.Tables.Add(DeviceTable.Clone());

                // A cached table for this display text, found when starting at section 0, is
                // merged in directly and nothing is regenerated.
                if (PrevCurrentSection == 0 && DsDevice.Tables.Contains(this.DevProp.DisplayText))
                {
                    DeviceTable.Merge(DsDevice.Tables[this.DevProp.DisplayText]);
                    return true;
                }
                while (true)
                {
                    for (uint device = (uint)this.DevProp.Sections[this.CurrentSection].Min; device <= this.DevProp.Sections[this.CurrentSection].Max; device++)
                    {

                        // Skips numbers whose last decimal digit is 8 or 9, so a section 0–20
                        // yields 0–7, 10–17 and 20. Digit padding still applies, so with Digit 3
                        // address 17 shows as 017.
                        if ((device % 10) <= 7)
                        {
                            deviceFormat = string.Format("{0}{1:D" + this.DevProp.Digit + "}", this.DevProp.Symbol + this.DevProp.Seprator, device);

                            // Rows are split across numbered temporary tables of at most
                            // RowsPerTable rows; skipped numbers do not count toward that limit.
                            if (DsDeviceTemp.Tables[CurrTable].Rows.Count == Common.Defines.CONST.RowsPerTable)
                            {
                                CurrTable++;

                                DeviceTempTable = new DataTable(CurrTable.ToString());
                                DeviceTempTable = DeviceTable.Clone();
                                DeviceTempTable.TableName = CurrTable.ToString();

                                DsDeviceTemp.Tables.Add(DeviceTempTable);
                            }

                            dr = DsDeviceTemp.Tables[CurrTable].NewRow();
                            dr[1] = this.DevProp.DisplayText;
                            dr[2] = deviceFormat;
                            dr[7] = deviceFormat.Replace(" ", "");
                            // Bit devices use the octal-style number times 100 as the key, so 17
                            // stores 1700.
                            dr[6] = (this.DevProp.IsBit) ? device * 100 : device;
                            dr[5] = 0;
                            dr[9] = deviceFormat;

                            if (this.DevProp.IsBit)
                            {
                                dr[0] = 1;
                            }

                            DsDeviceTemp.Tables[CurrTable].Rows.Add(dr);
                        }
                    }

                    // Stops after the last section, or after the current one when the range combo
                    // is active; otherwise CurrentSection moves on and keeps that value
                    // afterwards.
                    if (((this.CurrentSection + 1) == this.DevProp.Sections.Count) || this.DevProp.IsActiveRangeCombo)
                    {

                        break;
                    }

                    this.CurrentSection++;
                }

                //Merging the datatable with main datatable
                foreach (DataTable tab in DsDeviceTemp.Tables)
                {
                    DeviceTable.Merge(tab);
                }

                // Only runs that began at section 0 save a separate copy into DsDevice under the
                // display text, for reuse by later calls.
                if (PrevCurrentSection == 0 && DsDevice.Tables.Contains(this.DevProp.DisplayText) == false)
                {
                    DataTable newdt = DeviceTable.Clone();
                    newdt.Merge(DeviceTable);
                    newdt.TableName = this.DevProp.DisplayText;
                    DsDevice.Tables.Add(newdt);
                }

                return true;

            }
            catch (Exception) { }

            return true;
        }

        #endregion

        /// <summary>
        /// Decremention of Device
        /// </summary>
        /// <param name="a_Data"></param>
        /// <param name="devProp"></param>
        /// <returns></returns>

        #region| Dec (Function) |

        public override int Dec(ref UInt32 a_Data, IDeviceProperty devProp)
        {
            // Runs the same downward search over the ranges as the decimal version, but first
            // steps over values ending in 8 or 9. With range 0–77 and a_Data 10, the values 9 and
            // 8 are passed over and 7 is returned.
            int iCurrent = (int)a_Data;
            bool isFound = false;

            VELRELIN.ICore.Data.DeviceRange range = null;
            //Find the Bit Range where TO-BE shown deivce is laying.

            for (int index = this.DevProp.DeviceRanges.Count - 1; index >= 0; index--)
            {
                range = this.DevProp.DeviceRanges[index];

                while (true)
                {
                    // A negative value gives a negative remainder in C#, so -1 is not skipped here
                    // and reaches the range checks.
                    if (((iCurrent - 1) % 10) > 7)
                    {
                        iCurrent--;
                        continue;
                    }
                    if (((iCurrent - 1) <= range.Max) && ((iCurrent - 1) >= range.Min))
                    {
                        isFound = true;
                        iCurrent--;
                        break;
                    }

                    if ((iCurrent - 1) < range.Min)
                    {
                        break;
                    }
                    else
                    {
                        iCurrent--;
                    }
                }

                if (isFound)
                {
                    break;
                }
                // Reaching zero without a match returns the original value unchanged.
                if (iCurrent == 0)
                {
                    return (int)a_Data;
                }
            }
            if (isFound)
            {
                a_Data = (UInt32)iCurrent;
            }

            return iCurrent;
        }

        #endregion

        /// <summary>
        /// Incrementation of Device
        /// </summary>
        /// <param name="a_Data"></param>
        /// <param name="devProp"></param>
        /// <returns></returns>

        #region| Inc (Function) |

        public override int Inc(ref UInt32 a_Data, IDeviceProperty devProp)
        {

            // Runs an upward search over the ranges in list order, skipping values that end in 8
            // or 9. With range 0–77 and a_Data 7, the values 8 and 9 are stepped over and 10 is
            // returned.
            int iCurrent = (int)a_Data;
            bool isFound = false;

            foreach (VELRELIN.ICore.Data.DeviceRange range in this.DevProp.DeviceRanges)
            {

                while (true)
                {
                    if (((iCurrent + 1) % 10) > 7)
                    {
                        iCurrent++;
                        continue;
                    }

                    if (((iCurrent + 1) <= range.Max) && ((iCurrent + 1) >= range.Min))
                    {
                        isFound = true;
                        iCurrent++;
                        break;
                    }

                    if ((iCurrent + 1) > range.Max)
                    {
                        break;
                    }
                    else
                    {
                        iCurrent++;
                    }
                }

                if (isFound)
                {
                    break;
                }
            }

            // Only a match updates a_Data; otherwise it keeps its value and the returned number is
            // wherever the walk stopped.
            if (isFound)
            {
                a_Data = (UInt32)iCurrent;
            }
            return iCurrent;
        }
        #endregion


        /// <summary>
        /// Validating the Device
        /// </summary>
        /// <param name="data"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>

        #region ValidateDeviceAddress (Function)

        public override bool ValidateDeviceAddress(UInt32 data, ulong min, ulong max)
        {

            // Reads the hex digits of data as a decimal number: data 0x17 (23) gives 17, whose
            // last digit 7 passes, while 0x18 gives 8 and fails. A value with a letter hex digit,
            // such as 0x1A, makes Convert.ToUInt32 throw FormatException, which this method does
            // not catch.
            UInt32 number = Convert.ToUInt32(string.Format("{0:X}", data));

            // The min and max bounds are inclusive and are compared against the raw data, not the
            // reparsed number.
            if (data >= min && data <= max && (number % 10) <= 7)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion



    }
}
