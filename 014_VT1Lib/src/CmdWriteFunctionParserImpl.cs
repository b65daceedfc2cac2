/*
 * Builds a CmdWriteFunctionImpl from a definition element whose dataman attribute names the data
 * manager. SetDocument must run before Parse, since the document is handed to the new function
 * object and to the ParserUtil. After the base parser handles the element, Parse fails unless a
 * write logic was attached to the function.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CmdWriteFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        #region IDocumentSetter メンバ

        /// <summary>
        /// Documentを設定する。
        /// </summary>
        /// <param name="doc">シーケンスを管理するドキュメントオブジェクト</param>
        public void SetDocument( IDocument doc )
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region IParser メンバ

        /// <summary>
        /// エレメントを解析する
        /// </summary>
        /// <param name="element">コントロールパネルエレメント</param>
        /// <returns>処理結果 true:正常終了　false:異常終了</returns>
        public override bool Parse( XmlElement element )
        {
            string dataManName = element.GetAttribute( "dataman" );

            // Only dataman is required here; keyname is not checked.
            if ( dataManName.Equals( "" ) )
            {
                SetLastError( ( int )ErrorCode.NoAttribute );
                return false;
            }

            // Reset after the attribute check, so an earlier error does not survive a successful
            // parse.
            lastError = 0;
            synthesisObject = new CmdWriteFunctionImpl( doc, dataManName );
            util = new ParserUtil( doc );

            bool res = base.Parse( element );

            if ( res )
            {
                // Fails when the element gave the function no logic, and copies the function's
                // error code.
                res = ( ( IAddLogic )( IFunction )synthesisObject ).CheckSetLogic();
                if ( !res )
                {
                    lastError = ( ( ILastError )synthesisObject ).LastError;
                }
            }

            return res;
        }

        /// <summary>生成したオブジェクトを返す</summary>
        /// <returns>登録データに対しての生成処理が完了したオブジェクトを返す</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #endregion

        private int GetLastError( int errorCode )
        {
            // Example: errorCode 1 gives 0x18000000 + 0x00130000 + 1 = 0x18130001.
            return errorCode + 0x18000000 + 0x00130000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
