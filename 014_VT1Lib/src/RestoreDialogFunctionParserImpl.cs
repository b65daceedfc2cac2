/*
 * Parses a restore-dialog function element into a RestoreDialogFunctionImpl and registers it as a
 * function under keyname. The function is built from an online mode manager and an axis bank info
 * manager taken from the document. The base parser then handles loadsubfunc and view children.
 * Each of these loads a parser class by assembly and class name, hands it the document, parses the
 * same element with it and attaches the resulting object to the function. Only after all children
 * are handled does Parse run the sub-function, logic and dialog view checks, in that order,
 * stopping at the first failure.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Reflection;
using System.Windows.Forms;

namespace VT1Lib
{
	public class RestoreDialogFunctionParserImpl:Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public RestoreDialogFunctionParserImpl()
		{
			parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
			parseElementTable.Add("view", new ParseElement(ParseView));
		}

		#region	IDocumentSetter メンバ

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion
		#region	IParser メンバ

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals("")) {
				// バージョン関数のキーネームがない
				SetLastError(290);
				return false;
			}
			string viewManName = element.GetAttribute("onlinemodemanname");
			// An absent attribute falls back to the default property name, so a bare element looks
			// up "OnlineModeManager" and "AxisBankInfoManager".
			viewManName = viewManName.Equals("") ? "OnlineModeManager"
					: viewManName;
			IOnlineModeManager onlineManager =
					doc.GetProperty(viewManName) as IOnlineModeManager;
			string axisBankManName = element.GetAttribute("axisbankman");
			axisBankManName = axisBankManName.Equals("") ? "AxisBankInfoManager"
						: axisBankManName;
			AxisBankInfoManagerImpl bankMan =
					doc.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;
			// Because of the as casts, a missing property and one of the wrong type both end here
			// with 393.
			if (onlineManager == null || bankMan == null) {
				// 取得できない
				SetLastError(393);
				return false;
			}
			// この関数を作る
			synthesisObject = new RestoreDialogFunctionImpl(
					onlineManager, bankMan);
			if (doc.AddFunction(keyName, (IFunction)synthesisObject) == false) {
				lastError =
					((ILastError)doc).LastError;
				return false;
			}
			// util must exist before the children are parsed, since ParseLoadSubFunc reads
			// util.LastError.
			util = new ParserUtil(doc);
			if (base.Parse(element) == false) {
				return false;
			}
			// 再帰呼び出し不整合の為置いた、呼び出しチェック
			if (((IAddSubFunc)synthesisObject).CheckSetSubFunc() == false) {
				lastError =
					((ILastError)synthesisObject).LastError;
				return false;
			}
			// ログによる整合性チェック
			if (((IAddLogic)synthesisObject).CheckSetLogic() == false) {
				lastError =
					((ILastError)synthesisObject).LastError;
				return false;
			}
			if (((RestoreDialogFunctionImpl)synthesisObject).CheckSetDialogView()
					== false) {
				lastError =
					((ILastError)synthesisObject).LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseView(XmlElement element)
		{
			string assName = element.GetAttribute("viewassembly");
			string className = element.GetAttribute("viewclass");
			object viewObject = null;
			object obj = AssemblyManager.GetInstance().CreateInstance(
					assName, className);
			if (obj == null) {
				// パーサーが見つからない
				SetLastError(256);
				return false;
			}
			bool ret = true;
			try {
				// The document is set before Parse so that a child parser that needs it has it
				// while parsing.
				if (obj is IDocumentSetter) {
					((IDocumentSetter)obj).SetDocument(doc);
				}
				if (((IParser)obj).Parse(element) == false) {
					lastError =
						((ILastError)(IParser)obj).LastError;
					return false;
				}
				viewObject = ((IParser)obj).GetParseSynsesisObject();
				// The function's SetDialogView decides the result. A failed cast inside the try,
				// such as a class that does not implement IParser, becomes 291.
				ret = ((RestoreDialogFunctionImpl)synthesisObject).
						SetDialogView(viewObject);
			} catch (Exception) {
				// 登録できない
				SetLastError(291);
				ret = false;
			}
			return ret;
		}

		protected virtual bool ParseLoadSubFunc(XmlElement element)
		{
			string assName = element.GetAttribute("subfuncassembly");
			string className = element.GetAttribute("subfuncclass");
			if (assName.Equals("") || className.Equals("")) {
				// 設定ファイルがおかしい
				SetLastError(290);
				return false;
			}
			object obj = AssemblyManager.GetInstance().CreateInstance(
					assName, className);
			if (obj == null) {
				// パーサーが見つからない
				SetLastError(256);
				return false;
			}
			object interpObject = null;
			try {
				if (obj is IDocumentSetter) {
					((IDocumentSetter)obj).SetDocument(doc);
				}
				if (((IParser)obj).Parse(element) == false) {
					// パースエラー
					lastError =
						((ILastError)(IParser)obj).LastError;
					return false;
				}
				interpObject = ((IParser)obj).GetParseSynsesisObject();
			} catch (Exception) {
				// 登録できない
				SetLastError(291);
				return false;
			}
			// A missing "breakoperation" means false. Any value other than true or false is
			// reported as error 290.
			string attribute = element.GetAttribute("breakoperation");
			// A child parser that returns a null object fails with util.LastError rather than with
			// the child's own error.
			if (interpObject != null) {
				if (attribute.Equals("")) {
					attribute = "false";
				}
				bool breakOperation;
				// bool.TryParse ignores case, so "True" or "FALSE" are accepted.
				if (!bool.TryParse(attribute, out breakOperation)) {
					SetLastError(290);
					return false;
				}
				((IFunction)(ISubFunction)interpObject).BreakOperation = breakOperation;
			} else {
				lastError = util.LastError;
				return false;
			}

			// The keyname is checked only after the child parser has run, so an empty keyname is
			// reported as 290 even when the sub-function parsed correctly.
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals("")) {
				// 設定ファイルがおかしい
				SetLastError(290);
				return false;
			}
			// A rejected sub-function leaves its error code in the function object, which is
			// copied here.
			if (((IAddSubFunc)synthesisObject).AddSubFunc(keyName,
					(ISubFunction)interpObject) == false) {
				lastError =
					((ILastError)synthesisObject).LastError;
				return false;
			}
			return true;
		}
		#endregion

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184
					+ 61865984;
		}
	}
}
