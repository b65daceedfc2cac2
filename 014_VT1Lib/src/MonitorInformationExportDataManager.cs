namespace VT1Lib
{
	using System;
	using System.Collections;
	using System.Reflection;
	using MEXE02CommonLib;

	/// <summary>
	/// モニタ登録情報取り出し用
	/// </summary>
	public class MonitorInformationExportDataManager : DataManagerBaseImpl
	{
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// モニタ登録情報テーブル
		/// </summary>
		protected Hashtable exportMonitorListTable = new Hashtable();

		/// <summary>
		/// 未使用
		/// </summary>
		protected IPortManager portMan;

		/// <summary>
		/// レジストリ登録モデルマッチング用
		/// </summary>
		protected Hashtable modelKeyList = new Hashtable();

		/// <summary>
		/// 動的データトークンパラメータ名検索用
		/// </summary>
		protected Hashtable searchTable;

		/// <summary>
		/// 一時的に保管
		/// </summary>
		protected Hashtable topViewManNameList = new Hashtable();

		/// <summary>
		/// 対象topviewman名
		/// </summary>
		protected string topViewManagerName;

		/// <summary>
		/// ListViewで選択されたグループ名
		/// </summary>
		protected string listViewSelectedGroupName = string.Empty;

		/// <summary>
		/// ListViewで選択されたグループ名
		/// </summary>
		public string ListViewSelectedGroupName
		{
			get { return this.listViewSelectedGroupName; }
			set { this.listViewSelectedGroupName = value; }
		}

		/// <summary>
		/// モニタ登録情報テーブルを返す
		/// </summary>
		public Hashtable ExportMonitorListTable
		{
			get { return this.exportMonitorListTable; }
		}

		/// <summary>
		/// topviewmanname属性に記述されている名称リストを返す
		/// </summary>
		public Hashtable TopViewManNameList
		{
			get { return this.topViewManNameList; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public MonitorInformationExportDataManager(IDocument doc)
		{
			this.doc = doc;
		}

		/// <summary>
		/// topviewmanのビュー名とviewman属性値をモニタ登録情報テーブルに登録する
		/// </summary>
		/// <param name="topViewManName">topviewmanname属性値</param>
		/// <param name="viewMan">viewman属性値</param>
		/// <returns>成功：true、失敗：false</returns>
		public bool AddTopViewManName(string topViewManName, string viewMan)
		{
			// topviewmanname属性値の重複登録NG
			if (this.topViewManNameList.Contains(((CommuViewManagerImpl)this.doc.GetProperty(topViewManName)).ViewName))
			{
				this.SetLastError(833);
				return false;
			}

			// The key is the current count as text, so entries are numbered "0", "1", … in
			// insertion order, matching list view rows.
			string key = this.exportMonitorListTable.Count.ToString();
			string viewName = ((CommuViewManagerImpl)this.doc.GetProperty(topViewManName)).ViewName;
			Hashtable content = new Hashtable();
			content.Add(viewName, viewMan);

			// グルーピング情報管理クラス用
			this.topViewManNameList.Add(viewName, viewMan);

			// 画面表示用リストビューコントロール用情報
			this.exportMonitorListTable.Add(key, content);

			return true;
		}

		/// <summary>
		/// レジストリの登録モデルリストを生成する<br />
		/// レジストリに登録したキー名程度で検索テーブルに登録する
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		/// <returns>レジストリキーをキーにtopViesManNameListを登録したデータ</returns>
		private Hashtable InitializeRegistryKeyModelTable(IDocument doc)
		{
			Hashtable retList = new Hashtable();
			// Keys here are view names, not document property names, so each key must also resolve
			// as a document property.
			foreach (string key in this.topViewManNameList.Keys)
			{
				string viewName = ((CommuViewManagerImpl)doc.GetProperty(key)).ViewName;
				if (!retList.ContainsKey(viewName))
				{
					retList.Add(viewName, this.topViewManNameList[key]);
				}
			}

			return retList;
		}

		/// <summary>
		/// 登録モデルリストテーブルを生成<br />
		/// 登録モデルリスト：登録モデル再検出判断用
		/// </summary>
		/// <param name="regKey">登録モデルキーテーブル名</param>
		/// <returns>成功：true、失敗：false</returns>
		public bool SetRegkeyList(string regKey)
		{
			if (!this.modelKeyList.ContainsKey(regKey))
			{
				// Only key presence is used; the empty value is a placeholder, and repeats are
				// ignored.
				this.modelKeyList.Add(regKey, string.Empty);
			}

			return true;
		}

		/// <summary>
		/// ポートエラーチェック
		/// </summary>
		/// <param name="errorCode">ポートマネージャのエラーコード</param>
		/// <returns>成否</returns>
		public override bool CheckPortError(int errorCode)
		{
			// Port errors are never treated as failures for this manager.
			return true;
		}

		/// <summary>
		/// プロパティ ViewManager
		/// </summary>
		/// <value>viewManager</value>
		public override IViewManager ViewManager
		{
			get
			{
				if (this.viewMan == null)
				{
					// Resolved on first access and cached afterwards.
					this.viewMan = (IViewManager)this.doc.GetProperty(this.viewManagerName);
				}

				return this.viewMan;
			}
		}

		/// <summary>
		/// エラーコードのフォーマットメソッド
		/// </summary>
		/// <param name="errorCode">サブシステムのエラーコード</param>
		/// <returns>共通ライブラリのエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Error codes are offset into this class's range, e.g. 833 becomes 0x58000000 +
			// 0xD0000 + 833.
			return errorCode + 0x58000000 + 0xD0000;
		}

		/// <summary>
		/// 最終のエラーコードを設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
