/*
 * Builds and registers a CmdDataManager2ReferToDocFunctionImpl from a "dataman" element. Parse
 * checks the element name and its keyname and viewman attributes. It creates the data manager,
 * sets its view-manager name, and stores it as a document property under keyname. It then passes
 * the element to VT1ParserImpl. ParseLoadFunc adds each loaded function to that manager, either
 * linked to a control name or by key alone. ParseVersionControl registers the manager with a named
 * VersionControl and takes the protocol version from it.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    // ----------------------------------------
    // [対象メソッド]
    // ・GetFunction()
    // [変更理由]
    // 「CmdDataManagerImpl」（と「CmdViewDataManagerxxImpl」）は機能・メソッドを持つが、
    // その各機能・メソッドを抽出したPBのユニットを生成するとき、
    // Documentのオブジェクトからしか生成しない場合、この「CmdDataManagerImpl」を流用できなくなる。
    // また「CmdDataManagerImpl」にはreferExternalDocFunction="true"の時（「MEXE02HPD」対応時）、機能（Function）に関し
    // 別のDocument（この場合「Common*1.0.xml」）に存在するものからも情報を取りに行くという要件があるが、
    // GetFunction()ではPBのユニットのDocumentから情報を取りに行くので矛盾が発生する。
    // ---------------------------------------
    public class CmdDataManager2ReferToDocFunctionParserImpl : VT1ParserImpl
    {

        public CmdDataManager2ReferToDocFunctionParserImpl()
        {
            // Maps "versioncontrol" child elements to ParseVersionControl on top of the handlers
            // inherited from VT1ParserImpl.
            parseElementTable.Add("versioncontrol",
                                    new ParseElement(ParseVersionControl));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Any element name other than "dataman" fails at once, before any object is created.
            if (element.Name != "dataman")
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLElementNameErr);		// XML要素名不正変換エラー
                return false;
            }

            // キー名属性取得
            string keyName = element.GetAttribute("keyname");
            // 使用するDevBoxリソースマネージャプロパティキー名属性取得
            string viewManName = element.GetAttribute("viewman");

            if (keyName.Equals("")
                || viewManName.Equals(""))
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);			// XMLパラメータ不正変換エラー
                return false;
            }

            // データマネージャ生成
            synthesisObject = new CmdDataManager2ReferToDocFunctionImpl(gm);
            // Viewマネージャプロパティキー名設定
            ((DataManagerBaseImpl)synthesisObject).SetViewManagerName(viewManName);

            // プロパティにデータマネージャ設定
            if (gm.SetProperty(keyName, synthesisObject) == false)
            {
                // If the property cannot be stored, the document's own error code is kept, and no
                // ParserUtil is created.
                lastError = ((ILastError)gm).LastError;
                return false;
            }
            // ParserUtil生成
            util = new VT1ParserUtil(gm);

            // synthesisObject and util are set before this call. ParseLoadFunc and
            // ParseVersionControl rely on both.
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// The local synthesisObject below holds the loaded function. It shadows the field, so
        /// this.synthesisObject is the data manager.
        /// </summary>
        protected override bool ParseLoadFunc(XmlElement element)
        {
            // 機能キー名属性取得
            string funcKeyName = element.GetAttribute("keyname");
            // 制御名属性取得
            string funcCtrlName = element.GetAttribute("controlname");

            // キー名、ファイル名属性チェック
            if (funcKeyName.Equals(""))
            {
                // XMLパラメータ不正変換エラー
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);
                return false;
            }

            // 共通関数XMLファイル読込
            object synthesisObject = util.LoadFunc(element);
            // A null result from LoadFunc means the function file could not be loaded. util's
            // error code is passed on unchanged.
            if (synthesisObject == null)
            {
                lastError = util.LastError;
                return false;
            }

            // 制御名の有無を見て、追加する関数一覧を変更する(基板に実装されていない関数が読まれるのを防ぐ為)
            bool ret;
            // With controlname "" the function is registered only under its key name. With a
            // control name it is also linked to that control, and GetFunction later translates the
            // control name back to the key.
            if (funcCtrlName != "")
            {
                ret = ((BasicDataManager)this.synthesisObject).AddFunction(funcCtrlName, funcKeyName, (IFunction)synthesisObject);
            }
            else
            {
                ret = ((DataManagerBaseImpl)this.synthesisObject).AddFunction(funcKeyName, (IFunction)synthesisObject);
            }

            if (ret == false)
            {
                // The error is read through DataManagerBaseImpl on either branch. The same object
                // serves as both BasicDataManager and DataManagerBaseImpl.
                lastError = ((DataManagerBaseImpl)this.synthesisObject).LastError;
                return false;
            }
            return true;
        }

        //バージョン管理データ解析処理
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                // name is the document property key of the VersionControl to join.
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                    return false;
                }

                // 参照バージョン管理オブジェクトの取得
                VersionControl VersionControl = (VersionControl)gm.GetProperty(name);

                // プロトコルバージョン管理リストにバージョン管理オブジェクトを追加
                bool ret = VersionControl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                // On failure the VersionControl's error code is kept. The protocol version is
                // still copied below.
                if (!ret)
                {
                    lastError = VersionControl.LastError;
                }

                ((IProtocolVersion)synthesisObject).ProtocolVersion = VersionControl.ProtocolVersion;
                // Every path returns ret, so a failed registration still leaves ProtocolVersion
                // set.
                return ret;
            }
            catch
            {
                // Any exception here ends as an XMLParameterError. That includes a missing
                // property (null) and a property of another type.
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x58030001.
            int fixErrorCode = errorCode + (22 << 26)
                                        + (3 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
