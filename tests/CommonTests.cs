/*
 * Unit tests for the INI profile reader, for address stepping under per-digit rules, and for
 * serialization, cloning and equality of program-file and device objects. Each test builds its own
 * objects; the INI test writes a file to the temp folder and reads it back through a second
 * reader.
 */
using System.IO;
using Common.ConfigurationReader;
using Common.Utility;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        [Fact]
        public void IniProfileIsWrittenAndReadBack()
        {
            string path = Path.Combine(Path.GetTempPath(), "CommonTests_TCE.ini");
            File.WriteAllText(path, "[TCEGRIDDETTINGS]\nTagColWidth=100\n\n[DEVICEGENERATIONSETTINGS]\nINTERVAL=1000\n");
            // The profile is registered under the bare file name. Setting Name to the full temp
            // path below makes Read and Write use the file just written.
            Assert.True(Configuration.Default.SetProfileInfo(ConfigType.Ini, "CommonTests_TCE.ini"));
            IProfile profile = Configuration.Default.Profiles["CommonTests_TCE.ini"];
            profile.Name = path;
            Assert.True(profile.Read());
            Assert.Equal(1000, profile.GetValue<int>("DEVICEGENERATIONSETTINGS", "INTERVAL", 50000));
            Assert.Equal(7, profile.GetValue<int>("DEVICEGENERATIONSETTINGS", "MISSING", 7));
            // The file spells the key TagColWidth, so the lookup with TAGCOLWIDTH is expected to
            // ignore case.
            Assert.Equal(100, profile.GetValue<int>("TCEGRIDDETTINGS", "TAGCOLWIDTH", 0));
            profile.SetValue("TCEGRIDDETTINGS", "TAGCOLWIDTH", 240);
            Assert.True(profile.Write());

            IniFile reread = new IniFile { Name = path };
            Assert.True(reread.Read());
            Assert.Equal(240, reread.GetValue("TCEGRIDDETTINGS", "TAGCOLWIDTH", 0));
            // Only one key is expected in the section, so SetValue replaced the existing key
            // instead of adding a second one.
            Assert.Single(reread.Sections["TCEGRIDDETTINGS"].KeyValueItem);
        }

        [Fact]
        public void NibbleValidationStepsAnOctalAddress()
        {
            CNibbleValidation<uint> octal = new CNibbleValidation<uint>();
            for (int i = 0; i < 8; i++)
                octal.SetNibbleRuleAt(i, 0x00FF); // digits 0..7
            uint address = 0x17;
            // 0x17 ends in 7, the highest allowed digit, so Inc wraps it to 0 and carries into the
            // next digit, which gives 0x20. Dec reverses that, and both calls are expected to
            // return 0.
            Assert.Equal(0, octal.Inc(ref address, 1));
            Assert.Equal(0x20u, address);
            Assert.Equal(0, octal.Dec(ref address, 1));
            Assert.Equal(0x17u, address);
        }

        [Fact]
        public void ProgramFileAndDeviceRoundTripThroughSerialize()
        {
            ProgramFile pf = new ProgramFile { Name = "Main", HostPLCName = "Generic PLC", Section = "PLCDEVICE", TagFileName = "Main.tag", Type = 2 };
            ProgramFile pfBack = new ProgramFile();
            pfBack.DeSerialize(pf.Serialize());
            Assert.Equal("Generic PLC", pfBack.HostPLCName);
            Assert.Equal("Main.tag", pfBack.TagFileName);
            Assert.Equal(2, pfBack.Type);

            Device device = new Device("D0100", "Speed", "motor speed") { Type = 2, Used = 3, ColorCode = 4, DeviceAddress = "100" };
            Device deviceBack = new Device();
            deviceBack.DeSerialize(device.Serialize());
            Assert.Equal("D0100", deviceBack.AllocationNo);
            Assert.Equal("Speed", deviceBack.Tag);
            Assert.Equal("motor speed", deviceBack.Comment);
            Assert.Equal(new[] { 2, 3, 4 }, new[] { deviceBack.Type, deviceBack.Used, (int)deviceBack.ColorCode });

            // The fourth constructor argument ends up in Used, as the assertion below checks.
            Device_CrossREF crossRefDevice = new Device_CrossREF("D0100", "Speed", "motor speed", 3) { Type = 2, ColorCode = 4, DeviceAddress = "100" };
            Device_CrossREF crossRefDeviceBack = new Device_CrossREF();
            crossRefDeviceBack.DeSerialize(crossRefDevice.Serialize());
            Assert.Equal(new[] { 2, 3, 4 }, new[] { crossRefDeviceBack.Type, crossRefDeviceBack.Used, (int)crossRefDeviceBack.ColorCode });
        }

        [Fact]
        public void EqualDevicesAreEqualBothWaysAndCloneAlike()
        {
            Device device = new Device("D0100", "Speed", "motor speed") { Type = 2, Key = "D0100", DeviceAddress = "100" };
            Device clone = (Device)((IComSerialize)device).Clone();
            Assert.Equal(new[] { "2", "D0100", "100" }, new[] { clone.Type.ToString(), clone.Key, clone.DeviceAddress });
            // The clone must hash like the original, since it carries the same allocation number,
            // tag, comment, type, key and address.
            Assert.Equal(device.GetHashCode(), clone.GetHashCode());
            Assert.False(device.Equals(null));
            CrossReference use = new CrossReference();
            use.Set("Rung", "1~");
            clone.CrossRefList.Add(use);
            // Once the clone's cross-reference list holds an entry, the two devices are expected
            // to compare unequal.
            Assert.False(device.Equals(clone));
            // A default CrossReference is expected to differ from one whose values were set.
            Assert.False(new CrossReference().Equals(use));

            Device_CrossREF crossRefDevice = new Device_CrossREF("D0100", "Speed", "motor speed") { Key = "D0100", DeviceAddress = "100" };
            Device_CrossREF crossRefClone = (Device_CrossREF)((IComSerialize)crossRefDevice).Clone();
            Assert.Equal("100", crossRefClone.DeviceAddress);
            crossRefClone.CrossRefList.Add(new CrossReference_CrossREF());
            Assert.False(crossRefDevice.Equals(crossRefClone));
        }
    }
}
