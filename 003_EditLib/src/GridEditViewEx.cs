/*
 * Handles editing for an MSFlexGrid-based view. StartEdit and EndEdit each take the view manager's
 * mutex and switch between normal mode and edit mode through the active CellInfo. A grid scroll, a
 * finished cell or FinishEditing ends the edit and then runs the other panel's function. Data
 * updates that arrive while a cell is being edited are only flagged in isUpdate, and EndEdit
 * applies them later. Calls from other threads are marshalled onto the control's thread before the
 * grid is touched.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace EditLib
{
	/// <summary>
	/// GridEditViewEx 
	///
	/// </summary>
	public class GridEditViewEx : GridEditView
	{
		public GridEditViewEx(GridEditViewManagerImpl viewMan, GridEditViewResourceManager viewResMan, GridEditViewDataManager viewDataMan, IEditDataManager dataMan)
			: base(viewMan, viewResMan, viewDataMan, dataMan)
		{
			// Scrolling is routed to OnAxMSFlexGrid1Scroll, so a scroll ends any cell edit and
			// then runs the other panel's function.
			axMSFlexGrid1.Scroll += new System.EventHandler(this.OnAxMSFlexGrid1Scroll);
		}

		#region RowColChangeTrap
    
		/// <summary>
		/// OnAxMSFlexGrid1RowColChange
		/// このメソッドをオーバーライドする
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnAxMSFlexGrid1RowColChange(object sender, System.EventArgs e)
		{
			// chkInit stays false until the view is initialized.
			// GridEditViewEx3WithCopyAndMultiFixedImpl sets it near the end of InitializeView, so
			// moves during setup are ignored.
			if (!chkInit)
				return;

			// While Redraw is off, a row or column move shows no tooltip and runs no function.
			if (axMSFlexGrid1.Redraw == false)
			{
				return;
			}

			// ToolTip表示
			base.SetToolTip();

			// The grid's control name is used as the function key, so the function registered
			// under that name runs on every cell move. Errors are recorded but not sent to
			// ErrorNotify, because errorNotifyCheck is false.
			this.LoadDoFunction(((Control)axMSFlexGrid1).Name, false, axMSFlexGrid1);

		}

		/// <summary>
		/// Runs the function for each string key in list order. Entries that are not strings are
		/// skipped, and a failing function does not stop later ones. LoadDoFunction only records
		/// lastError while it is 0, so the first failure's code is the one kept.
		/// </summary>
		public virtual void DoInnerFunction(ArrayList keynameList)
		{
			System.Collections.IEnumerator ienum = keynameList.GetEnumerator();
			while (ienum.MoveNext())
			{
				object content = ienum.Current;
				if (content is System.String)
				{
					// 各機能を動作させる
					this.LoadDoFunction((string)content, false, axMSFlexGrid1);
				}
			}

		}
    
		#endregion
        
		#region Define  Func
    
        /// <summary>
        /// セル編集開始
        /// 
        /// セルの編集を開始する
        /// </summary>
        /// <param name="key"></param>
		protected override void StartEdit(System.Windows.Forms.Keys key)
		{
			// The last error is cleared so that only errors from this attempt are reported.
			lastError = 0;
				
			// While the client window manager reports a communication check, editing is refused
			// with code 4272, which SetLastError turns into 4272 + 134217728 + 2162688 =
			// 136384688.
			if (clientWinMan.IsCommuCheck)
			{
				SetLastError(4272);
				errorMessageManager.SetError(lastError, MessageBoxButtons.OK);
				return;
			}

			// Editing runs under the view manager's mutex. When it cannot be taken, the manager's
			// error is shown under code 2816 and no cell enters edit mode.
			if (!((GridEditViewManagerExImpl)viewMan).GetMutex())
			{
				lastError = ((GridEditViewManagerExImpl)viewMan).LastError;
				errorMessageManager.SetError(2816, lastError, MessageBoxButtons.OK);
			}
            // 編集中でなければ
            else if (!isEditMode && !editstart)
            {
				// editstart marks a start in progress, so a second StartEdit that arrives
				// meanwhile skips this block.
				editstart = true;
                // ビュー行（スクロール状態の行位置）を
                // データ行に変換する
                int row = axMSFlexGrid1.Row - axMSFlexGrid1.FixedRows;
                // Grid positions include the fixed header rows and columns. For example, with one
                // fixed row and one fixed column, grid cell (Row 3, Col 2) is data cell (row 2,
                // col 1), the form GetCellObject expects.
                int col = axMSFlexGrid1.Col - axMSFlexGrid1.FixedCols;

                // 現在のセル位置からCellInfoを取得
                CellInfo info = (CellInfo)viewDataMan.GetCellObject(col, row);
                // A null CellInfo means nothing is edited at this position; the mutex is released
                // below.
                if (info != null)
                {
                    // A disabled cell releases the mutex and returns at once, leaving edit mode
                    // off.
                    if ( info.Enable == false )
                    {
						((GridEditViewManagerExImpl)viewMan).ReleaseMutex();
						editstart = false;
						return;
                    }
                    //  セルの編集を開始する
                    activeCellLogic = info;

                    // BeginEdit receives endEditCell, through which the cell later reports its
                    // result to OnEndEditCell. On failure the cell's error is shown and
                    // activeCellLogic is cleared, so the view stays out of edit mode.
                    if (!activeCellLogic.BeginEdit(axMSFlexGrid1, key, endEditCell))
                    {
                        lastError = activeCellLogic.LastError;
                        errorMessageManager.SetError(lastError, MessageBoxButtons.OK);

                        activeCellLogic = null;
                    }
                    else
                    {
                        // isEditMode stays true until EndEdit. Until then UpdateViewCore only sets
                        // isUpdate instead of updating.
                        isEditMode = true;
                    }
                }
            }

			((GridEditViewManagerExImpl)viewMan).ReleaseMutex();
			// editstart is cleared on every path that reaches here, whether or not editing began.
			editstart = false;

        }


        /// <summary>
        /// セル編集終了
        /// 
        /// セルの編集を終了する。
        /// 更新中であった場合、更新を開始する
        /// </summary>
		protected override void EndEdit()
		{
			// EndEdit takes the same mutex as StartEdit. If it cannot be taken, the error is shown
			// under code 2816 and the edit state is left as it was.
			if (!((GridEditViewManagerExImpl)viewMan).GetMutex())
			{
				lastError = viewMan.LastError;
				errorMessageManager.SetError(2816, lastError, MessageBoxButtons.OK);
			}
			else
			{
				// 編集中なら
				if (isEditMode)
				{
					if (activeCellLogic != null)
					{
						// 編集終了
						if (!activeCellLogic.EndEdit())
						{
							// A false EndEdit whose LastError is 0 is not reported; only a nonzero
							// cell error is shown.
							if (activeCellLogic.LastError != 0)
							{
								lastError = activeCellLogic.LastError;
								// A title code is shifted by this class's offset before being
								// shown with the cell's error; for example, title code 5 becomes 5
								// + 134217728 + 2162688 = 136380421.
								if (errorTitleCode != 0)
								{
									errorMessageManager.SetError(GetLastError(errorTitleCode), lastError, MessageBoxButtons.OK);
								}
								else
								{
									errorMessageManager.SetError(lastError, MessageBoxButtons.OK);
								}

								// Errors that the data manager classes as port errors are also
								// passed to the view manager's ErrorNotify.
								if (((DataManagerBaseImpl)dataMan).CheckPortError(lastError))
								{
									viewMan.ErrorNotify(lastError);
								}
							}
						}

						// The active cell is dropped even when ending failed, so the next
						// StartEdit looks up a fresh CellInfo.
						activeCellLogic = null;
					}

					isEditMode = false;
				}

				// 更新が必要なら更新
				if (isUpdate)
				{
					// An update requested during editing (isUpdate set by UpdateViewCore) is
					// applied now that edit mode is off.
					UpdateView();
				}
			}

			((GridEditViewManagerExImpl)viewMan).ReleaseMutex();
		}


		/// <summary>
		/// LoadDoFunction
		/// 
		/// 機能を実行する
		/// </summary>
		/// <returns></returns>
		protected virtual bool LoadDoFunction(string key, bool errorNotifyCheck, Control ctl)
		{
			// The key is looked up in the data manager's function table. Only an IFunctionPrm
			// result is run; anything else, including null, returns true.
			object obj = ((DataManagerBaseImpl)dataMan).GetFunction(key);
			if (obj is IFunctionPrm)
			{
                IFunctionPrm func = (IFunctionPrm)obj;
                bool chk = func.DoFunction(ctl);
                if (!chk)
                {
					// lastError is only filled while it is still 0, so the first error since it
					// was last cleared is kept.
					if (lastError == 0)
					{
                        lastError = ((ILastError)func).LastError;
					}
                    // Port errors go to ErrorNotify only when the caller asks for it; both callers
                    // in this class pass false.
                    if (errorNotifyCheck &&
                        ((DataManagerBaseImpl)dataMan).CheckPortError(((ILastError)func).LastError))
                    {
						viewMan.ErrorNotify(((ILastError)func).LastError);
                    }
                }
                return chk;
            }
			// MouseClickのtypeがFunctionではない場合、
			// preProcessorで実行されるので
			// ここに到達することはない。
			return true;
		}

		#endregion Define  Func


		#region  virtual

		/// <summary>
		/// FinishEditing
		/// ビューの編集（モード）を終了させる
		/// 
		/// </summary>
		public override void FinishEditing()
		{
			// Edit mode is ended first, and then the view manager runs the other panel's function.
			this.EndEdit();

			((GridEditViewManagerExImpl)viewMan).RunOtherPanelFunction();
		}


		/// <summary>
		/// OnEndEditCell
		/// セルの編集が終了した
		/// </summary>
		/// <param name="cellInfoResult"></param>
		public override void OnEndEditCell(CellInfoResult cellInfoResult)
		{
			this.EndEdit();

			// EndEdit has already run, so activeCellLogic is still set only if EndEdit did not
			// clear it, that is, when the mutex was not obtained or the view was not in edit mode.
			switch (cellInfoResult)
			{
				//	Enter終了
				case CellInfoResult.Enter:
				{
					// 即時実行機能の起動
					if (activeCellLogic != null)
					{
						if (activeCellLogic is ValueCellInfo)
						{
							ValueCellInfo vci = (ValueCellInfo)activeCellLogic;
							vci.SetForcusToNumericUpDown();
						}
					}
					else
					{	// 描画/非描画はStartEditで判定しているので、
						// EndEdit時にもう一度判定する必要はない

						// 下の行へカーソル移動
                        if (axMSFlexGrid1.Row < (axMSFlexGrid1.Rows - 1))
                        {
							// With 10 grid rows, Enter on row 8 moves to row 9, while Enter on row
							// 9 (the last row) runs the other panel's function instead. When the
							// new row is past viewLines, SetTopRowNo is called.
							axMSFlexGrid1.Row = axMSFlexGrid1.Row + 1;
							if (this.axMSFlexGrid1.Row > this.viewLines)
							{
								this.SetTopRowNo();
							}
                        }			
						else
						{
							// 機能実行中に対応
							((GridEditViewManagerExImpl)viewMan).RunOtherPanelFunction();
						}

					}
					break;
				}
                    //  Esq終了
                case CellInfoResult.Leave:
				{
					// 機能実行中に対応
					((GridEditViewManagerExImpl)viewMan).RunOtherPanelFunction();
					break;
				}
				
                    // テキストボックスの場合
                case CellInfoResult.UpDown:
					// The up/down, left/right and page key results need no step beyond the EndEdit
					// above.
					break;

                    // テキストボックスの場合
                case CellInfoResult.LeftRight:
					break;

                    // テキストボックスの場合
                case CellInfoResult.PageUpDown:
					break;
			}
		}
		#endregion virtual


		#region VScrollBarOperationCatcher
		/// <summary>
		/// OnAxMSFlexGrid1Scroll 
		/// EndEdit/isEditModeを遷移させたいので
		/// イベントの引数で判定しているのをやめた
		/// 
		/// スクロールバーが移動された際の動作部分
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnAxMSFlexGrid1Scroll(object sender, System.EventArgs e)
		{
			// A scroll ends any cell edit, which also applies a pending update, before the other
			// panel's function runs.
			EndEdit();

			// 機能実行中に対応
			((GridEditViewManagerExImpl)viewMan).RunOtherPanelFunction();
		}
		#endregion VScrollBarOperationCatcher

		#region UpdateData
		/// <summary>
		/// UpdateView
		/// 編集中かチェックして、更新を行う
		/// </summary>
		public virtual bool UpdateView(int row,uint[] col)
		{
			bool ret = true;

			// When called from a thread other than the control's, the update is marshalled with
			// Invoke. Invoke blocks until UpdateViewCore has run on the control's thread and then
			// returns its bool.
			if (this.InvokeRequired)
			{
				object[] args = new object[]{row,col};
				UpdateViewDelegateEx del = new UpdateViewDelegateEx(this.UpdateViewCore);
				ret = (bool)this.Invoke(del, args);
			}
			else
			{
				ret = this.UpdateViewCore(row,col);
			}

			return ret;
		}

		/// <summary>
		/// UpdateViewCore
		/// 編集中かチェックして、更新を行う
		/// コントロールの親子関係が複雑になると、現状ではこの関数が複数回呼ばれるのだが、
		/// 何回も呼ばれても平気な処理にしている
		/// </summary>
		protected virtual bool UpdateViewCore(int row,uint[] col)
		{
			// While editing, the update is only flagged and true is returned, and EndEdit later
			// calls UpdateView(). Repeated calls during editing just set the flag again, so extra
			// calls do no harm.
			bool ret = true;
			// 編集中なら
			if (isEditMode)
			{
				isUpdate = true;
			}
			else
			{
				// 更新処理
				ret = this.UpdateData(row,col);
				// isUpdate is cleared even when UpdateData fails; the failure is left in
				// lastError.
				isUpdate = false;
			}
			return ret;
			
		}


		/// <summary>
		/// UpdateData
		/// 
		/// </summary>
		protected virtual bool UpdateData(int row,uint[] col)
		{
			// Layout is suspended around the partial cell update and resumed even when the update
			// fails.
			viewController.SuspendLayout(true, true);
			bool ret = this.viewDataMan.UpdatePartsCell(axMSFlexGrid1, viewController, row,col);
			if (!ret)
			{
				lastError = viewDataMan.LastError;
			}
			viewController.ResumeLayout();

			return ret;
		}


		#endregion UpdateData

		/// <summary>
		/// GetLastError
		/// 最終エラー番号の取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// The result is errorCode plus a fixed 136380416 (134217728 + 2162688); each class in
			// these files adds its own second term.
			return errorCode + 134217728 + 2162688;
		}

		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


		#region グリッドへのイベント結合
		/// <summary>
		/// Has the same signature as UpdateViewCore, so UpdateView can pass it to Invoke.
		/// </summary>
		private delegate bool UpdateViewDelegateEx(int row,uint[] col);		

		#endregion グリッドへのイベント結合

	}
}
