/*
 * Builds a CmdWriteMultiLogicImpl from a configuration element. Parse resolves the protocol
 * manager named by the protocol attribute, creates the function object with it, and lets the base
 * parser process the element. Each cmdkeyorder child goes to ParseCmdKeyOrder, which registers a
 * command key at its index. After the base parse, the object's CheckSetLogic must pass, and its
 * error code is passed on when it does not.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 複数コマンド書き込む処理情報の設定情報を解析するクラスです。
    /// </summary>
    public class CmdWriteMultiLogicParserImpl : VT1ParserImpl
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdWriteMultiLogicParserImpl()
        {
            // ParseElements Table setting.
            this.parseElementTable.Add("cmdkeyorder", new ParseElement(this.ParseCmdKeyOrder));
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

        #region Parse メソッド
        /// <summary>
        /// 設定情報を解析します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析に成功したらTrueを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            string _proMan = element.GetAttribute("protocol");
            // An empty or missing protocol attribute falls back to the property named
            // "ProtocolManager".
            string proMan = _proMan.Equals("") ? "ProtocolManager" : _proMan;
            // as yields null both for a missing property and for one that is not an
            // IProtocolManager, and both cases give 393.
            IProtocolManager prot = this.gm.GetProperty(proMan) as IProtocolManager;

            if (prot == null)
            {
                this.SetLastError(393);
                return false;
            }

            // Created before base.Parse so that ParseCmdKeyOrder can cast synthesisObject when a
            // cmdkeyorder element is handled.
            this.synthesisObject = new CmdWriteMultiLogicImpl(prot);
            this.util = new VT1ParserUtil(this.gm);

            // A failed base parse returns with whatever lastError the base or a handler set.
            if (base.Parse(element) == false)
            {
                return false;
            }
            if (((IAddLogic)this.synthesisObject).CheckSetLogic() == false)
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return false;
            }
            return true;
        }
        /// <summary>
        /// コマンドキーを解析し、処理順序を登録します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析に成功したらTrueを返します。</returns>
        protected virtual bool ParseCmdKeyOrder(XmlElement element)
        {
            // The key comes from the commandky attribute. Without it the key is empty and the
            // element fails with 290, as it does for a non-integer index.
            string key = element.GetAttribute("commandky");
            string _index = element.GetAttribute("index");
            int index;
            if (key.Equals("") || int.TryParse(_index, out index) == false)
            {
                this.SetLastError(290);
                return false;
            }
            // When AddCommandKey refuses the pair, the object's own error code is passed on.
            if (((CmdWriteMultiLogicImpl)this.synthesisObject).AddCommandKey(index, key) == false)
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return false;
            }
            return true;
        }
        #endregion

        #region エラー処理
        /// <summary>
        /// エラーを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        /// <summary>
        /// エラーコードに、自クラスのID情報を付加したエラーコードを算出します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>自クラスのID情報を付加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 921 << 16 is 0x03990000, so code 393 becomes 0x1B990189.
            return errorCode + 0x18000000 + (921 << 16);
        }
        #endregion
    }
}
