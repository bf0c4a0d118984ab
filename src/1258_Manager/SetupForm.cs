/*
 * Base form that reads and writes typed fields at fixed byte offsets in setupInfo.setupData and
 * converts raw level values to and from decibels relative to a raw zero reference. Getters return
 * decimal strings for text boxes and show a message box on failure. Setters parse the string
 * first, then replace exactly as many bytes as they write, so the list length and every later
 * offset stay the same; they rethrow so the caller can stop. SetCrc reads the current bytes, so it
 * has to run after all other setters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace _1258_Manager
{
	public class SetupForm : System.Windows.Forms.Form 
	{
		public SetupInfo setupInfo;
		/// <summary>
		/// Set by derived forms from the stored checksum; SetCrc uses its own local and leaves this
		/// field unchanged.
		/// </summary>
		public ushort crc;

	
		/// <summary>
		/// Builds the descending choice list in 0.5 dB steps from the rounded dB of max down to a
		/// fixed -20; the result for min is overwritten. With zero 16384 and max 32767, the top is
		/// 6.02, rounded to 6, giving "6", "5.5" … "-20", which is 53 entries.
		/// </summary>
		public string[] getMinMaxGsmOutDb(int min,int max,int zero)
		{


			Double minVal = getOutDb(Convert.ToString(min), zero);
			Double maxVal = getOutDb(Convert.ToString(max), zero);
			minVal = -20;
			maxVal = Math.Round(maxVal, 0, MidpointRounding.AwayFromZero);

			List<string> tmp = new List<string>();
			for (Double i = maxVal; i >= minVal; i -= 0.5)	//Backwards
			{
				string t = Convert.ToString(i);
				tmp.Add(t);
			}

			return tmp.ToArray();
		}



		/// <summary>
		/// dB of raw dbTxt relative to raw ZeroDbRaw, both scaled by 2/32768. For example, with
		/// zero 16384 the reference is 0 dB, and raw 8192 gives 20·log10(0.5) = -6.02. Raw 0 is
		/// bumped to 1 so Log10 does not return -Infinity. On a parse error it shows a message and
		/// returns 0.
		/// </summary>
		public double getOutDb(string dbTxt,int ZeroDbRaw)
		{

			try
			{
				double zeroDb = Convert.ToDouble(ZeroDbRaw);
				double zeroMv = (2 * zeroDb) / 32768;
				double zeroMvLog = Math.Log10(zeroMv);
				double zeroMvdB = 20 * zeroMvLog;

				Double db = Convert.ToDouble(dbTxt);
				if (db == 0)
					db++;
				Double mv = (2 * db) / 32768;
				double mvLog = Math.Log10(mv);
				double mvdB = 20 * mvLog;

				return mvdB - zeroMvdB;
	
			}
			catch (Exception ex)
			{
				MessageBox.Show("getOutDb, Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
   
			return 0;
		}

		/// <summary>
		/// Inverse of getOutDb: it adds the reference dB back and computes raw = 16384·10^(dB/20),
		/// so -6.02 with zero 16384 gives 8192. Results outside 0..65535 throw OverflowException.
		/// </summary>
		public UInt16 getOutDbRaw(string dbTxt, int ZeroDbRaw)
		{

			try
			{
				double zeroDb = Convert.ToDouble(ZeroDbRaw);
				double zeroMv = (2 * zeroDb) / 32768;
				double zeroMvLog = Math.Log10(zeroMv);
				double zeroMvdB = 20 * zeroMvLog;

				double dB = Convert.ToDouble(dbTxt) + zeroMvdB;

				double rawValue = (16384 * Math.Pow(10, dB / 20.0));
				return Convert.ToUInt16(rawValue);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Same as getOutDb but scaled by 1/32768, so zero 32768 is the 0 dB reference and raw
		/// 16384 gives -6.02.
		/// </summary>
		public double getInDb(string dbTxt, int ZeroDbRaw)
		{
			try
			{
				double zeroDb = Convert.ToDouble(ZeroDbRaw);
				double zeroMv = zeroDb / 32768;
				double zeroMvLog = Math.Log10(zeroMv);
				double zeroMvdB = 20 * zeroMvLog;

				Double db = Convert.ToDouble(dbTxt);
				if (db == 0)
					db++;
				Double mv = db / 32768;
				double mvLog = Math.Log10(mv);
				double mvdB = 20 * mvLog;

				return mvdB - zeroMvdB;

			}
			catch (Exception ex)
			{
				MessageBox.Show("getInDb, Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return 0;
		}

		public UInt16 getInDbRaw(string dbTxt, int ZeroDbRaw)
		{

			try
			{
				double zeroDb = Convert.ToDouble(ZeroDbRaw);
				double zeroMv = zeroDb / 32768;
				double zeroMvLog = Math.Log10(zeroMv);
				double zeroMvdB = 20 * zeroMvLog;

				double dB = Convert.ToDouble(dbTxt) + zeroMvdB;

				double rawValue = (32768 * Math.Pow(10, dB / 20.0));
				return Convert.ToUInt16(rawValue);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Rounds to one decimal, so a top value such as 6.1 steps down through -19.9 and stops
		/// before -20.
		/// </summary>
		public string[] getMinMaxGsmInDb(int min, int max, int zero)
		{
			Double minVal = getInDb(Convert.ToString(min), zero);
			Double maxVal = getInDb(Convert.ToString(max), zero);
			minVal = -20;
			maxVal = Math.Round(maxVal, 1, MidpointRounding.AwayFromZero);

			List<string> tmp = new List<string>();
			for (Double i = maxVal; i >= minVal; i -= 0.5)	//Backwards
			{
				string t = Convert.ToString(i);
				tmp.Add(t);
			}

			return tmp.ToArray();
		}

		public string GetUInt32(int index)
		{
			string tmp = String.Empty;
			try
			{
				tmp = BitConverter.ToUInt32(setupInfo.setupData.ToArray(), index).ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show("GetUInt32, Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return tmp;
		}

		public string GetUInt16(int index)
		{
			string tmp = String.Empty;
			try
			{
				tmp = BitConverter.ToUInt16(setupInfo.setupData.ToArray(), index).ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show("GetUInt16, Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return tmp;
		}

		public string GetByte(int index)
		{
			string tmp = String.Empty;
			try
			{
				tmp = setupInfo.setupData[index].ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show("GetByte, Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return tmp;
		}

		/// <summary>
		/// Scans forward to the first zero byte and decodes the bytes before it as ISO-8859-1, one
		/// byte per character. With no terminator, indexing runs past the end, a message is shown
		/// and "" is returned.
		/// </summary>
		public string GetZeroTermString(int index)
		{
			string tmp = String.Empty;
			try
			{
				int i = index;
				while(setupInfo.setupData[i]!=0)
					i++;
				tmp= Encoding.GetEncoding("iso-8859-1").GetString(setupInfo.setupData.ToArray(),index,i-index);
			}
			catch (Exception ex)
			{
				MessageBox.Show("GetByte, Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return tmp;
		}

		/// <summary>
		/// If GetUInt16 fails it returns "", the conversion here then throws, and 0 is returned
		/// after a second message.
		/// </summary>
		public UInt16 GetCrc(int index)
		{
			UInt16 crc = 0;
			try
			{
				crc = Convert.ToUInt16(GetUInt16(index));
			}
			catch (Exception ex)
			{
				MessageBox.Show("GetCrc, Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return crc;
		}

		public void SetCrc(int index)
		{
			UInt16 crc =crc16.calcCRC16(setupInfo.setupData.ToArray(), index);
			SetUInt16(index, crc.ToString());
           
		}

		public void SetUInt32(int index,string dta)
		{
			try
			{
				// Parsing happens before RemoveRange, so a bad string leaves the data untouched.
				byte[] b=BitConverter.GetBytes(Convert.ToUInt32(dta));
				setupInfo.setupData.RemoveRange(index, b.Length);
				setupInfo.setupData.InsertRange(index, b);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void SetUInt16(int index, string dta)
		{
			try
			{
				byte[] b = BitConverter.GetBytes(Convert.ToUInt16(dta));
				setupInfo.setupData.RemoveRange(index, b.Length);
				setupInfo.setupData.InsertRange(index, b);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void SetByte(int index, string dta)
		{
			try
			{
				byte b = Convert.ToByte(dta);
				setupInfo.setupData.RemoveAt(index);
				setupInfo.setupData.Insert(index, b);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Overwrites length+1 bytes at index with the text and a terminating zero; later bytes of
		/// a longer old string stay in place. For example, "ABC" at 20 sets bytes 20–22 and puts 0
		/// at 23.
		/// </summary>
		public void SetZeroTermString(int index, string dta)
		{
			byte[] tmp = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(dta);

			setupInfo.setupData.RemoveRange(index,tmp.Length+1);
			setupInfo.setupData.InsertRange(index, tmp);
			setupInfo.setupData.Insert(index + dta.Length, 0);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SetupForm
			// 
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "SetupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
	}
}
