/*
 * Builds a CmdDataManager2WithDataEditImpl from a dataman XML element and then lets that element's
 * children fill it in. Parse checks the element name and the required attributes. It then creates
 * the object over the DataManager held in gm, stores viewman as both its view and edit view
 * manager name, and registers it in gm under keyname. Only after that does it hand the children to
 * base.Parse. ParseLoadFunc and ParseVersionControl both cast and use synthesisObject, so they
 * depend on Parse having created it first.
 */
using System.Xml;

namespace VT1Lib
{
	/// <summary>
	/// CmdDataManager2WithDataEditのパーサ
	/// </summary>
	public class CmdDataManager2WithDataEditParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CmdDataManager2WithDataEditParserImpl()
		{
			// The handler is registered before any Parse call, so versioncontrol children met
			// during base.Parse reach ParseVersionControl.
			parseElementTable.Add("versioncontrol", new MEXE02CommonLib.ParseElement(ParseVersionControl));
		}

		/// <summary>
		/// パースを行う
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public override bool Parse(XmlElement element)
		{
			// Clears any error left by an earlier call, so a run that succeeds reports 0.
			lastError = 0;
			if (element.Name != "dataman")
			{
				// Worked value: 289 + 402653184 + 36896768 leaves 439550241 in lastError.
				SetLastError(289);
				return false;
			}
			// キー名の設定
			string keyname = element.GetAttribute("keyname");
			// ビュー名の設定
			string viewman = element.GetAttribute("viewman");
			// GetAttribute returns an empty string for an absent attribute, so this one test
			// rejects both missing and empty keyname or viewman with local code 290.
			if ((keyname.Equals("")) || (viewman.Equals("")))
			{
				SetLastError(290);
				return false;
			}

			// A non-null value of another type under this name throws InvalidCastException here,
			// and Parse does not catch it.
			DataManager dMan = (DataManager)gm.GetProperty("DataManager");
			// 合成オブジェクトの生成
			synthesisObject = new CmdDataManager2WithDataEditImpl(gm, dMan);
			((MEXE02CommonLib.DataManagerBaseImpl)synthesisObject).SetViewManagerName(viewman);
			// SetValue's undo entry and UpdateEditView name the edit view under this property.
			((CmdDataManager2WithDataEditImpl)synthesisObject).EditViewManagerName = viewman;

			// グローバルマネージャに合成オブジェクトならキー名の情報を設定
			bool result = gm.SetProperty(keyname, synthesisObject);
			if (!result)
			{
				// The error code comes from gm, and no child element is parsed against an object
				// that failed to register.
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
			// Returns whatever the latest Parse assigned, even when registration or child parsing
			// failed after the object was created.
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

			// keyname is required, while controlname is optional and chooses which AddFunction
			// overload is used below.
			if (keyname.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// 関数の生成
			object func = util.LoadFunc(element);
			if (func == null)
			{
				// A null function means LoadFunc failed, and its error code is passed through
				// unchanged.
				lastError = util.LastError;
				return false;
			}

			bool result;
			// With a control name the function goes through the BasicDataManager overload that
			// also takes that name. With controlname="" it goes through DataManagerBaseImpl with
			// the key alone.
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
			// A missing or mistyped VersionControl under the name makes the calls below throw, and
			// the catch reports that as local code 290.
			try
			{
				string vcKeyName = element.GetAttribute("name");
				if (vcKeyName.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				// バージョン管理クラスの取得
				MEXE02CommonLib.VersionControl versionControl = (MEXE02CommonLib.VersionControl)gm.GetProperty(vcKeyName);

				// バージョン管理に登録
				bool result = versionControl.AddProtocolVersionControl((MEXE02CommonLib.IProtocolVersion)synthesisObject);
				// A failed registration records versionControl's error but does not return early.
				// The current protocol version is still copied onto the object before false is
				// returned.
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
			// Adds two fixed constants to the local code, so 290 becomes 290 + 402653184 +
			// 36896768 = 439550242. The other classes add a different second constant.
			return (errorCode + 402653184 + 36896768);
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
