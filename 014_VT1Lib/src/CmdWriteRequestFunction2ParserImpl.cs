/*
 * Builds a CmdWriteRequestFunction2Impl from a configuration element and registers it with gm as a
 * function under the keyname attribute. Parse requires keyname and onlinemodemanname and takes the
 * online mode manager from gm's properties. It creates the function object with that manager and
 * then lets the base parser process the element. Registration happens only after both the base
 * parse and the object's CheckSetLogic pass. A refused registration reports gm's own error code.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// オンラインにして書き込み処理後にオフラインに移行する処理の設定情報を解析するクラスです。
    /// </summary>
    public class CmdWriteRequestFunction2ParserImpl : VT1ParserImpl
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdWriteRequestFunction2ParserImpl()
        {
        }
        #endregion

        #region Parse メソッド
        /// <summary>
        /// 設定情報を解析します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析に成功したらTrueを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            string functionKey = element.GetAttribute("keyname");
            string onlineModeManName = element.GetAttribute("onlinemodemanname");

            if (functionKey.Equals("") || onlineModeManName.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }

            // A property that is not an IOnlineModeManager makes this cast throw
            // InvalidCastException. A null property value passes the cast and reaches the
            // constructor as null.
            IOnlineModeManager onlineModeMan
                = (IOnlineModeManager)this.gm.GetProperty(onlineModeManName);

            this.synthesisObject = new CmdWriteRequestFunction2Impl(onlineModeMan);
            // This parser builds a VT1ParserUtil from gm rather than from a document.
            this.util = new VT1ParserUtil(this.gm);

            // A base parse failure stops registration; the function is not added under keyname.
            if (base.Parse(element) == true)
            {
                // When no write logic was added during parsing, the object's 800 error is passed
                // on.
                if (((IAddLogic)(IFunction)this.synthesisObject).CheckSetLogic() == false)
                {
                    this.lastError = ((ILastError)(IFunction)this.synthesisObject).LastError;
                    return false;
                }
            }
            else
            {
                return false;
            }

            // The same object that GetParseSynsesisObject returns is the one registered with gm.
            bool sts = this.gm.AddFunction(functionKey,
                                           (IFunction)this.synthesisObject);
            if (sts == false)
            {
                this.lastError = ((ILastError)this.gm).LastError;
            }
            return sts;
        }
        #endregion

        #region GetParseSynsesisObject メソッド
        /// <summary>
        /// 設定したObjectを返します。
        /// </summary>
        /// <returns>成功した場合はシンセシスオブジェクト 失敗した場合は NULL</returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }
        #endregion

        #region エラー処理
        /// <summary>
        /// エラーコードに、自クラスのID情報を付加したエラーコードを算出します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>自クラスのID情報を付加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Uses ID 1018, while its function object uses 1019, so the two classes' codes differ
            // in the upper bits. Example: code 290 becomes 0x1BFA0122.
            return errorCode + 0x18000000 + (1018 << 16);
        }
        /// <summary>
        /// エラーを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        #endregion
    }
}
