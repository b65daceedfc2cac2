/*
 * Builds a CmdWriteFunctionImpl from a definition element that carries both the keyname and the
 * dataman attribute. SetDocument must run before Parse, because the document is handed to the new
 * function object and to the ParserUtil. After the base parser handles the element, Parse fails
 * unless a write logic was attached to the function.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CmdWriteFunctionParserExImpl : Parser2Impl, IDocumentSetter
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
            string keyName = element.GetAttribute( "keyname" );
            string dataManName = element.GetAttribute( "dataman" );

            // keyname is only checked for presence; its value is not used here.
            if ( keyName.Equals( "" ) || dataManName.Equals( "" ) )
            {
                SetLastError( ( int )ErrorCode.NoAttribute );
                return false;
            }

            // Cleared only after the attribute check, so a rejected element keeps the error code
            // set just above.
            lastError = 0;
            this.synthesisObject = new CmdWriteFunctionImpl( doc, dataManName );
            util = new ParserUtil( doc );

            bool res = base.Parse( element );

            if ( res )
            {
                // When no logic was added, the function's NoLogic code is copied into this parser.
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
            // Example: errorCode 1 gives 0x18000000 + 0x00CF0000 + 1 = 0x18CF0001.
            return errorCode + 0x18000000 + 0x00CF0000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
