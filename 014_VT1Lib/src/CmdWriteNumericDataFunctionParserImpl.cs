/*
 * Builds a CmdWriteNumericDataFunctionImpl from a definition element that names its data manager
 * in the dataman attribute. SetDocument must run before Parse, since the document is passed to the
 * new function object and to the ParserUtil. Once the base parser has handled the element,
 * CheckSetLogic asks the function whether its logic is in place, and the function's error code is
 * copied here when it is not.
 */
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// 入力ウィンドウ付き　コマンド書き込み機能パーサークラス
    /// </summary>
    public class CmdWriteNumericDataFunctionParserImpl : Parser2Impl, IDocumentSetter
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

            // Only dataman is required; without it no function object is created and the previous
            // synthesisObject stays.
            if ( dataManName.Equals( "" ) )
            {
                SetLastError( ( int )ErrorCode.NoAttribute );
                return false;
            }

            // Reset only after the attribute check, so a rejected element keeps its NoAttribute
            // code.
            lastError = 0;
            this.synthesisObject = new CmdWriteNumericDataFunctionImpl( doc, dataManName );
            util = new ParserUtil( doc );

            bool res = base.Parse( element );

            if ( res )
            {
                // A parse that succeeded but gave the function no logic still returns false.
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
            // Example: errorCode 1 gives 0x18000000 + 0x00F10000 + 1 = 0x18F10001.
            return errorCode + 0x18000000 + 0x00F10000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
