/*
 * Calls HIDfunctions directly, without a form, to send a firmware image, to ask for setup with no
 * device, and to handle device-change messages for another device. Each test gets its own
 * HIDfunctions and a BackgroundWorker that the methods take by ref.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace _1258_Manager.Tests
{
    [Collection("1258")]
    public class HIDfunctionsTests
    {
        private HIDfunctions HIDfunc = new HIDfunctions();
        /// <summary>
        /// WorkerReportsProgress is on; BackgroundWorker.ReportProgress throws
        /// InvalidOperationException when it is off.
        /// </summary>
        private BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };

        public HIDfunctionsTests()
        {
            StandIn.Reset();
        }

        [Fact]
        public void UpdateSendsTheFirmwareImage()
        {
            byte[] image = new byte[1000];
            // The fixed seed gives the same 1000 bytes on every run.
            new Random(1258).NextBytes(image);
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, image);
            string msg = null;

            Assert.True(HIDfunc.programFirmware(ref worker, file, ref msg), msg);
            Assert.Equal(image, File.ReadAllBytes(StandIn.FirmwareFile));
        }

        [Fact]
        public void UpdateWithAnEmptyImageIsRefused()
        {
            // GetTempFileName creates a zero-byte file, which serves as the empty image.
            string file = Path.GetTempFileName();
            string msg = null;

            Assert.False(HIDfunc.programFirmware(ref worker, file, ref msg));
            Assert.Equal("Program update failed! (Invalid file content)", msg);
            // Reset deleted the firmware file, so its absence shows nothing was written.
            Assert.False(File.Exists(StandIn.FirmwareFile));
        }

        [Fact]
        public void NoDeviceNoCommand()
        {
            Environment.SetEnvironmentVariable("HID1258_UNPLUGGED", "1");
            string msg = null;

            Assert.Null(HIDfunc.getSetupInfo(ref worker, ref msg));
            Assert.Equal("Device not found!", msg);
        }

        [Theory]
        [InlineData(DeviceManagement.DBT_DEVICEARRIVAL)]
        [InlineData(DeviceManagement.DBT_DEVICEREMOVECOMPLETE)]
        public void AnotherDeviceChangesNothing(int eventType)
        {
            // The 1258 must be found first so there is a device path to compare the message
            // against; for arrival and removal alike, the other path must give DeviceState.None.
            Assert.True(HIDfunc.FindTheHid(IntPtr.Zero));
            Message m = StandIn.DeviceChange(eventType, @"\\?\hid#vid_046d&pid_c077#7&0&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}");
            Assert.Equal(DeviceState.None, HIDfunc.OnDeviceChange(m));
        }
    }
}
