/*
 * Parses a definition element into a CmdWriteLogic2 bound to one command key. The constructor
 * registers ParseGeneralCommand in the base handler table under generalcommand. Parse checks the
 * keyname attribute and then hands the element to the base parser. SetDocument must be called
 * first, since the document supplies the ProtocolManager and is passed to both parser utilities.
 * GetParseSynsesisObject returns the logic built by the last generalcommand element handled, or
 * null if none was handled.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CmdWriteLogic2ParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected VT1ParserUtil vt1Util;
        protected CmdWriteLogic2 cmdWriteLgc;

        public CmdWriteLogic2ParserImpl()
        {
            // The handler stored here is the only place this parser creates its logic object.
            this.parseElementTable.Add( "generalcommand", new ParseElement( ParseGeneralCommand ) );
        }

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
        /// 定義ファイルエレメントを解析する
        /// </summary>
        /// <param name="element">定義ファイルエレメント</param>
        /// <returns>処理結果 true:正常終了　false:異常終了</returns>
        public override bool Parse( XmlElement element )
        {
            // keyname must be present, though its value is not kept.
            if ( element.GetAttribute( "keyname" ).Equals( "" ) )
            {
                SetLastError( ( int )ErrorCode.NoAttribute );
                return false;
            }

            // Cleared after the keyname check so that a rejected element keeps its error code.
            lastError = 0;
            util = new ParserUtil( doc );

            return base.Parse( element );
        }

        /// <summary>生成したオブジェクトを返す</summary>
        /// <returns>登録データに対しての生成処理が完了したオブジェクトを返す</returns>
        public override object GetParseSynsesisObject()
        {
            return cmdWriteLgc;
        }

        #endregion

        /// <summary>
        /// 単コマンド指示エレメントを解析する
        /// </summary>
        /// <param name="element">単コマンド指示エレメント</param>
        /// <returns>処理結果 true:正常終了　false:異常終了</returns>
        protected virtual bool ParseGeneralCommand( XmlElement element )
        {
            try
            {
                string cmdName = element.GetAttribute( "commandky" );
                if ( cmdName.Equals( "" ) )
                {
                    SetLastError( ( int )ErrorCode.NoAttribute );
                    return false;
                }

                IProtocolManager man = ( IProtocolManager )doc.GetProperty( "ProtocolManager" );
                // The logic is created before the command's other settings are parsed, so it stays
                // in cmdWriteLgc even when the parse below fails.
                cmdWriteLgc = new CmdWriteLogic2( man, cmdName );

                VT1ParserUtil parserUtil = new VT1ParserUtil( doc );
                // VT1ParserUtil reads the element's command settings against the same protocol
                // manager; its own error code is copied on failure.
                bool res = parserUtil.ParseGeneralCommand( element, man );
                if ( !res )
                {
                    lastError = parserUtil.LastError;
                }
                return res;
            }
            catch
            {
                // Any exception, including a failed cast of the ProtocolManager property, is
                // reported with the NoAttribute code.
                SetLastError( ( int )ErrorCode.NoAttribute );
                return false;
            }
        }

        private int GetLastError( int errorCode )
        {
            // Example: errorCode 1 gives 0x18000000 + 0x00D00000 + 1 = 0x18D00001.
            return errorCode + 0x18000000 + 0x00D00000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
