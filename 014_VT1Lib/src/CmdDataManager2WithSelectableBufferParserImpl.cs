/*
 * Builds a CmdDataManager2WithSelectableBufferImpl from a dataman XML element. Its initial buffer
 * length and fill value come from two integer attributes. Parse validates the element name and all
 * four attributes, constructs the object, sets its view manager name and registers it in gm under
 * keyname. Only then does it let base.Parse handle the children, with versioncontrol routed to
 * ParseVersionControl through the table filled in the constructor. Both ParseLoadFunc and
 * ParseVersionControl cast synthesisObject, so they rely on Parse having created it. On failure
 * each step in this class returns false, with lastError holding either a code built by
 * GetLastError or the error of the object that failed.
 */
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// テーブルで送信バッファを複数バッファ持つCmdDataManager2のパーサ
    /// </summary>
    public class CmdDataManager2WithSelectableBufferParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdDataManager2WithSelectableBufferParserImpl()
        {
            // Registered before any Parse call, so versioncontrol children found by base.Parse are
            // sent to ParseVersionControl.
            parseElementTable.Add("versioncontrol", new MEXE02CommonLib.ParseElement(ParseVersionControl));
        }

        /// <summary>
        /// パースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            // Resets the error so that a successful run reports 0.
            lastError = 0;
            if (element.Name != "dataman")
            {
                // Worked value: 289 + 402653184 + 53542912 = 456196385.
                SetLastError(289);
                return false;
            }
            // キー名の設定
            string keyname = element.GetAttribute("keyname");
            // ビュー名の設定
            string viewman = element.GetAttribute("viewman");
            //バッファ情報
            string buffSize = element.GetAttribute("initbuffersize");
            string initVal = element.GetAttribute("initbuffervalue");
            // Both integers are only assigned by the TryParse calls below, and the constructor is
            // reached only when both succeed.
            int buffLength, initBufVal;
            // All four attributes are required, and the buffer ones must parse as Int32. Values
            // such as "8" and "-1" pass, while "8.0", "0x8", an empty or an absent attribute give
            // code 290. A negative length parses here, and the constructor's fill loop then adds
            // no entries to the current buffer.
            if ((keyname.Equals("")) || (viewman.Equals("")) || !int.TryParse(buffSize, out buffLength)
                || !int.TryParse(initVal, out initBufVal))
            {
                SetLastError(290);
                return false;
            }

            // 合成オブジェクトの生成
            synthesisObject = new CmdDataManager2WithSelectableBufferImpl(gm, buffLength, initBufVal);
            ((MEXE02CommonLib.DataManagerBaseImpl)synthesisObject).SetViewManagerName(viewman);

            // グローバルマネージャに合成オブジェクトならキー名の情報を設定
            bool result = gm.SetProperty(keyname, synthesisObject);
            if (!result)
            {
                // The error comes from gm, and the children are not parsed when registration under
                // keyname fails.
                lastError = ((MEXE02CommonLib.ILastError)gm).LastError;
                return result;
            }

            // パース用のユーティリティクラスの生成
            util = new VT1ParserUtil(gm);

            // パース（子要素のパース）を行う
            result = base.Parse(element);
            // The result of the child parsing is the result of the whole parse.
            return result;
        }

        /// <summary>
        /// 合成オブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the object created by the latest Parse, even if registration or child
            // parsing failed after it was built.
            return synthesisObject;
        }

        /// <summary>
        /// loadfuncノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseLoadFunc(XmlElement element)
        {

            string keyname = element.GetAttribute("keyname");
            string controlname = element.GetAttribute("controlname");

            // keyname is required. controlname may be empty and only selects the AddFunction
            // overload below.
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // 関数の生成
            object func = util.LoadFunc(element);
            // LoadFunc signals failure with null, and its own LastError is carried over.
            if (func == null)
            {
                lastError = util.LastError;
                return false;
            }

            bool result;
            // A non-empty control name uses the BasicDataManager overload taking control name and
            // key. Otherwise the DataManagerBaseImpl overload takes the key alone.
            if (controlname != "")
            {
                result = ((MEXE02CommonLib.BasicDataManager)synthesisObject).AddFunction(controlname, keyname, (MEXE02CommonLib.IFunction)func);
            }
            else
            {
                result = ((MEXE02CommonLib.DataManagerBaseImpl)synthesisObject).AddFunction(keyname, (MEXE02CommonLib.IFunction)func);
            }
            // 結果の判定
            if (!result)
            {
                // Both branches take the error from the same synthesis object, read as
                // DataManagerBaseImpl.
                lastError = ((MEXE02CommonLib.DataManagerBaseImpl)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// VersionControlノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            // Casting or calling through a missing or wrong VersionControl entry throws, and the
            // catch reports that as local code 290.
            try
            {
                string vcKeyName = element.GetAttribute("name");
                if (vcKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // バージョン管理クラスの取得
                MEXE02CommonLib.VersionControl versionControl = (MEXE02CommonLib.VersionControl)(gm.GetProperty(vcKeyName));

                // バージョン管理に登録
                bool result = versionControl.AddProtocolVersionControl((MEXE02CommonLib.IProtocolVersion)synthesisObject);
                // Failure keeps versionControl's error but does not return early. The current
                // ProtocolVersion is still copied onto the object before the false result is
                // returned.
                if (!result)
                {
                    lastError = versionControl.LastError;
                }

                // 現在のバージョンを設定
                ((MEXE02CommonLib.IProtocolVersion) synthesisObject).ProtocolVersion = versionControl.ProtocolVersion;

                return result;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// エラーコードをセットする
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Rebases the local code with two constants, so 290 becomes 290 + 402653184 + 53542912
            // = 456196386. The second constant differs from the one used by the buffer class
            // itself.
            return (errorCode + 402653184 + 53542912);
        }

        /// <summary>
        /// エラーコードをセットする
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
