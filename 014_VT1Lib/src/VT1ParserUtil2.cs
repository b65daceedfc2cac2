/*
 * Extends VT1ParserUtil with ParseGroupData. ParseGroupData reads an element's assembly and class
 * attributes and passes them, with the element, to LoadXXCore. Instances can be built from either
 * a document or an application.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class VT1ParserUtil2 : VT1ParserUtil
	{
		public VT1ParserUtil2(IDocument doc) : base(doc) {}

		public VT1ParserUtil2(IApplication app) : base (app) { }


	    //■ 処理概要  ■
		//CSTYPE属性のJogCommandLgc等のデータ処理を行います。
		//■ 処理概要 END ■
		public virtual object ParseGroupData(System.Xml.XmlElement element)
		{
			object synthesisObject = null;
			// 読込[assembly変数]属性取得
			string assembly = element.GetAttribute("assembly");
			// 読込[class変数]属性取得
			string className = element.GetAttribute("class");

            // Both attributes are required. If either is absent or empty, the method returns null
            // and the error is set, so callers must check for null.
            if (assembly.Equals("")
                || className.Equals(""))
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);// XMLパラメータ不正変換エラー
                return synthesisObject;
            }

			// The result of LoadXXCore is returned as is, null included.
			synthesisObject = LoadXXCore(element, assembly, className);
			
            return synthesisObject;
		}


		///////////////////////////////////////	プライベート処理	///////////////////////////////////////

		private int GetLastError(int errorCode)
		{
			// Local code 1 becomes 0x18E20001.
			int fixErrorCode = errorCode + (6 << 26)
										+ (226 << 16);
			return fixErrorCode;
		}

		// ローカルエラーコード取得メソッド
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
