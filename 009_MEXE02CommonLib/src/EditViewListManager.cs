/*
 * Registry of edit view managers by name, shared through the document. Names must be unique, and
 * lookups return null for unknown names. LastError holds the plain ErrorMessageManager code of the
 * last failed registration, without a class offset.
 */
using System.Collections;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 編集ビューマネージャの一覧(名前で引く)。ドキュメントのプロパティとして共有される
	/// </summary>
	public class EditViewListManager : ILastError
	{
		private Hashtable editViewManagerTable = new Hashtable();
		private int lastError;

		public EditViewListManager()
		{
		}

		/// <summary>
		/// 編集ビューマネージャを登録する。同じ名前は登録できない
		/// </summary>
		public bool AddEditViewManager(string name, IEditViewManager editViewManager)
		{
			lastError = 0;
			if (name == null || editViewManager == null)
			{
				// A null name or manager fails; an empty name is accepted as a key.
				SetLastError(ErrorMessageManager.XMLERROR_INVALID_ATTRIBUTE_VALUE);
				return false;
			}
			if (editViewManagerTable.ContainsKey(name))
			{
				// The first manager registered under a name is kept.
				SetLastError(ErrorMessageManager.MINOR_LOGIC_KEYNAME_ALREADY_EXIST);
				return false;
			}
			editViewManagerTable.Add(name, editViewManager);
			return true;
		}

		/// <summary>
		/// 名前で編集ビューマネージャを得る。なければ null
		/// </summary>
		public IEditViewManager GetEditViewManager(string name)
		{
			return (IEditViewManager)editViewManagerTable[name];
		}

		/// <summary>
		/// 登録された全編集ビューマネージャ（名前→マネージャ）
		/// </summary>
		public Hashtable GetEditViewManager()
		{
			// Returns the live table, so changes made through it skip the null and duplicate
			// checks.
			return editViewManagerTable;
		}

		public int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode;
		}
	}
}
