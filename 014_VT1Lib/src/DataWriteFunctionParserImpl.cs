using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DataWriteFunctionParserImpl の概要の説明です。
	/// </summary>
	public class DataWriteFunctionParserImpl : VT1ParserImpl
	{
		public DataWriteFunctionParserImpl ()
		{
		}

		/// <summary>
		/// XMLパーサの解析メソッド
		/// </summary>
		/// <param name="element">解析すべき要素</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			
			// Only keyname being present is checked here; this parser does not register the object
			// under it.
			if (element.GetAttribute ("keyname").Equals (""))
			{
				SetLastError (290);
				return false;
			}
			
			synthesisObject = new DataWriteFunctionImpl ();
			util = new VT1ParserUtil (gm);

			bool result = base.Parse (element);

			if (result)
			{
				// The function must end up with at least one execution logic, otherwise parsing
				// fails with 800.
				result = (synthesisObject as IFunction).CheckSetLogic ();
				if (!result)
				{
					lastError = (synthesisObject as ILastError).LastError;
				}
			}

			return result;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// lastError に記録する値を算出する
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		/// <returns>lastError に記録する値</returns>
		private int GetLastError (int errorCode)
		{
			return errorCode + 402653184 + 37421056;
		}

		/// <summary>
		/// 指定したエラーコードを lastError に記録させる
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		private void SetLastError (int errorCode)
		{
			lastError = GetLastError (errorCode);
		}
	}
}
