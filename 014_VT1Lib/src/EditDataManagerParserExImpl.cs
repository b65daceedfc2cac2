/*
 * Attaches the IFunction built by util.LoadFunc to the data manager being parsed, under the
 * element's keyname. A missing keyname gives 0x18F20122. Failures from LoadFunc or AddFunction
 * keep their own codes.
 */
using System;
using System.Xml;
using MEXE02CommonLib;


namespace VT1Lib
{
	public class EditDataManagerParserExImpl : EditDataManagerParserImpl
	{
		public EditDataManagerParserExImpl()
		{
		}

		// IFunction関数組み込み
		protected override bool ParseLoadFunc(XmlElement element)
		{
			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(0x122);
				return false;
			}
			object obj = util.LoadFunc(element);
			if (obj == null)
			{
				lastError = util.LastError;
				return false;
			}
			if (!((DataManagerBaseImpl)synthesisObject).AddFunction(keyname, (IFunction)obj))
			{
				lastError = ((DataManagerBaseImpl)synthesisObject).LastError;
				return false;
			}
			return true;
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0xF20000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
