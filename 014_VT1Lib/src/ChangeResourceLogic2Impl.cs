using System.Collections;

using MEXE02CommonLib;
namespace VT1Lib
{
	/// <summary>
	/// <c>ChangeResourceLogic2Impl</c>クラスです。
	/// </summary>
	/// <version>1.0.0</version>
	public class ChangeResourceLogic2Impl : IChangeResourceLogic,ILastError,IDocumentSetter
	{
		#region フィールド
		/// <summary>
		/// ドキュメントクラスです
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// 差分抽出リソース管理クラスです
		/// </summary>
		protected DifferenceResourceManager resMan;

		/// <summary>
		/// ビューデータ管理クラスです
		/// </summary>
		protected ExCmdViewDataManager2 vdataMan;

		/// <summary>
		/// コマンドキーを保持する変数です
		/// </summary>
		protected string cmdKey;

		/// <summary>
		/// エラーコードを保持する変数です
		/// </summary>
		protected int lastError;

		/// <summary>
		/// 入替えデータを格納するハッシュテーブルです
		/// </summary>
		protected Hashtable swapdataTable = new Hashtable();
		#endregion
		#region メソッド

		/// <summary>
		/// ChangeResourceLogic2Implクラスの新しいインスタンスを初期化します。
		/// </summary>
		public ChangeResourceLogic2Impl(ExCmdViewDataManager2 vdataMan, DifferenceResourceManager resMan, string cmdKey)
		{
			this.vdataMan = vdataMan;
			this.resMan = resMan;
			this.cmdKey = cmdKey;
		}

		/// <summary>
		/// ドキュメントクラスを格納するメソッドです。
		/// </summary>
		/// <param name="doc">ドキュメントオブジェクトです</param>
		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		#region リソース切り替えメソッド
		/// <summary>
		/// リソース切り替えを行うメソッドです。
		/// </summary>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		/// <version>1.0.0</version>
		public virtual bool ChangeResource()
		{
			// The error is cleared first so a code from an earlier call is not reported again.
			lastError = 0;

			// プロトコルデータクラスを取得
			IProtocolManager pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

			// プロトコルデータを取得
			int resCode = pMan.GetCommandData(cmdKey).ResData;

			// 入替えが必要なデータか？
			if (swapdataTable.ContainsKey(resCode))
			{
				// A code with no swap entry is passed through unchanged.
				resCode = (int)swapdataTable[resCode];
			}

			// リソースファイルの切替
			bool result = resMan.ChangeMode(resCode);
			if (!result)
			{
				lastError = resMan.LastError;
				return result;
			}

			// リソースファイルの切替
			result = vdataMan.ChangeMode(resCode);
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			// リソースファイルの更新
			result = vdataMan.UpdateResource();
			if (!result)
			{
				lastError = vdataMan.LastError;
			}

			return result;
		}
		#endregion

		/// <summary>
		/// 発生したエラーコードを返します。
		/// </summary>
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
		/// <version>1.0.0</version>
		public virtual bool AddSwapData(int srcvalue, int newvalue)
		{
			// A duplicate source value is rejected and the first mapping is kept.
			if (swapdataTable.ContainsKey(srcvalue))
			{
				SetLastError(302);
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
			return errorCode + 402653184 + 18743296;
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
