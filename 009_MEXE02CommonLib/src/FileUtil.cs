/*
 * Static file helpers that signal failure by returning null or false and by storing a code in the
 * shared lastError. That code is the local value plus ErrorMessageManager.MAINERRORCODE and
 * FILE_LOGIC. IsOpenFileName checks every document of every series for a name clash.
 */
using System;
using System.IO;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ファイル操作の共通処理。失敗の理由は LastError に残る
	/// </summary>
	public static class FileUtil
	{
		/// <summary>
		/// There is one value for the whole process, and each failing call overwrites it, so it
		/// should be read right after the call it belongs to.
		/// </summary>
		private static int lastError;

		public static int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// ファイルストリームを作成する。作成できなければ null
		/// </summary>
		public static FileStream CreateFileStream(string path, FileMode mode, FileAccess access)
		{
			lastError = 0;
			try
			{
				// The caller owns the returned stream and must dispose it.
				return new FileStream(path, mode, access);
			}
			catch (Exception)
			{
				SetLastError(ErrorMessageManager.MAJOR_OPEN_FAILED);
				return null;
			}
		}

		/// <summary>
		/// パス名として正しいか(空でない、使えない文字を含まない、フォルダが存在する)
		/// </summary>
		public static bool CheckFilePathName(string path)
		{
			lastError = 0;
			try
			{
				// Path.GetFileName gives an empty string for a path that ends in a separator, so
				// "C:\temp\" is rejected. The file itself need not exist.
				if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ||
					Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Path.GetFileName(path) == "")
				{
					SetLastError(ErrorMessageManager.FILEERROR_FILEPATH_INVALID);
					return false;
				}
				// GetFullPath resolves relative paths against the current directory.
				// GetDirectoryName returns null for a root, which skips the folder check.
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
				{
					SetLastError(ErrorMessageManager.FILEERROR_FILEPATH_INVALID);
					return false;
				}
			}
			catch (Exception)
			{
				SetLastError(ErrorMessageManager.FILEERROR_FILEPATH_INVALID);
				return false;
			}
			return true;
		}

		/// <summary>
		/// ファイルを削除する(失敗は無視する)
		/// </summary>
		public static void DeleteFile(string path)
		{
			try
			{
				// A missing file is not an error. A failed delete only sets LastError and never
				// throws.
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
			catch (Exception)
			{
				SetLastError(ErrorMessageManager.FILEERROR_FILEPATH_INVALID);
			}
		}

		/// <summary>
		/// 同じファイル名(フォルダを除く)のドキュメントが開いているか
		/// </summary>
		public static bool IsOpenFileName(IApplication app, string fileName)
		{
			return IsOpenFileName(app, null, fileName);
		}

		/// <summary>
		/// except 以外に同じファイル名(フォルダを除く)のドキュメントが開いているか
		/// </summary>
		public static bool IsOpenFileName(IApplication app, IDocument except, string fileName)
		{
			foreach (ISeries series in app.GetSeries())
			{
				foreach (IDocument doc in series.GetDocumentList())
				{
					// except is compared by reference. Names are compared ignoring case, so
					// "A.xml" matches "a.XML".
					if (doc != except && string.Equals(doc.FileName, fileName, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}
			return false;
		}

		private static void SetLastError(int errorCode)
		{
			lastError = errorCode + ErrorMessageManager.MAINERRORCODE + ErrorMessageManager.FILE_LOGIC;
		}
	}
}
