/*
 * Saves the current waveform view as a BMP image, and opening a file is not supported. SaveFile
 * gets the view through the client window manager held in the document and encodes the view image
 * into a memory stream. It then passes that stream and the target file to the inherited WriteData.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using MEXE02CommonLib;

namespace FileLib
{
	public class WaveBmpFileLogicImpl : FileLogicImpl
	{
		private IDocument doc;

		public WaveBmpFileLogicImpl(IDocument doc)
			:base()
		{
			this.doc = doc;
		}

		public override bool OpenFile(IDocument doc, FileStream fs)
		{
			return false;
		}

		public override bool SaveFile(FileStream fs)
		{
			MemoryStream	mstm = null;

			ClientWindowManager cwm = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
			// A missing ClientWindowManager property gives 393, which combines to 0x28020189.
			if(cwm == null){
				SetLastError(393);
				return false;
			}

			try{
				IWaveViewManager wvm = cwm.CurrentWaveViewManager;
				Image img = wvm.GetImage(MEXE02CommonLib.ColorMode.NORMAL);
				if(img == null){
					lastError = ((ILastError)wvm).LastError;
					return false;
				}
				mstm = new MemoryStream();
				img.Save(mstm, ImageFormat.Bmp);
				return WriteData(mstm, fs);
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
			return errorCode + (int)LibraryCode.FILELIB_DLL + (int)ClassCode.WAVEBMPFILELOGICIMPL;
		}

		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
