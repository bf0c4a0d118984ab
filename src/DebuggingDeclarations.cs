/*
 * Declares the kernel32 FormatMessage entry point and its system-message flag, for turning a
 * Windows error code into readable text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace _1258_Manager
{
    /// <summary>
    /// API declarations for debugging.
    /// </summary>
    sealed class DebuggingDeclarations
    {
        /// <summary>
        /// Tells FormatMessage to look the message id up in the system message table; this Int16
        /// value widens to int when passed as dwFlags.
        /// </summary>
        public const Int16 FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;

        /// <summary>
        /// CharSet.Auto picks the matching ANSI or Unicode export, and the StringBuilder is
        /// marshalled in that character set.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]

        public static extern int FormatMessage(int dwFlags, ref long lpSource, int dwMessageId, int dwLanguageZId, StringBuilder lpBuffer, int nSize, int Arguments);

    }
}
