using MEXE02CommonLib;

/// @file
/// @brief セル情報用の基底パーサクラス関連のソースファイルです。

namespace EditLib
{
	/// @brief セル情報用の基底パーサクラスです。
	public class CellInfoParserBaseImpl : ParserImpl, IDocumentSetter
	{
		//==============================
		// フィールド
		//==============================
		/// @brief ドキュメントインスタンス
		protected IDocument doc;
		/// @brief 画面管理クラスのインスタンス
		protected string viewManagerName;
		/// @brief 編集データ管理クラスのインスタンス
		protected IEditDataManager editDataMan;
		/// @brief 行ごとの状態を保持しています。
		protected RowController rowCon;

		//==============================
		// メソッド
		//==============================
		/// @copydoc IDocmentSetter::SetDocument()
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The root path is copied at this point, so a later change to the document's path is
			// not seen by this parser.
			xmlRootPath = doc.XmlRootPath;
		}
		/// @brief 画面管理クラスを指定します。
		/// @param[in] viewManagerName 画面管理クラスのインスタンス
		public void SetViewManagerName(string viewManagerName)
		{
			this.viewManagerName = viewManagerName;
		}
		/// @brief 編集データ管理クラスの編集データ管理クラスのインスタンスを指定します。
		/// @param[in] editDataMan 編集データ管理クラスのインスタンス
		public void SetEditDataManager(IEditDataManager editDataMan)
		{
			this.editDataMan = editDataMan;
		}

		/// @brief 行ごとの状態制御クラスを設定します。
		/// @param rowCon 行ごとの状態制御クラス
		public void SetRowController(RowController rowCon)
		{
			this.rowCon = rowCon;
		}

		//==============================
		// エラー関連
		//==============================
		/// @brief 共通機能内でのエラーコード返却処理です。
		/// @param[in] errorCode エラーコード
		/// @return エラーコード
		private int GetLastError(int errorCode)
		{
			// The code is the parser value plus the EditLib base 0x8000000 plus the Parser offset
			// 0x10000; for example code 1 becomes 134283265.
			return errorCode + 134217728     // EditLib
							 + 65536;   // Parser
		}
		/// @brief 共通機能内でのエラーコードのセット処理です。
		/// @param[in] errorCode エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
