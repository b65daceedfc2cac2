/*
 * Builds a GridEditView3 on the first InitView and refreshes it on later calls, and includes the
 * parser that creates this manager from a createViewMan element. The parser builds the manager and
 * stores it in the document under its key name. It also registers the manager as a top-level view
 * manager when there is no parent, and adds it to the EditViewListManager named by the viewlistman
 * attribute. The first failing step stops parsing with lastError set.
 */
using System;
using System.Xml;

using MEXE02CommonLib;


namespace EditLib
{
	/// <summary>
	/// GridEditViewManager3Impl
	/// 
	/// </summary>
	public class GridEditViewManager3Impl : GridEditViewManagerExImpl
	{

		public GridEditViewManager3Impl(string viewManagerName, 
			IViewManager topViewMan, 
			GridEditViewResourceManager resMan, 
			GridEditViewDataManager viewDataMan, 
			IEditDataManager dataMan)
			: base(viewManagerName, topViewMan, resMan, viewDataMan, dataMan)
		{
		}


		#region Parser
		/// <summary>
		/// EditViewに利用しているビックバンによる更新処理
		/// InitViewの場合、どのGridEditView()を生成するように
		/// 実装する。
		/// </summary>
		/// <returns></returns>
		protected override bool InitView()
		{
			lastError = 0;

			// The replace table is refreshed on every InitView call, before the view is created or
			// updated.
			SetFixedReplaceTable();

			if (view == null)
			{
				isCreateView = true;

				// isCreateView is true only while the view is being built and wired to the window
				// manager, menu manager and error title code.
				view = new GridEditView3(this, resMan, viewDataMan, dataMan);
				ClientWindowManager clientWindowManager = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				view.SetClientWindowManager(clientWindowManager);
				ClientMenuManager menuMan = (ClientMenuManager)doc.GetProperty("ClientMenuManager");
				view.SetContextMenu(menuMan.GetContextMenu());
				view.AddErrorTitleCode(errorTitleCode);

				isCreateView = false;
			}
			else
			{
				// On later calls the view is updated only when isUpdate is set. A failed update
				// returns false with the view's error and leaves isUpdate set.
				if (isUpdate && !view.UpdateView())
				{
					lastError = view.LastError;
					return false;
				}
			}

			isUpdate = false;
			return true;
		}
		#endregion Parser

		/// <summary>
		/// The fixed texts take the unit words of the mechanism spec (also for the views of derived managers).
		/// </summary>
		protected void SetFixedReplaceTable()
		{
			// Only a GridEditViewResourceManager3 receives the table, and only when the document
			// holds a MechaSpecViewManager; otherwise nothing changes.
			if (resMan is GridEditViewResourceManager3)
			{
				IMechaSpecViewManager viewMan = (IMechaSpecViewManager)doc.GetProperty("MechaSpecViewManager");
				if (viewMan != null)
				{
					((GridEditViewResourceManager3)resMan).SetFixedColReplaceTable(viewMan.ReplaceWordRegex);
				}
			}
		}

		#region View
		/// <summary>
		/// GetLastError
		/// 最終エラー番号の取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// The result is errorCode plus 138870784 (134217728 + 4653056).
			return errorCode + 134217728 + 4653056;
		}

		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion View
	}

	#region XmlParser
	
    /// <summary>
	/// GridEditViewManager3Impl.definitionXMLの解析インタフェース実装
	/// GridEditView3Impl.xmlの解析を行う
	/// definitionXMLの「createViewMan」要素を処理する
	/// 
	/// 
	/// </summary>
	public class GridEditViewManager3ParserImpl : GridEditViewManagerParserImpl
	{
		/// <summary>
		/// Holds the manager built by the last ParseCreateViewMan that got past the viewlistman
		/// check. GetParseSynsesisObject returns null before then.
		/// </summary>
		protected GridEditViewManager3Impl i;

		public GridEditViewManager3ParserImpl()
		{
		}

		public override Object GetParseSynsesisObject()
		{
			return i;
		}




		/// <summary>
		/// createViewMan要素からGridEditViewManager3Implを生成する
		/// </summary>
		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager topViewMan = null;
			Object rm = null;
			Object vdm = null;
			Object dm = null;

			//  ビュー・マネージャ
			bool chk = util.GetViewObj(element, out topViewMan, out rm, out vdm, out dm);
			if (!chk)
			{
				this.lastError = util.LastError;
				return false;
			}

			string evlName = element.GetAttribute("viewlistman");
			// GetAttribute returns an empty string for a missing attribute, so a missing or empty
			// viewlistman fails with code 289, stored as 138936609.
			if (evlName.Equals(""))
			{
				//  EditViewListManager が指定されていない
				SetLastError(289);
				return false;
			}

			// GridEditViewManagerImpl コンストラクタ
            i = new GridEditViewManager3Impl(keyname, topViewMan, (GridEditViewResourceManager)rm, 
                (GridEditViewDataManager)vdm, (IEditDataManager)dm);
	        // The document and the error title code are set before the manager is stored anywhere.
	        i.SetDocument(doc);
	        i.AddErrorTitleCode(errorTitleCode);

			// MeDocument に追加する
			chk = doc.SetProperty(keyname, i);
			if (!chk)
			{
				this.lastError = ((ILastError)doc).LastError;
				return false;
			}

			// 親ビューがなかったら、MeDocumentに登録する
			if (topViewMan == null)
			{
				// A manager without a parent view manager is also registered as a top-level view
				// manager.
				chk = doc.AddViewManager(keyname, i);
				if (!chk)
				{
					this.lastError = ((ILastError)doc).LastError;
					return false;
				}
			}

			//  EditViewListManager に追加する
			Object elm = doc.GetProperty(evlName);
			// The list manager is looked up by the attribute value only after the manager has been
			// stored in the document. A missing list manager fails with code 393, stored as
			// 138936713.
			if (elm == null)
			{
				//  EditViewListManager が見つからない
				SetLastError(393);
				return false;
			}

			chk = ((EditViewListManager)elm).AddEditViewManager(keyname, i);
			if (!chk)
			{
				this.lastError = ((EditViewListManager)elm).LastError;
				return false;
			}

			return chk;
		}
        

		/// <summary>
		/// GetLastError
		/// 最終エラー番号の取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// The result is errorCode plus 138936320 (134217728 + 4718592).
			return errorCode + 134217728 + 4718592;
		}

		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

	}
	#endregion definitionXML
}
