/*
 * Produces a CreateDocumentLogic for the application. Each Parse call creates a new logic object
 * before the base parse runs. GetParseSynsesisObject returns the most recent one, or null before
 * the first Parse. SetApplication must run first, since Parse builds its ParserUtil on the stored
 * application.
 */
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	///  ドキュメントを生成するロジックを解析するクラス
	/// </summary>
	public class CreateDocumentLogicParserImpl: ParserImpl,IApplicationSetter
	{
		protected CreateDocumentLogic lgc;
		protected IApplication app;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public CreateDocumentLogicParserImpl()
		{
		}
		/// <summary>
		///  アプリケーションマネージャをセットするメソッド
		/// </summary>
		/// <param name="app">セットするアプリケーションマネージャ</param>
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
			lgc=new CreateDocumentLogic();
			util=new ParserUtil(app);
			return base.Parse(element);
		}
		/// <summary>
		///  IParserインターフェイスを実装するメソッド
		/// </summary>
		public override object GetParseSynsesisObject()
		{
			return lgc;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)PARSER_LEVEL.FORM + (int)MODULE_ID.CREATE_DOCUMENT_LOGIC_PARSER);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
