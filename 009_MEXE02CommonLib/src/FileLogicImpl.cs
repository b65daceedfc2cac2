using System;
using System.IO;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ファイルロジックの基本クラス。
	/// Holds the dialog filter of its format ("Description|*.ext"), reads the binary file header the
	/// data-file logics write in front of their data, and copies a prepared stream into the file.
	/// </summary>
	public abstract class FileLogicImpl : IFileLogic, ILastError
	{
		protected int lastError;
		private string filter = "";
		private string extension = "";

		public FileLogicImpl()
		{
		}

		public abstract bool OpenFile(IDocument doc, FileStream fs);

		public abstract bool SaveFile(FileStream fs);

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// ファイルダイアログのフィルタ文字列
		/// </summary>
		public string Filter
		{
			get { return filter; }
		}

		/// <summary>
		/// 拡張子(小文字、"."付き)
		/// </summary>
		public string Extension
		{
			get { return extension; }
		}

		/// <summary>
		/// フィルタ文字列を設定する。拡張子はフィルタの最後の "*" の後ろ
		/// </summary>
		public void AddFilter(string filter)
		{
			this.filter = filter;
			int pos = filter.LastIndexOf('*');
			extension = (pos < 0) ? "" : filter.Substring(pos + 1).ToLower();
		}

		/// <summary>
		/// ファイルヘッダ(アプリケーション名、PID、SID、リビジョン)を読む。ストリームはヘッダの後ろに残る
		/// </summary>
		public virtual HeaderItem GetHeaderItem(FileStream fs)
		{
			lastError = 0;
			try
			{
				fs.Seek(0, SeekOrigin.Begin);
				BinaryReader br = new BinaryReader(fs);
				string applicationName = br.ReadString();
				uint pid = br.ReadUInt32();
				uint sid = br.ReadUInt32();
				char[] revision = br.ReadChars(HeaderItem.REVISION_LENGTH);
				if (revision.Length != HeaderItem.REVISION_LENGTH)
				{
					SetLastError(ErrorMessageManager.MINOR_FILE_LOGIC_NOT_ENABLE);
					return null;
				}
				return new HeaderItem(applicationName, pid, sid, new string(revision));
			}
			catch (Exception)
			{
				// Not a file of this format.
				SetLastError(ErrorMessageManager.MINOR_FILE_LOGIC_NOT_ENABLE);
				return null;
			}
		}

		/// <summary>
		/// 作成したデータをファイルに書き込む。ファイルの残りは切り詰める
		/// </summary>
		protected bool WriteData(MemoryStream src, FileStream dst)
		{
			lastError = 0;
			try
			{
				byte[] data = src.ToArray();
				dst.Write(data, 0, data.Length);
				dst.SetLength(dst.Position);
				dst.Flush();
				return true;
			}
			catch (Exception)
			{
				SetLastError(ErrorMessageManager.FILEERROR_FILEPATH_INVALID);
				return false;
			}
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode + ErrorMessageManager.MAINERRORCODE + ErrorMessageManager.FILE_LOGIC;
		}
	}
}
