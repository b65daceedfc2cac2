/*
 * Parses a "dataman" element into a CmdDataManagerImpl. It passes the "viewman" value to the
 * manager through a DataManagerBaseImpl cast and stores the manager with gm.SetProperty under the
 * element's keyname. It then creates the parser util and runs the base VT1ParserImpl parse.
 * ParseLoadFunc, an override of the base hook, loads one function element through util and adds it
 * to the manager, tied to a control when controlname is given. Failures from gm, util or the
 * manager keep their own codes, while this class's own checks use library id 0x10.
 */
using System.Xml;
using MEXE02CommonLib;
using System;

namespace VT1Lib
{
	/// <summary>
	/// コマンドデータマネージャ用パーサインターフェースを実現したクラスです。
	/// </summary>
	public class CmdDataManagerParserImpl : VT1ParserImpl
	{
		public CmdDataManagerParserImpl():base()
		{}


		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			//タグ名を確認
			if(element.Name!="dataman")
			{
				// A wrong tag name gives 289, which becomes 0x18100121 after the offset.
				this.SetLastError(289);
				//CmdDataManagerParserImpl−コマンドデータマネージャ名が不正です
				return false;
			}

			//必要属性の取得
			string myKeyName = element.GetAttribute("keyname");
			string vMan = element.GetAttribute("viewman");
			// GetAttribute returns an empty string for a missing attribute, so either a missing
			// keyname or a missing viewman gives 290, that is 0x18100122.
			if((myKeyName.Equals(""))||(vMan.Equals("")))
			{
				SetLastError(290);
				//CmdDataManagerParserImpl−必要属性を取得できませんでした(xml要素：dataman)
				return false;
			}

			synthesisObject = new CmdDataManagerImpl(gm);
			((DataManagerBaseImpl)synthesisObject).SetViewManagerName(vMan);
			// If storing fails, gm's LastError is passed through unchanged and the base parse is
			// skipped.
			bool ret = (gm.SetProperty(myKeyName,synthesisObject));
			if (ret == false)
			{
				lastError = gm.LastError;
				return ret;
			}
		
			// util has to be set before any ParseLoadFunc call, since that method loads functions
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
			string functionKeyName = element.GetAttribute("keyname");
			// controlname is optional. An empty value selects the AddFunction overload keyed by
			// the function name alone.
			string controlName = element.GetAttribute("controlname");

			if(functionKeyName.Equals(""))
			{
				SetLastError(290);
				//CmdDataManagerParserImpl−必要属性を取得できませんでした(xml要素：dataman＞function)
				return false;
			}
			object retObj = util.LoadFunc(element);
			// A null result means loading failed, and util's own error code is passed through.
			if(retObj==null)
			{
				lastError = util.LastError;
				//CmdDataManagerParserImpl−関数を彩ふに失敗しました(xml要素：function)
				return false;
			}
					
			bool breturn;
			if(controlName != "")
			{
				breturn = ((CmdDataManagerImpl)this.synthesisObject).AddFunction(controlName,functionKeyName,(IFunction)retObj);
			}
			else
			{
				breturn = ((CmdDataManagerImpl)this.synthesisObject).AddFunction(functionKeyName,(IFunction)retObj);
			}
			if(!breturn)
			{
				// A false AddFunction result passes the manager's LastError through unchanged.
				lastError = ((CmdDataManagerImpl)this.synthesisObject).LastError;
				//CmdDataManagerParserImpl−関数キー名が重複しました
				return false;
			}
			return true;
		}


		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x10;
			// 0x10 fits in one byte, so the library id sits directly under the 0x18 top byte.
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
