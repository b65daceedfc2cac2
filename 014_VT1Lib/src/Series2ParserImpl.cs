/*
 * Parses a series element and its nested definitions into the application's series data. Parse
 * checks the tag name and builds a ParserUtil from the application object, which SetApplication
 * must supply first, then delegates to the base parser. The constructor maps the child tags
 * seriesdef, sysdef, sysdef2, modegroup, modegroup2 and actdef to handlers. The handlers share
 * state through fields: ParseSeriesdef creates the series that the sysdef handlers add systems to,
 * and the system they leave in sysItem is the one ParseActdef attaches actuators to. So a
 * seriesdef must be handled before any sysdef, and a sysdef before its actdefs.
 */
using System;
using System.Xml;
using System.Collections;
using System.Globalization;

namespace VT1Lib
{
	/// <summary>
	/// Seriesタグのパース処理を行うクラスです。 <br/>
	/// Seriesタグの下位に位置するSeriesdef,sysdef,modegroup,actdefタグのパース処理も行います。 <br/>
	/// 
	/// </summary>
	public class Series2ParserImpl : MEXE02CommonLib.ParserImpl, MEXE02CommonLib.IApplicationSetter
	{
		// アプリケーションデータを保持するオブジェクト
		protected MEXE02CommonLib.IApplication app;
		// シリーズIDの作成に必要なシリーズ情報を保持するオブジェクト
		protected SeriesImpl series;
		// システム情報を保持するオブジェクト
		protected MEXE02CommonLib.SystemItem2 sysItem;
		// モードグループテーブル情報を保持するテーブル
		protected ArrayList groupTbl;

		#region コンストラクタ

		/// <summary>
		/// パース処理対象タグをMEXE02共通ライブラリ内の ParseElementTable クラス
		/// に登録し、パース対象タグのリストを作成する処理を行います。
		/// </summary>
		/// <returns></returns>
		public Series2ParserImpl()
		{
			parseElementTable.Add("seriesdef",new MEXE02CommonLib.ParseElement(ParseSeriesdef));
			parseElementTable.Add("sysdef",new MEXE02CommonLib.ParseElement(ParseSysdef));
			parseElementTable.Add("modegroup",new MEXE02CommonLib.ParseElement(ParseModeGroup));
			parseElementTable.Add("modegroup2",new MEXE02CommonLib.ParseElement(ParseModeGroup2));
			parseElementTable.Add("actdef",new MEXE02CommonLib.ParseElement(ParseActdef));
			parseElementTable.Add("sysdef2",new MEXE02CommonLib.ParseElement(ParseSysdef2));// MEXE02 ver.2.7.0
		}

		#endregion

		#region メソッド

		/// <summary>
		/// アプリケーション情報を保持するオブジェクトを外部から取得するメソッドです。<br/>
		/// Series取得時にindexとseriesnameを付加するためにappプロパティを使用しています<br/>
		/// @book iconview.cls
		/// </summary>
		/// <param name="app">アプリケーションオブジェクト</param>
		public void SetApplication(MEXE02CommonLib.IApplication app)
		{
			// The application object is later used to build ParserUtil and by AddSeries and
			// AddModeList, so this must run before Parse.
			this.app = app;
			//XMLRootPathも受け取る
			this.xmlRootPath = app.XmlRootPath;
		}

		/// <summary>
		/// Seriesタグのデータを解析し、作成したオブジェクトを
		/// アプリケーションオブジェクトで管理されている
		/// シリーズデータテーブルへ問合せて登録するためのデータを作成し、
		/// タグ内のseriesdef,sysdef,modegroupタグを配下に持つタグのパース処理を行うメソッドです。
		/// </summary>
		/// <param name="element">Doc要素</param>
		/// <returns>
		/// true: 解析結果正常<br/>
		/// false: 解析結果異常
		///</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			// Only an element named exactly series is accepted; any other name fails before any
			// state is touched.
			if (element.Name != "series")
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_INVALID_SRIES); // 289
				return false;
			}

			util = new MEXE02CommonLib.ParserUtil(app);

			return base.Parse(element);
		}

		protected virtual bool ParseSeriesdef(XmlElement element)
		{
			string name;	//シリーズ名
			string protman;	//プロテクトマネージャ名
			string axisrange;	//軸数の範囲
			uint[] productids;		//型番テーブル

			lastError = 0;
			name = element.GetAttribute("name");
			axisrange = element.GetAttribute("axisrange");
			protman = element.GetAttribute("protman");
			if (name.Equals("") || axisrange.Equals("") || protman.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			// The array helpers report problems through util.LastError instead of a return value,
			// so one check after all three calls covers them; the util code is copied as is,
			// without the SetLastError offset.
			productids = util.MakeSeparatorArryAsUint(element, "productid");
			string[] revisions = util.MakeSeparatorArryAsString(element, "datarevisions");
			int[] ints = util.MakeArray(element, "axisrange");
			if (util.LastError != (int)MEXE02CommonLib.LOCALERRORS.NONE)
			{
				lastError = util.LastError;
				return false;

			}

			// Each axisrange value becomes one AxisItem on the new series, in attribute order,
			// before the series is registered.
			SeriesItem item = new SeriesItem(name, productids, revisions, protman);
			series = new SeriesImpl(app, item);
			for (int i = 0; i < ints.Length; i++)
			{
				MEXE02CommonLib.AxisItem axisItem = new MEXE02CommonLib.AxisItem(ints[i]);
				series.AddAxis(axisItem);
			}

			// AddSeries is keyed by the series name; on false the local code 353 is recorded,
			// while the series field still holds the new object that later sysdef handlers add to.
			bool bRet = app.AddSeries(name, series);

			if (bRet == false)
			{
				SetLastError(353);
			}

			return bRet;
		}

		protected virtual bool ParseSysdef(XmlElement element)
		{
			string name;	/* システム名 */
			uint productid;		/* 型番     */
			uint sliderid;		/* ドライブコネクタID     */
			string groupid;		/* システム群ID     */
			string file;			/* シリーズファイル名     */
			string firstviewman;	/* 初期表示を行うビューマネージャ名 */
			string regtypename;		/* レジストリタイプ名 */
			string wizardfuc;		/* ウィザード発行メソッド名（外部メソッド） */

			name = element.GetAttribute("name");
			file = element.GetAttribute("file");
			firstviewman = element.GetAttribute("firstviewman");
			regtypename = element.GetAttribute("regtypename");

			if (name.Equals("") || file.Equals("") || firstviewman.Equals("") || regtypename.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			// Hex parse failures are recorded in util.LastError, which is checked once after the
			// SystemItem2 is built.
			productid = util.UInt32ParseHex(element.GetAttribute("productid"));
			sliderid = util.UInt32ParseHex(element.GetAttribute("sliderid"));
			groupid = element.GetAttribute("groupid");
			wizardfuc = element.GetAttribute("wizardfuc");

			sysItem = new MEXE02CommonLib.SystemItem2(name,file,productid,sliderid,
				firstviewman,regtypename,groupid,wizardfuc);
			if (util.LastError != (int)MEXE02CommonLib.LOCALERRORS.NONE)
			{
				lastError = util.LastError;
				return false;
			}

			bool bRet = series.AddSystem(sysItem);

			if (bRet == false)
			{
				return bRet;
			}

			// A fresh ParserUtil is made before delegating to the base parser, so errors recorded
			// on the previous instance do not carry into later checks.
			util = new MEXE02CommonLib.ParserUtil(app);

			return base.Parse(element);
		}

		/// <summary>
		/// Sys定義ParseメソッドをMEXE02 ver.2.7.0から拡張しました。
		/// このParseメソッドでは、DefaultCollectionTypeを定義できます。
		/// </summary>
		/// <param name="element">Doc要素</param>
		/// <returns>
		/// true: 解析結果正常<br/>
		/// false: 解析結果異常
		/// </returns>
		protected virtual bool ParseSysdef2(XmlElement element)
		{
			string name;	/* システム名 */
			uint productid;		/* 型番     */
			uint sliderid;		/* ドライブコネクタID     */
			string groupid;		/* システム群ID     */
			string file;			/* シリーズファイル名     */
			string firstviewman;	/* 初期表示を行うビューマネージャ名 */
			string regtypename;		/* レジストリタイプ名 */
			string wizardfuc;		/* ウィザード発行メソッド名（外部メソッド） */

			string defaultcoltypeStr;	/* DefaultCollectionTypeをstringで表す */

			name = element.GetAttribute("name");
			file = element.GetAttribute("file");
			firstviewman = element.GetAttribute("firstviewman");
			regtypename = element.GetAttribute("regtypename");

			defaultcoltypeStr = element.GetAttribute("defaultcoltype");

			if (name.Equals("") || file.Equals("") || firstviewman.Equals("") || regtypename.Equals("") || defaultcoltypeStr.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			productid = util.UInt32ParseHex(element.GetAttribute("productid"));
			sliderid = util.UInt32ParseHex(element.GetAttribute("sliderid"));
			groupid = element.GetAttribute("groupid");
			wizardfuc = element.GetAttribute("wizardfuc");
			

			ulong defaultcoltype;
			// A 0x prefix followed by at least one digit selects hexadecimal: 0x1F parses 1F to
			// 31, while 31 parses as decimal 31, and the bare string 0x has length 2, so it takes
			// the decimal branch. Malformed text makes ulong.Parse throw, and nothing in this
			// method catches it.
			if (defaultcoltypeStr.Length > 2 && defaultcoltypeStr.Substring(0, 2).Equals("0x"))       // "0x"から始まる場合は16進数変換
				defaultcoltype = ulong.Parse(defaultcoltypeStr.Substring(2), NumberStyles.AllowHexSpecifier);
			else
				defaultcoltype = ulong.Parse(defaultcoltypeStr);    //それ以外は10進数変換

			// The SystemItem3 goes into the SystemItem2-typed sysItem field, so later actdef
			// handling attaches actuators to it the same way as for a plain sysdef.
			sysItem = new MEXE02CommonLib.SystemItem3(name,file,productid,sliderid,
				firstviewman,regtypename,groupid,wizardfuc,defaultcoltype);
			if (util.LastError != (int)MEXE02CommonLib.LOCALERRORS.NONE)
			{
				lastError = util.LastError;
				return false;
			}

			bool bRet = series.AddSystem(sysItem);

			if (bRet == false)
			{
				return bRet;
			}

			util = new MEXE02CommonLib.ParserUtil(app);

			return base.Parse(element);
		}

		protected virtual bool ParseActdef(XmlElement element)
		{
			string name;		/* name */
			string order;		/* order      */
			string com0;		/* com0  */
			string com1;		/* com1     */
			string form;		/* mechaform */
			string mimmove;		/*minmovement  */
			string gear;		/* gear    */
			string adWizardfuc;		/*wizardfuc  */
			string unitselect;  /* Unit選択  */
			string initializeParameter;   //初期化パラメータ
			bool unitSelectValue = true;    // Unit選択

			name = util.ConvertDecimalPoint(element.GetAttribute("name"));
			order = element.GetAttribute("order");
			com0 = element.GetAttribute("sid0");
			com1 = element.GetAttribute("sid1");
			form = element.GetAttribute("mechaform");
			mimmove = element.GetAttribute("minmovement");
			gear = element.GetAttribute("gear");

			if (name.Equals("") || order.Equals("") ||
				com0.Equals("") || com1.Equals("") ||
				form.Equals("") || mimmove.Equals("") || gear.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			// order, sid0, sid1 and mechaform are read as hex through util, whose errors are
			// checked together below; minmovement and gear go through ConvertDecimalPoint and
			// Convert.ToDecimal, which throws on unreadable text instead of recording it in util.
			int sOrder = util.Int32ParseHex(order);
			uint sid0 = util.UInt32ParseHex(com0);
			uint sid1 = util.UInt32ParseHex(com1);
			int mechaForm = util.Int32ParseHex(form);
			decimal mmove = Convert.ToDecimal(util.ConvertDecimalPoint(mimmove));
			decimal sGear = Convert.ToDecimal(util.ConvertDecimalPoint(gear));
			adWizardfuc = element.GetAttribute("wizardfuc");
			initializeParameter = element.GetAttribute("initparam");
			unitselect = element.GetAttribute("unitselect");
			// unitselect is optional: empty keeps the default true, true or false in any letter
			// case is taken by bool.TryParse, and any other text such as yes fails with the
			// attribute error.
			if (!string.IsNullOrEmpty(unitselect) && !bool.TryParse(unitselect, out unitSelectValue))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			if (util.LastError != (int)MEXE02CommonLib.LOCALERRORS.NONE)
			{
				lastError = util.LastError;
				return false;
			}

			MEXE02CommonLib.ActuatorItem act = new MEXE02CommonLib.ActuatorItem(name, sOrder, sid0, sid1, mechaForm, mmove, sGear, adWizardfuc, unitSelectValue);

            // 初期化パラメータ付き
            if (act.SetInitializeParameter(initializeParameter) == false)
            {
                SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
                return false;
            }

			// The actuator joins the system most recently stored in sysItem by a sysdef or sysdef2
			// handler, and AddActuator's result is the handler's result.
			return sysItem.AddActuator(act);
		}

		protected virtual bool ParseModeGroup(XmlElement element)
		{
			groupTbl = new ArrayList();
			if (element.GetAttribute("datatbl").Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			string[] inputStr = util.MakeSeparatorArryAsString(element, "datatbl");

			try
			{
				// Only the first two entries are used, and each must contain a dash after at least
				// one character: entry 0 is an inclusive hex pid range and entry 1 an inclusive
				// hex sid range. For 10-11 and 1-2 the loops add (0x10,1), (0x10,2), (0x11,1) and
				// (0x11,2). Fewer than two entries throw an index error that the catch turns into
				// code 2562.
				if (inputStr[0].IndexOf("-") > 0 && inputStr[1].IndexOf("-") > 0)   // "-"で展開してGroupに追加
				{

					string[] outputStrPid = inputStr[0].Split('-');
					string[] outputStrSid = inputStr[1].Split('-');

					uint minPid = util.UInt32ParseHex(outputStrPid[0]);
					uint maxPid = util.UInt32ParseHex(outputStrPid[1]);
					uint minSid = util.UInt32ParseHex(outputStrSid[0]);
					uint maxSid = util.UInt32ParseHex(outputStrSid[1]);
					// A minimum above its maximum adds no pairs, yet AddModeList is still called
					// with the empty list.
					for (uint checkPid = minPid; checkPid <= maxPid; checkPid++)
					{
						for (uint checkSid = minSid; checkSid <= maxSid; checkSid++)
						{
							Hashtable idTable = new Hashtable();
							idTable.Add("pid", checkPid);
							idTable.Add("sid", checkSid);
							groupTbl.Add(idTable);
						}
					}
					app.AddModeList(groupTbl);
				}
				else
				{
					//modegroup文字列解析エラー
					SetLastError(2562);
					return false;
				}

				return true;
			}
			catch
			{
				//modegroup文字列解析エラー
                SetLastError(2562);
				return false;
			}
		}

		protected virtual bool ParseModeGroup2(XmlElement element)
		{
			groupTbl = new ArrayList();
			if (element.GetAttribute("datatbl").Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}

			string[] inputStr = util.MakeSeparatorArryAsString(element, "datatbl");

			try
			{
				for (int i = 0; i < inputStr.Length; i++)
				{
					// Each entry is one pid,sid pair split on commas, both hex, so A0,3 gives pid
					// 0xA0 and sid 3; an entry without a comma throws on outputStr[1] and ends in
					// code 2562, and fields after the second are ignored.
					string[] outputStr = inputStr[i].Split(',');

					uint pid = util.UInt32ParseHex(outputStr[0]);
					uint sid = util.UInt32ParseHex(outputStr[1]);

					Hashtable idTable = new Hashtable();
					idTable.Add("pid", pid);
					idTable.Add("sid", sid);
					groupTbl.Add(idTable);
				}
				// All pairs are collected first, so AddModeList is called once and only when every
				// entry parsed without throwing.
				app.AddModeList(groupTbl);
				return true;
			}
			catch
			{
				//modegroup文字列解析エラー
				SetLastError(2562);
				return false;
			}
		}

		#endregion

		#region プロパティ

		#endregion				
		private int GetLastError(int errorCode)
		{
			// The stored code is the local code plus two constant offsets; the second offset
			// differs between the parser classes here, so equal local codes stay distinct per
			// class.
			return errorCode + 402653184 + 41287680;
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
