/*
 * Compares expected values with a data manager's current values. Compares walks a list of DataItem
 * entries and reads each entry's GID from the manager. For every mismatch it records a
 * VerifyResultItem holding the GID, the manager's value and the expected value. GetComparesResult
 * returns the list built by the most recent Compares call.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// データの比較を行うクラスです。
	/// </summary>
	public class ComparesLogic : ILastError
	{
		protected	int			lastError;
		protected	ArrayList	cmpResultList;

		public ComparesLogic()
		{
		}
		/// <summary>
		/// 最終エラーを取得します。
		/// </summary>
		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		/// <summary>
		/// データマネージャの値と指定データを比較します。
		/// </summary>
		/// <param name="dMan">データマネージャ</param>
		/// <param name="dataList">比較するデータのリスト</param>
		/// <returns>true:正常</returns>
		public virtual bool Compares( DataManager dMan, ArrayList dataList )
		{
			// The list is replaced on each call, so earlier results are dropped. Before the first
			// call, GetComparesResult returns null.
			cmpResultList = new ArrayList();
			IEnumerator	enumerator	= dataList.GetEnumerator();
			while ( enumerator.MoveNext() )
			{
				DataItem	item		= (DataItem)enumerator.Current;
				int			gid			= item.Gid;
				int			manValue	= dMan.GetData( gid ).GetValue();
				int			itemValue	= item.Val;
				// Only mismatches are kept, so an empty result list means every item matched.
				if ( manValue != itemValue )
				{
					// 不一致のデータを結果に追加
					VerifyResultItem	result	= new VerifyResultItem( gid, manValue, itemValue );
					cmpResultList.Add( result );
				}
			}
			return true;
		}
		/// <summary>
		/// 比較結果を取得します。
		/// </summary>
		/// <returns>比較結果のリスト</returns>
		public virtual ArrayList GetComparesResult()
		{
			return cmpResultList;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 2359296;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
