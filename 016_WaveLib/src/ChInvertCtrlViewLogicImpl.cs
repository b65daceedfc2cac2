/*
 * Binds a check box to one channel's invert flag in the view data manager and keeps that flag in
 * the registry. Initialize copies the flag into the check box, and SetValue parses a text value
 * into it. ReadRegistry and WriteRegistry move the flag as the text True or False under the single
 * registry item kept by AddRegistryItem.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChInvertCtrlViewLogicImpl のサマリの説明です。
    /// </summary>
    public class ChInvertCtrlViewLogicImpl : ISetLogic , ILastError , IRegistryLogic , IInitializeLogic
	{
		protected string chName;
		protected int lastError;
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected RegistryItem regItem;
		protected ExWaveViewDataManager vdataMan;

		public ChInvertCtrlViewLogicImpl(string chName , WaveViewDataManager vdataMan )
		{
			this.chName = chName;
			// The cast requires the manager to be an ExWaveViewDataManager; any other type throws
			// InvalidCastException here.
			this.vdataMan = (ExWaveViewDataManager)vdataMan;
		}

		public virtual bool Initialize(Control ctrl)
		{
 			bool isInvert = this.vdataMan.GetChInvert(this.chName);
		    ((CheckBox)ctrl).Checked = isInvert;

			return true;
		}

		public virtual bool Finalize()
		{
			return true;
		}

		public virtual bool SetValue( string viewData)
		{
			lastError = 0;

			if( string.IsNullOrEmpty(viewData) == true )
			{
				SetLastError(4867);
				return false;
			}
			
			bool invert;
			// Boolean.TryParse accepts True or False in any letter case, so the text that
			// WriteRegistry stores reads back here.
			if( Boolean.TryParse(viewData , out invert) == false )
			{
				SetLastError( 4773 );
				return false;
			}

            bool isSet = this.vdataMan.SetChInvert(this.chName, invert);
            if (isSet == false)
            {
                // The manager's own error code is passed on unchanged, without this class's
                // offsets.
                lastError = this.vdataMan.LastError;
            }

			return isSet;
		}

		public virtual bool AddRegistryItem(RegistryItem regItem)
		{
			// Only the first item added is kept, and later ones are ignored. ReadRegistry and
			// WriteRegistry need it to be set.
			if( this.regItem == null)
			{
				this.regItem = regItem;
			}

			return true;
		}

		public virtual bool ReadRegistry()
		{
			lastError = 0;

			string strViewData = regMan.GetRegistryValue(this.regItem.Group , this.regItem.Key);
			if(strViewData == null)
			{
				SetLastError(2726);
				return false;
			}

			return this.SetValue(strViewData);
		}

		public virtual bool WriteRegistry()
		{
			lastError = 0;

			bool enable = this.vdataMan.GetChInvert(this.chName);

			regMan.AddRegistryValue(this.regItem.Group , this.regItem.Key , enable.ToString() );
			return true;
		}

        public int LastError
		{
			get
			{
				return this.lastError;
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 8192000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
