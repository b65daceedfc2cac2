/*
 * Base verification-result function. The parser fills a resource table, and the constructor
 * creates the dialog. DoFunction(ArrayList) matches each result's gate ID to a cell in the
 * document's edit view managers, builds display strings and a parameter name, and keeps only the
 * matched items. DoFunction() then hands the resources and that list to the dialog and shows it
 * modally. TagJump switches to an item's view and activates its cell. Errors are reported through
 * lastError, not through exceptions.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

using System.Collections.Generic;

namespace VT1Lib
{
    /// <summary>
    /// 検証結果詳細出力機能。
    /// </summary>
    public class VerifyResultFunctionImpl : IFunction, IAddLogic, ILastError, IResourceData, IMemoryRelease
    {
        /// <summary>
        /// Stored and exposed only through BreakOperation.
        /// </summary>
        private bool breakOperation = false;
        protected int lastError = 0;
        protected IDocument doc;
        /// <summary>
        /// Rebuilt by each DoFunction(ArrayList) call; the caller's list is never modified.
        /// </summary>
        protected ArrayList resultList;
        private ArrayList editResManKeyList;
        private VerifyResultDialog verifyResultDlg;
        /// <summary>
        /// Resources keyed by control name, passed whole to the dialog on every DoFunction().
        /// </summary>
        private Hashtable resourceTable = new Hashtable();

        /// <summary>
        /// 検証結果詳細出力機能クラスコンクトラクタ
        /// </summary>
        /// <param name="doc">ドキュメントクラス</param>
        public VerifyResultFunctionImpl(IDocument doc)
        {
            this.doc = doc;
            // One dialog per function instance, reused across calls.
            verifyResultDlg = new VerifyResultDialog(this);
        }

        public bool AddLogic(string key, object o)
        {
            // Accepts and ignores any logic; it always reports success.
            return true;
        }

        public bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        public bool CheckSetLogic()
        {
            return true;
        }

        public bool DoFunction()
        {
            lastError = 0;

            // Resources are handed over before the list; if the dialog rejects them it takes the
            // dialog's error and is not shown.
            bool flag = verifyResultDlg.SetResource(resourceTable);
            if (!flag)
            {
                lastError = verifyResultDlg.LastError;
                return false;
            }

            verifyResultDlg.SetResultList(resultList);
            // Modal, so this returns only after the dialog closes.
            verifyResultDlg.ShowDialog();

            return true;
        }

		public int LastError
		{
			get{ return lastError; }
		}

        public bool AddResource(string controlName, object resource)
        {
            // An empty name or a null resource gives local code 801, and a duplicate name gives
            // 302. The first registration under a name is kept.
            if (controlName.Equals("") || resource == null)
            {
                SetLastError(801);
                return false;
            }

            if (resourceTable.ContainsKey(controlName))
            {
                SetLastError(302);
                return false;
            }

            this.resourceTable.Add(controlName, resource);
            return true;
        }

        /// <summary>
        /// 検証結果一覧内容整形
        /// </summary>
        /// <param name="resultList">検証結果一覧内容</param>
        public virtual void DoFunction(ArrayList resultList)
        {
            this.resultList = new ArrayList();
            // The document's view managers; the enumeration order of a Hashtable is undefined, so
            // when several managers know a gate ID, which one is used is not fixed.
            Hashtable viewTable = (Hashtable)doc.GetViewManager();

            System.Collections.IEnumerator enm = resultList.GetEnumerator();
            while (enm.MoveNext())
            {
                VerifyResultItem item = (VerifyResultItem)enm.Current;

                int gid = item.Gid;
                object man = null;
                ICellInfo cellInfo = null;
                IDictionaryEnumerator enumerator = viewTable.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    man = enumerator.Value;
                    // Communication view managers are skipped even when they are edit view
                    // managers.
                    if ((man is IEditViewManager) && !(man is CommuViewManagerImpl))
                    {
                        cellInfo = ((IEditViewManager)man).GetCellInfo(gid);
                        if (cellInfo != null)
                        {
                            break;
                        }
                    }
                }

                // When nothing matches, man still holds the last enumerated value, so cellInfo is
                // the real test. Unmatched items are dropped.
                if ((cellInfo != null) && (man != null))
                {
                    item.ViewManager = (IViewManager)man;
                    string colFixedName = ((IEditViewManager)(item.ViewManager)).GetFixedCol(cellInfo.Col);
                    string rowFixedName = ((IEditViewManager)(item.ViewManager)).GetFixedRow(cellInfo.Row);
                    String paramName = "";
                    if (colFixedName.Equals(""))
                    {
                        paramName = rowFixedName;
                    }
                    else
                    {
                        paramName = colFixedName;
                        if (!rowFixedName.Equals(""))
                        {
                            // Column "A" and row "B" give "A : B"; an empty column gives just the
                            // row heading.
                            paramName += " : " + rowFixedName;
                        }
                    }
                    item.ParamName = paramName;

                    // Overwrites the plain ToString text set in the item's constructor with the
                    // cell's view form.
                    item.PcValueStr = cellInfo.ConvertToViewData(item.PcValue);
                    item.DriverValueStr = cellInfo.ConvertToViewData(item.DriverValue);

                    this.resultList.Add(item);
                }
            }
            // The bool result is ignored; failures surface only through LastError.
            DoFunction();
        }

        public void SetEditResManKeyList(ArrayList editResManKeyList)
        {
            this.editResManKeyList = editResManKeyList;
        }

        /// <summary>
        /// タブジャンプ
        /// </summary>
        /// <param name="item">本体プログラム詳細リストアイテム</param>
        /// <returns></returns>
        public virtual bool TagJump(VerifyResultItem item)
        {
            IEditViewManager viewMan = (IEditViewManager)(item.ViewManager);
            string viewManName = viewMan.ViewManagerName;

            ClientWindowManager windMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
            // A failed switch records the window manager's error, but the lookup below still runs.
            if (!windMan.ChangeView(viewManName))
            {
                lastError = windMan.LastError;
            }
            else
            {
                viewMan.CreateView().Select();
            }

			int gid = item.Gid;
			ICellInfo cell = viewMan.GetCellInfo(gid);
			// A hidden gate ends the jump with true, even if the view switch failed.
			if (!cell.Visible) {	// 非表示のゲートであればここで戻る
				return true;
			}

			// Success depends on activating the cell; on failure the view manager's own error code
			// is copied.
			bool flag = viewMan.SetActiveCell(cell.Col, cell.Row);
			if (!flag)
			{
				lastError = ((ILastError)viewMan).LastError;
			}

			return flag;
		}

        /// <summary>
        /// コンテキストメニュー割り当て
        /// </summary>
        /// <param name="contextMenuMan">コンテキストメニュー管理クラス</param>     
        public virtual void SetContextMenuManager(ContextMenuManager contextMenuMan)
        {
        	verifyResultDlg.SetContextMenuManager(contextMenuMan);
        }

        private int GetLastError(int errorCode)
        {
			// Adds this class's fixed offset; other classes use different offsets for the same
			// local codes.
			return errorCode + 402653184 + 9961472;
        }
        private void SetLastError(int errorCode)
        {
			lastError = GetLastError(errorCode);
        }

		/// <summary>
        /// メモリ開放
        /// </summary>  
        public virtual void MemoryRelease()
		{
            // Hands this whole instance to the library's release helper.
            MemoryRelease memRelease = new MEXE02CommonLib.MemoryRelease();
            memRelease.MemRelease(this);
		}
    }
}
