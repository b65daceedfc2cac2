/*
 * On each full data update, rewrites the fixed header texts from the resource manager and then
 * refreshes every cell. It handles an Enter end and key forwarding for value cells and text cells
 * the same way GridEditViewEx2 does, and builds error codes with its own offset.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace EditLib
{
	/// <summary>
	/// GridEditViewEx3 
	///
	/// </summary>
	public class GridEditViewEx3 : GridEditViewEx
	{
		public GridEditViewEx3(GridEditViewManagerImpl viewMan, GridEditViewResourceManager viewResMan, GridEditViewDataManager viewDataMan, IEditDataManager dataMan)
			: base(viewMan, viewResMan, viewDataMan, dataMan)
		{
		}

		#region UpdateData
		/// <summary>
		/// UpdateData
		/// 
		/// </summary>
		protected override bool UpdateData()
		{
			viewController.SuspendLayout(true, true);
			// バックアップ復帰時などや
			// 初回表示時には列見出しが追加された結果もとに戻っているので
			// もしくは１度も列見出しが追加されていないので
			// ここで再度設定する
			int topLeftColumn = viewResMan.FixedRows > 0 ? 1 : 0;
			// Fixed-column labels go into row 0, shifted one column right when there is a fixed
			// row. With FixedRows 1 and FixedCols 2, GetFixedCol(0) and GetFixedCol(1) land in
			// cells (0,1) and (0,2).
			for (int count = 0; count < viewResMan.FixedCols; count++)
			{
				this.axMSFlexGrid1.set_TextMatrix(0, count + topLeftColumn, viewResMan.GetFixedCol(count));
			}

			// Fixed-row labels go into column 0, shifted one row down when there is a fixed
			// column. When both counts are nonzero, neither loop writes cell (0,0).
			topLeftColumn = viewResMan.FixedCols > 0 ? 1 : 0;
			for (int count = 0; count < viewResMan.FixedRows; count++)
			{
				this.axMSFlexGrid1.set_TextMatrix(count + topLeftColumn, 0, viewResMan.GetFixedRow(count));
			}

			// UpdateAllCell refreshes the data cells. On failure its error is copied to lastError,
			// and layout is resumed either way.
			bool ret = this.viewDataMan.UpdateAllCell(axMSFlexGrid1, viewController);

			if (!ret)
			{
				lastError = viewDataMan.LastError;
			}
			viewController.ResumeLayout();

			return ret;
		}

		#endregion UpdateData

		#region  virtual

		/// <summary>
		/// OnEndEditCell
		/// セルの編集が終了した
		/// </summary>
		/// <param name="cellInfoResult"></param>
		public override void OnEndEditCell(CellInfoResult cellInfoResult)
		{
			this.EndEdit();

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
						else if (activeCellLogic is TextCellInfo)
						{
							TextCellInfo vci = (TextCellInfo)activeCellLogic;
							vci.SetForcusToTextBox();
						}
					}
					else
					{	// 描画/非描画はStartEditで判定しているので、
						// EndEdit時にもう一度判定する必要はない

						// 下の行へカーソル移動
                        if (axMSFlexGrid1.Row < (axMSFlexGrid1.Rows - 1))
                        {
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


		/// <summary>
		/// キーメッセージ送信
		/// </summary>
		/// <param name="key"></param>
		protected override void SendKeyMessage(System.Windows.Forms.Keys key)
		{
			// Same forwarding rule as GridEditViewEx2: a key is dropped in edit mode with no
			// active cell, and also for an active cell that is neither a value cell nor a text
			// cell.
			if (!(activeCellLogic == null && isEditMode == false))
			{
				if (activeCellLogic is ValueCellInfo)
				{
					ValueCellInfo vci = (ValueCellInfo)activeCellLogic;
					vci.SendKeyMessage(key);
				}
				
				if (activeCellLogic is TextCellInfo)
				{
					TextCellInfo vci = (TextCellInfo)activeCellLogic;
					vci.SendKeyMessage(key);
				}
			}
		}

		/// <summary>
		/// GetLastError
		/// 最終エラー番号の取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// The result is errorCode plus 137297920 (134217728 + 3080192).
			return errorCode + 134217728 + 3080192;
		}

		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


	}
}
