/*
 * Loads the selected favorite into the registry data. DoFunction looks up the WaveViewDataManager
 * by the name given at construction and saves the current registry data. It then calls
 * FavoriteManager.LoadFavoriteData for the selected path, node and group, refreshes the favorites
 * view, and reinitializes the wave view. If a step after the save fails, the registry data is
 * restored with UndoRegistryData and an error message is shown.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// instance をセットして使います。
	/// </summary>
	public class FavoriteLoadFunctionImpl :IFunction ,IAddLogic ,ILastError
	{
		#region メンバ
		protected WaveFavoriteDataManagerImpl dataMan;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();
		protected string  waveViewDataManName = "";
		protected IDocument doc = null;


		protected int lastError = 0;
		protected bool breakOperation = false;

		#endregion
		#region public
		public FavoriteLoadFunctionImpl(
			WaveFavoriteDataManagerImpl dataMan,
			string waveViewDataManName,
			IDocument doc
			)
		{
			this.dataMan = dataMan;
			this.waveViewDataManName = waveViewDataManName;
			this.doc = doc;
		}

		#region IAddLogic メンバ

		public virtual bool AddLogic(string key, object o)
		{
			return true;
		}

		#endregion

		#region IFunction メンバ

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

		public virtual bool DoFunction()
		{
			lastError = 0;
			bool result = true;

			// as yields null for a missing property or one of another type, which is recorded as
			// 864 below.
			WaveViewDataManager viewDataMan = doc.GetProperty(waveViewDataManName) as WaveViewDataManager;
			ErrorMessageManager mes = ErrorMessageManager.GetErrorMessageManager();

			if(viewDataMan == null)
			{
				SetLastError(864);
				result = false;
			}

			// With no selected node, the call stops before anything is saved and shows 0x10000000
			// + 0xAF0000 + 4805.
			if(dataMan.SelectedNodeName == "")
			{
				mes.SetError(GetLastError(4805), MessageBoxButtons.OK);
				return false;
			}




			RegistryManager regMan = RegistryManager.GetRegistryManager();
			if(result)
			{
				// Saving before the load gives UndoRegistryData a state to return to if the load
				// or the view refresh fails.
				regMan.SaveRegistoryData();
				result = favMan.LoadFavoriteData(
					dataMan.SelectPath ,
					dataMan.SelectedNodeName,
					dataMan.MyGroupName) ;
				lastError = favMan.LastError;
			}

			if(result)
			{
				dataMan.ViewManager.UpdateView();
				// The wave view is reinitialized only after a successful load, and its LastError
				// replaces the load's.
				result = viewDataMan.InitializeView();
				lastError = viewDataMan.LastError;
			}

			if(!result)
			{
				// Wrapped 4803 is 0x10AF12C3.
				regMan.UndoRegistryData();
				mes.SetError(GetLastError(4803), MessageBoxButtons.OK);
				return false;
			}
			return true;
		}

		#endregion
		#region ILastError メンバ

		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// 内部使用。
		/// 自分のライブラリ上で発生した場合のエラーコードを作って返す.
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xAF0000;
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
		#endregion
		#region protected
		#endregion
	}
}
