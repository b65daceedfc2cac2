/*
 * Saves the channel items of the current waveform view as text lines, and opening a file is not
 * supported. SaveFile needs the view manager to offer the extended interface. It writes each item
 * as one line in the encoding named through AddEncodingCode, then passes the buffered bytes and
 * the target file to the inherited WriteData.
 */
using System;
using System.Text;
using System.IO;
using MEXE02CommonLib;

namespace FileLib
{
	public class WaveCsvFileLogicImpl : FileLogicImpl
	{
		private IDocument doc;
		private string encodingCode = "";

		public WaveCsvFileLogicImpl(IDocument doc)
			:base()
		{
			this.doc = doc;
		}

		public override bool OpenFile(IDocument doc, FileStream fs)
		{
			return false;
		}

		/// <summary>
		/// Stores the encoding name that SaveFile later passes to Encoding.GetEncoding, and the
		/// parser sets this name from an encodedef element.
		/// </summary>
		public void AddEncodingCode(string encodingCode)
		{
			this.encodingCode	= encodingCode;
		}

		public override bool SaveFile(FileStream fs)
		{
			MemoryStream	mstm		= null;
			StreamWriter	streamWriter= null;

			ClientWindowManager cwm = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
			if(cwm == null){
				SetLastError(393);
				return false;
			}

			try{
				IWaveViewManager wvm = cwm.CurrentWaveViewManager;
				if(!(wvm is IExWaveViewManager)){
					return false;
				}
				System.Collections.ArrayList items = ((IExWaveViewManager)wvm).GetChItem();
				if(items == null){
					lastError = ((ILastError)wvm).LastError;
					return false;
				}

				mstm = new MemoryStream();
				Encoding encoding = Encoding.GetEncoding(encodingCode);
				streamWriter = new StreamWriter(mstm, encoding);
				// Each item is cast to string, so a non-string item throws and ends as error 2753,
				// which combines to 0x28100AC1.
				foreach(string line in items){
					streamWriter.Write(line);
					streamWriter.WriteLine();
				}
				// Flushing the writer first moves its buffered text into the memory stream before
				// WriteData reads that stream.
				streamWriter.Flush();
				mstm.Flush();
				bool b = WriteData(mstm, fs);
				if(!b){
					return false;
				}
				return b;
			}catch(Exception e){
				System.Diagnostics.Debug.Write(e.ToString());
				SetLastError(2753);
				return false;
			}finally{
				if(mstm != null){
					mstm.Close();
					mstm = null;
				}
			}
		}

		int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.FILELIB_DLL + (int)ClassCode.WAVECSVFILELOGICIMPL;
		}

		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
