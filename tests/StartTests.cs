using System;
using VELRELIN.Core;
using VELRELIN.ICore.Data;
using Xunit;

namespace Tests
{
    [Collection("Start")]
    public class StartTests
    {
        private readonly StartFixture start;

        public StartTests(StartFixture start)
        {
            this.start = start;
        }

        [Fact]
        public void StartShowsTheDevicesOfTheFirstProgramFile()
        {
            var grid = start.Manager.TCEMain.TCEGridView;
            Assert.Equal("Main", start.Manager.TCEHdr.ProgramFileCombo.Text);
            Assert.Equal("X (Input)", start.Manager.TCEHdr.OperandTypeCombo.Text);
            Assert.True(grid.Rows.Count > 8);
            Assert.Equal("X 000", grid[3, 0].Value);
            Assert.Equal("X 010", grid[3, 8].Value);
        }

        [Fact]
        public void ValidatorAcceptsRefusesAndFindsDuplicates()
        {
            Device device = new Device("X 000", "StartButton", string.Empty);
            device.TagFileName = start.Manager.DocMgr.ActiveDocument.TagFileName;
            start.Manager.DocMgr.UpdateDevice(device);
            TCEValidator validator = new TCEValidator();
            validator.State = start.Manager.Devices;
            Assert.True(validator.ValidateTag("Motor_1", "X001"));
            Assert.True(validator.ValidateTag("StartButton", device.AllocationNo));
            Assert.Throws<ArgumentException>(() => validator.ValidateTag("1Motor", "X001"));
            Assert.Throws<ArgumentException>(() => validator.ValidateTag("StartButton", "X001"));
            Assert.Contains("{0}", validator.ValidateTagForImport("Bad Tag", "X001"));
            device.Tag = string.Empty;
            start.Manager.DocMgr.UpdateDevice(device);
        }
    }
}
