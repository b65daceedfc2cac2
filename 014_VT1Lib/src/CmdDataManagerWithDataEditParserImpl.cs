/*
 * Builds a CmdDataManagerWithDataEditImpl from a dataman XML element and fills it from the
 * element's children. Parse checks the element name and the keyname and viewman attributes. It
 * creates the object over the DataManager held in gm, sets its view manager name and registers it
 * in gm under keyname, and only then calls base.Parse for the children. ParseLoadFunc and
 * ParseVersionControl act on synthesisObject, so Parse must have created it first.
 */
using System.Xml;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CmdDataManagerWithDataEditのパーサ
	/// </summary>
	public class CmdDataManagerWithDataEditParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CmdDataManagerWithDataEditParserImpl()
		{
			// Registered ahead of Parse so versioncontrol children encountered by base.Parse reach
			// ParseVersionControl.
			parseElementTable.Add("versioncontrol", new MEXE02CommonLib.ParseElement(ParseVersionControl));
		}

		/// <summary>
		/// パースを行う
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public override bool Parse(XmlElement element)
		{
			// Clears the previous error so a successful parse reports 0.
			lastError = 0;
			if (element.Name != "dataman")
			{
				// Worked value: 289 + 402653184 + 37289984 = 439943457.
				SetLastError(289);
				return false;
			}
			// キー名の設定
			string keyname = element.GetAttribute("keyname");
			// ビュー名の設定
			string viewman = element.GetAttribute("viewman");
			// An absent attribute reads as an empty string, so missing and empty keyname or
			// viewman are both rejected with code 290.
			if ((keyname.Equals("")) || (viewman.Equals("")))
			{
				SetLastError(290);
				return false;
			}

			// A non-null value of another type under this name makes the cast throw, and Parse
			// does not catch it.
			DataManager dMan = (DataManager)gm.GetProperty("DataManager");
			// 合成オブジェクトの生成
			synthesisObject = new CmdDataManagerWithDataEditImpl(gm, dMan);
			((MEXE02CommonLib.DataManagerBaseImpl)synthesisObject).SetViewManagerName(viewman);

			// グローバルマネージャに合成オブジェクトならキー名の情報を設定
			bool result = gm.SetProperty(keyname, synthesisObject);
			if (!result)
			{
				// The error is taken from gm, and children are not parsed when registration fails.
				lastError = ((MEXE02CommonLib.ILastError)gm).LastError;
				return result;
			}

			// パース用のユーティリティクラスの生成
			util = new VT1ParserUtil(gm);

			// パース（子要素のパース）を行う
			result = base.Parse(element);
			return result;
		}

		/// <summary>
		/// 合成オブジェクトを返す
		/// </summary>
		/// <returns></returns>
		public override object GetParseSynsesisObject()
		{
			// Returns the object from the latest Parse, even when registration or child parsing
			// failed afterwards.
			return synthesisObject;
		}

		/// <summary>
		/// loadfuncノードのパースを行う
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected override bool ParseLoadFunc(XmlElement element)
		{
			string keyname = element.GetAttribute("keyname");
			string controlname = element.GetAttribute("controlname");

			// Only keyname is required; an empty controlname picks the single-key AddFunction
			// below.
			if (keyname.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// 関数の生成
			object func = util.LoadFunc(element);
			if (func == null)
			{
				// A null function means LoadFunc failed, and its error code is passed on
				// unchanged.
				lastError = util.LastError;
				return false;
			}

			bool result;
			// With a control name the function is added through the BasicDataManager overload.
			// Otherwise it is added through DataManagerBaseImpl under keyname alone.
			if (controlname != "")
			{
				result = ((MEXE02CommonLib.BasicDataManager)synthesisObject).AddFunction(controlname, keyname, (MEXE02CommonLib.IFunction)func);
			}
			else
			{
				result = ((MEXE02CommonLib.DataManagerBaseImpl)synthesisObject).AddFunction(keyname, (MEXE02CommonLib.IFunction)func);
			}
			// 結果の判定
			if (!result)
			{
				lastError = ((MEXE02CommonLib.DataManagerBaseImpl)synthesisObject).LastError;
				return false;
			}

			return true;
		}

		/// <summary>
		/// VersionControlノードのパースを行う
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseVersionControl(XmlElement element)
		{
			// A missing or mistyped VersionControl entry throws below, and the catch turns that
			// into local code 290.
			try
			{
				string vcKeyName = element.GetAttribute("name");
				if (vcKeyName.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				// バージョン管理クラスの取得
				MEXE02CommonLib.VersionControl versionControl = (MEXE02CommonLib.VersionControl)(gm.GetProperty(vcKeyName));

				// バージョン管理に登録
				bool result = versionControl.AddProtocolVersionControl((MEXE02CommonLib.IProtocolVersion)synthesisObject);
				// The registration error is recorded, but the current protocol version is still
				// copied before false is returned.
				if (!result)
				{
					lastError = versionControl.LastError;
				}

				// 現在のバージョンを設定
				((MEXE02CommonLib.IProtocolVersion) synthesisObject).ProtocolVersion = versionControl.ProtocolVersion;

				return result;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// Example: 290 + 402653184 + 37289984 = 439943458.
			return (errorCode + 402653184 + 37289984);
		}

		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
