/*
 * Extends the base view manager with a list of resource-switching logic objects registered from
 * outside, and a request that runs them in turn. AddLogic appends objects to the list.
 * ChangeResource walks the list in registration order and calls each entry that implements
 * IChangeResourceLogic, stopping at the first failure. Once all succeed, it asks the top view
 * manager to refresh its resources and sets the view's tooltip again. Errors are reported through
 * the inherited lastError field as codes specific to this component.
 */
using System;
using System.Collections;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// BaseViewManageのローカルを実装した実装クラス
	/// </summary>
	public class BaseViewManager2Impl : BaseViewManagerImpl, IAddLogic, ILastError
	{
		/// <summary>
		/// ローカル切り替えロジックを登録するテーブル
		/// </summary>
		protected ArrayList changeModeLogicTable = new ArrayList();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BaseViewManager2Impl(
			string viewManagerName,
			IViewManager topViewMan,
			ResourceManager resMan,
			CmdViewDataManager vdataMan,
			CmdDataManagerImpl dataMan,
			Hashtable viewManList,
			PartsViewLocationManager locMan) :
			base(
			viewManagerName,
			topViewMan,
			resMan,
			vdataMan,
			dataMan,
			viewManList,
			locMan)
		{
		}

		/// <summary>
		/// IAddLogic.AddLogic関数、ローカル切り替えロジックを登録する
		/// </summary>
		/// <param name="key">キー（空文字は不可）</param>
		/// <param name="o">登録するロジック</param>
		/// <returns>true：成功、false：失敗</returns>
		public virtual bool AddLogic(string key, object o)
		{
			// The key is only checked for emptiness and is never stored, so a duplicate object is
			// simply appended again.
			if (o == null
				||
				key.Equals(""))
			{
				// For example, 800 becomes 800 + 0x18000000 + 0x01130000 = 0x19130320 in
				// lastError.
				SetLastError(800);
				return false;
			}
			changeModeLogicTable.Add(o);

			return true;
		}

		/// <summary>
		/// IAddLogic.CheckSetLogic関数、何もしない
		/// </summary>
		/// <returns>true：常に成功</returns>
		public virtual bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// ローカル切り替え要求
		/// </summary>
		/// <returns>成功フラグ</returns>
		public virtual bool ChangeResource()
		{
			// Cleared first, so a successful call does not leave an error code from an earlier
			// call.
			lastError = 0;

			bool rtn = true;

			// With no logic registered, nothing is called or refreshed and the result stays true.
			if (changeModeLogicTable.Count != 0)
			{
				for (int i = 0; i < changeModeLogicTable.Count; i++)
				{
					Object o = changeModeLogicTable[i];

					// Entries that do not implement IChangeResourceLogic are skipped without
					// affecting the result.
					if (o is IChangeResourceLogic)
					{
						rtn = ((IChangeResourceLogic)o).ChangeResource();
						//切り替え要求が失敗したらエラーを取得し終了
						if (!rtn)
						{
							//エラーコードを取得
							lastError = ((IChangeResourceLogic)o).LastError;
							// Returning here skips the remaining logic objects, the resource
							// update and the tooltip step.
							return rtn;
						}
					}
				}

				//リソース更新管理ﾏﾈｰｼﾞｬーだったら更新要求
				if (topViewMan is IUpdateResourceManager)
				{
					((IUpdateResourceManager)topViewMan).UpdateResource();
				}

				// Runs after the top manager's update, so the tooltip is set only once every logic
				// object has succeeded.
				if ((view != null)
					&&
					(view != null))
				{
					//ビューのツールチップをセット
					((ISetToolTip)view).SetToolTip(((IGetToolTip)view).ToolTip);
				}
			}

			return rtn;
		}

		/// <summary>
		/// 子クラス用エラーコード取得
		/// </summary>
		/// <param name="errorCode">0～999</param>
		/// <returns>コンポーネントID 0x18000000固定 + 0x01130000 + エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x01130000;
		}

		/// <summary>
		/// 子クラス用エラーコードセット
		/// </summary>
		/// <param name="errorCode">0～999の整数を与えてください。</param>
		/// <returns>なし</returns>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
