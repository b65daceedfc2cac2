/*
 * Process-wide table from font names to Font objects, filled by DrawingManagerParserImpl and read
 * by name. Registering an existing name replaces the font. Failures set LastError to a code offset
 * by 0xDC0000.
 */
using System.Collections;
using System.Drawing;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 描画用フォント管理クラス（シングルトン）。フォントは名前で登録し、名前で取得する。
	/// </summary>
	public class DrawingManager : ILastError
	{
		private static DrawingManager singleton = new DrawingManager();

		protected Hashtable fontTable = new Hashtable();
		protected int lastError = 0;

		protected DrawingManager()
		{
		}

		public static DrawingManager GetInstance()
		{
			return singleton;
		}

		public int LastError
		{
			get { return lastError; }
		}

		public bool AddFont(string name, Font font)
		{
			lastError = 0;
			if(name == null || name.Equals("") || font == null)
			{
				// A null or empty name, or a null font, gives 0xDC0122.
				SetLastError(290);
				return false;
			}
			fontTable[name] = font;
			return true;
		}

		/// <summary>
		/// 名前でフォントを取得する。未登録の名前は null。
		/// </summary>
		public virtual Font GetFont(string name)
		{
			// Returns the stored Font itself, so all callers share one instance per name. A null
			// name throws from the Hashtable indexer.
			return (Font)fontTable[name];
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xDC0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
