/*
 * Builds an UploadLogicV2Impl from a "loadlogic" element and links it to a version control object.
 * The constructor registers ParseVersionControl under "versioncontrol" in parseElementTable. Parse
 * creates the logic before calling base.Parse, so that handler finds synthesisObject already set.
 * After a successful parse, CheckSetLogic must pass, or its error code becomes this parser's.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadLogicV2ParserImpl の概要の説明です。
    /// </summary>
    public class UploadLogicV2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public UploadLogicV2ParserImpl()
            : base()
        {
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }

        /// <summary>
        /// 解析メソッド
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            bool ret = true;
            lastError = 0;
            // Only "loadlogic" is accepted, so the "uploadlogic" form that the V1 parser takes
            // gives error 289 here.
            if (element.Name != "loadlogic")
            {
                SetLastError(289);
                return false;
            }
            // The manager comes from the "ProtocolManager" property with no null check.
            // UploadLogicV2Impl.Upload later casts it to ProtocolManager2Impl.
            IProtocolManager prot = (IProtocolManager)gm.GetProperty("ProtocolManager");
            synthesisObject = new UploadLogicV2Impl(prot);
            util = new VT1ParserUtil(gm);
            ret = base.Parse(element);
            if (ret)
            {
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((ILastError)((IAddLogic)synthesisObject)).LastError;
                }
            }

            return ret;
        }

        /// <summary>
        /// 解析済みオブジェクトの取得
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// バージョンコントロール要素の解析処理
        /// </summary>
        /// <param name="element">解析要素</param>
        /// <returns>true：成功 false:失敗</returns>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");
                // An empty or missing name gives error 290 before any lookup.
                if (name.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // If the property is null or not a VersionControl, an exception is thrown here and
                // the catch reports it as error 290.
                VersionControl vc = (VersionControl)gm.GetProperty(name);
                bool ret = vc.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                if (!ret)
                {
                    lastError = ((ILastError)((IProtocolVersion)synthesisObject)).LastError;
                }
                ((IProtocolVersion)synthesisObject).ProtocolVersion = vc.ProtocolVersion;
                // The version is copied onto the logic even when registration failed, and the
                // method returns the registration result.
                return ret;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// エラーコードをエラーファイルのコードに変換する
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        /// <returns>エラーファイルエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // 290 becomes 290 + 402653184 + 34668544 = 437322018.
            return errorCode + 402653184 + 34668544;
        }

        /// <summary>
        /// エラーファイルエラーコードをlastErrorにセットする
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
