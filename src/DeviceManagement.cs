using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace _1258_Manager
{
    /// <summary>
    /// Finds devices and handles device notifications.
    /// </summary>
    internal class DeviceManagement
    {
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// Compares the device path name in a WM_DEVICECHANGE message with a device path name.
        /// </summary>
        /// <param name="m">The WM_DEVICECHANGE message.</param>
        /// <param name="devicePathName">The device path name to look for.</param>
        /// <returns>True if the message is about that device.</returns>
        internal bool DeviceNameMatch(Message m, string devicePathName)
        {
            if (devicePathName == null || m.LParam == IntPtr.Zero)
                return false;

            DeviceManagementApiDeclarations.DEV_BROADCAST_HDR DevBroadcastHeader = new DeviceManagementApiDeclarations.DEV_BROADCAST_HDR();
            Marshal.PtrToStructure(m.LParam, DevBroadcastHeader);

            if (DevBroadcastHeader.dbch_devicetype != DeviceManagementApiDeclarations.DBT_DEVTYP_DEVICEINTERFACE)
                return false;

            //The name follows the fixed part of DEV_BROADCAST_DEVICEINTERFACE
            int NameOffset = Marshal.OffsetOf(typeof(DeviceManagementApiDeclarations.DEV_BROADCAST_DEVICEINTERFACE), "dbcc_name").ToInt32();
            int StringSize = (DevBroadcastHeader.dbch_size - NameOffset) / 2;
            string DeviceNameString = Marshal.PtrToStringUni(new IntPtr(m.LParam.ToInt64() + NameOffset), StringSize).TrimEnd('\0');

            return string.Compare(DeviceNameString, devicePathName, true) == 0;
        }

        /// <summary>
        /// Gets the device path names of the present devices of a device interface class.
        /// </summary>
        /// <param name="myGuid">The device interface class GUID.</param>
        /// <param name="devicePathName">Filled with the device path names.</param>
        /// <returns>True if at least one device was found.</returns>
        internal bool FindDeviceFromGuid(Guid myGuid, ref string[] devicePathName)
        {
            bool DeviceFound = false;
            int MemberIndex = 0;
            int BufferSize = 0;
            DeviceManagementApiDeclarations.SP_DEVICE_INTERFACE_DATA MyDeviceInterfaceData = new DeviceManagementApiDeclarations.SP_DEVICE_INTERFACE_DATA();

            IntPtr DeviceInfoSet = DeviceManagementApiDeclarations.SetupDiGetClassDevs(ref myGuid, null, 0, DeviceManagementApiDeclarations.DIGCF_PRESENT | DeviceManagementApiDeclarations.DIGCF_DEVICEINTERFACE);
            MyDeviceInterfaceData.cbSize = Marshal.SizeOf(MyDeviceInterfaceData);

            try
            {
                while (MemberIndex < devicePathName.Length && DeviceManagementApiDeclarations.SetupDiEnumDeviceInterfaces(DeviceInfoSet, IntPtr.Zero, ref myGuid, MemberIndex, ref MyDeviceInterfaceData))
                {
                    //The first call gets the size of the detail data
                    DeviceManagementApiDeclarations.SetupDiGetDeviceInterfaceDetail(DeviceInfoSet, ref MyDeviceInterfaceData, IntPtr.Zero, 0, ref BufferSize, IntPtr.Zero);

                    IntPtr DetailDataBuffer = Marshal.AllocHGlobal(BufferSize);
                    try
                    {
                        //cbSize of SP_DEVICE_INTERFACE_DETAIL_DATA: a DWORD and one character, aligned
                        Marshal.WriteInt32(DetailDataBuffer, IntPtr.Size == 4 ? 6 : 8);

                        if (DeviceManagementApiDeclarations.SetupDiGetDeviceInterfaceDetail(DeviceInfoSet, ref MyDeviceInterfaceData, DetailDataBuffer, BufferSize, ref BufferSize, IntPtr.Zero))
                        {
                            devicePathName[MemberIndex] = Marshal.PtrToStringUni(new IntPtr(DetailDataBuffer.ToInt64() + 4));
                            DeviceFound = true;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(DetailDataBuffer);
                    }
                    MemberIndex++;
                }
            }
            finally
            {
                DeviceManagementApiDeclarations.SetupDiDestroyDeviceInfoList(DeviceInfoSet);
            }

            return DeviceFound;
        }

        /// <summary>
        /// Requests WM_DEVICECHANGE messages for a device interface class to a window.
        /// </summary>
        /// <param name="devicePathName">The device path name.</param>
        /// <param name="formHandle">The window that receives the messages.</param>
        /// <param name="classGuid">The device interface class GUID.</param>
        /// <param name="deviceNotificationHandle">Receives the notification handle.</param>
        /// <returns>True on success.</returns>
        internal bool RegisterForDeviceNotifications(string devicePathName, IntPtr formHandle, Guid classGuid, ref IntPtr deviceNotificationHandle)
        {
            DeviceManagementApiDeclarations.DEV_BROADCAST_DEVICEINTERFACE DevBroadcastDeviceInterface = new DeviceManagementApiDeclarations.DEV_BROADCAST_DEVICEINTERFACE();
            int Size = Marshal.SizeOf(DevBroadcastDeviceInterface);

            DevBroadcastDeviceInterface.dbcc_size = Size;
            DevBroadcastDeviceInterface.dbcc_devicetype = DeviceManagementApiDeclarations.DBT_DEVTYP_DEVICEINTERFACE;
            DevBroadcastDeviceInterface.dbcc_classguid = classGuid;

            IntPtr DevBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(Size);
            try
            {
                Marshal.StructureToPtr(DevBroadcastDeviceInterface, DevBroadcastDeviceInterfaceBuffer, false);
                deviceNotificationHandle = DeviceManagementApiDeclarations.RegisterDeviceNotification(formHandle, DevBroadcastDeviceInterfaceBuffer, DeviceManagementApiDeclarations.DEVICE_NOTIFY_WINDOW_HANDLE);
            }
            finally
            {
                Marshal.FreeHGlobal(DevBroadcastDeviceInterfaceBuffer);
            }

            return deviceNotificationHandle != IntPtr.Zero;
        }

        /// <summary>
        /// Stops the WM_DEVICECHANGE messages.
        /// </summary>
        /// <param name="deviceNotificationHandle">The notification handle.</param>
        internal void StopReceivingDeviceNotifications(IntPtr deviceNotificationHandle)
        {
            DeviceManagementApiDeclarations.UnregisterDeviceNotification(deviceNotificationHandle);
        }
    }
}
