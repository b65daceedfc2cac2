/*
 * Parses an about-dialog XML element. SetApplication must run first, because it stores the
 * application and its XML root path. Parse then uses that application to build the AboutDialog and
 * the ParserUtil before handing the element to the base parser. A missing keyname stops parsing
 * and records an offset error code, which later callers can read through lastError.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace MEXE02CommonLib
{
    public class AboutDialogParserImpl : Parser2Impl, IApplicationSetter
    {
        /// <summary>
        /// Stays null until SetApplication runs, and Parse passes it as is to AboutDialog and
        /// ParserUtil.
        /// </summary>
        protected IApplication app = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AboutDialogParserImpl()
            : base()
        {
        }

        /// <summary>
        /// Application(UI)をセットする（IApplicationSetter インタフェースメソッド）
        /// </summary>
        /// <param name="appMan">IApplication</param>
        public void SetApplication(IApplication appMan)
        {
            app = appMan;
            // Copies the application's XML root path into the inherited xmlRootPath field, so
            // appMan must not be null.
            xmlRootPath = app.XmlRootPath;
        }

        /// <summary>
        /// パース処理を開始する
        /// </summary>
        /// <param name="element">XmlElement（keyname配下のエレメントを含む）</param>
        /// <returns>true:成功、false:失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // keyname 属性の有無チェック
            if (element.GetAttribute("keyname").Equals(""))
            {
                // keynameが未定義
                SetLastError(290);
                // An absent keyname also lands here, since GetAttribute returns an empty string
                // for it. No objects are created, and lastError becomes 65536 + 290 = 65826.
                return false;
            }

            // 合成オブジェクトを生成
            this.synthesisObject = new AboutDialog(app);
            
            // ユーティリティオブジェクトを生成
            this.util = new ParserUtil(app);
            
            // パース処理開始
            return base.Parse(element);
        }

        /// <summary>
        /// パース済みオブジェクト（バージョン情報ダイアログ）を取得する
        /// </summary>
        /// <returns>バージョン情報ダイアログ</returns>
        public override Object GetParseSynsesisObject()
        {
            // Holds the AboutDialog created by the latest Parse call that passed the keyname
            // check.
            return this.synthesisObject;
        }

        /// <summary>
        /// 最終エラーを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード（0～）</param>
        /// <returns>最終エラーコード</returns>
        int GetLastError(int errorCode)
        {
            // Computes the code rather than reading stored state: it adds 65536 to the code, so
            // 290 gives 65826.
            return (65536 + errorCode);
        }

        /// <summary>
        /// 最終エラーを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード（0～）</param>
        void SetLastError(int errorCode)
        {
            // Writes the inherited lastError field, which the base class can report.
            this.lastError = GetLastError(errorCode);
        }
    }
}
