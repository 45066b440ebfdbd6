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
            Assert.Equal("Main|X (Input)|256|X 000|X 010", start.FirstView);
        }

        [Fact]
        public void ValidatorAcceptsRefusesAndFindsDuplicates()
        {
            Device device = new Device("X 000", "HoldButton", string.Empty);
            device.TagFileName = start.Manager.DocMgr.ActiveDocument.TagFileName;
            start.Manager.DocMgr.UpdateDevice(device);
            TCEValidator validator = new TCEValidator();
            validator.State = start.Manager.Devices;
            Assert.True(validator.ValidateTag("Motor_1", "X001"));
            Assert.True(validator.ValidateTag("HoldButton", device.AllocationNo));
            Assert.Throws<ArgumentException>(() => validator.ValidateTag("1Motor", "X001"));
            Assert.Throws<ArgumentException>(() => validator.ValidateTag("HoldButton", "X001"));
            Assert.Contains("{0}", validator.ValidateTagForImport("Bad;Tag", "X001"));
            device.Tag = string.Empty;
            start.Manager.DocMgr.UpdateDevice(device);
        }
    }
}
