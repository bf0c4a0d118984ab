using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace _1258_Manager.Tests
{
    /// <summary>
    /// The tests that talk to the 1258 stand-in share its settings, so they run one at a time.
    /// </summary>
    [CollectionDefinition("1258")]
    public class StandInCollection
    {
    }

    static class StandIn
    {
        /// <summary>
        /// Every test uses these fixed temp names, which is why they run one at a time.
        /// </summary>
        public static readonly string SetupFile = Path.Combine(Path.GetTempPath(), "1258-tests-setup.bin");
        public static readonly string FirmwareFile = Path.Combine(Path.GetTempPath(), "1258-tests-firmware.bin");

        /// <summary>
        /// A plugged-in 1258 with the default versions and the sample setup block.
        /// </summary>
        public static void Reset()
        {
            Environment.SetEnvironmentVariable("HID1258_UNPLUGGED", null);
            Environment.SetEnvironmentVariable("HID1258_SW", null);
            Environment.SetEnvironmentVariable("HID1258_HW", null);
            Environment.SetEnvironmentVariable("HID1258_SETUP", SetupFile);
            Environment.SetEnvironmentVariable("HID1258_FIRMWARE", FirmwareFile);
            // Overwrite replaces a block edited by an earlier test. The firmware file is deleted
            // so a test can see that nothing was written.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "1258-setup.bin"), SetupFile, true);
            File.Delete(FirmwareFile);
        }

        /// <summary>
        /// A WM_DEVICECHANGE with a DEV_BROADCAST_DEVICEINTERFACE for a device path, as Windows sends it.
        /// </summary>
        public static Message DeviceChange(int eventType, string devicePath)
        {
            // The 28 bytes are three Int32 fields plus a 16-byte GUID, followed by the UTF-16 path
            // and its terminator. For example, a 10-character path gives 28 + 22 = 50.
            int size = 28 + (devicePath.Length + 1) * 2;
            IntPtr broadcast = Marshal.AllocHGlobal(size);
            Marshal.WriteInt32(broadcast, 0, size);
            // 5 is DBT_DEVTYP_DEVICEINTERFACE.
            Marshal.WriteInt32(broadcast, 4, 5);
            Marshal.WriteInt32(broadcast, 8, 0);
            Marshal.Copy(Guid.Empty.ToByteArray(), 0, broadcast + 12, 16);
            Marshal.Copy((devicePath + "\0").ToCharArray(), 0, broadcast + 28, devicePath.Length + 1);
            return Message.Create(IntPtr.Zero, 0x219, new IntPtr(eventType), broadcast);
        }

        public static T Get<T>(object owner, string field)
        {
            // Only private instance fields are found. A renamed field makes GetField return null
            // and this line throw.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            // Exceptions from the called method arrive wrapped in TargetInvocationException.
            return owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }
    }
}
