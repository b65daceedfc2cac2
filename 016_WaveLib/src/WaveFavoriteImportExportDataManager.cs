using System.Collections;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// お気に入りのインポート・エクスポート用データ管理クラス
	/// </summary>
	public class WaveFavoriteImportExportDataManager: DataManagerBaseImpl
	{
		// 各アクセサ
		protected IApplication app;
		protected IPortManager portMan;

		/// <summary>
		/// ListViewの選択タブ名
		/// </summary>
		/// <value>The name of the list view selected group.</value>
		public string ListViewSelectedGroupName {
			get { return listViewSelectedGroupName; }
			set { listViewSelectedGroupName = value; }
		}

		/// <summary>
		/// 機種キーごとのレジストリ名のテーブル
		/// </summary>
		/// <value>The reg model table.</value>
		public Hashtable RegModelTable {
			get { return regModelTable; }
		}
		/// <summary>
		/// レジストリ検索テーブル
		/// </summary>
		protected Hashtable searchTable;

		/// <summary>
		/// 対象モデルのレジストリ登録用キーリスト
		/// </summary>
		protected Hashtable modelKeyList = new Hashtable();

		/// <summary>
		/// 機種キーごとのレジストリ名のテーブル。
		/// key（文字列）機種キー
		/// value（文字列）レジストリ名
		/// </summary>
		protected Hashtable regModelTable;

		/// <summary>
		/// ListViewの選択タブ名
		/// </summary>
		protected string listViewSelectedGroupName = "";







		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="app"></param>
		public WaveFavoriteImportExportDataManager(IApplication app)
		{
			// 各アクセサを記録する
			this.app = app;
			portMan = app.PortManager;

			// Built once at construction; series added later are not included.
			this.regModelTable = InitializeRegistryKeyModelTable(app);
		}

		/// <summary>
		/// レジストリ名のテーブルの作成
		/// </summary>
		private Hashtable InitializeRegistryKeyModelTable(IApplication app)
		{
			Hashtable table = new Hashtable();
			foreach(ISeries series in app.GetSeries()) {
				Hashtable systemTable = series.SystemTable;
				foreach(string key in systemTable.Keys) {
					SystemItem item = (SystemItem)systemTable[key];
					// The first series that defines a key wins, and later duplicates are ignored.
					if (!table.ContainsKey(key)) {
						table.Add(key, item.RegTypeName);
					}
				}
			}
			return table;
		}

		/// <summary>
		/// レジストリキーリストに登録
		/// </summary>
		/// <param name="regKey">レジストリキー</param>
		/// <returns></returns>
		public bool SetRegkeyList(string regKey)
		{
			if (!modelKeyList.ContainsKey(regKey)) {
				// Keys are kept only once; a repeated registration is ignored and still returns
				// true.
				modelKeyList.Add(regKey, "");
			}
			return true;
		}

		/// <summary>
		/// ポートエラーの確認
		/// </summary>
		/// <returns>常にtrue</returns>
		public override bool CheckPortError(int errorCode)
		{
			// Port errors are ignored, because import and export work without a device connection.
			return true;
		}

		/// <summary>
		/// ViewManager
		/// </summary>
		public override IViewManager ViewManager
		{
			get {
				// Resolved lazily by name, because the view manager may be registered after this
				// data manager is created.
				if (viewMan == null) {
					viewMan = (IViewManager)app.GetProperty(viewManagerName);
				}
				return viewMan;
			}
		}

		/// <summary>
		/// エラーコードの作成
		/// </summary>
		private int GetLastError(int errorCode)
		{
			// Offset for this class's error codes, so they stay apart from those of the other
			// classes.
			return errorCode + 268435456 + 13172736;
		}

		/// <summary>
		/// 最新エラーコードの保持
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
