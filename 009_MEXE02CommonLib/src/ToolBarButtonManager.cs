using System.Collections;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ドキュメントごとのツールバーボタン状態（押下・有効）の管理クラス。
	/// ウィンドウがアクティブになると ToolBarManager に状態を設定する。
	/// </summary>
	public class ToolBarButtonManager : ILastError
	{
		protected IDocument doc = null;
		protected ToolBarManager toolBarMan = null;
		// ファンクションキー名 → bool[]{押下, 有効}
		protected Hashtable buttonStates = new Hashtable();
		protected int lastError = 0;

		public ToolBarButtonManager(IDocument doc, ToolBarManager toolBarMan)
		{
			this.doc = doc;
			this.toolBarMan = toolBarMan;
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// このドキュメントのボタン状態をツールバーに設定する。
		/// </summary>
		public virtual void SetToolBarButton()
		{
			toolBarMan.SetToolBarButton(doc, buttonStates);
		}

		/// <summary>
		/// ボタン状態を更新する。table はキー名 → bool[]{押下, 有効}。
		/// </summary>
		public virtual bool UpdateToolBarButtonItem2(Hashtable table)
		{
			lastError = 0;
			foreach(DictionaryEntry entry in table)
			{
				bool[] state = entry.Value as bool[];
				if(!(entry.Key is string) || state == null || state.Length != 2)
				{
					SetLastError(291);
					return false;
				}
				buttonStates[entry.Key] = new bool[] { state[0], state[1] };
			}
			Apply();
			return true;
		}

		/// <summary>
		/// ボタンの有効・無効だけを変更する（押下状態は保つ）。
		/// </summary>
		public virtual void SetButtonEnabled(string funcKey, bool isEnabled)
		{
			bool[] state = buttonStates[funcKey] as bool[];
			buttonStates[funcKey] = new bool[] { (state != null) && state[0], isEnabled };
			Apply();
		}

		// Only the document shown on the tool bar updates it at once; others apply on activation.
		protected void Apply()
		{
			if(toolBarMan.CurrentDocument == doc)
				SetToolBarButton();
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xD40000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
