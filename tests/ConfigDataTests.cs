using System;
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
    /// Devices of a program file, with the classes joined as Program.CreateMainForm joins them.
    /// Each test writes its device file into its own folder, ConfigManager.Path while it runs.
    /// </summary>
    public class ConfigDataTests : IDisposable
    {
        private const string Input = "1\tA\tInput\tI\t1\tBit\tR\t3\t0\t17\t0\t0\t0\t0\t0\t0\t8\t1\tSTD";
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
            Directory.Delete(dir, true);
        }

        private DocumentManager Open(string name, string host = "Generic PLC")
        {
            DocumentManager docMgr = new DocumentManager { DocumentType = typeof(TCEDocument), WorkingPath = dir };
            ConfigManager.Instance.PrgFiles = docMgr.PrgFiles;
            docMgr.Initialize();
            docMgr.PrgFiles.Add(new ProgramFile { Name = name, HostPLCName = host, Section = "PLCDEVICE", TagFileName = name + ".tag", Type = 2 });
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
            File.WriteAllText(Path.Combine(dir, "MicroTagRange.xml"), "<R><Input><ID>1</ID><isBitDevice>true</isBitDevice><isIdecOctetNumber>true</isIdecOctetNumber>"
                + "<ResourceID>TR_INPUT</ResourceID><StartRange>0</StartRange><EndRange>10</EndRange></Input><Input><StartRange>100</StartRange><EndRange>101</EndRange></Input>"
                + "<DataRegister><ID>7</ID><isBitDevice>false</isBitDevice><isIdecOctetNumber>false</isIdecOctetNumber><ResourceID>TR_DATAREGISTER</ResourceID>"
                + "<StartRange>0</StartRange><EndRange>3</EndRange></DataRegister></R>");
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
            DocumentManager docMgr = OpenSif("CD_Sif", Input,
                "2\tA\tInternalRelay\tM\t3\tBit\tRW\t4\t0\t11\t0\t0\t0\t0\t0\t0\t10\t1\tSTD",
                "3\tA\tLinkRelay\tL\t5\tBit\tRW\t3\t0\t1FH\t0\t0\t0\t0\t0\t0\t16\t1\tSTD",
                "4\tA\tDataRegister\tD\t7\tWord\tRW\t4\t0\t1000\t0\t0\t0\t0\t0\t0\t10\t1\tSTD");
            Assert.Equal(Enumerable.Range(0, 16).Select(i => "I 0" + i / 8 + i % 8), Addresses(docMgr, "I (Input)"));
            Assert.Equal(Enumerable.Range(0, 12).Select(i => "M " + i.ToString("D4")), Addresses(docMgr, "M (InternalRelay)"));
            Assert.Equal(Enumerable.Range(0, 32).Select(i => "L " + i.ToString("X3")), Addresses(docMgr, "L (LinkRelay)"));
            // A range exactly one INTERVAL (1000) wide is one section.
            Assert.Equal(1001, Addresses(docMgr, "D (DataRegister)").Length);
        }

        [Fact]
        public void TagRangeDevicesAreListedOverEveryRange()
        {
            DocumentManager docMgr = OpenTagRange("CD_TagRange");
            Assert.Equal(new[] { "I0000", "I0001", "I0002", "I0003", "I0004", "I0005", "I0006", "I0007", "I0010", "I0100", "I0101" }, Addresses(docMgr, "I (Input)"));
            Assert.Equal(new[] { "D0000", "D0001", "D0002", "D0003" }, Addresses(docMgr, "D (Data Register)"));
            // A word device has bits to expand, a bit device none.
            Assert.True(docMgr.ActiveDocument.DeviceProperties["D (Data Register)"].IsBit);
            Assert.False(docMgr.ActiveDocument.DeviceProperties["I (Input)"].IsBit);
        }

        [Fact]
        public void IncAndDecStepAcrossTwoRanges()
        {
            IDeviceProperty x = OpenSif("CD_Step", Input.Replace("17\t0\t0", "17\t100\t117")).ActiveDocument.DeviceProperties["I (Input)"];
            IDeviceProperty i = OpenTagRange("CD_StepRange").ActiveDocument.DeviceProperties["I (Input)"];
            foreach (var step in new[] { Tuple.Create(x, 7u, 10u), Tuple.Create(x, 17u, 100u), Tuple.Create(i, 7u, 10u), Tuple.Create(i, 10u, 100u) })
            {
                Grad grad = GradualFactory.GetGradual(step.Item1);
                uint address = step.Item2;
                grad.Inc(ref address, step.Item1);
                Assert.Equal(step.Item3, address);
                grad.Dec(ref address, step.Item1);
                Assert.Equal(step.Item2, address);
            }
        }

        [Fact]
        public void AddressIsValidatedAndNormalisedOrRejected()
        {
            DocumentManager docMgr = OpenSif("CD_Address", Input,
                "3\tA\tLinkRelay\tL\t5\tBit\tRW\t3\t0\t7FF\t0\t0\t0\t0\t0\t0\t16\t1\tSTD",
                "5\tA\tDataRegister\tD\t7\tWord\tRW\t4\t0\t1999\t0\t0\t0\t0\t0\t0\t10\t1\tSTD");
            Document doc = docMgr.ActiveDocument;
            Assert.Equal("I 010", docMgr.GetCorrectDeviceAddress("i10", docMgr.GetDeviceProperty(doc, "I10")));
            Assert.Equal("L 01F", docMgr.GetCorrectDeviceAddress("L1F", docMgr.GetDeviceProperty(doc, "L1F")));
            Assert.Equal("D 0012.03", docMgr.GetCorrectDeviceAddress("D12.3", docMgr.GetDeviceProperty(doc, "D12.3")));
            foreach (string wrong in new[] { "I18", "I20", "D2000", "D12.16" })
                Assert.Null(docMgr.GetDeviceProperty(doc, wrong));
        }

        [Fact]
        public void TagAndCommentAreSavedAndReadBack()
        {
            DocumentManager docMgr = OpenSif("CD_Save", Input);
            docMgr.UpdateDevice(new Device("I 010", "Start", "start button") { Key = "I010", TagFileName = "CD_Save.tag" });
            docMgr.Save();
            IDevice device = Open("CD_Save").getDevice("I 010");
            Assert.Equal("Start", device.Tag);
            Assert.Equal("start button", device.Comment);
        }

        [Fact]
        public void EditorProgramFilesGetTheirDevices()
        {
            File.WriteAllText(Path.Combine(dir, "Generic.sif"), "[PLCDEVICE]\r\n" + Input + "\r\n");
            DocumentManager docMgr = new DocumentManager { WorkingPath = dir };
            docMgr.PrgEditorFiles.AddEditor(new ProgramFile { Name = "CD_Editor", HostPLCName = "Generic PLC", Section = "PLCDEVICE", TagFileName = "CD_Editor.tag" });
            ConfigManager.Instance.PrgFilesEditor = docMgr.PrgEditorFiles;
            docMgr.InitializeEditor();
            docMgr.OpenEditorDocument("CD_Editor");
            Assert.Equal(16, Addresses(docMgr, "I (Input)").Length);
        }

        [Fact]
        public void SifLineWithAnEmptyFieldKeepsItsColumnsAndABadLineIsSkipped()
        {
            DocumentManager docMgr = OpenSif("CD_Empty", "2\tA\tOutput\tQ\t2\tBit\t\t3\t0\t7\t0\t0\t0\t0\t0\t0\t8\t1\tSTD\t", "9\tA\tBad", Input);
            Assert.Equal(Enumerable.Range(0, 8).Select(i => "Q 00" + i), Addresses(docMgr, "Q (Output)"));
            Assert.Equal(16, Addresses(docMgr, "I (Input)").Length);
        }
    }
}
