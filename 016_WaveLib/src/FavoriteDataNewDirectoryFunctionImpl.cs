/*
 * Creates a new favorite directory under the data manager's selected path. The directory name
 * defaults to "new" and can be replaced by a "Directory" entry stored through SetFunctionData,
 * which the parser fills from XML before DoFunction runs. DoFunction runs two FavoriteManager
 * checks in order and creates the directory only after both pass. Any error is shown through
 * ErrorMessageManager, and success refreshes the data manager's view.
 */
using System.IO;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// instance をセットして使います。
	/// </summary>
	public class FavoriteDataNewDirectoryFunctionImpl :IFunction ,IAddLogic ,ILastError
	{
		#region メンバ
		protected WaveFavoriteDataManagerImpl dataMan;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();
		protected string newDirName = "new";

		protected int lastError = 0;
		protected bool breakOperation = false;

		/// <summary>
		/// Key/value settings added by SetFunctionData. Only the "Directory" key is read here.
		/// </summary>
		protected Hashtable functionResTable = new Hashtable();

		#endregion
		#region public
		public FavoriteDataNewDirectoryFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		#region IAddLogic メンバ

		public virtual bool AddLogic(string key, object o)
		{
			return true;
		}

		#endregion

		#region IFunction メンバ

		/// <summary>
		/// 機能を抑制するフラグ
		/// </summary>
		public virtual bool BreakOperation
		{
			get
			{
				return breakOperation;
			}
			set
			{
				breakOperation = value;
			}
		}

		public virtual bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// 実行
		/// </summary>
		public virtual bool DoFunction()
		{
			lastError = 0;
			
			string newDir = newDirName;
			// Without a "Directory" entry, the name stays "new".
			if(functionResTable.ContainsKey("Directory"))
			{
				newDir = (string)functionResTable["Directory"];
			}


			// result tracks only the two checks. The creation step itself reports failure through
			// lastError.
			bool result = true;


			// The first check uses only the path and group. A failure gives 0x10000000 + 0xB50000
			// + 4825.
			if(!favMan.CheckAddDirEnable(dataMan.SelectPath ,dataMan.MyGroupName))
			{
				result = false;
				SetLastError(4825);
			}
			
			// The second check also uses the chosen name. It runs only if the first check passed,
			// and a failure sets code 4826.
			if(result && !favMan.CheckAddEnableDirRankEnable(dataMan.SelectPath ,newDir ))
			{
				result = false;
				SetLastError(4826);
			}

			//判定してエラーじゃなかったら処理へ。
			if(result && !favMan.CreateNewDirectory(dataMan.SelectPath ,newDir ,dataMan.MyGroupName))
			{
				// Reached only when creation was attempted after both checks passed and then
				// failed. FavoriteManager's code becomes lastError.
				lastError = favMan.LastError;
			}

			if(lastError != 0)
			{
				// Wrapped 4806 is 0x10B512C6 and is shown together with the specific lastError.
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError(4806), lastError, MessageBoxButtons.OK);
				return false;
			}
			dataMan.ViewManager.UpdateView();
			return true;
		}

		#endregion
		#region ILastError メンバ

		/// <summary>
		///  報告。機能の途中でエラーがあったかどうかを返す。
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		#region IFunctionEx メンバ

		public virtual bool SetFunctionData(string key, string value)
		{
			// Each key can be set once. A duplicate returns false and keeps the first value, which
			// the parser reports as 302.
			if(functionResTable.ContainsKey(key))
				return false;
			functionResTable.Add(key ,value);
			return true;
		}

		#endregion

		/// <summary>
		/// 内部使用。
		/// 自分のライブラリ上で発生した場合のエラーコードを作って返す.
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xB50000;
		}

		/// <summary>
		/// 内部使用。
		/// lastErrorを保存する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


		#endregion
		#region protected

		#endregion
	}
}
