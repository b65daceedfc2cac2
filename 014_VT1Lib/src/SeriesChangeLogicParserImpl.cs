/*
 * Parses a series-change-logic element into a SeriesChangeLogicImpl that it exposes as the
 * synthesis object. Parse reads keyname and vdataman, creates that object, registers a registry
 * item built from the current system and a named view data manager when that manager exists, then
 * delegates to the base parser. The tabctrl and showctrl handlers write the tab control name and
 * indexed control names into the same object. SetDocument must run first because Parse reads the
 * system and properties from the document, and the handlers cast synthesisObject, so they depend
 * on Parse having created it.
 */
using System;
using System.Xml;
using System.Reflection;

namespace VT1Lib
{
	/// <summary>
	/// SeriesChangeLogicタグのパース処理を行うクラスです。 <br/>
	/// SeriesChangeLogicタグの下位に位置するレジストリ値やタブコントロール名のパース処理も行います。 <br/>
	/// </summary>
	public class SeriesChangeLogicParserImpl : MEXE02CommonLib.Parser2Impl , MEXE02CommonLib.IDocumentSetter
	{
        // ドキュメントデータへのアクセスを提供するインタフェース
        protected MEXE02CommonLib.IDocument doc;

		#region コンストラクタ

		/// <summary>
		/// パース処理対象タグをMEXE02共通ライブラリ内の ParseElementTable クラス
		/// に登録し、パース対象タグのリストを作成する処理を行います。
		/// </summary>
		/// <returns></returns>
		public SeriesChangeLogicParserImpl()
		{

			parseElementTable.Add("tabctrl",new MEXE02CommonLib.ParseElement(ParseTabControl));

            parseElementTable.Add("showctrl", new MEXE02CommonLib.ParseElement(ParseShowControl));

		}

		#endregion

		#region メソッド

		/// <summary>
		/// ドキュメントデータへのアクセスを提供するインタフェースを利用する準備ができたときに、
		/// ドキュメントマネージャーが自動的に呼び出すメソッドです。
		/// SeriesChangeLogicタグから取得したドキュメントデータを保持するオブジェクトを外部から取得するメソッドです。<br/>
		/// @book iconview.cls
		/// </summary>
		/// <param name="doc">
		/// ドキュメントデータへのアクセスを提供するインタフェース
		/// </param>
		public void SetDocument(MEXE02CommonLib.IDocument doc)
		{

			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// 解析対象のXML要素を受け取り、SeriesChangeLogicタグのデータを解析し、
		/// 作成したオブジェクトを返すメソッドです。<br/>
		/// SeriesChangeLogicの情報格納するオブジェクトを作成し、レジストリ名と選択されたレジストリ値の対応テーブルを保持するオブジェクトへオブジェクトへレジストリ値のデータ登録依頼を行い、
		/// タグ内のセレクタースレジストリに対応した表示色定義のパース処理を行うメソッドです。
		/// </summary>
		/// <param name="element">
		/// 解析対象を含む XMLElement 要素
		/// </param>
		/// <returns>
		/// true: 解析結果正常<br/>
		/// false: 解析結果異常
		///</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string registryName = element.GetAttribute("keyname");
			string viewDataManName = element.GetAttribute("vdataman");
			// Both keyname and vdataman must be non-empty before any lookup is done.
			if (registryName.Equals("") || viewDataManName.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			// A null property passes the cast and only skips the registry registration below; a
			// property of another type makes the cast throw.
			InputSupportViewDataManager inputSupVdMan
				= (InputSupportViewDataManager)doc.GetProperty(viewDataManName);

			// The result object is created before the system check, so it exists even when Parse
			// returns false for a missing system.
			synthesisObject = new SeriesChangeLogicImpl();

			MEXE02CommonLib.SystemItem sysItem = doc.GetSystem();
			if (sysItem == null)
				return false;

			// 親のドキュメントにてシステム情報が取得できている状態の場合
			if (inputSupVdMan != null)
			{
				string typeName = sysItem.RegTypeName;
				string viewDataManName2 = inputSupVdMan.FuncName;
				// The registry key joins the system's RegTypeName and the manager's FuncName with
				// no separator, so A and B give AB, and keyname becomes the registry name.
				MEXE02CommonLib.RegistryItem regItem = new MEXE02CommonLib.RegistryItem(typeName + viewDataManName2, registryName);

				// A failed registration copies the object's LastError but does not stop parsing;
				// base.Parse still runs below.
				if(((SeriesChangeLogicImpl) synthesisObject).AddRegistryItem(regItem)==false){
				    lastError = ((SeriesChangeLogicImpl)synthesisObject).LastError;
				}
			}
			util = new MEXE02CommonLib.ParserUtil(doc);

			return base.Parse(element);
		}

		/// <summary>
		/// シリーズ依存情報を格納する復号済みのオブジェクトを返します。<br/>
		/// @book iconview.cls
		/// </summary>
		/// <returns>シリーズ依存情報を格納する復号済みのオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseTabControl(XmlElement element)
		{
			string tabctrlName;

			string inputStr = element.GetAttribute("name");

			if (inputStr.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			// A later tabctrl element overwrites the name set by an earlier one.
			tabctrlName = inputStr;

			((SeriesChangeLogicImpl)this.synthesisObject).TabCtrlName = tabctrlName;

			return true;
		}

        /// <summary>
        /// showctrlタグを解析する為のメソッド
        /// </summary>
        /// <param name="element">
        /// 解析対象を含む XMLElement 要素
        /// </param>
        /// <returns>
        /// true: 解析結果正常<br/>
        /// false: 解析結果異常
        ///</returns>
        protected virtual bool ParseShowControl(XmlElement element)
        {
            string ctrlName;
            int srcindex2 = 0;

            string ctrlNameInputStr = element.GetAttribute("name");
            string srcindexInputStr = element.GetAttribute("srcindex");

            // srcindex must be a whole number that Int32.TryParse accepts, so 3 or -1 pass while
            // 3.5 or abc fail with the attribute error.
            if (ctrlNameInputStr.Equals("")|| srcindexInputStr.Equals("")||!Int32.TryParse(srcindexInputStr,out srcindex2))
            {
                SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
                return false;
            }

            ctrlName = ctrlNameInputStr;

            ((SeriesChangeLogicImpl)this.synthesisObject).AddShowControlName(srcindex2,ctrlName);

            return true;
        }

		#endregion

		#region プロパティ

		#endregion		

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 49479680;
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
