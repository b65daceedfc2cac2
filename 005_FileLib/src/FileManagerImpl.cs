/*
 * Holds one FileStream and offers close, write-check and rewind operations on it. SetFileStream
 * hands the stream in, and GetFileStream returns that same instance. CloseFileStream closes the
 * stream and clears the field.
 */
using System.IO;
using MEXE02CommonLib;

namespace FileLib {
	/// <summary>
	/// 	ファイルストリームのマネージャ
	/// </summary>
	public class FileManagerImpl : IFileManager,IMemoryRelease {
		private FileStream fileStream;
		private int lastError = 0;

		public FileManagerImpl() {
		}

		/// <summary>
		/// ファイルストリームを閉じます
		/// </summary>
		public void CloseFileStream() {
			// Errors from Close are swallowed and the field is cleared regardless, so later calls
			// do nothing.
			if(fileStream != null) {
				try {
					fileStream.Close();
				} catch(IOException){
				} catch {
				} finally {
					fileStream  = null;
				}
			}
			return;
		}
			
		/// <summary>
		/// ファイルストリームを取得する
		/// </summary>
		/// <returns></returns>
		public FileStream GetFileStream() {
			return fileStream;
		}

		/// <summary>
		/// ファイルストリームが書込み許可かどうかチェックする
		/// </summary>
		/// <returns></returns>
		public bool CanWrite() {
			bool bRet = false;
			if(fileStream != null) {
				// The result is false when no stream is held, including after CloseFileStream.
				bRet = fileStream.CanWrite;
			}
			return bRet;
		}
		
		/// <summary>
		/// ファイルストリームのシーク位置を先頭（0)にする
		/// </summary>
		/// <returns></returns>
		public bool SheekOffset() {
			lastError = 0;
			try{
				// A null or closed stream throws inside the try, and the error is reported as 6830
				// plus this class's offset.
				fileStream.Seek(0,SeekOrigin.Begin);
				return true;
			} catch{
				SetLastError(6830);
				return false;
			}
		}

		/// <summary>
		/// ファイルストリームをセットする
		/// </summary>
		/// <param name="fs"></param>
		public void SetFileStream(FileStream fs) {
			// A null argument is ignored, so this method cannot clear a held stream;
			// CloseFileStream does that.
			if(fs != null) {
				fileStream = fs;
			}
		}

		public int LastError {
			get {
				return lastError;
			}
		}
		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			// Worked example: code 6830 becomes 6830 + 671088640 + 65536 = 671161006.
			return errorCode  + 671088640 + 65536;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}

		public virtual void MemoryRelease() {
			new MemoryRelease().MemRelease(this);
		}
	}
}
