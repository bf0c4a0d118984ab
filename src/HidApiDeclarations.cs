using System;
using System.Runtime.InteropServices;

namespace _1258_Manager
{
    /// <summary>
    /// API declarations for the HID class driver (hid.dll).
    /// </summary>
    sealed class HidApiDeclarations
    {
        /// <summary>
        /// Sequential layout keeps the fields in the native order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HIDD_ATTRIBUTES
        {
            /// <summary>
            /// Must hold the struct's size, 12 bytes once padded, before HidD_GetAttributes is
            /// called.
            /// </summary>
            public int Size;
            /// <summary>
            /// The native fields are unsigned 16-bit, so IDs from 0x8000 up read as negative here.
            /// </summary>
            public short VendorID;
            public short ProductID;
            public short VersionNumber;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct HIDP_CAPS
        {
            public short Usage;
            public short UsagePage;
            /// <summary>
            /// Report lengths include the report ID byte.
            /// </summary>
            public short InputReportByteLength;
            public short OutputReportByteLength;
            public short FeatureReportByteLength;
            /// <summary>
            /// The 17 reserved 16-bit values keep the counts that follow at their native offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public short[] Reserved;
            public short NumberLinkCollectionNodes;
            public short NumberInputButtonCaps;
            public short NumberInputValueCaps;
            public short NumberInputDataIndices;
            public short NumberOutputButtonCaps;
            public short NumberOutputValueCaps;
            public short NumberOutputDataIndices;
            public short NumberFeatureButtonCaps;
            public short NumberFeatureValueCaps;
            public short NumberFeatureDataIndices;
        }

        [DllImport("hid.dll")]
        public static extern bool HidD_FlushQueue(int HidDeviceObject);

        [DllImport("hid.dll")]
        public static extern bool HidD_FreePreparsedData(IntPtr PreparsedData);

        [DllImport("hid.dll")]
        public static extern int HidD_GetAttributes(int HidDeviceObject, ref HIDD_ATTRIBUTES Attributes);

        [DllImport("hid.dll")]
        public static extern void HidD_GetHidGuid(ref Guid HidGuid);

        [DllImport("hid.dll")]
        public static extern bool HidD_GetNumInputBuffers(int HidDeviceObject, ref int NumberBuffers);

        /// <summary>
        /// The driver allocates this data, and each successful call must be paired with
        /// HidD_FreePreparsedData.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern bool HidD_GetPreparsedData(int HidDeviceObject, ref IntPtr PreparsedData);

        /// <summary>
        /// Returns an NTSTATUS code, not a success flag.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetCaps(IntPtr PreparsedData, ref HIDP_CAPS Capabilities);
    }
}
