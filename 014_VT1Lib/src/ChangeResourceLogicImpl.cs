using System.Collections;

using MEXE02CommonLib;
namespace VT1Lib
{
	/// <summary>
	/// <c>ChangeResourceLogicImpl</c>クラスです。
	/// </summary>
	/// <version>1.0.1</version>
	public class ChangeResourceLogicImpl : IChangeResourceLogic,ILastError,IDocumentSetter
	{
		#region フィールド
		/// <summary>
		/// ドキュメントクラスです
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// リソース管理クラスです
		/// </summary>
		protected ResourceManager2 resMan;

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
		/// ChangeResourceLogicImplクラスの新しいインスタンスを初期化します。
		/// </summary>
		public ChangeResourceLogicImpl(ResourceManager2 resMan,string cmdKey)
		{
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
			lastError = 0;
			bool ret = false;
			// ExResourceManager2クラスか？
			if (resMan is ExResourceManager2)
			{
				// プロトコルデータクラスを取得
				IProtocolManager pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

				// プロトコルデータクラスを取得
				ICommandData data = pMan.GetCommandData(cmdKey);
				if (data == null)
				{
					SetLastError(ErrorCode.BaseCode5154);
					return false;
				}

				// プロトコルデータを取得
				int resCode = data.ResData;

				// 入替えが必要なデータか？
				if (swapdataTable.ContainsKey(resCode))
				{
					// A code with no swap entry is passed through unchanged.
					resCode = (int)swapdataTable[resCode];
				}

				// リソースファイルの切替
				ret = ((ExResourceManager2)resMan).ChangeMode(resCode);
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
		public bool AddSwapData(int srcvalue, int newvalue)
		{
			if (swapdataTable.ContainsKey(srcvalue))
			{
				SetLastError(ErrorCode.BaseCode302);
				return false;
			}

			// A duplicate source value is rejected earlier, so the first mapping is kept.
			swapdataTable.Add(srcvalue, newvalue);
			return true;
		}

		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 18612224;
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
