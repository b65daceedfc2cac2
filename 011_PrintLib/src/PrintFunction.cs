/*
 * Provides base classes for print functions that are defined in XML and registered into a
 * document. A parser subclass gets the document through SetDocument, holds its function in func,
 * and checks the element's keyname. It then registers the function under that key and only after
 * that runs ParserImpl's common tag parsing. The function base class runs DoFunction as a loop of
 * modal dialogs: each IPrintDialog is shown as a Form, and the loop follows its NextDialog until
 * one is null.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Printing;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// ﾌｧﾝｸｼｮﾝ登録用解析クラス用抽象クラス
	/// </summary>
	public abstract class BasicPrintFunctionParserImpl : ParserImpl, IDocumentSetter {
		protected IDocument				doc;
		protected BasicPrintFunctionImpl func;

		public BasicPrintFunctionParserImpl() {
		}
		public void SetDocument(IDocument doc) {
			this.doc     = doc;
			// SetDocument must come before Parse, which uses doc for registration and for the
			// ParserUtil.
			xmlRootPath  = doc.XmlRootPath;
		}


		public override bool Parse(XmlElement element) {
			string keyName = element.GetAttribute("keyname");
			//ｷｰ文字列指定必須
			if(keyName.Equals("")){
				SetLastError(290);
				return false;
			}
			//ﾌｧﾝｸｼｮﾝ登録
			bool res = doc.AddFunction(keyName, func);
			if(!res){
				SetLastError(392);
				return res;
			}
			//解析ﾕｰﾃｨﾘﾃｨ生成
			util	 = new ParserUtil(doc);
			//共通ﾀｸﾞ解析処理
			res		 = base.Parse(element);
			return res;
		}
		int GetLastError(int errorCode) {
			// Uses the same base as the other classes but a different second offset, so parser
			// codes stay apart from function codes.
			return (errorCode + 738197504 + 131072);
		}
		void SetLastError(int errorCode) {
			lastError   = GetLastError(errorCode);
		}
	}
	/// <summary>
	/// ﾌｧﾝｸｼｮﾝ共通抽象クラス
	/// </summary>
	public abstract class BasicPrintFunctionImpl : IFunction, IAddLogic, ILastError, IMemoryRelease {
		protected PrintManager			printMan;

		protected int					lastError;
		protected IPrintDialog			iprintDlg;
		bool breakOperation;
		protected MEXE02CommonLib.ErrorMessageManager errorMsgMan = MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager();

		public BasicPrintFunctionImpl(PrintManager printMan) {
			this.printMan   = printMan;
		}

		public bool AddLogic(string key, object o) {
			// Always refuses logic, and CheckSetLogic always reports none set.
			return false;
		}

		/// <summary>
		/// 処理段階ﾌﾗｸﾞﾌﾟﾛﾊﾟﾃｨ
		/// trueのときなにもしない
		/// falseのとき処理する
		/// </summary>
		public bool BreakOperation {
			get { return breakOperation;}
			set { breakOperation = value;}
		}

		public bool CheckSetLogic() {
			return false;
		}

		/// <summary>
		/// ﾌｧﾝｸｼｮﾝを実行します。
		/// </summary>
		/// <returns>失敗時falseを返す</returns>
		public virtual bool DoFunction() {
			while (iprintDlg != null) {
				((Form)iprintDlg).ShowDialog();
				IPrintDialog executeDialog = (IPrintDialog)iprintDlg;
				iprintDlg = executeDialog.NextDialog;
			}
			return true;
		}

		public int LastError {
			get {
				return lastError;
			}
		}
		int GetLastError(int errorCode) {
			return 738197504 + 65536 + errorCode;
		}
		void SetLastError(int errorCode) {
			lastError   = GetLastError(errorCode);
		}
		/// <summary>
		/// 記憶域開放命令
		/// </summary>
		public virtual void MemoryRelease() {
			MEXE02CommonLib.MemoryRelease insMemoryRelease  = new MEXE02CommonLib.MemoryRelease();
			insMemoryRelease.MemRelease(this);
		}
	}
}
