/*
 * Keeps view logics by control name and then by location, so one control can carry several
 * initialize or update logics, and applies them by walking a control tree. The Add methods fill
 * the active mode's initializeLgcTable and updateLgcTable, which stay null until AddMode or
 * ChangeMode selects a mode, so a mode must be selected before adding. InitializeViewCore and
 * UpdateViewCore visit each child control, run the logics found under its name, and recurse only
 * into children that have no entry.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;
using System.Windows.Forms;
using System.Collections;

namespace VT1Lib
{
	/// <summary>
	/// ExCmdViewDataManager2ForIViewV2 の概要の説明です。
	/// </summary>
	public class ExCmdViewDataManager2ForIPartsView2V2 : ExCmdViewDataManager2V2, IViewDataManagerForIPartsView2
	{
		public ExCmdViewDataManager2ForIPartsView2V2(CmdDataManagerImpl dataMan) : base(dataMan)
		{
		}

		#region IPartsViewDataManager2　メンバー
		public virtual bool AddInitializeLogic(string ctrlName, string location, IInitializeLogic initializeLgc)
		{
			// Empty names, a null logic, and a location already registered for the control are all
			// rejected with the same parameter error, and the table is left unchanged.
			if( ctrlName.Equals("") || location.Equals("")|| initializeLgc == null )
			{
				SetLastError((int)VT100LIBRARY.ビューデータ管理初期化設定パラメータ異常);
				return false;
			}

			Hashtable lt = null;
			if( !initializeLgcTable.ContainsKey(ctrlName) )
			{
				lt = new Hashtable();
				initializeLgcTable.Add( ctrlName, lt );
			}
			else
			{
				lt = (Hashtable)initializeLgcTable[ctrlName];
			}

			// Example: adding location A twice for control btn1 succeeds once and fails the second
			// time, while location B for btn1 goes into the same inner table.
			if( lt.ContainsKey(location) )
			{
				SetLastError((int)VT100LIBRARY.ビューデータ管理初期化設定パラメータ異常);
				return false;
			}

			lt.Add( location, initializeLgc );
			return true;
		}


        public virtual bool AddUpdateLogic(string ctrlName, string location, IUpdateLogic updateLgc)
		{
			if( ctrlName.Equals("") || location.Equals("") || updateLgc == null )
			{
				SetLastError((int)VT100LIBRARY.ビューデータ管理初期化設定パラメータ異常);
				return false;
			}

			Hashtable lt;
			if( !updateLgcTable.ContainsKey(ctrlName) )
			{
				lt = new Hashtable();
				updateLgcTable.Add( ctrlName, lt );
			}
			else
			{
				lt = (Hashtable)updateLgcTable[ctrlName];
			}

			if( lt.ContainsKey(location) )
			{
				SetLastError((int)VT100LIBRARY.ビューデータ管理初期化設定パラメータ異常);
				return false;
			}

			lt.Add( location, updateLgc );
			return true;
		}

		protected override bool InitializeViewCore( Control paretCtrl, Hashtable lgcTbl )
		{
			bool retVal = true;

			foreach( Control ctrl in paretCtrl.Controls )
			{
				// An entry is either a table of logics keyed by location or a single logic;
				// Hashtable values come in no set order, so the logics of one control must not
				// rely on their order.
				if( lgcTbl[ctrl.Name] is Hashtable )
				{
					foreach( IInitializeLogic obj in ((Hashtable)lgcTbl[ctrl.Name]).Values )
					{
						retVal = obj.Initialize(ctrl);
						if( !retVal )
						{
							lastError = obj.LastError;
							break;	//内側foreachを抜ける場合
						}
					}
					if( !retVal )
					{
						break;	//外側foreachを抜ける場合
					}
				}
				else
				{
					// A name with no entry gives null from the Hashtable indexer, and the null
					// cast leads to the recursion branch; any other non-logic value throws
					// InvalidCastException.
					IInitializeLogic initializeLgc = ((IInitializeLogic)lgcTbl[ctrl.Name]);
					if( initializeLgc != null )
					{
						retVal = initializeLgc.Initialize(ctrl);
						if( !retVal )
						{
							lastError = initializeLgc.LastError;
							break;
						}
					}
					else
					{
						// A control with its own entry is not descended into; when a nested call
						// fails, it has already set lastError.
						if( ctrl.Controls.Count > 0 )
						{
							retVal = InitializeViewCore( ctrl, lgcTbl );
							if( !retVal )
							{
								break;
							}
						}
					}
				}
			}

			return retVal;
		}

		protected override bool UpdateViewCore( Control paretCtrl, Hashtable lgcTbl )
		{
			bool retVal = true;

			foreach( Control ctrl in paretCtrl.Controls )
			{
				if( lgcTbl[ctrl.Name] is Hashtable )
				{
					foreach( IUpdateLogic obj in ((Hashtable)lgcTbl[ctrl.Name]).Values )
					{
						retVal = obj.Update(ctrl);
						if( !retVal )
						{
							lastError = obj.LastError;
							break;	//内側foreachを抜ける場合
						}
					}
					if( !retVal )
					{
						break;	//外側foreachを抜ける場合
					}
				}
				else
				{
					// The walk is the same as in InitializeViewCore, calling Update instead of
					// Initialize and stopping at the first false.
					IUpdateLogic updateLgc = ((IUpdateLogic)lgcTbl[ctrl.Name]);
					if( updateLgc != null )
					{
						retVal = updateLgc.Update(ctrl);
						if( !retVal )
						{
							lastError = updateLgc.LastError;
							break;
						}
					}
					else
					{
						if( ctrl.Controls.Count > 0 )
						{
							retVal = UpdateViewCore( ctrl, lgcTbl );
							if( !retVal )
							{
								break;
							}
						}
					}
				}
			}

			return retVal;
		}

        private int GetLastError(int errorCode)
        {
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.エクストラコマンドのビューデータ管理オブジェクトForIPartsView2V2;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

		#endregion
	}
}
