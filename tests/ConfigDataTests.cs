using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common.Multilang;
using Config;
using Data;
using Data.Core;
using Data.Gradual;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Devices of a program file generated, stepped, validated, edited and saved, with the
    /// classes joined as Program.CreateMainForm joins them. Each test writes the device file of
    /// its model into its own folder, which becomes ConfigManager.Path for the test.
    /// </summary>
    public class ConfigDataTests : IDisposable
    {
        private const string Sif = "1\tA\tInput\tX\t1\tBit\tR\t3\t0\t17\t0\t0\t0\t0\t0\t0\t8\t1\tSTD";
        private readonly string savedPath;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ConfigDataTests_" + Guid.NewGuid().ToString("N"));

        public ConfigDataTests()
        {
            ResourceManager.Instance.ResourceLocation = Path.Combine(Application.StartupPath, "TCE.Config", "Lang", "English.xml");
            ResourceManager.Instance.LoadResources();
            ConfigManager.Instance.ReadINIConfig();
            savedPath = ConfigManager.Instance.Path;
            Directory.CreateDirectory(dir);
            ConfigManager.Instance.Path = dir;
        }

        public void Dispose()
        {
            ConfigManager.Instance.Path = savedPath;
        }

        /// <summary>Opens program file <paramref name="name"/> of a model in a new manager on the folder.</summary>
        private DocumentManager Open(string name, string host = "Generic PLC")
        {
            DocumentManager docMgr = new DocumentManager { DocumentType = typeof(TCEDocument), WorkingPath = dir };
            ConfigManager.Instance.PrgFiles = docMgr.PrgFiles;
            docMgr.Initialize();
            docMgr.PrgFiles.Add(new ProgramFile { Name = name, HostPLCName = host, Section = "PLCDEVICE", TagFileName = name + ".tag", XRefFileName = name + ".xref", Type = 2 });
            docMgr.OpenDocument(name);
            return docMgr;
        }

        private DocumentManager OpenSif(string name, params string[] lines)
        {
            File.WriteAllText(Path.Combine(dir, "Generic.sif"), "[PLCDEVICE]\r\n" + string.Join("\r\n", lines) + "\r\n");
            return Open(name);
        }

        private DocumentManager OpenTagRange(string name)
        {
            File.WriteAllText(Path.Combine(dir, "MicroTagRange.xml"), "<TagRanges>"
                + "<Input><ID>1</ID><isBitDevice>true</isBitDevice><isIdecOctetNumber>true</isIdecOctetNumber><ResourceID>TR_INPUT</ResourceID><StartRange>0</StartRange><EndRange>12</EndRange><Digit>4</Digit></Input>"
                + "<Input><StartRange>100</StartRange><EndRange>101</EndRange></Input>"
                + "<DataRegister><ID>7</ID><isBitDevice>false</isBitDevice><isIdecOctetNumber>false</isIdecOctetNumber><ResourceID>TR_DATAREGISTER</ResourceID><StartRange>0</StartRange><EndRange>3</EndRange></DataRegister>"
                + "</TagRanges>");
            return Open(name, "Micro PLC");
        }

        private static string[] Addresses(DocumentManager docMgr, string displayText)
        {
            Assert.True(docMgr.ActiveDocument.GenerateDevice(displayText));
            return docMgr.ActiveDocument.AssociatedDataTables("DeviceTable").Rows.Cast<DataRow>().Select(r => (string)r[2]).ToArray();
        }

        [Fact]
        public void SifDevicesAreListedInOctalDecimalAndHex()
        {
            DocumentManager docMgr = OpenSif("CD_Sif", Sif,
                "2\tA\tInternalRelay\tM\t3\tBit\tRW\t4\t0\t11\t0\t0\t0\t0\t0\t0\t10\t1\tSTD",
                "3\tA\tLinkRelay\tL\t5\tBit\tRW\t3\t0\t1FH\t0\t0\t0\t0\t0\t0\t16\t1\tSTD");
            Assert.Equal(new[] { "X 000", "X 001", "X 002", "X 003", "X 004", "X 005", "X 006", "X 007", "X 010", "X 011", "X 012", "X 013", "X 014", "X 015", "X 016", "X 017" }, Addresses(docMgr, "X (Input)"));
            Assert.Equal(Enumerable.Range(0, 12).Select(i => "M " + i.ToString("D4")), Addresses(docMgr, "M (InternalRelay)"));
            Assert.Equal(Enumerable.Range(0, 32).Select(i => "L " + i.ToString("X3")), Addresses(docMgr, "L (LinkRelay)"));
        }

        [Fact]
        public void TagRangeDevicesAreListedOverEveryRange()
        {
            DocumentManager docMgr = OpenTagRange("CD_TagRange");
            Assert.Equal(new[] { "I0000", "I0001", "I0002", "I0003", "I0004", "I0005", "I0006", "I0007", "I0010", "I0011", "I0012", "I0100", "I0101" }, Addresses(docMgr, "I (Input)"));
            Assert.Equal(new[] { "D0000", "D0001", "D0002", "D0003" }, Addresses(docMgr, "D (Data Register)"));
        }

        [Fact]
        public void IncAndDecStepAcrossTwoRanges()
        {
            DocumentManager docMgr = OpenSif("CD_Step", "1\tA\tInput\tX\t1\tBit\tR\t3\t0\t17\t100\t117\t0\t0\t0\t0\t8\t1\tSTD");
            IDeviceProperty x = docMgr.ActiveDocument.DeviceProperties["X (Input)"];
            Grad grad = GradualFactory.GetGradual(x);
            uint address = 7;
            grad.Inc(ref address, x);
            Assert.Equal(10u, address);
            address = 17;
            grad.Inc(ref address, x);
            Assert.Equal(100u, address);
            grad.Dec(ref address, x);
            Assert.Equal(17u, address);

            IDeviceProperty i = OpenTagRange("CD_StepRange").ActiveDocument.DeviceProperties["I (Input)"];
            grad = GradualFactory.GetGradual(i);
            address = 12;
            grad.Inc(ref address, i);
            Assert.Equal(100u, address);
            grad.Dec(ref address, i);
            Assert.Equal(12u, address);
            grad.Dec(ref address, i);
            Assert.Equal(11u, address);
        }

        [Fact]
        public void AddressIsValidatedAndNormalisedOrRejected()
        {
            DocumentManager docMgr = OpenSif("CD_Address", Sif,
                "3\tA\tLinkRelay\tL\t5\tBit\tRW\t3\t0\t7FF\t0\t0\t0\t0\t0\t0\t16\t1\tSTD",
                "5\tA\tDataRegister\tD\t7\tWord\tRW\t4\t0\t1999\t0\t0\t0\t0\t0\t0\t10\t1\tSTD");
            Document doc = docMgr.ActiveDocument;
            Assert.Equal("X 010", docMgr.GetCorrectDeviceAddress("x10", docMgr.GetDeviceProperty(doc, "X10")));
            Assert.Equal("L 01F", docMgr.GetCorrectDeviceAddress("L1F", docMgr.GetDeviceProperty(doc, "L1F")));
            Assert.Equal("D 0012.03", docMgr.GetCorrectDeviceAddress("D12.3", docMgr.GetDeviceProperty(doc, "D12.3")));
            Assert.Null(docMgr.GetDeviceProperty(doc, "X18"));
            Assert.Null(docMgr.GetDeviceProperty(doc, "X20"));
            Assert.Null(docMgr.GetDeviceProperty(doc, "D2000"));
            Assert.Null(docMgr.GetDeviceProperty(doc, "D12.16"));
        }

        [Fact]
        public void TagAndCommentAreSavedAndReadBack()
        {
            DocumentManager docMgr = OpenSif("CD_Save", Sif);
            docMgr.UpdateDevice(new Device("X 010", "Start", "start button") { Key = "X010", TagFileName = "CD_Save.tag" });
            docMgr.Save();
            IDevice device = Open("CD_Save").getDevice("X 010");
            Assert.Equal("Start", device.Tag);
            Assert.Equal("start button", device.Comment);
        }
    }
}
