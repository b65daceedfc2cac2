/*
 * Builds a column-width logic from an XML element and registers it with the view data manager that
 * the vdataman attribute names as a document property, under the keyname attribute. SetDocument
 * must run before Parse. The logic also gets a registry item built from the system's registry type
 * name and the manager's function name, which later decides where widths are saved.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

/// @file
/// @brief カラム表示管理クラス用の解析クラス関連のソースファイルです。

namespace EditLib
{
	/// @brief カラム表示管理クラスの解析を行います。
	public class ColumnsCtrlViewLogicParserImpl : ParserImpl,
												  IDocumentSetter
	{
		//==============================
		// フィールド
		//==============================
		/// @brief ドキュメントインスタンス
		protected IDocument doc;
		/// @brief カラム表示管理クラスのインスタンス
		protected ColumnsCtrlViewLogicImpl colViewLgc;

		//==============================
		// メソッド
		//==============================
		/// @copydoc IDocumentSetter::SetDocument()
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		/// @copydoc ParserImpl::Parse()
		public override bool Parse(XmlElement element)
		{
			string strKey = element.GetAttribute("keyname");
			string strVDataMan = element.GetAttribute("vdataman");
			// GetAttribute returns an empty string for an absent attribute, so a missing attribute
			// and an empty one are treated alike.
			if (strKey.Equals("") || strVDataMan.Equals(""))
			{
				SetLastError((int)EDIT_ERROR.COLUMNS_VIEW_LOGIC_MISSING_SETTING);
				return false;
			}

			// The cast throws if the named property is not a GridEditViewDataManager.
			GridEditViewDataManager VDataMan
				= (GridEditViewDataManager)doc.GetProperty(strVDataMan);
			colViewLgc = new ColumnsCtrlViewLogicImpl(VDataMan);
			VDataMan.AddLogic(strKey, colViewLgc);
			string strGroup
				= doc.GetSystem().RegTypeName;
			string strFuncName = VDataMan.FuncName;
			RegistryItem regItem
				= new RegistryItem(strGroup, (ModeManager)null, strFuncName, "ColumnWidth");

			bool bRet;
			bRet = colViewLgc.AddRegistryItem(regItem);
			// AddRegistryItem as shown always returns true, so Parse succeeds once both attributes
			// are present.
			if (bRet == false)
				lastError = colViewLgc.LastError;

			return bRet;
		}

		/// @copydoc ILogicParser::GetParserObject()
		public override object GetParseSynsesisObject()
		{
			return colViewLgc; 
		}

		//==============================
		// エラー関連
		//==============================
		/// @brief 共通機能内でのエラーコード返却処理です。
		/// @param[in] errorCode エラーコード
		/// @return エラーコード
		private int GetLastError(int errorCode)
		{
			return errorCode + 134217728
							 + 1179648;
		}
		/// @brief 共通機能内でのエラーコードのセット処理です。
		/// @param[in] errorCode エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
