/*
 * Parses a "dataman" element into a CmdDataManagerExImpl. It passes the "viewman" value to the
 * manager as its view manager name and stores the manager with gm.SetProperty under the element's
 * keyname. It then creates the parser util and runs the base VT1ParserImpl parse. ParseLoadFunc,
 * an override of the base hook, loads one function element through util and adds the result to the
 * manager, tied to a control when controlname is given. Failures reported by gm, util or the
 * manager pass their own codes through; the rest use this class's offset.
 */
using System.Xml;
using MEXE02CommonLib;
using System;

namespace VT1Lib
{
	/// <summary>
	/// データ管理拡張用パーサインターフェースを実現したクラスです。
	/// </summary>
	public class CmdDataManagerExParserImpl : VT1ParserImpl
	{
		public CmdDataManagerExParserImpl()
		{}


		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			//タグ名を確認
			if(element.Name!="dataman")
			{
				// A wrong tag name gives 289, which becomes 0x194D0121 after the offset.
				this.SetLastError(289);
				//コマンドデータマネージャ名が不正です
				return false;
			}

			//必要属性の取得
			string myKeyName = element.GetAttribute("keyname");
			string vMan = element.GetAttribute("viewman");
			// Both attributes are required. GetAttribute returns an empty string for a missing
			// one, so either absence gives 290.
			if((myKeyName.Equals(""))||(vMan.Equals("")))
			{
				SetLastError(290);
				//必要属性を取得できませんでした(xml要素：dataman)
				return false;
			}

			synthesisObject = new CmdDataManagerExImpl(gm);
			((BasicDataManager)synthesisObject).SetViewManagerName(vMan);
			// If storing fails, gm's own LastError is passed through unchanged and parsing stops
			// before the base parse.
			bool ret = (gm.SetProperty(myKeyName,synthesisObject));
			if (ret == false)
			{
				lastError = gm.LastError;
				return ret;
			}
		
			// util has to exist before any ParseLoadFunc call, since that method loads functions
			// through util.LoadFunc.
			util = new VT1ParserUtil(gm);

			//ここでパースして
			ret = base.Parse(element);
			
			return ret;

		}

		/// <summary>
		/// パース結果として生成したオブジェクトを返します。
		/// </summary>
		/// <returns>パース結果として生成したオブジェクトの参照</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;

		}

		/// <summary>
		/// 関数文xml要素のパースと結果を作業ツリーにセットするための関数です。
		/// </summary>
		/// <param name="element">関数文xml要素</param>
		/// <returns>関数文xml要素のパースの成否</returns>
		protected override bool ParseLoadFunc(XmlElement element)
		{
			// controlname is optional. An empty value selects the AddFunction overload that takes
			// no control name.
			string functionKeyName = element.GetAttribute("keyname");
			string controlName = element.GetAttribute("controlname");

			if(functionKeyName.Equals(""))
			{
				SetLastError(290);
				//電気-290	CmdDataManagerExParserImpl−必要属性を取得できませんでした(xml要素：dataman＞function)
				return false;
			}
			object retObj = util.LoadFunc(element);
			// A null result means loading failed, and util's own error code is passed through.
			if(retObj==null)
			{
				lastError = util.LastError;
				//電気-301	CmdDataManagerExParserImpl−関数を彩ふに失敗しました(xml要素：function)
				return false;
			}
					
			bool breturn;
			if(controlName != "")
			{
				breturn = ((CmdDataManagerExImpl)this.synthesisObject).AddFunction(controlName,functionKeyName,(IFunction)retObj);
			}
			else
			{
				breturn = ((CmdDataManagerExImpl)this.synthesisObject).AddFunction(functionKeyName,(IFunction)retObj);
			}
			if(!breturn)
			{
				// A false AddFunction result passes the manager's LastError through unchanged.
				lastError = ((CmdDataManagerExImpl)this.synthesisObject).LastError;
				//CmdDataManagerExParserImpl−関数キー名が重複しました
				return false;
			}
			return true;
		}

		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x14D;
			// 290 becomes 0x18000000 + 0x014D0000 + 0x122 = 0x194D0122.
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
