/*
 * xUnit tests that use a shared StartFixture. One checks the view text produced at startup. The
 * other gives a device a tag through the document manager, checks TCEValidator against the
 * manager's devices, then clears the tag.
 */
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
            Assert.Equal("Main|I (Input)|256|I 000|I 010", start.FirstView);
        }

        [Fact]
        public void ValidatorAcceptsRefusesAndFindsDuplicates()
        {
            Device device = new Device("I 000", "HoldButton", string.Empty);
            device.TagFileName = start.Manager.DocMgr.ActiveDocument.TagFileName;
            start.Manager.DocMgr.UpdateDevice(device);
            TCEValidator validator = new TCEValidator();
            validator.State = start.Manager.Devices;
            Assert.True(validator.ValidateTag("Motor_1", "I001"));
            // Reusing the tag on its own allocation number passes, but on another number it
            // throws.
            Assert.True(validator.ValidateTag("HoldButton", device.AllocationNo));
            Assert.Throws<ArgumentException>(() => validator.ValidateTag("1Motor", "I001"));
            Assert.Throws<ArgumentException>(() => validator.ValidateTag("HoldButton", "I001"));
            // Import validation returns a message template instead of throwing.
            Assert.Contains("{0}", validator.ValidateTagForImport("Bad;Tag", "I001"));
            // This undoes the tag change so the fixture's later users see the original device
            // state.
            device.Tag = string.Empty;
            start.Manager.DocMgr.UpdateDevice(device);
        }
    }
}
