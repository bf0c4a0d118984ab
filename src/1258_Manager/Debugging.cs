/*
 * Turns the calling thread's last Win32 error code into the system's message text and returns it
 * under the given function name as "Result = text", framed by line breaks.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;

namespace _1258_Manager
{
	public class Debugging
	{
		internal string ResultOfAPICall(string FunctionName)
		{
			const int FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;
			int nErrorCode;
			int errCode;
			string tmpStr = String.Empty;

			try
			{
				tmpStr = new string('\0', 129);
				StringBuilder tmpBuffer = new StringBuilder(129);
				errCode = Marshal.GetLastWin32Error();
				long temp = 0;
				nErrorCode = DebuggingDeclarations.FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM, ref temp, errCode, 0, tmpBuffer, 128, 0);
				tmpStr = tmpBuffer.ToString();
				// FormatMessage returns the number of characters written, and the message ends in
				// CR LF, so for n characters that pair sits at n-2 and n-1.
				if (nErrorCode > 2)       // Remove CRLF at end
				{
					tmpStr = tmpStr.Remove(nErrorCode - 2, 2);
				}

				tmpStr = "\n" + FunctionName + "\n  Result = " + tmpStr.TrimEnd(new Char[] { '\0' }) + "\n";
			}

			catch (Exception)
			{
			}

			return tmpStr;
		}
	}
}
