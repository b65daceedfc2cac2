/*
 * Parses a dialogfunc element into a DialogFunctionImpl and registers it with the application
 * under the element's keyname attribute. SetApplication must run first, because Parse uses the
 * stored application both for registration and for the ParserUtil given to the base parser. After
 * the base parse succeeds, the function's CheckSetLogic confirms that a dialog manager was
 * attached. If none was, the function's error code becomes this parser's LastError.
 */
using System.Xml;
using MEXE02CommonLib;
namespace MEXE02
{
	/// <summary>
	///  ダイアログファンクションパーサクラス
	/// </summary>
	public class AppDialogFunctionParserImpl : DialogFunctionParserImpl, IApplicationSetter
	{
		protected IApplication app;
		/// <summary>
		///  コンストラクタ
		/// </summary>
		public AppDialogFunctionParserImpl()
		{
		}
		/// <summary>
		///  アプリケーションを設定するメソッド
		/// </summary>
		/// <param name="app">セットするアプリケーション</param>
		public void SetApplication(IApplication app)
		{
			this.app=app;
			xmlRootPath=app.XmlRootPath;
		}
		/// <summary>
		///  解析ルート要素のパーサを実装した、デリゲートメソッド
		/// </summary>
		/// <param name="element">解析を行うルート要素</param>
		public override bool Parse(XmlElement element)
		{
			lastError=0;
			if(element.Name!="dialogfunc")
			{
				SetLastError((int)DialogFunctionParserERROR.ROOT_ELEMENT_NAME);
				return false;
			}
			string key=element.GetAttribute("keyname");
			synthesisObject=new DialogFunctionImpl();
			app.AddFunction(key,(IFunction)synthesisObject);
			util=new ParserUtil(app);
			bool blret=base.Parse(element);
			if(blret)
			{
				blret=((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(blret==false)//IAddLogicのCheckSetLogicがFALSEだったら
				{
					lastError=((ILastError)((IFunction)synthesisObject)).LastError;
				}
			}
			return blret;
		}
		private int GetLastError(int errorCode)
		{
			// Adds only the PARSER_LEVEL.FORM offset to the raw code; no module offset is added
			// here.
			return (errorCode + (int)PARSER_LEVEL.FORM);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
