using System;
using System.Collections.Generic;

namespace _1258_Manager
{
    /// <summary>
    /// Represents the setup info for the device.
    /// </summary>
    public class SetupInfo
    {
        /// <summary>
        /// The length of the setup data in bytes.
        /// </summary>
        public UInt16 setupDataLen;

        /// <summary>
        /// The setup data in a list of bytes form.
        /// </summary>
        public List<byte> setupData = new List<byte>();

        /// <summary>
        /// The software version as four non-negative numbers of up to 3 digits each.
        /// </summary>
        public byte[] SWversion = new byte[4];
    }
}
