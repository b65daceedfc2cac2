 /*
  * Turns an XML element into a CommonOptionDialog object and returns it from
  * GetParseSynsesisObject. SetApplication keeps the application interface and copies its
  * XmlRootPath into the inherited xmlRootPath. Parse hands that stored app to a fresh ParserUtil.
  * Elements whose keyname attribute is absent or empty are refused before base parsing. Errors go
  * into the inherited lastError as the local code shifted by a fixed offset.
  */
 using SmartXMLEditor;
 using System;
 using System.Xml;
 using System.Windows.Forms;

namespace MEXE02CommonLib
{
    public class CommonOptionDialogParserImpl : Parser2Impl, IApplicationSetter
    {
        protected IApplication app;

        public CommonOptionDialogParserImpl()  : base()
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
        public override bool Parse(XmlElement element)
        {
            // An absent keyname also reads as an empty string here, so both cases stop with code
            // 290 and leave the previous synthesisObject untouched.
            if ( element.GetAttribute( "keyname" ).Equals( "" ) ) {
                SetLastError( 290 );
                return false;
            }
            // Each successful check replaces any earlier result with a new object before the base
            // parser fills it.
            synthesisObject = new CommonOptionDialog();
            util = new ParserUtil(app);
            return base.Parse(element);
        }

        /**
         * パース結果を戻す。
         * @return CommonOptionDialog : パース結果を保持するオブジェクト
         */
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError( int errorCode )
        {
            // Worked example: code 290 is stored as 10223906.
            return errorCode + 10223616;
        }

        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
