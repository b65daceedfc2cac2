/*
 * Parses the element that builds the backup and restore transfer logic. The constructor registers
 * a handler so the inherited element table sends versioncontrol children to ParseVersionControl.
 * Parse creates the logic on the ProtocolManager property read through gm, parses the children,
 * and then has the logic check its own required parts.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class BackupLogicParserImpl : VT1ParserImpl
    {
        public BackupLogicParserImpl()
        {
            parseElementTable.Add("versioncontrol",new ParseElement(ParseVersionControl));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

            // A fresh logic is created on every call, so each element yields its own instance.
            synthesisObject = new BackupRestoreLogic(protocolMan);

            // XMLパーサ補助クラスを生成し登録
            util = new VT1ParserUtil(gm);

            // elementの子要素を解析する
            bool ret = base.Parse(element);
            if (ret)
            {
                // Reached only when the children parsed; a failed check passes on the logic's own
                // LastError.
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((ILastError)(IAddLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            // 作成したオブジェクトの返却
            return synthesisObject;
        }

        // VERSIONCONTROLの解析処理
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                // 属性名の解析処理
                string keyName = element.GetAttribute("name");

                // 属性名値存在チェック
                if (keyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // If this lookup does not give a VersionControl, the cast or the call below
                // throws, and the catch turns that into 290.
                VersionControl versionControl = (VersionControl)gm.GetProperty(keyName);

                // 属性nameのバージョンコントロールに登録
                bool ret = versionControl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);

                // A refused registration keeps the logic's error, but the protocol version is
                // still copied before false is returned.
                if (!ret)
                {
                    lastError = ((ILastError)(IProtocolVersion)synthesisObject).LastError;
                }

                ((IProtocolVersion)synthesisObject).ProtocolVersion = versionControl.ProtocolVersion;

                return ret;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        //*************************************************************************
        //    機　能： ドキュメント固有のエラーコードを返す
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： エラーコード
        //*************************************************************************
        private int GetLastError(int errorCode)
        {
            // 290 becomes 290 + 402653184 + 27721728 = 430375202.
            return errorCode + 402653184 + 27721728;
        }
        //*************************************************************************
        //    機　能： 最終エラーへの設定
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： 無し
        //*************************************************************************
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
