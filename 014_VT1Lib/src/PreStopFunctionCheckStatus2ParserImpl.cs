/*
 * Builds a PreStopFunctionCheckStatus2Impl from an XML element. SetDocument must run before Parse,
 * since Parse reads the OnlineModeManager property from the stored document. The viewman attribute
 * names the client window manager the function checks against. After base.Parse handles the
 * children, CheckSetLogic confirms that the status logic was added.
 */
using System;

using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
    /// 2回のステータスによるプレストップ機能クラスパーサー実装クラス．<br/>
    /// </summary>
    /// <remarks>
    /// XML要素を解析して2回のステータスによるプレストップ機能クラスのインスタンスを生成する．<br/>
	/// </remarks>	
	public class PreStopFunctionCheckStatus2ParserImpl : Parser2Impl, IDocumentSetter
	{
		
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// ドキュメントをセットする．<br/>
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public virtual void SetDocument(IDocument doc)
		{
            this.doc = doc;
            // The root path is taken from the document for use by the base parser.
            this.XmlRootPath = doc.XmlRootPath;
		}

		#region IParser メンバ

		/// <summary>
		/// パース結果の構成オブジェクトを返す．<br/>
		/// </summary>
		/// <returns>構成オブジェクト</returns>
		public override Object GetParseSynsesisObject()
		{
            return this.synthesisObject;
		}

		/// <summary>
		/// パースを行う．<br/>
		/// </summary>
		/// <param name="element">親XmlElement</param>
		/// <returns>結果</returns>
		public override Boolean Parse(XmlElement element)
		{
			// 属性(クライアントウィンドウマネージャ定義キー名)
			string clientWinMan = element.GetAttribute("viewman");
			// viewman is required; an absent attribute reads as an empty string.
			if (clientWinMan.Equals(""))
			{
				this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
				return false;
			}

            IOnlineModeManager onlineModeMan =
                this.doc.GetProperty("OnlineModeManager") as IOnlineModeManager;
            // The as operator yields null for an object of another type, so a wrong type is
            // reported the same way as a missing manager: ONLINEMODEMMANAGER_NOT_FOUND.
            if (onlineModeMan == null)
            {
                this.SetLastError((int)VT1Lib.ErrorKind.ONLINEMODEMMANAGER_NOT_FOUND);
                return false;
            }
            this.synthesisObject
                = new PreStopFunctionCheckStatus2Impl(onlineModeMan, clientWinMan);	
			// ユーティリティオブジェクト．
			this.util = new ParserUtil(this.doc);

			// A failure in base.Parse returns with whatever error the base parser set.
			if (base.Parse(element) == false)
			{
				return false;
			}

			if (((IAddLogic)this.synthesisObject).CheckSetLogic() == false)
			{
				// The function's own LastError, including its LOGIC_CHECK_FAILED code, is copied
				// unchanged.
				this.lastError = ((ILastError)this.synthesisObject).LastError;
				return false;
			}

			return true;
		}

		#endregion

        /// <summary>
        /// ラストエラーをセットする．<br/>
        /// </summary>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// ラストエラーを取得する．<br/>
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ラストエラー</returns>
        private int GetLastError(int errorCode)
        {
            // The code is a sum of the VT1_PARSER and PRESTOP_CHECK_STATUS2_PARSER values and the
            // given error kind.
            return (int)VT1Lib.ErrorKind.VT1_PARSER 
                + (int)VT1Lib.ErrorKind.PRESTOP_CHECK_STATUS2_PARSER + errorCode;
        }
    }
}
