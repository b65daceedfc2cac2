/*
 * Parses the root element: after checking the tag, it creates the ParserUtil and leaves the
 * children to the inherited parsing. SetApplication must come first, because util is built from
 * app.
 */
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// ルートパーサークラスです。
	/// タグが root
	/// </summary>
	public class RootParserImpl : ParserImpl, IApplicationSetter
	{
		protected IApplication app = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public RootParserImpl()
        {

        }

		/// <summary>
		/// 処理なし
		/// </summary>
		public void RootParerImpl()
		{
		}

		/// <summary>
		/// アプリケーション設定
		/// </summary>
		/// <param name="app">アプリケーション</param>
		public void SetApplication(IApplication app)
		{
			this.app = app;
			// XMLのルートパスを設定する
			xmlRootPath = app.XmlRootPath;
		}

		/// <summary>
		/// rootタグを解析する
		/// </summary>
		/// <param name="element">XmlElement</param>
		/// <returns>処理結果</returns>
		public override bool Parse(XmlElement element)
		{
			// Unlike the parentuploadfunc parsers, this parser shows the wrong-tag error itself:
			// 0x121 is stored as 0x04170121 and then displayed.
			if(element.Name != "root"){
				ErrorMessageManager errorMessageManager = ErrorMessageManager.GetErrorMessageManager();
				SetLastError(0x121);
				errorMessageManager.SetError(lastError, MessageBoxButtons.OK);
				return false;
			}

            // util is rebuilt from the current app on every Parse call.
            util = new ParserUtil(app);

			//ルート解析
			return base.Parse(element);
		}
        

        /// <summary>スタック型エラーコード計算処理</summary>
        private int GetLastError(int errorCode){
            return errorCode + 0x04000000 + 0x00170000;
        }

        /// <summary>スタック型エラーコード計算処理</summary>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
