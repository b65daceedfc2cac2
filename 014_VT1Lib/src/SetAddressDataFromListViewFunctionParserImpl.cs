/*
 * Parses the element that configures a SetAddressDataFromListViewFunctionImpl and exposes that
 * object as the synthesis result. Parse requires viewman and dataman, looks up the view manager by
 * name in the document, creates the function object, then delegates to the base parser. The inctl
 * and setparambase handlers pass control names and row options into that object. SetDocument must
 * be called before Parse, and Parse before either handler, because the handlers use getIdDataFunc.
 * ROWLIMIT names the row-limit kinds that the rowlimit attribute selects.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace VT1Lib
{

    //読み込み範囲種類を作成
    public enum ROWLIMIT
    {
        /// <summary>
        /// Declaration order gives NONE 0, SAMEID 1, SAMEIDSERIES 2 and SAMEIDACT 3;
        /// ParseSetParamBase passes these integer values to SetOption, so reordering the members
        /// changes what they mean there.
        /// </summary>
        NONE,
        SAMEID,
        SAMEIDSERIES,
        SAMEIDACT
    }
	public class SetAddressDataFromListViewFunctionParserImpl :
		MEXE02CommonLib.ParserImpl , MEXE02CommonLib.IDocumentSetter
	{
        // ドキュメントデータへのアクセスを提供するインタフェース
		protected MEXE02CommonLib.IDocument doc;

		// 生成したIDテーブルを作成する機能を提供するメソッドの実質関数実体を格納するオブジェクト
		protected SetAddressDataFromListViewFunctionImpl getIdDataFunc;

		#region コンストラクタ

		/// <summary>
        /// パース処理対象タグをMEXE02共通ライブラリ内の ParseElementTable クラス
        /// に登録し、パース対象タグのリストを作成する処理を行います。
        /// </summary>
        /// <returns></returns>
		public SetAddressDataFromListViewFunctionParserImpl()
		{
            // 汎用関数の入力部品要素タグをパース対象タグのリストにパース処理と共に登録
            parseElementTable.Add("inctl",
				new MEXE02CommonLib.ParseElement(this.ParseInCtrl));
            // 汎用関数のセットパラメータとパースメソッドを作成
            parseElementTable.Add("setparambase",
				new MEXE02CommonLib.ParseElement(this.ParseSetParamBase));
		}

		#endregion

		#region メソッド


		/// <summary>
		/// ドキュメントデータへのアクセスを提供するインタフェースを利用する準備ができたときに、
		/// ドキュメントマネージャーが自動的に呼び出すメソッドです。
		/// SetAddressDataFromListViewFunctionタグから取得したドキュメントデータを保持するオブジェクトを外部から取得するメソッドです。<br/>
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
        /// 解析対象のXML要素を受け取り、SetAddressDataFromListViewFunctionタグの素の属性データを抽出して返すメソッドです。<br/>
        /// SetAddressDataFromListViewFunctionタグのデータ解析し、
        /// viewmanに対応するレジストリのビューを構成する要素を格納するオブジェクトへ構成要素のデータ登録依頼を行い、
        /// SetAddressDataFromListViewFunctionタグ内のinputctl,outputctlタグのパース処理を行うメソッドです。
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
			this.lastError = 0;

			String viewManName = element.GetAttribute("viewman");
			String dataManName = element.GetAttribute("dataman");
			if (viewManName.Equals("") || dataManName.Equals("")) {
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);	// 290
				return false;
			}

			// A property of another type makes this cast throw; the manager is handed to the
			// function object as it is.
			MEXE02CommonLib.IEditViewManager viewMan = (MEXE02CommonLib.IEditViewManager)doc.GetProperty(viewManName);

			// Each Parse call creates a new function object, and the handlers add to this
			// instance.
			getIdDataFunc = new SetAddressDataFromListViewFunctionImpl(doc, dataManName, viewMan);

			util = new MEXE02CommonLib.ParserUtil(doc);

			return base.Parse(element);
		}

        /// <summary>
        /// 生成したIDテーブルを作成する機能を提供するメソッドの実質関数実体を格納した複合済みのオブジェクトを返します。<br/>
        /// @book iconview.cls
        /// </summary>
        /// <returns>生成したIDテーブルを作成する機能を提供するメソッドの実質関数実体を格納した復号済みのオブジェクト</returns>
		public override Object GetParseSynsesisObject()
		{
			return getIdDataFunc;
		}

		/// <summary>
        /// inputctlタグのデータを解析するためにinputctlIDTable解析メソッドを読み出すためのメソッドです。<br/>
        /// 汎用関数が持つ入力欄部品の登録や検索を行うオブジェクトへ、登録依頼を行います。
        /// </summary>
		/// <param name="element">inputctlタグの属性値が格納されたElement要素</param>
        /// <returns>true: 解析正常／false: 解析異常</returns>
		protected virtual bool ParseInCtrl(XmlElement element)
		{
            // 入力領域行数
            String numctl = element.GetAttribute("numctl");

            // 入力領域コントロール名
            String inctlAttName = element.GetAttribute("axisctl");

            // 入力領域 listView 名
            String inctlViewName = element.GetAttribute("datalistview");


            // All three attributes are required; numctl is passed on as text and is not parsed as
            // a number here.
            if (inctlAttName.Equals("") || inctlViewName.Equals("") || numctl.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);	// 290
				return false;
			}

			// 入力部品名を登録
            getIdDataFunc.SetInControlName(numctl, inctlAttName);

            // 出力ListView名を登録
			getIdDataFunc.SetOutputListViewName(inctlViewName);

			return true;
		}

		/// <summary>
		/// ParseSetParamBaseメソッドです。
        /// SetParamBaseタグを表示データ集合である、GetDispDataSetクラスに解析させ、要素構成
        /// をする
		/// </summary>
        /// <param name="element">タグの属性データが格納されたXmlElement要素</param>
        /// <returns>true正常／false異常</returns>
		protected virtual bool ParseSetParamBase(XmlElement element)
		{
            //Teach用の関数のParseSetParambase。属性から汎用ID取得テーブルのIDを取得し、そのテーブルにセットする
            string toprow = element.GetAttribute("toprow");
            string endrow = element.GetAttribute("endrow");
            string pasterows = element.GetAttribute("pasterows");
            string rowlimit = element.GetAttribute("rowlimit");
            string outputcellcol = element.GetAttribute("outputcellcol");
            string settingopt = element.GetAttribute("settingopt");

            if (toprow.Equals("") || endrow.Equals("") || pasterows.Equals("") || rowlimit.Equals("") || outputcellcol.Equals("") || settingopt.Equals(""))
            {
                SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);	// 290
                return false;
            }


            try
            {
                // Convert.ToInt32 throws on non-numeric or out-of-range text such as 1.5 or
                // 99999999999, and the catch below turns that into the attribute error.
                int topRow = System.Convert.ToInt32(toprow);
                int endRow = System.Convert.ToInt32(endrow);
                int pasteRows = System.Convert.ToInt32(pasterows);

                List<string> setCol = MakeupSetColList(outputcellcol);

                // Enum.Parse is case-sensitive here, so SAMEID gives 1 and sameid throws; numeric
                // text is also accepted, so 2 gives SAMEIDSERIES and an undefined number such as 7
                // passes as 7.
                ROWLIMIT rowLim = (ROWLIMIT)Enum.Parse(typeof(ROWLIMIT), rowlimit);

                getIdDataFunc.SetOption(topRow, endRow, pasteRows, (int)rowLim, setCol, settingopt);

            }
            catch (Exception)
            {
                // Any exception from the conversions or from SetOption is reported as the same
                // attribute error, so the specific cause is not kept.
                SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW); //290
                return false;
            }

			return true;

		}

        /// <summary>
        /// タグの設定項目(標記上の"OutputColMnn")を"|"で分けて、List型に変換
        /// </summary>
        /// <param name="InputStr">タグの設定項目</param>
        /// <returns>">List型に変換された、設定項目の文字列</returns>
        protected virtual List<String> MakeupSetColList(String InputStr)
        {
            List<String> returnList = new List<String>();

            // Split keeps empty pieces, so A|B||C gives A, B, an empty string and C, in that
            // order.
            foreach (string col in InputStr.Split('|'))
            {
                returnList.Add(col);
            }


            return returnList;

        }

        private int GetLastError(int errorCode)
        {
            // Local codes get a fixed offset plus an offset specific to this class, the same
            // scheme as the other parsers here.
            return errorCode + 402653184 + 50003968;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion

    }
}
