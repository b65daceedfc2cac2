/*
 * Reads a parentuploadfunc element into a new ParentUploadFunction3Impl and registers it with the
 * application under the element's keyname. SetApplication must run first, since Parse hands app to
 * the new function and to ParserUtil. Each loadlogic child goes to ParseLoadLogic, which loads a
 * logic object through util and passes it to the function's AddLogic. CheckSetLogic then confirms
 * that all three logic objects arrived.
 */
using MEXE02CommonLib;
using System;
using System.Xml;


namespace MEXE02
{
	/// <summary>
	/// ParentUploadFunction3ParserImpl は親アップロード３ファンクションパーサクラスです。
    /// <P>　タグ:parentuploadfunc</P>
	/// </summary>
	public class ParentUploadFunction3ParserImpl : ParserImpl,	IApplicationSetter
	{
        /// <summary>アプリケーション格納用変数</summary>
        protected IApplication app = null;
        /// <summary>親アップロード３ファンクション変数</summary>
        protected ParentUploadFunction3Impl parentUploadFunc;

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public ParentUploadFunction3ParserImpl()
        {
           parseElementTable.Add("loadlogic", new ParseElement(this.ParseLoadLogic));
        }

		/// <summary>
		/// アプリケーション設定
		/// </summary>
		/// <param name="appMan">アプリケーション</param>
		public void SetApplication(IApplication appMan)
        {
            app = appMan;
            // XMLのルートパスを設定する
            xmlRootPath = app.XmlRootPath;
        }

        /// <summary>
        /// xml解析
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <returns>結果</returns>
        /// <comment>親アップロードファンクションファイルを解析 
        /// </comment>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // A wrong tag and a missing keyname both give 0x121, stored as 0x044A0121; no message
            // box is shown here.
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

            // The function and util are created before base.Parse because ParseLoadLogic, run for
            // loadlogic children, adds logic to parentUploadFunc through util.
            parentUploadFunc = new ParentUploadFunction3Impl(app);
            if( !app.AddFunction(KeyName, parentUploadFunc) ){
                SetLastError(0x16b);
                return false;
            }

            util = new ParserUtil(app);

            if (!base.Parse(element))
            {
                return false;
            }

            // Runs only after every child has been parsed. A missing collaborator is reported with
            // the function's own prefixed code, not this parser's.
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
            // Each loadlogic needs a keyname, or 0x122 is stored as 0x044A0122. Load and AddLogic
            // failures keep util's or the function's code unchanged.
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
            // Prefix 0x004A0000 on top of 0x04000000, e.g. 0x16b becomes 0x044A016B.
            return errorCode
                + 0x04000000
                + 0x004A0000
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
