/*
 * Runs the application's system-search logics in order and turns the last one's result table into
 * named entries. SearchSystem stops early on a cancel or when a logic reports IsFined. It maps a
 * cancel and other failures to error codes, but tolerates failures whose low 16 bits are in the
 * list filled by AddUnConnectionErrorCode. UpdateResult then matches each found item by Pid and
 * Sid against every series and fills in the series, system and actuator names. Result stays null
 * until a search gets that far.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// SystemSearchAllLogicDocParserImplが構成するシステム検索ロジッククラス.
	/// </summary>
	/// <seealso cref="SystemSearchAllLogicDocParserImpl" />
	public class SystemSearchAllLogicDocImpl :ILogic,ILastError
	{
		protected IDocument doc;
		protected Hashtable searchResultTable;
		protected int lastError;
		protected ArrayList unConnectionErrorCodeList = new ArrayList();

		public SystemSearchAllLogicDocImpl(IDocument doc)
		{
			this.doc = doc;
		}

		#region ILastError メンバ
		public virtual int LastError
		{
			get{return lastError;}
		}
		#endregion

		/// <summary>
		/// なんのエラーコードを追加するかを決めます.
		/// </summary>
		/// <param name="code">エラーコード.</param>
		public virtual void AddUnConnectionErrorCode(int code)
		{
			unConnectionErrorCodeList.Add(code);
		}

		public virtual bool SearchSystem()
		{
			lastError = 0;
			bool ret = false;
			int logicCount = doc.Series.Application.SystemSearchLogicCount;

			if(logicCount == 0)
			{
				SetLastError(2657);
				return false;
			}

			ISystemSearchLogic searchLogic = null;

			//シリーズロジックData
			for(int i = 0;i < logicCount;i++)
			{
				// Processes pending Windows messages between logics so the UI stays responsive
				// during a long search.
				System.Windows.Forms.Application.DoEvents();
				//ロジック取り出し
				searchLogic = doc.Series.Application.GetSystemSearchLogic(i);
				searchLogic.UseLoginCommandKey = false;
				ret = searchLogic.SearchSystem();

				if(searchLogic.Result == DialogResult.Cancel
					|| searchLogic.IsFined)
				{
					break;
				}
			}

			// ret and searchLogic come from the last logic run, whether the loop ended early or
			// not.
			if(!ret)
			{
				if(searchLogic.Result == DialogResult.Cancel)
				{
					SetLastError(2080);
					return false;
				}
				else if(searchLogic.Result != DialogResult.OK
					&& !unConnectionErrorCodeList.Contains(searchLogic.LastError & 0xffff))
				{
					lastError = searchLogic.LastError;
					return false;
				}
			}

			searchResultTable = searchLogic.GetSearchResult();

			UpdateResult();

			return true;
		}
		protected virtual void UpdateResult()
		{
			ArrayList arrSeries =  doc.Series.Application.GetSeries();

			foreach(SearchSystemItem syst in searchResultTable.Values)
			{
				if(syst == null)
				{
					continue;
				}

				foreach(ISeries iser in arrSeries)
				{
					SystemItem  systItem = iser.GetSystem(syst.Pid,syst.Sid);
					if(systItem != null)
					{
						syst.SeriesName = iser.SeriesName;
						syst.SystemName = systItem.SystemName;

						// Without both extended types, only the series and system names are
						// filled.
						if(!(systItem is SystemItem2) || !(syst is SearchSystemItem2))
						{
							break;
						}

						//サーボにエンコーダーをつなげてないときのみ代表IDを取得する.
						if(((SearchSystemItem2)syst).EncoderConection == 0
							&& ((SearchSystemItem2)syst).Sid0 != 1)
						{
							((SearchSystemItem2)syst).Sid0 = ((SearchSystemItem2)syst).MexeSid0;
						}

						Hashtable tableAct = ((SystemItem2)systItem).ActuatorTable;
						//発見したアクチュエータの代表IDを取得する.
						foreach(string actkey in tableAct.Keys)
						{
							if(((ActuatorItem)tableAct[actkey]).Sid0 == ((SearchSystemItem2)syst).Sid0)
							{
								((SearchSystemItem2)syst).ActuatorName = actkey;
								break;
							}
						}

						// A name set by the match above ends the search of series for this item.
						if(((SearchSystemItem2)syst).ActuatorName != "")
						{
							break;
						}
						
						//代表IDに一致するアクチュエータが見つからない場合もしくは発見されなかった場合、パワーオンしていないと判断する.
						foreach(ActuatorItem act in tableAct.Values)
						{
							//代表IDが0(Ros)であれば、
							if(act.Sid0 == 0)
							{
								((SearchSystemItem2)syst).Sid0 = 0;
								((SearchSystemItem2)syst).ActuatorName = act.ActuatorName;
								break;
							}
						}
						// Only the first series that knows this Pid and Sid is used.
						break;
					}
				}
			}
		}

		public virtual Hashtable Result
		{
			get{return searchResultTable;}
		}
		
		#region ローカルメソッド
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 51249152;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
