/*
 * Checks whether device data conflicts with the connected device's version and can mask the
 * conflicting values. The parser configures a version command key and range, a list of ids, and
 * either a set of values or a value range to look for. CompatibilityCheck reads the device version
 * and scans the data for matches. CheckTheIntention and ErrorMessageShow then ask or tell the
 * user, and OverwriteData replaces matching values with the mask value.
 */
using System;
using System.Collections;
using VTCommonLib;
using MEXE02CommonLib;
using System.Windows.Forms;


namespace VT1Lib
{
	public class ValueCompatibilityCheckLogic2Impl : IConfirmingMessageCode, IErrorMessageCode, ICompatibilityCheckLogic, ILastError
	{
		protected IProtocolManager protMan;
		protected string verCommandKey = "";
		protected int verRangeMin;
		protected int verRangeMax;
		protected ArrayList idList;
		protected int dataRangeMin;
		protected int dataRangeMax;
		protected ArrayList dataArrayList = new ArrayList();
		protected int maskData;
		protected int confirmingMessageCode;
		protected int errorTitleCode;
		protected int lastError;
		public ValueCompatibilityCheckLogic2Impl( IProtocolManager protMan )
		{
			this.protMan= protMan;
		}
		public virtual int ConfirmingMessageCode
		{
			set
			{
				this.confirmingMessageCode = value;
			}
		}
		public virtual int ErrorMessageCode
		{
			set
			{
				// Unlike ConfirmingMessageCode, this value is stored in composed error form.
				this.errorTitleCode = GetLastError(value);
			}
		}
		public string VersionRange
		{
			set
			{
				// Only an exact "min-max" form is applied, for example "3-7" gives 3 and 7. Any
				// other shape leaves the old bounds, and a part that is not a number becomes 0.
				string[] range = value.Split('-');
				if( range.Length == 2 )
				{
					int.TryParse(range[0],out this.verRangeMin);
					int.TryParse(range[1],out this.verRangeMax);
				}
			}
		}
		public string VersionCommandKey
		{
			set 
			{
				this.verCommandKey = value;
			}
		}
		public ArrayList IdList
		{
			set
			{
				this.idList = value;
			}
		}
		public string DataRange
		{
			set
			{
				string[] range = value.Split('-');
				if( range.Length == 2 )
				{
					int.TryParse(range[0],out this.dataRangeMin);
					int.TryParse(range[1],out this.dataRangeMax);
				}
			}
		}
		public string DataValues
		{
			set
			{
				// The values are appended to any earlier ones. For example "1|5|x" adds 1, 5 and
				// 0, because a failed TryParse yields 0.
				string[] values = value.Split('|');
				for( int i=0 ; i<values.Length ; i++ )
				{
					int tmp=0;
					int.TryParse(values[i],out tmp);
					dataArrayList.Add(tmp);
				}
			}
		}
		public int MaskData
		{
			set
			{
				this.maskData = value;
			}
		}

		public bool CompatibilityCheck( ref Data[] data )
		{
			lastError = 0;
			int ver = 0;
			
			// With "V1" the version is the command's ResData. Otherwise the command must map to
			// exactly one address item, whose Data is used, and any lookup failure returns false
			// with error 5745.
			if( ((ProtocolManager2Impl)protMan).ProtocolVersion == "V1" )
			{
				ver = protMan.GetCommandData(this.verCommandKey).ResData;
			}
			else
			{
				CommandData2 cd2 = ((ProtocolManager2Impl)protMan).GetCommandData2(this.verCommandKey);
				if( cd2 == null )
				{
					SetLastError(5745);
					return false;
				}
				ArrayList mapAddrKeyArray = cd2.GetMapAddressKeyArray();
				if( mapAddrKeyArray == null || mapAddrKeyArray.Count != 1 )
				{
					SetLastError(5745);
					return false;
				}
				AddressItem ai = ((ProtocolManager2Impl)protMan).GetAddressItem((string)mapAddrKeyArray[0]);
				if( ai == null )
				{
					SetLastError(5745);
					return false;
				}
				ver = ai.Data;
			}
			// A version outside the configured range means no check applies, so the data passes.
			if( ver < this.verRangeMin || this.verRangeMax < ver )
				return true;
			bool retVal = true;

			foreach( Data datum in data )
			{
				if( idList.Contains(((CommandDataBase)datum).Gid) )
				{
					// A non-empty value list takes precedence, and the numeric range is used only
					// when no values were given. The first listed id with a matching value fails
					// the check.
					if( dataArrayList.Count != 0)
					{
						if( dataArrayList.Contains(datum.CmdData) )
						{
							retVal = false;
							break;
						}
					}
					else
					{
						if( (dataRangeMin <= datum.CmdData) && ( datum.CmdData <= dataRangeMax) )
						{
							retVal = false;
							break;
						}
					}
				}
			}
			return retVal;
		}

		public bool CheckTheIntention()
		{
			// OK returns true. Cancel records error 5441, and any other answer returns false
			// without setting an error.
			DialogResult dr = ErrorMessageManager.GetErrorMessageManager().SetError(this.confirmingMessageCode,MessageBoxButtons.OKCancel);
			if( dr == DialogResult.Cancel )
				SetLastError(5441);
			if( dr != DialogResult.OK )
				return false;
			return true;
		}

		public void ErrorMessageShow()
		{
			ErrorMessageManager.GetErrorMessageManager().SetError(this.errorTitleCode,MessageBoxButtons.OK);
			SetLastError(5441);
			return;
		}

		/// <summary>
		/// Uses the same matching rule as CompatibilityCheck, but writes maskData into every
		/// matching element instead of stopping at the first one. It always returns true.
		/// </summary>
		public bool OverwriteData( ref Data[] data )
		{
			for(int i=0 ; i<data.Length ; i++ )
			{
				if( idList.Contains(((CommandDataBase)data[i]).Gid) )
				{
					if( dataArrayList.Count != 0)
					{
						if( dataArrayList.Contains(data[i].CmdData) )
						{
							data[i].CmdData = this.maskData;
						}
					}
					else
					{
						if( (dataRangeMin <= data[i].CmdData) && ( data[i].CmdData <= dataRangeMax) )
						{
							data[i].CmdData = this.maskData;
						}
					}
				}
			}
			return true;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + ( 24 << 24 ) + ( 705 << 16 );
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
		public virtual int LastError
		{
			get{return lastError;}
		}
	}
}
