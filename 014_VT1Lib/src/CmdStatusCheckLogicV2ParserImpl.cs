  /*
   * Reads a status-check command's XML configuration into a CmdStatusCheckLogicV2Impl. Parse
   * checks the keyname and viewman attributes, takes the "ProtocolManager" property and the named
   * view manager from gm, builds the synthesis object from them, and then hands the element to the
   * base parser. ParseCommandKey requires integer maxtrycount and waitstatus attributes and passes
   * the try count to that object, so the object has to exist before ParseCommandKey runs. Failures
   * are reported through lastError as codes tagged with this class's ID.
   */
  using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// StatusCheckLogicV2の設定情報を解析するクラスです。
    /// </summary>
    class CmdStatusCheckLogicV2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdStatusCheckLogicV2ParserImpl()
        {

        }
        #region ParseCommandKey メソッド
        /// <summary>
        /// 解析対象エレメントから、対象の属性を取得します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析が成功すればTrue、失敗すればFalse。</returns>
        protected override bool ParseCommandKey(XmlElement element)
        {
            // GetAttribute returns an empty string for a missing attribute, and int.TryParse
            // rejects it, so an absent value fails with 2562 just as a non-numeric one does.
            string maxTryCount = element.GetAttribute("maxtrycount");
            string waitStatus = element.GetAttribute("waitstatus");
            int tryCount;
            int status;
            if (!int.TryParse(maxTryCount, out tryCount) ||
                !int.TryParse(waitStatus, out status))
            {
                this.SetLastError(2562);
                return false;
            }

            ((CmdStatusCheckLogicV2Impl)this.synthesisObject).SetMaxTryCount(tryCount);
            
            // Once the try count is stored, the element goes on to the base ParseCommandKey, and
            // its result becomes this method's result.
            return base.ParseCommandKey(element);
        }
        #endregion
        #region Parse メソッド
        /// <summary>
        /// 対象のコンフィグXMLを解析し、生成したオブジェクトを格納します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析が成功すればTrue、失敗すればFalse。</returns>
        public override bool Parse(XmlElement element)
        {
            string keyName = element.GetAttribute("keyname");
            string viewMan = element.GetAttribute("viewman");
            if (keyName.Equals("") || viewMan.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            // Cleared only after the required attributes are present, so an early return still
            // carries its 290 code.
            this.lastError = 0;
            IProtocolManager proMan = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
            IViewManager viewManager = (IViewManager)this.gm.GetProperty(viewMan);
            // The constructor takes a ProtocolManager2Impl, so any other manager type fails here
            // with 393. A missing property also fails the is test.
            if ((proMan is ProtocolManager2Impl) == false || viewManager == null)
            {
                this.SetLastError(393);
                return false;
            }
            // Created before base.Parse because ParseCommandKey casts synthesisObject and needs it
            // to exist.
            this.synthesisObject = new CmdStatusCheckLogicV2Impl((ProtocolManager2Impl)proMan, viewManager);
            this.util = new ParserUtil(this.gm);
            return (base.Parse(element));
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
            // Example: 797 << 16 is 0x031D0000, so code 290 becomes 0x1B1D0122. The low 16 bits
            // keep the original code as long as it stays below 65536.
            return errorCode + 0x18000000 + (797 << 16);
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
