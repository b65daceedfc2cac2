/*
 * Runs the application's registered system search logics in turn and keeps the result table of the
 * last one that ran. SearchSystem stops at the first logic that is cancelled or reports IsFined,
 * and it judges success from that logic alone. UpdateResult then fills in series, system and
 * actuator names from the application's series definitions.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	public class SystemSearchAllLogicImpl : ILogic, ILastError
	{
		// 依存関係
		protected IApplication app;
		protected Hashtable searchResultTable;
		protected int lastError;
		/// <summary>
		/// Error codes that still count as success; they are compared with the low 16 bits of a
		/// logic's LastError.
		/// </summary>
		protected ArrayList unConnectionErrorCodeList = new ArrayList();

		public SystemSearchAllLogicImpl(IApplication app)
		{
			this.app = app;
		}

		#region ILastError のメンバ
		virtual public int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		public virtual void AddUnConnectionErrorCode(int code)
		{
			unConnectionErrorCodeList.Add(code);
		}

		// システム探索を行う
		virtual public bool SearchSystem()
		{
			lastError = 0;
	
			bool bRet = false;
			
			// 探索ロジック数の取得
			int count = app.SystemSearchLogicCount;
			if (count == 0)
			{
				SetLastError(2657);
				return false;
			}

			// 各探索ロジックについて処理を行う
			ISystemSearchLogic srhSys = null;
			for (int i = 0; i < count; ++i)
			{
				Application.DoEvents();
				srhSys = app.GetSystemSearchLogic(i);
				srhSys.UseLoginCommandKey = false;
				bRet = srhSys.SearchSystem();

				// キャンセルまたは探索終了なら抜ける
				if ((srhSys.Result == DialogResult.Cancel) || srhSys.IsFined)
				{
					break;
				}
			}

			// A false return still counts as success when Result is OK, or when the low 16 bits of
			// the error are in the list. For example, a LastError of 0x4250123 matches a listed
			// 0x123.
			if( bRet == false )
			{
				// キャンセルならエラーで帰る
				if (srhSys.Result == DialogResult.Cancel)
				{
					SetLastError(2080);
					return false;
				}

				// 未接続として扱うエラーコード以外はエラーで帰る
				if (srhSys.Result != DialogResult.OK
					&& !unConnectionErrorCodeList.Contains(((ILastError)srhSys).LastError & 0xFFFF))
				{
					lastError = ((ILastError)srhSys).LastError;
					return false;
				}
			}
			
			// 探索成功 Resultにデータがある
			searchResultTable = srhSys.GetSearchResult();
			UpdateResult();
			return true;
		}

		// Resultの文字を変更する
		virtual protected void UpdateResult()
		{
			ArrayList Series = app.GetSeries();
			foreach(SearchSystemItem sysItem in searchResultTable.Values)
			{	
				// null Resultを飛ばす
				if ( sysItem == null)
				{
					continue;
				}

				foreach( ISeries item in Series )
				{
					// Only the first series that knows this Pid and Sid is used; the final break
					// leaves the series loop.
					SystemItem system = item.GetSystem(sysItem.Pid,sysItem.Sid);
					if (system != null)
					{
						sysItem.SeriesName = item.SeriesName;
						sysItem.SystemName = system.SystemName;
						if(!(system is SystemItem2))
						{
							break;
						}
						if (!(sysItem is SearchSystemItem2))
						{
							break;
						}
						// For a CNT5V encoder connection, Sid0 takes MexeSid0 before the actuator
						// lookup, unless Sid0 equals the OWA module id.
						if(((SearchSystemItem2)sysItem).EncoderConection == (int)EncoderConection.CNT5V)
						{
							if(((SearchSystemItem2)sysItem).Sid0 != (uint)OptModuleId.OWA)
							{
								((SearchSystemItem2)sysItem).Sid0 = ((SearchSystemItem2)sysItem).MexeSid0;
							}
						}

						Hashtable actuatorTable = ((SystemItem2)system).ActuatorTable;
						foreach(string key in actuatorTable.Keys)
						{
							if(((ActuatorItem)actuatorTable[key]).Sid0 == ((SearchSystemItem2)sysItem).Sid0)
							{
								((SearchSystemItem2)sysItem).ActuatorName = key;
								break;
							}
						}
						// An actuator name that is still empty here means no actuator matched
						// Sid0. The actuator whose Sid0 is 0 then serves as the fallback, and Sid0
						// is reset to 0.
						if(((SearchSystemItem2)sysItem).ActuatorName == "")
						{
							foreach(ActuatorItem value in actuatorTable.Values)
							{
								if(value.Sid0 == 0x00)
								{
									((SearchSystemItem2)sysItem).Sid0 = 0x00;
									((SearchSystemItem2)sysItem).ActuatorName = value.ActuatorName;
									break;
								}
							}
						}
						break;
					}
				}
			}
		}

		// Result
		virtual public Hashtable Result
		{
			get
			{
				return searchResultTable;
			}
		}


		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x4D0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		
	}
}
