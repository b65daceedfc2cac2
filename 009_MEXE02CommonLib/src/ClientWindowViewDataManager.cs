/*
 * Holds a one-to-one table from a window part's event name to the key name of the function that
 * event triggers. AddFunctionName fills the table while parsing, and GetFunctionName reads it at
 * run time.
 */
using System.Collections;

namespace MEXE02CommonLib
{
	/// <summary>
	/// クライアントウィンドウの部品イベント名（例 "button1_OnButtonClick"）とファンクションのキー名の対応表
	/// （ランチャーのボタンにも使う）
	/// </summary>
	public class ClientWindowViewDataManager : IViewDataManager, ILastError
	{
		protected Hashtable functionNameTable = new Hashtable();
		protected int lastError = 0;

		public int LastError
		{
			get { return lastError; }
		}

		public virtual bool AddFunctionName(string eventName, string functionName)
		{
			lastError = 0;
			// Empty names, and a second mapping for the same event, fail with 290 (0xE50122). A
			// null argument throws NullReferenceException.
			if(eventName.Equals("") || functionName.Equals("") || functionNameTable.ContainsKey(eventName))
			{
				SetLastError(290);
				return false;
			}
			functionNameTable.Add(eventName, functionName);
			return true;
		}

		public virtual bool AddEventNameToFunctionKeyNameTable(string eventName, string funcKeyName)
		{
			// Follows the same rules and error codes as AddFunctionName.
			return AddFunctionName(eventName, funcKeyName);
		}

		/// <summary>
		/// イベント名に対応するファンクションのキー名（無ければ ""）
		/// </summary>
		public virtual string GetFunctionName(string eventName)
		{
			string name = (string)functionNameTable[eventName];
			// An unknown event gives "" rather than null.
			return (name == null) ? "" : name;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xE50000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
