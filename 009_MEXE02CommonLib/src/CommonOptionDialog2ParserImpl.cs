 /*
  * Turns an XML element into a CommonOptionDialog2 object and hands it back through
  * GetParseSynsesisObject. SetApplication stores the application interface and copies its
  * XmlRootPath into the inherited xmlRootPath. Parse then passes that stored app to a new
  * ParserUtil. An element without a usable keyname attribute is rejected before the base parser
  * runs. Failures are kept in the inherited lastError as the local code plus a fixed offset.
  */
 using SmartXMLEditor;
 using System;
 using System.Xml;
 using System.Windows.Forms;

namespace MEXE02CommonLib
{
    public class CommonOptionDialog2ParserImpl : Parser2Impl, IApplicationSetter
    {
        protected IApplication app;

        public CommonOptionDialog2ParserImpl() : base()
        {
        }

        /**
         * アプリケーション管理用インターフェースをセットする。
         * @param appMan アプリケーション管理用インターフェースのコピー
         */
        public void SetApplication(IApplication appMan)
        {
            this.app = appMan;
            this.xmlRootPath = app.XmlRootPath;
        }

        /**
         * パース処理を実行する。
         * @param element パース対象のXMLエレメント
         * @return false : パース中にエラーが発生した場合
         * @see Parser2.Parse()
         */
        public override bool Parse( XmlElement element )
        {
            // GetAttribute returns an empty string for an absent attribute, so a missing keyname
            // and an empty one both fail here with code 290, and no result object is created.
            if ( element.GetAttribute( "keyname" ).Equals( "" ) ) {
                SetLastError( 290 );
                return false;
            }
            // A new object is built on every call, so a second Parse replaces the earlier result
            // instead of adding to it.
            synthesisObject = new CommonOptionDialog2();
            util = new ParserUtil(app);
            return base.Parse( element );
        }

        /**
         * パース結果を戻す。
         * @return CommonOptionDialog2 : パース結果を保持するオブジェクト
         */
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            // Worked example: local code 290 becomes 10223906.
            return errorCode + 10223616;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
