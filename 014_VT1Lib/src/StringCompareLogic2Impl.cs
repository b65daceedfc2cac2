/*
 * Compares a string read from the device with one built from parameter values in the document's
 * DataManager, and builds a message when they differ. Each command key is written through the
 * protocol manager and must map to exactly one address, whose data word is kept. Those words and
 * the parameter values pass through the same byte-to-text conversion, and both strings are cut to
 * compareLength before comparing. The check is skipped unless the "ComOption" registry value named
 * by regKeyName is "True".
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class StringCompareLogic2Impl : MonitorLogic2Impl, ISwapMessageCode,IResourceData,ICompareParamLogic, ILastError
	{
		protected IDocument doc;

		protected int chkMessageCode;

		protected ArrayList stringCommandKeyArray = new ArrayList();
		protected ArrayList paramArray = new ArrayList();

		/// <summary>
		/// Maps the low 16 bits of a protocol error code to a replacement code, which then gets
		/// this class's offset.
		/// </summary>
		protected Hashtable swapMessageCodeTbl = new Hashtable();

		/// <summary>
		/// UTF-16 by default, so each 4-byte int can produce two characters.
		/// </summary>
		protected Encoding encoding = Encoding.GetEncoding("utf-16");
		protected int compareLength = 1;

		protected Hashtable resourceTable = new Hashtable();
		protected string resultMassage = "";
		protected string paramName = "";
		protected string regKeyName = "";

		protected RegistryManager regMan = RegistryManager.GetRegistryManager();

		public StringCompareLogic2Impl(IDocument doc, IProtocolManager protMan) : base(protMan)
		{
			this.doc = doc;
			this.protMan = protMan;
		}


		public virtual bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// A second mapping for the same original code is rejected with 801.
			if(swapMessageCodeTbl.ContainsKey(orgCode))
			{
				SetLastError(801);
				return false;
			}

			swapMessageCodeTbl.Add(orgCode, newCode);

			return true;
		}

		public bool AddResource(string controlName , object resource){
			lastError = 0;
			// An empty name, a null resource and a duplicate name all fail with 512.
			if( controlName.Equals("") ||  resource == null ){
				SetLastError(512);
				return false;
			}

			if (resourceTable.ContainsKey(controlName)){
				SetLastError(512);			
				return false ;
			}

			resourceTable.Add(controlName,resource);
			return true;
		}
		public virtual bool CompareSingleParam(){
			lastError = 0;

			// When the option is not "True", the comparison passes without reading anything.
			if( regMan.GetRegistryValue("ComOption",regKeyName) != "True" ){
				return true;
			}

			string resultStr = GetString();
			// A null result means a write or address lookup failed, and lastError is already set.
			if(resultStr == null)
			{
				return false;
			}

			InitParameterName();

			if(resultStr.Length > this.compareLength )
				resultStr = resultStr.Substring(0,this.compareLength);

			DataManager dataMan   = (DataManager)doc.GetProperty("DataManager") ;

			int[] convertParamData = new int[paramArray.Count];
			for(int i = 0 ; i < convertParamData.Length ; ++ i){

				// Each parameter id is an address in the DataManager, and its current value joins
				// the array in id order.
				Data data = dataMan.GetData(Convert.ToInt32(paramArray[i])) ;
				convertParamData[i] = data.GetValue();
			}

			string dispString = ConvertToViewDataMulti(convertParamData);

			if( dispString.Length > this.compareLength )
				dispString = dispString.Substring(0,this.compareLength);

			bool isSuccess = true;
			resultMassage = "";

			// Example with compareLength 4: "AB" against "ABC" fails, and the message shows "AB  "
			// and "ABC " padded with spaces to four characters.
			if(dispString != resultStr)
			{
				string message0 = (string)resourceTable["Message0"];
				string message1 = (string)resourceTable["Message1"];
				resultMassage = paramName + "\n" + message0 + 
					"\"" + (dispString + new string(' ', this.compareLength)).Substring(0,this.compareLength) + "\"" + "\n" + 
					message1 +
					"\"" + (resultStr + new string(' ', this.compareLength)).Substring(0,this.compareLength) + "\"";
				isSuccess = false;
			}
			
			return isSuccess;
		}

		public virtual string ResultMassage{
			get { return resultMassage; }
		}

		public virtual bool AddCommandKey(string commandKey)
		{
			if(cmdKeyList.Contains(commandKey))
			{
				SetLastError(834);
				return false;
			}

			cmdKeyList.Add(commandKey);

			return true;
		}

		public virtual string ParamIds
		{
			set
			{
				// "10-12" gives [10, 11, 12]; the range is inclusive, and a start above the end
				// leaves the list empty.
				string[] ids = value.Split('-');

				paramArray.Clear();
				for (int i = Convert.ToInt32(ids[0]);i<=Convert.ToInt32(ids[1]);i++)
				{
					paramArray.Add(i);
				}
			}
		}

		public virtual int CompareLength
		{
			set{
				this.compareLength = value;
			}
		}

		protected virtual string ConvertToViewDataMulti(int[] iDatas)
		{
			// Each int becomes four bytes in BitConverter order. On a little-endian machine with
			// UTF-16, 0x00420041 gives 41 00 42 00, which reads "AB". Zero characters are then
			// removed.
			byte[] bits = new byte[iDatas.Length * 4];

			for (int i = 0; i < iDatas.Length; i++ ){

				byte[] buf = BitConverter.GetBytes(iDatas[i]);
				Array.Copy(buf, 0, bits, i * 4, buf.Length);
			}
			return encoding.GetString(bits).Replace("\0" , "");	
		}

		/// <summary>
		/// The name is resolved once; later calls return early. A non-empty fixed row overrides a
		/// fixed column, and later cells override earlier ones, so the last match wins.
		/// </summary>
		protected virtual void InitParameterName(){
			doc.GetViewManager();
			if(paramName != "")
			{
				return;
			}
			foreach(IViewManager viewManager in ((Hashtable)doc.GetViewManager()).Values)
			{
				if (viewManager is IEditViewManager)
				{
					foreach (int addr in this.paramArray)
					{
								
						ICellInfo cellInfo = ((IEditViewManager)viewManager).GetCellInfo(addr);
						if (cellInfo != null)
						{
							string col = (((IEditViewManager)viewManager).GetFixedCol(cellInfo.Col));
							string row = (((IEditViewManager)viewManager).GetFixedRow(cellInfo.Row));

							if(col != "")
							{
								paramName = col;
							}
							if(row != "")
							{
								paramName = row;
							}
						}
					}
				}
			}
		}

		protected virtual string GetString()
		{
			int[] ints=new int[this.cmdKeyList.Count];
			for (int i = 0; i < this.cmdKeyList.Count; i++)
			{
				string str = (string)this.cmdKeyList[i];
				this.lastError = this.protMan.Write(str);
				if (this.lastError != 0)
					{
						int errorCode = this.lastError;

						// Only the low 16 bits are looked up, and a replacement code gets this
						// class's offset.
						if (this.swapMessageCodeTbl.ContainsKey((object)(errorCode & 0xFFFF)))
						{
							lastError = GetLastError((int)this.swapMessageCodeTbl[(object)(errorCode & 0xFFFF)]);
						}

						return null;
					}
				ArrayList arrayList1 = ((ProtocolManager2Impl)this.protMan).GetCommandData2(str).GetMapAddressKeyArray();
				// Code 0x1671 is stored as 0x1671 + 0x18000000 + 0x26C0000 = 0x1A6C1671.
				if (arrayList1 == null || arrayList1.Count != 1)
				{
					this.SetLastError(0x1671);
					return null;
				}
				AddressItem addressItem = ((ProtocolManager2Impl) protMan).GetAddressItem((string) arrayList1[0]);
				// One data word per command, in cmdKeyList order, forms the string.
				ints[i] = addressItem.Data;
			}

            return ConvertToViewDataMulti(ints);
		}

		public virtual bool SetEncoding(string encodingCode)
		{
			try
			{
				// Encoding.GetEncoding throws for an unknown name; the previous encoding is kept
				// and 290 is set.
				encoding = Encoding.GetEncoding(encodingCode);
				return true;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		public virtual bool SetRegKey(string regKey)
		{
			regKeyName = regKey;
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode +
				0x18000000 +
				0x26C0000);
		}

		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
