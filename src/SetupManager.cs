using System;

namespace _1258_Manager
{
    /// <summary>
    /// Tells which setup layout (and so which setup dialog) a setup block has.
    /// </summary>
    public class SetupManager
    {
        /// <summary>
        /// The setup data length of each layout, v1 first. The CRC sits in the last two bytes.
        /// </summary>
        private static readonly UInt16[] setupDataLengths = { 204, 366, 370, 376, 382 };

        /// <summary>
        /// Gets the setup layout version of a setup block.
        /// </summary>
        /// <param name="setupInfo">The setup info read from the device.</param>
        /// <returns>The layout version 1 to 5, or 0 if the length is not supported.</returns>
        public static UInt16 versionSupported(SetupInfo setupInfo)
        {
            return (UInt16)(Array.IndexOf(setupDataLengths, setupInfo.setupDataLen) + 1);
        }
    }
}
