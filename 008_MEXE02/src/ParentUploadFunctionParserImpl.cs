/*
 * Reads a parentuploadfunc element into a new ParentUploadFunctionImpl, the variant with series
 * and axis dialogs, and registers it with the application under the element's keyname.
 * SetApplication has to come before Parse, because app goes to the new function and to ParserUtil.
 * loadlogic children are handled by ParseLoadLogic, which loads each object through util and hands
 * it to AddLogic. CheckSetLogic finally rejects a function that lacks any of its three
 * collaborators.
 */
using MEXE02CommonLib;
using System;
using System.Xml;


namespace MEXE02
{
	/// <summary>
	/// ParentUploadFunctionParserImpl は親アップロードファンクションパーサクラスです。
    /// <P>　タグ:parentuploadfunc</P>
	/// </summary>
	public class ParentUploadFunctionParserImpl : ParserImpl,	IApplicationSetter
	{
        /// <summary>アプリケーション格納用変数</summary>
        protected IApplication app = null;
        /// <summary>親アップロードファンクション変数</summary>
        protected ParentUploadFunctionImpl parentUploadFunc;

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public ParentUploadFunctionParserImpl()
        {
           parseElementTable.Add("loadlogic", new ParseElement(this.ParseLoadLogic));
        }

		/// <summary>
		/// アプリケーション設定
		/// </summary>
		/// <param name="appMan">アプリケーション</param>
		/// <remarks>IApplicationSetterの実装<br/>
		/// </remarks>
		public void SetApplication(IApplication appMan)
        {
            app = appMan;
            // XMLのルートパスを設定する
            xmlRootPath = app.XmlRootPath;
        }

        /// <summary>
        /// XML解析
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <returns>結果</returns>
        /// <comment>親アップロードファンクションパッケージを解析
        /// </comment>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // A wrong tag or an empty keyname stores 0x121 as 0x042C0121 without showing a
            // message.
            if( element.Name != "parentuploadfunc" ){
                SetLastError(0x121);
                return false;
            }

            string KeyName = element.GetAttribute("keyname");
            if (KeyName.Equals(""))
            {
                SetLastError(0x121);
                return false;
            }

            // The function and util must exist before base.Parse, because ParseLoadLogic uses both
            // while the children are parsed.
            parentUploadFunc = new ParentUploadFunctionImpl(app);
            if( !app.AddFunction(KeyName, parentUploadFunc) ){
                SetLastError(0x16b);
                return false;
            }

            util = new ParserUtil(app);

            if (!base.Parse(element))
            {
                return false;
            }

            // Checked only after all children are parsed. On failure the function's own prefixed
            // code is kept, not one of this parser's.
            bool ret = parentUploadFunc.CheckSetLogic();

            if (!ret)
            {
                lastError = parentUploadFunc.LastError;
            }

            return ret;
        }

        /// <summary>
        /// ←に登録されている基盤ロジックを解析する
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <returns>結果</returns>
        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            string key = element.GetAttribute("keyname");
            // A missing keyname stores 0x122 as 0x042C0122. Errors from util or AddLogic are
            // passed on unchanged.
            if (key.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }

            object logic = util.LoadLogic(element);
            if (logic == null)
            {
                lastError = util.LastError;
                return false;
            }

            if (!parentUploadFunc.AddLogic(key, logic))
            {
                lastError = parentUploadFunc.LastError;
                return false;
            }

            return true;
        }

        #region 以下 スタック型エラーコード計算処理
        /// <summary>
        /// エラーコード計算
        /// </summary>
        /// <param name="errorCode">下位16bitのエラーコード</param>
        /// <returns>４バイトエラーコード</returns>
        /// <comment>引数の下位16bitエラーコードに、派生元のエラーコードを連結した４バイトコードを返す 
        /// </comment>
        private int GetLastError(int errorCode)
        {
            // Prefix 0x002C0000 on top of 0x04000000, e.g. 0x16b becomes 0x042C016B.
            return errorCode
                + 0x04000000
                + 0x002C0000
                ;
        }

        /// <summary>
        /// エラーコード設定
        /// </summary>
        /// <param name="errorCode"></param>
        /// <comment>引数の下位16bitエラーコードに、派生元のエラーコードを 
        /// 連結した４バイトコードをメンバ変数に格納する 
        /// </comment>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
