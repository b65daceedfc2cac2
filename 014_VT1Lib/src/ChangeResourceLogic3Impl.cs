/*
 * Switches and reinitializes resources from two protocol responses. ChangeResource reads the
 * responses for cmdKey1 and cmdKey2 from the document's ProtocolManager and maps the first through
 * swapdataTable. It combines both into a mode number for an ExResourceManager2 and then calls
 * InitializeResource; a plain ResourceManager2 is only reinitialized. AddSwapData fills the table,
 * and SetDocument must run before ChangeResource.
 */
using System.Collections;

using MEXE02CommonLib;
namespace VT1Lib
{
	/// <summary>
	/// <c>ChangeResourceLogic3Impl</c>クラスです。
	/// </summary>
	/// <remarks>
	/// Version3.10.0-001同対応にて本クラスを作成する
	/// CmdDataManagerImplによるリソース切替機能を扱うクラス
	/// </remarks>
	/// <version>3.10.0</version>
	public class ChangeResourceLogic3Impl : IChangeResourceLogic,ILastError,IDocumentSetter
	{
		#region フィールド

		/// <summary>ドキュメントクラス</summary>
		protected IDocument doc;

		/// <summary>リソース管理クラス</summary>
		protected ResourceManager2 resMan;

		/// <summary>全体制御用コマンドキー</summary>
		protected string cmdKey1;

		/// <summary>切替用データ取得用コマンドキー</summary>
		protected string cmdKey2;

		/// <summary>最終エラーコード</summary>
		protected int lastError;

		/// <summary>切替用データ格納用ハッシュテーブル</summary>
		protected Hashtable swapdataTable = new Hashtable();

		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resMan">リソース管理クラス</param>
		/// <param name="cmdKey1">全体制御用コマンドキー</param>
		/// <param name="cmdKey2">切替用データ取得用コマンドキー</param>
		/// <version>3.10.0</version>
		public ChangeResourceLogic3Impl(ResourceManager2 resMan, string cmdKey1,string cmdKey2)
		{
			this.resMan = resMan;
			this.cmdKey1 = cmdKey1;
			this.cmdKey2 = cmdKey2;
		}

		/// <summary>
		/// ドキュメントクラスを格納するメソッドです。
		/// </summary>
		/// <param name="doc">ドキュメントオブジェクトです</param>
		/// <version>3.10.0</version>
		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		#region リソース切り替えメソッド
		/// <summary>
		/// リソース切り替えを行うメソッドです。
		/// </summary>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		/// <version>3.10.0</version>
		public virtual bool ChangeResource()
		{
			lastError = 0;
			bool ret = false;

			// ExResourceManager2クラスか？
			if (resMan is ExResourceManager2)
			{
				// プロトコルデータクラスを取得
				IProtocolManager pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

				// プロトコルデータクラスを取得
				ICommandData cmd1 = pMan.GetCommandData(cmdKey1);
				ICommandData cmd2 = pMan.GetCommandData(cmdKey2);
				// Both commands must be known; if either is missing the method fails before any
				// resource is touched.
				if (cmd1 == null || cmd2 == null)
				{
					SetLastError(ErrorCode.BaseCode5154);
					return false;
				}

				// プロトコルデータを取得
				int resCode = cmd1.ResData;

				// 入替えが必要なデータか？
				if (swapdataTable.ContainsKey(resCode))
				{
					// Only the first response is remapped; the second is used as received.
					resCode = (int)swapdataTable[resCode];
				}

				// The second response selects a pair of modes: a first value of 1 with a second of
				// 3 gives 1 + (3 - 1) * 2 = 5, while a second value of 1 leaves the code
				// unchanged.
				resCode += (cmd2.ResData - 1) * 2;

				// リソースファイルの切替
				ret = ((ExResourceManager2)resMan).ChangeMode(resCode);
				// A failed mode change returns at once and skips InitializeResource, keeping the
				// manager's error code.
				if (!ret)
				{
					lastError = resMan.LastError;
					return ret;
				}
			}

			// リソースの初期化
            ret = resMan.InitializeResource();
			if (!ret)
			{
				lastError = resMan.LastError;
			}

			return ret;
		}
		#endregion

		/// <summary>
		/// 発生したエラーコードを返します。
		/// </summary>
		/// <version>3.10.0</version>
		public virtual int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// 入替えデータを追加します
		/// </summary>
		/// <param name="srcvalue">元の値</param>
		/// <param name="newvalue">入替え後の値</param>
		/// <returns>
		///  <c>true</c>:成功、<c>false</c>:失敗
		/// </returns>
		/// <version>3.10.0</version>
		public virtual bool AddSwapData(int srcvalue, int newvalue)
		{
			// Each source value may map to only one replacement; a repeat keeps the first mapping
			// and fails with 302 plus this class's offset.
			if (swapdataTable.ContainsKey(srcvalue))
			{
				SetLastError(ErrorCode.BaseCode302);
				return false;
			}

			swapdataTable.Add(srcvalue, newvalue);
			return true;
		}

		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			// Codes from this class, such as 5154 for an unknown command, become 5154 + 402653184
			// + 18874368; codes copied from resMan keep their own value.
			return errorCode + 402653184 + 18874368;
		}

		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion

		#endregion
	}
}
