/*
 * Base class for higher-level communication logic that works from a document. editManTable maps a
 * range key to an array of edit-manager property names. GetGidList gathers the GIDs of those
 * managers, and GetDatas turns the GIDs into cloned Data objects taken from the document's
 * DataManager. Derived classes supply AddLogic and CheckSetLogic.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// データ通信上位ロジックの基底クラスです。
	/// </summary>
	public abstract class DataCommunicationSuperLogicImpl : IAddLogic, ILastError
	{
		protected	int			lastError;
		protected	IDocument	doc;

		public abstract bool AddLogic( string key, object o );
		public abstract bool CheckSetLogic();

		protected	Hashtable	editManTable	= new Hashtable();

		public DataCommunicationSuperLogicImpl( IDocument doc )
		{
			this.doc = doc;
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
		/// 編集マネージャのテーブルに追加します。
		/// </summary>
		/// <param name="key">範囲のキー</param>
		/// <param name="o">マネージャ名の配列</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public bool AddEditManTable( string key, object o )
		{
			// An empty key, a null value or a key already present fails with code 835. A null key
			// throws on Equals instead.
			if ( key.Equals( "" ) || o == null )
			{
				this.SetLastError( 835 );
				return false;
			}
			if ( editManTable.ContainsKey( key ) )
			{
				this.SetLastError( 835 );
				return false;
			}
			editManTable.Add( key, o );
			return true;
		}
		/// <summary>
		/// 範囲に含まれるGIDのリストを取得します。
		/// </summary>
		/// <param name="range">範囲</param>
		/// <returns>GIDのリスト</returns>
		protected ArrayList GetGidList( int range )
		{
			ArrayList	gidList	= new ArrayList();
			// The range is looked up by its decimal text, so range 3 reads key "3". A range never
			// added gives null, and foreach over it throws NullReferenceException. The stored
			// value must be a string array.
			foreach ( string manName in (string[])editManTable[range.ToString()] )
			{
				IEditDataManager	editMan	= (IEditDataManager)doc.GetProperty( manName );
				// Names whose property is null are skipped. GIDs from several managers are
				// appended in array order, and duplicates are kept.
				if ( editMan != null )
				{
					ArrayList	list	= editMan.GetGidList();
					gidList.AddRange( list );
				}
			}
			return gidList;
		}
		/// <summary>
		/// 範囲に含まれるデータの複製を取得します。
		/// </summary>
		/// <param name="range">範囲</param>
		/// <returns>データの配列</returns>
		protected VTCommonLib.Data[] GetDatas( int range )
		{
			ArrayList	gidList		= GetGidList( range );
			ArrayList	dataList	= new ArrayList();
			DataManager	dataMan		= (DataManager)doc.GetProperty( "DataManager" );
			foreach ( int gid in gidList )
			{
				VTCommonLib.Data	data	= dataMan.GetData( gid );
				// Ranges below 5 take every GID, while ranges from 5 up take only data whose
				// DownloadModifyFlag is set. For example, range 2 copies every item, and range 5
				// copies only the modified ones.
				if ( data.DownloadModifyFlag || range < 5 )
				{
					dataList.Add( data.Clone() );
				}
			}
			// The results are copied into a typed array, so an empty result gives a zero-length
			// array, not null.
			VTCommonLib.Data[]	datas	= new VTCommonLib.Data[dataList.Count];
			for ( int i = 0; i < dataList.Count; i++ )
			{
				datas[i]	= (VTCommonLib.Data)dataList[i];
			}
			return datas;
		}
		public virtual bool AddResource( string controlName, object resource )
		{
			return true;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 2621440;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
