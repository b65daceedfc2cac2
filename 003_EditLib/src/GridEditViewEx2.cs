/*
 * Behaves like GridEditViewEx but also handles text cells. After an Enter end it returns focus to
 * a text cell's text box as well as a value cell's numeric box, and it forwards key messages to
 * the active value cell or text cell. Its error codes are built with its own offset.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace EditLib
{
	/// <summary>
	/// GridEditViewEx2
	///
	/// 
	/// </summary>
	public class GridEditViewEx2 : GridEditViewEx
	{
		public GridEditViewEx2(GridEditViewManagerImpl viewMan, GridEditViewResourceManager viewResMan, GridEditViewDataManager viewDataMan, IEditDataManager dataMan)
			: base(viewMan, viewResMan, viewDataMan, dataMan)
		{
		}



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
							// With 10 grid rows, Enter on row 8 moves the cursor to row 9, and
							// SetTopRowNo runs when row 9 is past viewLines.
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
			// Keys are forwarded when a cell is active or edit mode is on. If edit mode is on with
			// no active cell, neither type test matches and the key is dropped.
			if (!(activeCellLogic == null && isEditMode == false))
			{
				if (activeCellLogic is ValueCellInfo)
				{
					ValueCellInfo vci = (ValueCellInfo)activeCellLogic;
					vci.SendKeyMessage(key);
				}
				
				// The two type tests are separate ifs, and an active cell of any other type
				// receives nothing.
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
			// The result is errorCode plus 136904704 (134217728 + 2686976); for example, 289
			// becomes 136904993.
			return errorCode + 134217728 + 2686976;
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
