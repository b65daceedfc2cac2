/*
 * Builds a PreStopFunctionCheckStatusImpl from XML using the OnlineModeManager registered in the
 * document. SetDocument must be called first. Parse fetches the manager, creates the function,
 * lets base.Parse handle the children, then requires CheckSetLogic to succeed.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// プレストップ機能クラスパーサー実装クラス． <br/>
	/// </summary>
	/// <remarks>
	/// XML要素を解析してプレストップ機能クラスのインスタンスを生成する．<br/>
	/// </remarks>
	public class PreStopFunctionCheckStatusParserImpl : Parser2Impl, IDocumentSetter
	{
		private IDocument doc;

		#region IParser メンバ
		/// <summary>
		/// パースを行う．
		/// </summary>
		/// <param name="element">親XmlElement</param>
		/// <returns>結果</returns>
		public override Boolean Parse(XmlElement element)
		{
			// The explicit cast throws InvalidCastException for an object of another type; only
			// null is reported as ONLINEMODEMMANAGER_NOT_FOUND.
			IOnlineModeManager onlineModeMan = (IOnlineModeManager)this.doc.GetProperty("OnlineModeManager");
			if (onlineModeMan == null)
			{
				this.SetLastError((int)VT1Lib.ErrorKind.ONLINEMODEMMANAGER_NOT_FOUND);
				return false;
			}
			// Reset only after the manager is found; on a failed lookup the method has already
			// returned with its own code.
			this.lastError = 0;

			this.synthesisObject = new PreStopFunctionCheckStatusImpl(onlineModeMan);

			// ユーティリティオブジェクト．
			this.util = new ParserUtil(this.doc);

			bool ret = base.Parse(element);
			if (ret == true)
			{
                // A false result copies the function's LastError.
                ret = ((IFunction)this.synthesisObject).CheckSetLogic();
				if (ret == false)
				{
                    this.lastError = ((IFunction)this.synthesisObject).LastError;
				}
			}
			return ret;
		}

		/// <summary>
		/// 解析済みの構成オブジェクトを返す．
		/// </summary>
		/// <returns>構成オブジェクト</returns>
		public override Object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}
		#endregion
        #region private method
        /// <summary>
        /// エラーコードを求める．<br/>
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private int GetLastError(int errorCode)
        {
            // The code is a sum of the given error kind and the VT1_PARSER and
            // PRESTOP_CHECK_STATUS_PARSER values.
            return errorCode + (int)VT1Lib.ErrorKind.VT1_PARSER 
                + (int)VT1Lib.ErrorKind.PRESTOP_CHECK_STATUS_PARSER;
        }
        /// <summary>
        /// エラーコードを登録する．<br/>
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
        #region IDocumentSetter メンバ
        /// <summary>
        /// Documentを登録する．<br/>
        /// </summary>
        public void SetDocument(IDocument doc)
		{
			this.doc = doc;
            // The root path is taken from the document for use by the base parser.
            this.xmlRootPath = doc.XmlRootPath;
		}
        #endregion
    }
}
