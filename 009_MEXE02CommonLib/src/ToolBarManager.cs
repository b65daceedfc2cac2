/*
 * Builds a frame window's toolbar from XML and sends button clicks to functions looked up by key
 * name. LoadButtons creates the buttons once and stores each key both in the button's Tag and in
 * buttonTable. ResetButton and the two SetToolBarButton overloads then set Enabled and Pushed as
 * the active document changes. The document overload also records that document in
 * currentDocument, and OnButtonClick reads the same field, so the state set last decides whether a
 * click goes to the active MDI child or to the application.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// フレームウィンドウのツールバー管理クラス。ボタンはファンクションのキー名を持ち、
	/// アクティブなドキュメントのファンクション、無ければアプリケーションのファンクションを実行する。
	/// </summary>
	public class ToolBarManager : ILastError
	{
		protected IApplication app = null;
		protected ToolBar toolBar = null;
		// ファンクションキー名 → ToolBarButton
		protected Hashtable buttonTable = new Hashtable();
		/// <summary>
		/// Set by SetToolBarButton(IDocument, Hashtable) and cleared by ResetButton; while it is
		/// null, clicks reach only application functions.
		/// </summary>
		protected IDocument currentDocument = null;
		protected int lastError = 0;

		public ToolBarManager(IApplication app, ToolBar toolBar)
		{
			this.app = app;
			this.toolBar = toolBar;
			toolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnButtonClick);
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// ボタンの状態を現在設定しているドキュメント（無ければ null）
		/// </summary>
		public IDocument CurrentDocument
		{
			get { return currentDocument; }
		}

		/// <summary>
		/// 要素の子 &lt;button keyname imageindex tooltip style&gt;（style="toggle" で押し込み式）と
		/// &lt;separator/&gt; をツールバーに追加する。
		/// </summary>
		public virtual bool LoadButtons(XmlElement element)
		{
			// Buttons added before a failure stay on the toolbar and in buttonTable; only the
			// false return and LastError report where loading stopped.
			lastError = 0;
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if(item == null)
					continue;
				ToolBarButton button = new ToolBarButton();
				if(item.Name == "separator")
				{
					// Separators get no key and never enter buttonTable, so the reset and state
					// methods never touch them.
					button.Style = ToolBarButtonStyle.Separator;
					toolBar.Buttons.Add(button);
					continue;
				}
				if(item.Name != "button")
					continue;
				string key = item.GetAttribute("keyname");
				// An empty keyname, or one already loaded by an earlier element or call, fails
				// with code 290.
				if(key.Equals("") || buttonTable.ContainsKey(key))
				{
					SetLastError(290);
					return false;
				}
				try
				{
					// A missing imageindex leaves the button's default image index; a non-numeric
					// one fails with 291.
					if(!item.GetAttribute("imageindex").Equals(""))
						button.ImageIndex = int.Parse(item.GetAttribute("imageindex"));
				}
				catch(FormatException)
				{
					SetLastError(291);
					return false;
				}
				button.ToolTipText = item.GetAttribute("tooltip");
				button.Text = item.GetAttribute("text");
				if(item.GetAttribute("style") == "toggle")
					button.Style = ToolBarButtonStyle.ToggleButton;
				// Tag carries the key so OnButtonClick can find the function without searching
				// buttonTable.
				button.Tag = key;
				toolBar.Buttons.Add(button);
				buttonTable.Add(key, button);
			}
			return true;
		}

		/// <summary>
		/// 全ボタンを無効・非押下にし、ドキュメントの設定を外す。
		/// </summary>
		public virtual void ResetButton()
		{
			currentDocument = null;
			foreach(ToolBarButton button in buttonTable.Values)
			{
				button.Pushed = false;
				button.Enabled = false;
			}
		}

		/// <summary>
		/// アプリケーションファンクションを持つボタンを有効にする。
		/// </summary>
		public virtual void SetToolBarButton()
		{
			// This only enables buttons; a button without an application function keeps its
			// previous state, so call ResetButton first to start clean.
			foreach(DictionaryEntry entry in buttonTable)
			{
				if(app.GetFunction((string)entry.Key) != null)
					((ToolBarButton)entry.Value).Enabled = true;
			}
		}

		/// <summary>
		/// ドキュメントのボタン状態を設定する。states はキー名 → bool[]{押下, 有効}。
		/// 状態の無いドキュメントファンクションのボタンは有効にする。
		/// </summary>
		public virtual void SetToolBarButton(IDocument doc, Hashtable states)
		{
			currentDocument = doc;
			foreach(DictionaryEntry entry in buttonTable)
			{
				string key = (string)entry.Key;
				ToolBarButton button = (ToolBarButton)entry.Value;
				// Example: for a document function key with states[key] = {true, false}, the
				// button shows pushed but disabled; with no entry for the key, it is enabled and
				// not pushed.
				if(doc.GetFunction(key) != null)
				{
					bool[] state = states[key] as bool[];
					button.Pushed = (state != null) && state[0];
					button.Enabled = (state == null) || state[1];
				}
				else
				{
					// Keys the document lacks fall back to the application function, enabled only
					// if one exists.
					button.Pushed = false;
					button.Enabled = (app.GetFunction(key) != null);
				}
			}
		}

		protected virtual void OnButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Buttons without a string Tag are ignored.
			string key = e.Button.Tag as string;
			if(key == null)
				return;
			// Document functions go through the active client window, like its own menu commands.
			if(currentDocument != null && currentDocument.GetFunction(key) != null)
			{
				// FrameWindow is cast to Form here. If the active MDI child does not implement
				// IFunctionEventReceiver, control falls through to the application function with
				// the same key.
				IFunctionEventReceiver receiver = ((Form)app.FrameWindow).ActiveMdiChild as IFunctionEventReceiver;
				if(receiver != null)
				{
					receiver.NotifyFunctionEvent(key);
					return;
				}
			}
			IFunction function = app.GetFunction(key);
			if(function != null)
				function.DoFunction();
		}

		private int GetLastError(int errorCode)
		{
			// Example: code 290 becomes 0xD30000 + 290, which keeps this class's codes in their
			// own range.
			return errorCode + 0xD30000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
