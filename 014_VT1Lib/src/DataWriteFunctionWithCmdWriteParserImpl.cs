/*
 * Parses the element that configures DataWriteFunctionWithCmdWriteImpl. It requires the keyname
 * and dataman attributes, builds the function from the document and the data manager name, and
 * then lets the base parse add the child logics to it. After a successful base parse, the
 * function's CheckSetLogic decides the result, and its error is copied on failure. The data
 * manager name is passed on as text and is not resolved here.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// コマンド書き込み付きデータ書き込みファンクションパーサ実装クラス
    /// </summary>
    public class DataWriteFunctionWithCmdWriteParserImpl :  VT1ParserImpl
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataWriteFunctionWithCmdWriteParserImpl(): base()
        {
         }

    //--------------------------------------------------
    // IParser2I(IParser2)の実装
    //--------------------------------------------------

        /// <summary>
        ///  パース処理メソッド
        /// </summary>
        /// <param name="element">解析対象XML文字列</param>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // 属性名の取得
            string keyName = element.GetAttribute(Xml.keyname);
            string dataManName = element.GetAttribute(Xml.dataman);

            // 属性が存在しない場合
            if (keyName.Equals("") || dataManName.Equals(""))
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }

            // gm serves as the document. The function must exist before base.Parse, which attaches
            // the child logics to it.
            synthesisObject = new DataWriteFunctionWithCmdWriteImpl(gm, dataManName);

            util = new VT1ParserUtil(gm);

            // タグの解析開始
            bool bRet = base.Parse(element);
            if (bRet)
            {
                //Function設定チェック
                bRet = ((IFunction)synthesisObject).CheckSetLogic();
                if (!bRet)
                {
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }
            return bRet;
        }

    //--------------------------------------------------
    // VT1ParserImplの実装
    //--------------------------------------------------
        /// <summary>
        /// パースで生成した合成オブジェクトの取得
        /// </summary>
        /// <returns>合成オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
                
        //--------------------------------------------------
        // エラーコード関連
        //--------------------------------------------------
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB
                + (int)StructUnit.Class.DATA_WRITE_FUNCTION_WITH_CMDWRITE_PARSER;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
            
    }
}
