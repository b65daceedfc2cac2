/*
 * Builds an axis manager from an axisman element and registers it in the document under keyname.
 * SetDocument must be called first, since Parse reads the series, the registration and the
 * protocol manager from doc. The manager is registered before its children are parsed. Its axis
 * table is then refreshed and the document's protocol manager, if there is one, is attached,
 * whatever the children returned. Any exception inside Parse, such as a non-numeric defaultaxis,
 * ends as error 864.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class AxisManagerParserImpl : Parser2Impl,IDocumentSetter
    {
        protected IDocument doc;

        public AxisManagerParserImpl()
        {
        }

        //---------------------------------------------------------
        #region IParsable メンバ
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        public override bool Parse(XmlElement element)
        {
            try
            {
                lastError = 0;

                // 要素名チェック→エラーの場合終了
                if (element.Name != "axisman")
                {
                    SetLastError(289);
                    return false;
                }

                // 属性defaultaxisチェック
                string defAxis = element.GetAttribute("defaultaxis");

                // 属性keynameチェック
                string keyName = element.GetAttribute("keyname");

                // 属性defaultaxis,keyname値存在チェック
                if (defAxis.Equals("") || keyName.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }

                // Convert.ToInt32 throws on a value like "abc" or one beyond the int range; the
                // catch below turns that into 864.
                synthesisObject = new AxisManager
                            (doc.Series, Convert.ToInt32(defAxis));

                // 属性keynameでドキュメントに解析されたオブジェクトを登録する
                bool ret = doc.SetProperty(keyName, synthesisObject);
                // When registration is refused, the error code comes from the document rather than
                // from this parser's own range.
                if (!ret)
                {
                    // プロジェクトに登録できなかった場合
                    lastError = ((ILastError)doc).LastError;
                    return ret;
                }

                // XMLパーサ補助クラスを生成する
                util = new ParserUtil(doc);

                // elementの子要素を解析する
                ret = base.Parse(element);

                // 軸管理クラスに軸情報を更新する
                ((AxisManager)synthesisObject).UpdateAxisTable();
                // the document talks to its current axis
                IProtocolManager protMan = doc.GetProperty("ProtocolManager") as IProtocolManager;
                // Without a ProtocolManager property the manager is simply left without one; this
                // is not treated as an error.
                if (protMan != null)
                    ((AxisManager)synthesisObject).ProtocolManager = protMan;
                
                // 子要素の解析結果を返す
                return ret;
            }
            catch
            {
                // Exceptions from child parsing and UpdateAxisTable are caught here too, so the
                // caller sees 864 instead of the exception itself.
                SetLastError(864);
                return false;
            }
        }

        public override object GetParseSynsesisObject()
        {
            // 作成したオブジェクトの返却
            return synthesisObject;
        }
        #endregion

        //*************************************************************************
        //    機　能： ドキュメント固有のエラーコードを返す
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： エラーコード
        //*************************************************************************
        private int GetLastError(int errorCode)
        {
            // 864 maps to 864 + 402653184 + 458752 = 403112800.
            return errorCode + 402653184 + 458752;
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
