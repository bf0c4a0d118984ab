using System;
using System.Runtime.InteropServices;

namespace _1258_Manager
{
    /// <summary>
    /// HID communication: device capabilities and input and output reports.
    /// </summary>
    internal class Hid
    {
        /// <summary>
        /// The capabilities of the opened device.
        /// </summary>
        public HidApiDeclarations.HIDP_CAPS Capabilities;

        /// <summary>
        /// The attributes (vendor and product ID) of the opened device.
        /// </summary>
        public HidApiDeclarations.HIDD_ATTRIBUTES DeviceAttributes;

        /// <summary>
        /// Reads an input report from the device.
        /// </summary>
        internal class InputReport
        {
            /// <summary>
            /// Reads one input report with an overlapped ReadFile, waiting at most timeOut ms.
            /// The report is copied into readBuffer in place.
            /// </summary>
            /// <param name="readHandle">Reading HID handle.</param>
            /// <param name="hidHandle">HID handle.</param>
            /// <param name="writeHandle">Writing HID handle.</param>
            /// <param name="myDeviceDetected">Cleared if the read fails.</param>
            /// <param name="readBuffer">The read buffer.</param>
            /// <param name="success">Whether a report was read.</param>
            /// <param name="timeOut">Amount of time to timeout in ms.</param>
            public void Read(int readHandle, int hidHandle, int writeHandle, ref bool myDeviceDetected, ref byte[] readBuffer, ref bool success, int timeOut)
            {
                FileIOApiDeclarations.SECURITY_ATTRIBUTES SA = new FileIOApiDeclarations.SECURITY_ATTRIBUTES();
                FileIOApiDeclarations.OVERLAPPED HIDOverlapped = new FileIOApiDeclarations.OVERLAPPED();
                int NumberOfBytesRead = 0;

                SA.nLength = Marshal.SizeOf(SA);
                // Auto-reset and initially unsignalled, so only the completion of this read
                // signals it.
                HIDOverlapped.hEvent = FileIOApiDeclarations.CreateEvent(ref SA, 0, 0, null);

                // The read completes into unmanaged memory, which the garbage collector cannot
                // move while the request is pending.
                IntPtr NonManagedBuffer = Marshal.AllocHGlobal(readBuffer.Length);
                IntPtr NonManagedOverlapped = Marshal.AllocHGlobal(Marshal.SizeOf(HIDOverlapped));
                // This copy is taken after hEvent is set because ReadFile sees only the unmanaged
                // copy, so later changes to HIDOverlapped never reach it.
                Marshal.StructureToPtr(HIDOverlapped, NonManagedOverlapped, false);

                try
                {
                    bool Result = FileIOApiDeclarations.ReadFile(readHandle, NonManagedBuffer, readBuffer.Length, ref NumberOfBytesRead, NonManagedOverlapped);

                    // ERROR_IO_PENDING means the read was queued, not that it failed. Any other
                    // error takes the removal path.
                    if (!Result && Marshal.GetLastWin32Error() != FileIOApiDeclarations.ERROR_IO_PENDING)
                    {
                        //The device may have been removed: close the handles so that it is looked for again
                        FileIOApiDeclarations.CloseHandle(hidHandle);
                        FileIOApiDeclarations.CloseHandle(readHandle);
                        FileIOApiDeclarations.CloseHandle(writeHandle);
                        myDeviceDetected = false;
                        success = false;
                    }
                    else if (FileIOApiDeclarations.WaitForSingleObject(HIDOverlapped.hEvent, timeOut) == FileIOApiDeclarations.WAIT_OBJECT_0)
                    {
                        // Copies as many bytes as were requested from ReadFile, whatever
                        // NumberOfBytesRead holds.
                        Marshal.Copy(NonManagedBuffer, readBuffer, 0, readBuffer.Length);
                        success = true;
                    }
                    else
                    {
                        //The cancelled read completes and signals the event: wait for it before its memory is freed
                        FileIOApiDeclarations.CancelIo(readHandle);
                        // Without this wait, the finally block could free the buffer and
                        // overlapped block while the driver still writes to them.
                        FileIOApiDeclarations.WaitForSingleObject(HIDOverlapped.hEvent, FileIOApiDeclarations.INFINITE);
                        success = false;
                    }
                }
                finally
                {
                    // Runs on every path, so the event and both unmanaged blocks are released even
                    // after the device handles were closed.
                    FileIOApiDeclarations.CloseHandle(HIDOverlapped.hEvent);
                    Marshal.FreeHGlobal(NonManagedOverlapped);
                    Marshal.FreeHGlobal(NonManagedBuffer);
                }
            }
        }

        /// <summary>
        /// Writes an output report to the device.
        /// </summary>
        internal class OutputReport
        {
            /// <summary>
            /// Writes an output report with WriteFile.
            /// </summary>
            /// <param name="report">The report, report ID first.</param>
            /// <param name="writeHandle">Writing HID handle.</param>
            /// <returns>True if the whole report was written.</returns>
            public bool Write(byte[] report, int writeHandle)
            {
                int NumberOfBytesWritten = 0;
                bool Result = FileIOApiDeclarations.WriteFile(writeHandle, report, report.Length, ref NumberOfBytesWritten, 0);
                // A short write counts as failure: a 65-byte report with only 64 bytes written
                // returns false.
                return Result && NumberOfBytesWritten == report.Length;
            }
        }

        /// <summary>
        /// Flushes the device's queue of input reports.
        /// </summary>
        /// <param name="hidHandle">HID handle.</param>
        /// <returns>True on success.</returns>
        public bool FlushQueue(int hidHandle)
        {
            return HidApiDeclarations.HidD_FlushQueue(hidHandle);
        }

        /// <summary>
        /// Retrieves the capabilities of the device.
        /// </summary>
        /// <param name="hidHandle">HID handle.</param>
        /// <returns>The capabilities.</returns>
        public HidApiDeclarations.HIDP_CAPS GetDeviceCapabilities(int hidHandle)
        {
            IntPtr PreparsedData = IntPtr.Zero;
            HidApiDeclarations.HIDP_CAPS Caps = new HidApiDeclarations.HIDP_CAPS();

            // If this fails, Caps stays default: all lengths are zero and Reserved is null.
            if (HidApiDeclarations.HidD_GetPreparsedData(hidHandle, ref PreparsedData))
            {
                HidApiDeclarations.HidP_GetCaps(PreparsedData, ref Caps);
                // Freed only after HidP_GetCaps has read from it, and only when it was obtained.
                HidApiDeclarations.HidD_FreePreparsedData(PreparsedData);
            }
            return Caps;
        }

        /// <summary>
        /// Describes the top-level collection's usage page and usage.
        /// </summary>
        /// <param name="MyCapabilities">The capabilities.</param>
        /// <returns>The usage description.</returns>
        public string GetHIDUsage(HidApiDeclarations.HIDP_CAPS MyCapabilities)
        {
            // X4 prints the short's bit pattern, so a usage page of 0xFF00, held as -256, still
            // shows as FF00.
            return "Usage page 0x" + MyCapabilities.UsagePage.ToString("X4") + ", usage 0x" + MyCapabilities.Usage.ToString("X4");
        }

        /// <summary>
        /// Retrieves the number of input report buffers of the device.
        /// </summary>
        /// <param name="hidDeviceObject">HID handle.</param>
        /// <param name="numberOfInputBuffers">The number of buffers.</param>
        /// <returns>True on success.</returns>
        public bool GetNumberOfInputBuffers(int hidDeviceObject, ref int numberOfInputBuffers)
        {
            return HidApiDeclarations.HidD_GetNumInputBuffers(hidDeviceObject, ref numberOfInputBuffers);
        }
    }
}
