/*
 * When the base clear succeeds, also resets the undo/redo buffer and both modified flags,
 * refreshes the window title, marks the document as not savable and clears its serial. When the
 * base clear fails, none of this runs and the base's lastError stays.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	public class EditInitializeAllLogic : EditInitializeLogic
	{
		public EditInitializeAllLogic(IDocument doc)
			: base(doc)
		{
		}
		public override bool Initialize(string[] dataManList)
		{
			bool ret = base.Initialize(dataManList);

			if (ret)
			{
				// undo処理を行う
				dMan.ClearUndoRedoBuffer();

				// ダウンロード変更をクリアする
				dMan.ClearDownloadModify();

				// 保存変更をクリア
				dMan.ClearSaveModify();

				// タイトルを戻す
				((ClientWindowManager)doc.GetProperty("ClientWindowManager")).UpdateTitle();

				// IDocument.IsCanFileSaveをfalseにして保存不可状態とする。
				doc.IsCanFileSave = false;

				// ファイルパスをクリアする
				doc.ClearSerial();
			}

			return ret;
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0xB30000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
