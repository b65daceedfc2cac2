/*
 * Keeps a table of named resources for the system information dialog and reports errors through
 * LastError. AddResource rejects a name that is already present, and the active project always
 * comes from the shared SystemInformationDataManager instance rather than from local state.
 */
using System.Collections;
using MEXE02CommonLib;

namespace MEXE02
{
	// SYS332 システムマネージメントデータマネージャ ロジック
	public class SystemInformationDialogDataManager
		: IResourceData, ILogic, ILastError
	{
		private int lastError;
		#region インタフェースメソッド
		// 依存するリソース
		Hashtable resourceTable = new Hashtable();

		// 依存するリソースを追加する
		public bool AddResource(string name, object resource)
		{
			// すでに追加されているキーの場合はエラー
			if(resourceTable.ContainsKey(name))
			{
				SetLastError(831);
				return false;
			}
			resourceTable.Add(name, resource);
			return true;
		}

		// システムマネージャよりプロジェクトを呼び出す
		// アクティブなデータを返す
		public IProject GetActiveProject()
		{
			return SystemInformationDataManager.GetInstance().GetOutputProject();
		}

		public int LastError
		{
			get
			{
				return lastError;
			}
		}

		#endregion

		#region other
		// リソースからデータを取得する
		private string GetResourceData(string key)
		{
			if (resourceTable.ContainsKey(key))
			{
				// Each resource read here must implement ISpecificMessage, or the cast throws
				// InvalidCastException; a key that is not in the table yields an empty string
				// instead.
				return ((ISpecificMessage)resourceTable[key]).GetSpecificMessage();
			}
			return "";
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + ErrorMessageManager.ErrorCodeBase + (Define.MEXE02Id1 << 8) + (Define.MEXE02Id2 << 16);
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion

	}
}
