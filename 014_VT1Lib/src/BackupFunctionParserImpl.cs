/*
 * Parses a backupfunc element into a backup function registered in the document under keyname,
 * then checks that the children supplied every required logic. SetDocument must come first. The
 * new function's constructor reads the ProtocolManager property from doc, so that property has to
 * exist by the time this element is parsed. The function is added to the document before its
 * children are parsed, so a later failure leaves it registered.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class BackupFunctionParserImpl : Parser2Impl,IDocumentSetter
    {
        protected IDocument doc;

        public BackupFunctionParserImpl()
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
            lastError = 0;

            // 要素名チェック→エラーの場合終了
            if (element.Name != "backupfunc")
            {
                // A wrong element name gives 289 and a missing keyname gives 290, both in this
                // class's range.
                SetLastError(289);
                return false;
            }

            // 属性keynameチェック
            string keyName = element.GetAttribute("keyname");

            // 属性keyname値存在チェック
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // バックアップ機能クラスを作成
            synthesisObject = new BackupFunctionImpl(doc);

            // 属性keynameでドキュメントに解析されたオブジェクトを登録する
            bool ret = doc.AddFunction(keyName, (IFunction)synthesisObject);
            // When registration is refused, the document's own LastError is passed on unchanged.
            if (!ret)
            {
                // プロジェクトに登録できなかった場合
                lastError = ((ILastError)doc).LastError;
                return false;
            }

            // XMLパーサ補助クラスを生成し登録
            util = new ParserUtil(doc);

            // elementの子要素を解析する
            ret = base.Parse(element);
            if (ret)
            {
                // Runs only when every child parsed; it reports the function's own 800 when the
                // dialog or a required logic was never injected.
                ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }
            
            return ret;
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
            // 290 becomes 290 + 402653184 + 27656192 = 430309666.
            return errorCode + 402653184 + 27656192;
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
