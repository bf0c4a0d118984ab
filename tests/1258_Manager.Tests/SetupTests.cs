/*
 * Checks the setup path end to end: a block of each layout length is read from the 1258, its
 * version picks the matching SetupForm dialog, an edit is saved, and setSetupInfo writes it back
 * at the same length. Further tests cover a CRC mismatch, an unsupported length and the CRC-16
 * check value.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace _1258_Manager.Tests
{
    [Collection("1258")]
    public class SetupTests
    {
        private HIDfunctions HIDfunc = new HIDfunctions();
        private BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };

        public SetupTests()
        {
            StandIn.Reset();
        }

        [Theory]
        [InlineData(204, 1)]
        [InlineData(366, 2)]
        [InlineData(370, 3)]
        [InlineData(376, 4)]
        [InlineData(382, 5)]
        public void SetupIsReadEditedAndSaved(int length, int version)
        {
            // The 1258 holds the sample block cut to the layout's length, with its CRC
            byte[] block = new byte[length];
            // Copies the first length-2 bytes, so for 204 the bytes 0 to 201 come from the sample
            // and the CRC of those goes into bytes 202 and 203.
            Array.Copy(File.ReadAllBytes(StandIn.SetupFile), block, length - 2);
            BitConverter.GetBytes(crc16.calcCRC16(block, length - 2)).CopyTo(block, length - 2);
            File.WriteAllBytes(StandIn.SetupFile, block);
            string msg = null;

            SetupInfo oSetup = HIDfunc.getSetupInfo(ref worker, ref msg);
            Assert.Equal(version, SetupManager.versionSupported(oSetup));

            // Builds SetupForm1 to SetupForm5 by name from the 1258_Manager assembly, passing the
            // setup block to its constructor.
            using (SetupForm dialog = (SetupForm)Activator.CreateInstance(Type.GetType("_1258_Manager.SetupForm" + version + ", 1258_Manager"), oSetup))
            {
                Assert.Equal("Setup Info v" + version, dialog.Text);
                Assert.Equal("1258: battery failure!", StandIn.Get<TextBox>(dialog, "textBoxGSMBatteryAlarmText").Text);
                StandIn.Get<TextBox>(dialog, "textBoxBatteryFailLevel").Text = "10500";
                // Saving is expected to write the new level into oSetup itself, which setSetupInfo
                // then sends.
                StandIn.Call(dialog, "buttonSave_Click", dialog, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }

            Assert.True(HIDfunc.setSetupInfo(oSetup, ref worker, ref msg), msg);
            byte[] saved = File.ReadAllBytes(StandIn.SetupFile);
            Assert.Equal(length, saved.Length);
            // The battery fail level of 10500 is read back as a UInt16 at byte 16, in every
            // layout.
            Assert.Equal(10500, BitConverter.ToUInt16(saved, 16));
        }

        [Fact]
        public void SetupWithAWrongCrcIsRefused()
        {
            string msg = null;
            SetupInfo oSetup = HIDfunc.getSetupInfo(ref worker, ref msg);
            // The byte changes after the block and its CRC were read, so the stored CRC no longer
            // matches the data.
            oSetup.setupData[16]++;

            Assert.False(HIDfunc.setSetupInfo(oSetup, ref worker, ref msg));
            Assert.Equal("Setup save failed! (Invalid file content)", msg);
        }

        [Fact]
        public void OtherLengthsAreNotSupported()
        {
            // 380 is not in the length table: IndexOf gives -1, and adding one gives 0.
            Assert.Equal(0, SetupManager.versionSupported(new SetupInfo { setupDataLen = 380 }));
        }

        [Fact]
        public void Crc16IsCcittFalse()
        {
            // Only the first 9 bytes, "123456789", are hashed; 0x29B1 is the CRC-16/CCITT-FALSE
            // check value for that string, and the trailing "xx" shows the length is respected.
            Assert.Equal(0x29B1, crc16.calcCRC16(Encoding.ASCII.GetBytes("123456789xx"), 9));
        }
    }
}
