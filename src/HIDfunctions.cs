using System;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace _1258_Manager
{
    /// <summary>
    /// USB HID functions.
    /// </summary>
    internal class HIDfunctions
    {
        /// <summary>
        /// The USB ACK value.
        /// </summary>
        public const int USB_ACK = 0x06;

        /// <summary>
        /// The USB NACK value.
        /// </summary>
        public const int USB_NACK = 0x0F;

        /// <summary>
        /// A DeviceManagement object for device manager management.
        /// </summary>
        private DeviceManagement _MyDeviceManagement = new DeviceManagement();

        /// <summary>
        /// A Hid object for HID communication.
        /// </summary>
        private Hid _MyHID = new Hid();

        /// <summary>
        /// Indicates that a device has been detected.
        /// </summary>
        private bool _MyDeviceDetected = false;

        /// <summary>
        /// The HID handle.
        /// </summary>
        private int _HIDHandle;

        /// <summary>
        /// The device path name.
        /// </summary>
        private string _MyDevicePathName;

        /// <summary>
        /// The device notification handle.
        /// </summary>
        private IntPtr _DeviceNotificationHandle;

        /// <summary>
        /// The HID usage.
        /// </summary>
        private string HIDUsage;

        /// <summary>
        /// The HID read handle.
        /// </summary>
        private int _ReadHandle;

        /// <summary>
        /// The HID write handle.
        /// </summary>
        private int _WriteHandle;

        /// <summary>
        /// The window handle.
        /// </summary>
        private IntPtr WindowHandle;

        /// <summary>
        /// A delegate for reading input report with timeout.
        /// </summary>
        /// <param name="readHandle">Reading HID handle.</param>
        /// <param name="hidHandle">HID handle.</param>
        /// <param name="writeHandle">Writing HID handle.</param>
        /// <param name="myDeviceDetected">Whether the device is detected.</param>
        /// <param name="readBuffer">The read buffer.</param>
        /// <param name="success">Whether operation was successful.</param>
        /// <param name="timeOut">Amount of time to timeout in ms.</param>
        private delegate void ReadInputReportDelegate(int readHandle, int hidHandle, int writeHandle, ref bool myDeviceDetected, ref byte[] readBuffer, ref bool success, int timeOut);

        /// <summary>
        /// Programs the firmware by breaking it into chunks and sending to the device in chunks.
        /// </summary>
        /// <param name="backgroundWorker">A background worker to use for calling ReportProgress.</param>
        /// <param name="FilePath">The binary file path.</param>
        /// <param name="msg">A string to store messages.</param>
        /// <returns>True if operation was successful.</returns>
        public bool programFirmware(ref BackgroundWorker backgroundWorker, string FilePath, ref string msg)
        {
            byte[] InputReportBuffer, OutputReportBuffer;
            bool success = false;

            try
            {
                msg = "Program update failed!";

                if(!initHidStuff(ref msg))
                {
                    return false;
                }

                OutputReportBuffer = new byte[_MyHID.Capabilities.OutputReportByteLength];
                OutputReportBuffer[0] = 0;

                byte[] dataBuff = GetFirmware(_MyHID.Capabilities.OutputReportByteLength, FilePath);

                if (dataBuff.Length == 0)
                {
                    msg = "Could not read the firmware file!";
                    return false;
                }

                Hid.OutputReport myOutputReport = new Hid.OutputReport();

                success = true;

                int size = dataBuff.Length; int pos = 0;

                backgroundWorker.ReportProgress(0);

                while (size > 0 && success != false)
                {
                    Buffer.BlockCopy(dataBuff, pos, OutputReportBuffer, 1, _MyHID.Capabilities.OutputReportByteLength - 1);

                    pos += (_MyHID.Capabilities.OutputReportByteLength - 1);

                    success = myOutputReport.Write(OutputReportBuffer, _WriteHandle);

                    size -= _MyHID.Capabilities.OutputReportByteLength - 1;

                    backgroundWorker.ReportProgress(pos * 100 / dataBuff.Length);

                    Thread.Sleep(0);
                }

                if (!success)
                {
                    msg = "Write failed!";
                    return false;
                }

                InputReportBuffer = new byte[_MyHID.Capabilities.InputReportByteLength];
                Hid.InputReport MyInputReport = new Hid.InputReport();

                ReadInputReportDelegate dg = new ReadInputReportDelegate(MyInputReport.Read);
                 
                //Read Input Report with Timeout
                IAsyncResult res = dg.BeginInvoke(_ReadHandle, _HIDHandle, _WriteHandle, ref _MyDeviceDetected, ref InputReportBuffer, ref success, 15000, null, null);
 

                Thread.Sleep(0);
                //Block Here with Expiration, then collect the read's out values
                bool completed = res.AsyncWaitHandle.WaitOne(15000,false);
                dg.EndInvoke(ref _MyDeviceDetected, ref InputReportBuffer, ref success, res);
                res.AsyncWaitHandle.Close();
                if(!completed || !success)
                {
                    msg = "Failed getting acknowledge from the device!";
                    return false;
                }

                if (InputReportBuffer[0] != 0)
                {
                    msg = "Invalid Report ID: " + InputReportBuffer[0];
                    return false;
                }

                if(InputReportBuffer[1] == USB_NACK)
                {
                    msg = "Program update failed! (Invalid file content)";
                    return false;
                }

                if (InputReportBuffer[1] != USB_ACK)
                {
                    msg = "Invalid ACK: " + InputReportBuffer[1];
                    return false;
                }

                Buffer.BlockCopy(InputReportBuffer, 2, InputReportBuffer, 0, InputReportBuffer.Length - 2);

                if (InputReportBuffer[0] != 0)
                {
                    msg = System.Text.Encoding.ASCII.GetString(InputReportBuffer);
                }
                else
                {
                    msg = "";
                }

                return success;
            }
            catch (Exception ex)
            {
                msg = "Program update exception: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gets software version.
        /// </summary>
        /// <param name="inData">The string of incoming data from the device.</param>
        /// <param name="version">The version array which contains the 4 versions in order.</param>
        /// <returns>True if operation was successful.</returns>
        public bool getSWversion(ref string inData, ref byte[] version)
        {
            byte[] InputReportBuffer, OutputReportBuffer;
            bool success = false;

            try
            {
                inData = String.Empty;
                version = new byte[4];

                if (!initHidStuff(ref inData))
                {
                    return false;
                }
                
                //Get version
                OutputReportBuffer = new byte[_MyHID.Capabilities.OutputReportByteLength];
                OutputReportBuffer[0] = 0;
                OutputReportBuffer[1] = 0x55; //Sync Marker
                OutputReportBuffer[2] = 0xaa; //Sync Marker
                OutputReportBuffer[3] = 0x02;
                OutputReportBuffer[4] = (byte)(~0x02 & 0xFF);


                Hid.OutputReport myOutputReport = new Hid.OutputReport();
                success = myOutputReport.Write(OutputReportBuffer, _WriteHandle);

                if (!success)
                {
                    inData = "Failed writing!";
                    return false;
                }

                InputReportBuffer = new byte[_MyHID.Capabilities.InputReportByteLength];
                Hid.InputReport MyInputReport = new Hid.InputReport();

                //Read Input Report with Timeout
                MyInputReport.Read(_ReadHandle, _HIDHandle, _WriteHandle, ref _MyDeviceDetected, ref InputReportBuffer, ref success, /*TIMEOUT*/2000);

                if (success)
                {
                    if (InputReportBuffer[0] != 0)
                    {
                        inData = "Invalid Report ID: " + InputReportBuffer[0];
                        return false;
                    }

                    if (InputReportBuffer[1] != USB_ACK)
                    {
                        inData = "Invalid ACK: " + InputReportBuffer[1];
                        return false;
                    }

                    Buffer.BlockCopy(InputReportBuffer, 2, InputReportBuffer, 0, InputReportBuffer.Length - 2);
                    inData = System.Text.Encoding.ASCII.GetString(InputReportBuffer);


                    //Get version (XXX.XXX.XXX.XXX)
                    Regex regex = new Regex(@"(\d\d\d).(\d\d\d).(\d\d\d).(\d\d\d)");

                    Match match = regex.Match(inData);

                    if (match.Success)
                    {
                        for (int i = 1; i < match.Groups.Count; i++)
                        {
                            version[i-1] = Convert.ToByte(match.Groups[i].Value);
                        }
                    }
                }

                return success;
            }
            catch (Exception ex)
            {
                inData = "Version exception: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gets hardware version.
        /// </summary>
        /// <param name="inData">The string of incoming data from the device containing hardware version info.</param>
        /// <returns>True if operation was successful.</returns>
        public bool getHWversion(ref string inData)
        {
            byte[] InputReportBuffer, OutputReportBuffer;
            bool success = false;

            try
            {
                inData  = string.Empty;

                if (!initHidStuff(ref inData))
                {
                    return false;
                }

                //Get version
                OutputReportBuffer = new byte[_MyHID.Capabilities.OutputReportByteLength];
                OutputReportBuffer[0] = 0;
                OutputReportBuffer[1] = 0x55; //Sync Marker
                OutputReportBuffer[2] = 0xaa; //Sync Marker
                OutputReportBuffer[3] = 0x05;
                OutputReportBuffer[4] = (byte)(~0x05 & 0xFF);     //Checksum

                Hid.OutputReport myOutputReport = new Hid.OutputReport();
                success = myOutputReport.Write(OutputReportBuffer, _WriteHandle);

                if (!success)
                {
                    inData = "Failed writing!";
                    return false;
                }

                InputReportBuffer = new byte[_MyHID.Capabilities.InputReportByteLength];
                Hid.InputReport MyInputReport = new Hid.InputReport();

                //Read Input Report with Timeout
                MyInputReport.Read(_ReadHandle, _HIDHandle, _WriteHandle, ref _MyDeviceDetected, ref InputReportBuffer, ref success, /*TIMEOUT*/2000);

                if (success)
                {
                    if (InputReportBuffer[0] != 0)
                    {
                        inData = "Invalid Report ID: " + InputReportBuffer[0];
                        return false;
                    }

                    if (InputReportBuffer[1] != USB_ACK)
                    {
                        inData = "Invalid ACK: " + InputReportBuffer[1];
                        return false;
                    }

                    Buffer.BlockCopy(InputReportBuffer, 2, InputReportBuffer, 0, InputReportBuffer.Length - 2);
                    inData = System.Text.Encoding.ASCII.GetString(InputReportBuffer);
                }

                return success;
            }
            catch (Exception ex)
            {
                inData = "Version exception: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sets setup info. Initiates writing.
        /// </summary>
        /// <param name="setupInfo">A setup info with setup data and sw version.</param>
        /// <param name="backgroundWorker">A background worker to use for calling ReportProgress.</param>
        /// <param name="msg">A string to store messages.</param>
        /// <returns>True if operation was successful.</returns>
        public bool setSetupInfo(SetupInfo setupInfo, ref BackgroundWorker backgroundWorker, ref string msg)
        {
            byte[] InputReportBuffer, OutputReportBuffer;
            bool success = false;

            try
            {
                msg = "Setup save failed!";

                if (!initHidStuff(ref msg))
                {
                    return false;
                }

                OutputReportBuffer = new byte[_MyHID.Capabilities.OutputReportByteLength];
                OutputReportBuffer[0] = 0;

                byte[] dataBuff = GetSetup(_MyHID.Capabilities.OutputReportByteLength, setupInfo);

                Hid.OutputReport myOutputReport = new Hid.OutputReport();

                success = true;

                int size = dataBuff.Length; int pos = 0;

                backgroundWorker.ReportProgress(0);

                while (size > 0 && success != false)
                {
                    Buffer.BlockCopy(dataBuff, pos, OutputReportBuffer, 1, _MyHID.Capabilities.OutputReportByteLength - 1);

                    pos += (_MyHID.Capabilities.OutputReportByteLength - 1);

                    success = myOutputReport.Write(OutputReportBuffer, _WriteHandle);

                    size -= _MyHID.Capabilities.OutputReportByteLength - 1;

                    backgroundWorker.ReportProgress(pos * 100 / dataBuff.Length);

                    Thread.Sleep(0);
                }

                if (!success)
                {
                    msg = "Write failed!";
                    return false;
                }

                InputReportBuffer = new byte[_MyHID.Capabilities.InputReportByteLength];
                Hid.InputReport MyInputReport = new Hid.InputReport();

                ReadInputReportDelegate dg = new ReadInputReportDelegate(MyInputReport.Read);

                //Read Input Report with Timeout
                IAsyncResult res = dg.BeginInvoke(_ReadHandle, _HIDHandle, _WriteHandle, ref _MyDeviceDetected, ref InputReportBuffer, ref success, 15000, null, null);


                Thread.Sleep(0);
                //Block Here with Expiration, then collect the read's out values
                bool completed = res.AsyncWaitHandle.WaitOne(15000, false);
                dg.EndInvoke(ref _MyDeviceDetected, ref InputReportBuffer, ref success, res);
                res.AsyncWaitHandle.Close();
                if (!completed || !success)
                {
                    msg = "Failed getting acknowledge from the device!";
                    return false;
                }

                if (InputReportBuffer[0] != 0)
                {
                    msg = "Invalid Report ID: " + InputReportBuffer[0];
                    return false;
                }

                if (InputReportBuffer[1] == USB_NACK)
                {
                    msg = "Setup save failed! (Invalid file content)";
                    return false;
                }

                if (InputReportBuffer[1] != USB_ACK)
                {
                    msg = "Invalid ACK: " + InputReportBuffer[1];
                    return false;
                }

                Buffer.BlockCopy(InputReportBuffer, 2, InputReportBuffer, 0, InputReportBuffer.Length - 2);

                if (InputReportBuffer[0] != 0)
                {
                    msg = System.Text.Encoding.ASCII.GetString(InputReportBuffer);
                }
                else
                {
                    msg = "";
                }

                return success;
            }
            catch (Exception ex)
            {
                msg = "Setup save exception: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gets setup info from the device, reading the setup data in chunks.
        /// </summary>
        /// <param name="worker">BackgroundWorker object to use for ReportProgress.</param>
        /// <param name="msg">String to store messages.</param>
        /// <returns>Null if operation failed.</returns>
        public SetupInfo getSetupInfo(ref BackgroundWorker worker, ref string msg)
        {
            byte[] InputReportBuffer, OutputReportBuffer;
            bool success = false;

            try
            {
                msg = String.Empty;

                if (!initHidStuff(ref msg))
                {
                    return null;
                }

                //Setup data size
                OutputReportBuffer = new byte[_MyHID.Capabilities.OutputReportByteLength];

                short maxLen = _MyHID.Capabilities.InputReportByteLength;
                if ((maxLen - 1) % 8 == 0) maxLen--; //To make it 64 or 32

                OutputReportBuffer[0] = 0;
                OutputReportBuffer[1] = 0x55; //Sync Marker
                OutputReportBuffer[2] = 0xaa; //Sync Marker
                OutputReportBuffer[3] = 0x03;
                OutputReportBuffer[4] = (byte)(~0x03 & 0xFF);     //Checksum


                Hid.OutputReport myOutputReport = new Hid.OutputReport();
                success = myOutputReport.Write(OutputReportBuffer, _WriteHandle);

                if (!success)
                {
                    msg = "Failed writing!";
                    return null;
                }

                InputReportBuffer = new byte[_MyHID.Capabilities.InputReportByteLength];
                Hid.InputReport MyInputReport = new Hid.InputReport();

                MyInputReport.Read(_ReadHandle, _HIDHandle, _WriteHandle, ref _MyDeviceDetected, ref InputReportBuffer, ref success, /*TIMEOUT*/2000);

                if(!success)
                {
                    msg = "Failed reading!";
                    return null;
                }

                if (InputReportBuffer[0] != 0)
                {
                    msg = "Invalid Report ID: " + InputReportBuffer[0];
                    return null;
                }

                if (InputReportBuffer[1] != USB_ACK)
                {
                    msg = "Invalid ACK: " + InputReportBuffer[1];
                    return null;
                }

                SetupInfo setupInfo = new SetupInfo();

                setupInfo.setupDataLen = BitConverter.ToUInt16(InputReportBuffer, 2);
                Buffer.BlockCopy(InputReportBuffer, 4, setupInfo.SWversion, 0, setupInfo.SWversion.Length);
                byte[] dataSegment = new byte[maxLen];

                while (success)
                {
                    MyInputReport.Read(_ReadHandle, _HIDHandle, _WriteHandle, ref _MyDeviceDetected, ref InputReportBuffer, ref success, /*TIMEOUT*/500);
                    if(success)
                    {
                        if (maxLen != _MyHID.Capabilities.InputReportByteLength)
                            Buffer.BlockCopy(InputReportBuffer, 1, dataSegment, 0, maxLen);
                        else
                            Buffer.BlockCopy(InputReportBuffer, 0, dataSegment, 0, maxLen);
                        setupInfo.setupData.AddRange(dataSegment);
                    }
                }



                return setupInfo;
            }
            catch (Exception ex)
            {
                msg = "GetSetupInfo exception: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Gets setup data as an array of bytes and calculates the checksum. It breaks it into 64/32 byte segments.
        /// </summary>
        /// <param name="outLen">The output buffer length.</param>
        /// <param name="setupInfo">The setup info.</param>
        /// <returns>An array of bytes that represent the setup data with protocol headers.</returns>
        protected byte[] GetSetup(short outLen, SetupInfo setupInfo)
        {
            if (outLen % 8 != 0) outLen--; //To make it 64 or 32

            Int64 len = setupInfo.setupDataLen + 8; //Add 8 to reserve 8 bytes at beginning and read our bytes from there.
            //Len is 64 or 32
            Int64 reqLen;
            if ((len % outLen) == 0)
            {
                reqLen = len;
            }
            else
            {
                reqLen = ((len / outLen) + 1) * outLen;
            }

            byte[] outData = new byte[reqLen];

            outData[0] = 0x55;
            outData[1] = 0xaa;
            outData[2] = 0x04;
            outData[3] = (byte)(~0x04 & 0xFF);

            byte[] setupDataLen = System.BitConverter.GetBytes((UInt32)setupInfo.setupDataLen);

            Buffer.BlockCopy(setupDataLen, 0, outData, 4, setupDataLen.Length);
            Buffer.BlockCopy(setupInfo.setupData.ToArray(), 0, outData, 8, setupInfo.setupDataLen);

            return outData;
        }

        /// <summary>
        /// Gets firmware file as an array of bytes.
        /// </summary>
        /// <param name="outLen">The output buffer length.</param>
        /// <param name="FilePath">The firmware file path.</param>
        /// <returns>An array of bytes (an empty array if fail).</returns>
        protected byte[] GetFirmware(short outLen, string FilePath)
        {
            try
            {
                System.IO.FileStream inStream = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader firmwareFile = new System.IO.BinaryReader(inStream);

                if (outLen % 8 != 0) outLen--; //To make it 64 or 32

                Int64 len = inStream.Length + 8; //Add 8 to reserve 8 bytes at beginning and read our bytes from there.
                //Len is 64 or 32
                Int64 reqLen;
                if ((len % outLen) == 0)
                {
                    reqLen = len;
                }
                else
                {
                     reqLen = ((len / outLen) + 1) * outLen;
                }

                byte[] outData = new byte[reqLen];

                outData[0] = 0x55;
                outData[1] = 0xaa;
                outData[2] = 0x01;
                outData[3] = (byte)(~0x01 & 0xFF);

                byte[] fwLen = System.BitConverter.GetBytes((UInt32)inStream.Length);

                Buffer.BlockCopy(fwLen, 0, outData, 4, fwLen.Length);

                byte[] fw = firmwareFile.ReadBytes((int)inStream.Length);

                Buffer.BlockCopy(fw, 0, outData, 8, fw.Length);

                firmwareFile.Close();
                inStream.Close();

               
                return outData;
            }
            catch (System.Exception Ex)
            {
                Form1.HandleException("GetFirmware", Ex);
                return new byte[0];
            }
        }

        /// <summary>
        /// Initialize HID device.
        /// </summary>
        /// <param name="msg">String to store messages.</param>
        /// <returns></returns>
        private bool initHidStuff(ref string msg)
        {
            if(!_MyDeviceDetected)
                _MyDeviceDetected = FindTheHid(WindowHandle);

            if (!_MyDeviceDetected)
            {
                msg = "Device not found!";
                return false;
            }

            if (_ReadHandle == -1 || _WriteHandle == -1)
            {
                msg = "Device not writeable/readable!";
                return false;
            }

            if(_MyHID.Capabilities.OutputReportByteLength <= 0)
            {
                msg = "Device not writeable!";
                return false;
            }

            if (_MyHID.Capabilities.InputReportByteLength <= 0)
            {
                msg = "Device not readable!";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses a series of API calls to locate a HID-class device by its Vendor ID and Product ID.
        /// </summary>
        /// <param name="Handle">Window handle.</param>
        /// <returns></returns>
        public bool FindTheHid(IntPtr Handle)
        {
            WindowHandle = Handle;

            bool Success = false;
            string[] Devices = new string[128];
            Guid HidGuid; 
            int Count = 0; 

            //your VendorID and Product ID
            Int16 MyVendorID = 0x1E3B;
            Int16 MyProductID = 0x04EA;


            int Result = 0; 
            FileIOApiDeclarations.SECURITY_ATTRIBUTES SA; 
            SA = new FileIOApiDeclarations.SECURITY_ATTRIBUTES();
            bool OpenExisting = false;


            try
            {

                HidGuid = System.Guid.Empty;
                _MyDeviceDetected = false;

                SA.lpSecurityDescriptor = 0;
                SA.bInheritHandle = Convert.ToInt32(true);
                SA.nLength = Marshal.SizeOf(SA);

                HidApiDeclarations.HidD_GetHidGuid(ref HidGuid);

                //Returns an array of strings containing the device path names for all attached HID devices.
                Success = _MyDeviceManagement.FindDeviceFromGuid(HidGuid, ref Devices);


                if (Success)
                {


                    Count = 0;

                    /// EnumerateDevices Handles
                    /// 
                    /// iterates through returned list of devicepath names and retrieves all device info elements, 
                    /// including the hardware device handle,and tests to see if its the targeted device by calling IsMyHid(). 
                    /// if the GetAttributes request returns True, and the Attributes are what we are looking for, 
                    /// its the desired device. Otherwise the handle needs to be closed.

                    //Start the loop
                    do
                    {
                        _HIDHandle = FileIOApiDeclarations.CreateFile(Devices[Count], 0, FileIOApiDeclarations.FILE_SHARE_READ | FileIOApiDeclarations.FILE_SHARE_WRITE, ref SA, FileIOApiDeclarations.OPEN_EXISTING, 0, 0);

                        if ((_HIDHandle != FileIOApiDeclarations.INVALID_HANDLE_VALUE))
                        {
                            //success
                           
                            _MyHID.DeviceAttributes.Size = System.Runtime.InteropServices.Marshal.SizeOf(_MyHID.DeviceAttributes);

                            Result = HidApiDeclarations.HidD_GetAttributes(_HIDHandle, ref _MyHID.DeviceAttributes);

                            if ((Result != 0))
                            {
                                if ((_MyHID.DeviceAttributes.VendorID == MyVendorID & _MyHID.DeviceAttributes.ProductID == MyProductID))
                                {
                                    //device found
                                    _MyDeviceDetected = true;
                                    _MyDevicePathName = Devices[Count];
                                }
                                else
                                {
                                    //device not found
                                    _MyDeviceDetected = false;
                                    Result = FileIOApiDeclarations.CloseHandle(_HIDHandle);
                                }
                            }
                            else
                            {
                                _MyDeviceDetected = false;
                                Result = FileIOApiDeclarations.CloseHandle(_HIDHandle);
                            }
                        }

                        Count = (Count + 1);

                    } while (!((_MyDeviceDetected || (Count == Devices.Length))));

                }

                //if device is found and it is ready to read and write
                if (_MyDeviceDetected)
                {
                  
                    OpenExisting = _MyDeviceManagement.RegisterForDeviceNotifications(_MyDevicePathName, Handle, HidGuid, ref _DeviceNotificationHandle);


                    _MyHID.Capabilities = _MyHID.GetDeviceCapabilities(_HIDHandle);

                    if (OpenExisting)
                    {
                        //device is ready to read and write
                        HIDUsage = _MyHID.GetHIDUsage(_MyHID.Capabilities);

                        GetInputReportBufferSize();
                        _ReadHandle = FileIOApiDeclarations.CreateFile(_MyDevicePathName, (FileIOApiDeclarations.GENERIC_READ), FileIOApiDeclarations.FILE_SHARE_READ | FileIOApiDeclarations.FILE_SHARE_WRITE, ref SA, FileIOApiDeclarations.OPEN_EXISTING, FileIOApiDeclarations.FILE_FLAG_OVERLAPPED, 0);
                        
                        if ((_ReadHandle != FileIOApiDeclarations.INVALID_HANDLE_VALUE))
                        {
                            _WriteHandle = FileIOApiDeclarations.CreateFile(_MyDevicePathName, (FileIOApiDeclarations.GENERIC_WRITE), FileIOApiDeclarations.FILE_SHARE_READ | FileIOApiDeclarations.FILE_SHARE_WRITE, ref SA, FileIOApiDeclarations.OPEN_EXISTING, 0, 0);
                        }

                        _MyHID.FlushQueue(_ReadHandle);
                    }
                }

            }
            catch (Exception ex)
            {
                Form1.HandleException("FindTheHid:" + System.Reflection.MethodBase.GetCurrentMethod(), ex);

            }

            return _MyDeviceDetected;
        }

        /// <summary>
        /// Retrieves the size of the report buffers for the device. 
        ///Called when retrieving Hid Capabilities.
        /// </summary>
        private void GetInputReportBufferSize()
        {

            int SizeOfInputReportBuffers = 0;

            try
            {

                _MyHID.GetNumberOfInputBuffers(_HIDHandle, ref SizeOfInputReportBuffers);

            }

            catch (Exception ex)
            {
                Form1.HandleException("GetInputReportBufferSize:" + System.Reflection.MethodBase.GetCurrentMethod(), ex);

            }
        }

        /// <summary>
        /// Closes open handles.
        /// </summary>
        public void Shutdown()
        {
            try
            {

                if ((_HIDHandle != 0))
                {
                    FileIOApiDeclarations.CloseHandle(_HIDHandle);
                }
                if ((_ReadHandle != 0))
                {
                    FileIOApiDeclarations.CloseHandle(_ReadHandle);
                }
                if ((_WriteHandle != 0))
                {
                    FileIOApiDeclarations.CloseHandle(_WriteHandle);
                }
                _MyDeviceManagement.StopReceivingDeviceNotifications(_DeviceNotificationHandle);

            }
            catch (Exception ex)
            {
                Form1.HandleException("Shutdown: " + System.Reflection.MethodBase.GetCurrentMethod(), ex);

            }
        }

        internal DeviceState OnDeviceChange(Message m)
        {

            DeviceState RetState = default(DeviceState);
            try
            {

                if (m.WParam.ToInt32() == DeviceManagement.DBT_DEVICEARRIVAL)
                {
                    if (_MyDeviceManagement.DeviceNameMatch(m, _MyDevicePathName))
                    {
                        RetState = DeviceState.Attached;
                        return RetState;
                    }
                }
                else if (m.WParam.ToInt32() == DeviceManagement.DBT_DEVICEREMOVECOMPLETE)
                {
                    if (_MyDeviceManagement.DeviceNameMatch(m, _MyDevicePathName))
                    {
                        _MyDeviceDetected = false;
                        RetState = DeviceState.Detached;
                        return RetState;
                    }
                }
            }
            catch (Exception ex)
            {
                Form1.HandleException("OnDeviceChange: " + System.Reflection.MethodBase.GetCurrentMethod(), ex);

            }

            return DeviceState.None;
        }    

    }
}
