/*
 * Parses a start-function element into an ExMonitorStartFunctionWithDataReadingImpl bound to a
 * data manager looked up in the document. SetDocument must run before Parse, because both the data
 * manager lookup and the ParserUtil use the stored document.
 */
using System;
using System.Xml;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ExMonitorStartFunctionWithDataReadingParserImpl の概要の説明です。
	/// </summary>
	public class ExMonitorStartFunctionWithDataReadingParserImpl : VT1ParserImpl, IDocumentSetter
	{
        protected IDocument doc;

		public ExMonitorStartFunctionWithDataReadingParserImpl()
		{
		}

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

		/// <summary>
		/// 外部に依存しないスタートファンクションの構文解析をするメソッドです。
		/// 解析したデータは DataMan フィールドに格納します。
		/// </summary>
		/// <param name="element">条件解析をルートとしたエレメント</param>
		/// <returns>解析に成功した場合はtrueを返す。</returns>
		public override bool Parse( XmlElement element )
		{
			//この構文解析で使用するフィールドを初期化する。
			lastError = 0;

            // The dataman attribute names the document property that holds the data manager; a
            // missing attribute stops the parse before anything is created.
            string datamanKey = element.GetAttribute("dataman");
            if (datamanKey.Equals(""))
            {
                SetLastError((int)ParseMessage.Parse_属性要素ない);
                return false;
            }

            // The property must be a BasicDataManager, or the cast throws InvalidCastException.
            BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(datamanKey);
			synthesisObject = new ExMonitorStartFunctionWithDataReadingImpl(dataMan);
			util = new ParserUtil(doc);

			//外部ロジックへの参照
			bool retVal = base.Parse( element );
			if( retVal )
			{
				// After a successful base parse, the new object checks its own logic settings, and
				// on failure its error replaces lastError.
				retVal = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic();
				if( !retVal )
				{
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}

			return retVal;
		}

		public override Object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

        private int GetLastError(int errorCode)
        {
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.外部情報のモニター開始機能パーサー;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
