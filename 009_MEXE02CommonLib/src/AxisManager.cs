/*
 * Tracks which axis a document communicates with and reserves that axis in the shared ISeries, so
 * other documents of the series see it as in use. isAxisHeld records whether a reservation is
 * held: HoldAxis reserves at most once, ChangeAxis releases the old axis before reserving the new
 * one, and ReleaseAxis frees it on close. Each change of axis or UseID is pushed to the protocol
 * manager and to every registered AxisComboLogic.
 */
using System.Collections;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ドキュメントの通信先の軸（ID）管理クラス。使用中の軸はシリーズに登録し、
	/// 同じシリーズの他のドキュメントと重ならないようにする。
	/// </summary>
	public class AxisManager : ILastError
	{
		protected ISeries series = null;
		protected int currentAxis = 0;
		protected bool useID = false;
		protected bool isAxisHeld = false;
		// シリーズの軸一覧（AxisItem）
		protected ArrayList axisList = new ArrayList();
		protected ArrayList axisComboLogicList = new ArrayList();
		protected int lastError = 0;
		// ドキュメントの通信（軸の番号をコマンドに載せる）
		protected IProtocolManager protMan = null;

		public AxisManager(ISeries series, int defaultAxis)
		{
			this.series = series;
			this.currentAxis = defaultAxis;
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// 現在の軸で通信させるドキュメントのプロトコル管理
		/// </summary>
		public IProtocolManager ProtocolManager
		{
			set
			{
				protMan = value;
				// A protocol manager assigned later still starts on the current axis.
				protMan.SetAxis(currentAxis);
			}
		}

		public int CurrentAxis
		{
			get { return currentAxis; }
		}

		/// <summary>
		/// 通信で軸（ID）を指定するか否か
		/// </summary>
		public bool UseID
		{
			get { return useID; }
			set
			{
				useID = value;
				foreach(AxisComboLogic axisComboLgc in axisComboLogicList)
					axisComboLgc.SetCurrentAxis();
			}
		}

		/// <summary>
		/// シリーズで接続できる軸の最大数
		/// </summary>
		public int ConnectionAxisMax
		{
			get { return series.ConnectionAxisMax; }
		}

		/// <summary>
		/// 選択できる軸の一覧（AxisItem）
		/// </summary>
		public ArrayList AxisList
		{
			get { return axisList; }
		}

		/// <summary>
		/// シリーズの軸一覧を取り込み、現在の軸を使用中にする。
		/// </summary>
		public virtual void UpdateAxisTable()
		{
			// A copy of the series list, so later changes in the series do not alter it.
			axisList = new ArrayList(series.GetAxisItemList());
			HoldAxis(currentAxis);
		}

		/// <summary>
		/// 通信先の軸を変更する。
		/// </summary>
		public virtual void ChangeAxis(int axis)
		{
			// Choosing the same axis keeps the existing hold and releases nothing.
			if(isAxisHeld && axis != currentAxis)
			{
				series.ReleaseAxis(currentAxis);
				isAxisHeld = false;
			}
			currentAxis = axis;
			if(protMan != null)
				protMan.SetAxis(axis);
			// After a release isAxisHeld is false, so the new axis is reserved; otherwise nothing
			// more happens.
			HoldAxis(axis);
			foreach(AxisComboLogic axisComboLgc in axisComboLogicList)
				axisComboLgc.SetCurrentAxis();
		}

		protected void HoldAxis(int axis)
		{
			if(!isAxisHeld)
			{
				series.GetAxis(axis, this);
				isAxisHeld = true;
			}
		}

		/// <summary>
		/// 他のドキュメントが使用中の軸か否か
		/// </summary>
		public virtual bool CheckUsingAxis(int axis)
		{
			// The document's own current axis is never reported as in use.
			return axis != currentAxis && series.CheckUsingAxis(axis);
		}

		/// <summary>
		/// 使用中の軸を解放する（ウィンドウを閉じる時）。
		/// </summary>
		public virtual void ReleaseAxis()
		{
			if(isAxisHeld)
			{
				series.ReleaseAxis(currentAxis);
				isAxisHeld = false;
			}
		}

		public virtual void AddAxisComboLogic(AxisComboLogic axisComboLgc)
		{
			// The same logic object is registered only once, so it is not updated twice.
			if(!axisComboLogicList.Contains(axisComboLgc))
				axisComboLogicList.Add(axisComboLgc);
		}

		public virtual void RemoveAxisComboLogic(AxisComboLogic axisComboLgc)
		{
			axisComboLogicList.Remove(axisComboLgc);
		}
	}
}
