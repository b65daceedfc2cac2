/*
 * Switches the mode of an ExCmdViewDataManagerV2 from the value at a command's single receive
 * address, with no protocol-version branch. SetDocument must be called before ChangeResource,
 * which fetches the ProtocolManager from the document. Pairs added through AddSwapData remap the
 * received value before ChangeMode.
 */
using VTCommonLib;
using System.Collections;

namespace VT1Lib
{
    /// <summary>
    /// リソースの切り替えを行うロジックのV2インスタンス
    /// </summary>
    public class ChangeViewLgcLogicV2Impl : IChangeResourceLogic, MEXE02CommonLib.ILastError, MEXE02CommonLib.IDocumentSetter
    {
        private int lastError = 0;
        protected MEXE02CommonLib.IDocument doc;
        protected string cmdKey;
		protected ExCmdViewDataManagerV2 vdataMan;
        /// <summary>
        /// Maps boxed int source values to int mode indexes; the unboxing cast below relies on the
        /// values having been added as int.
        /// </summary>
        protected Hashtable swapdataTable = new Hashtable();

		public ChangeViewLgcLogicV2Impl(ExCmdViewDataManagerV2 vdataMan, string cmdKey)
        {
            this.cmdKey = cmdKey;
			this.vdataMan = vdataMan;
        }

        public virtual bool ChangeResource()
        {
            ProtocolManager2Impl pMan = 
                (ProtocolManager2Impl)(MEXE02CommonLib.IProtocolManager)doc.GetProperty("ProtocolManager");

            this.lastError = 0;

            bool ret = false;
			CommandData2 commandData = pMan.GetCommandData2(this.cmdKey);
			// Unknown command data gives 5154. An address list of any size other than one, or a
			// missing AddressItem, gives 5745.
			if (commandData == null)
			{
				SetLastError(5154);
				return false;
			}

			ArrayList addressKeyList = commandData.GetMapAddressKeyArray();  //受信アドレス取得
			if (addressKeyList == null || addressKeyList.Count != 1)
			{
				SetLastError(5745);
				return false;
			}

			AddressItem addresitem = pMan.GetAddressItem((string)addressKeyList[0]);
			if (addresitem == null)
			{
				SetLastError(5745);
				return false;
			}

			// For example, with a pair 2 to 5 a received 2 selects mode 5, while an unlisted 4 is
			// used as is.
			int index = addresitem.Data;
			if (swapdataTable.ContainsKey(index))
			{
				index = (int)swapdataTable[index];
			}

			// 内容の更新
			ret = this.vdataMan.ChangeMode(index);
			// ChangeMode reports failure through the manager's LastError, which is copied here
			// unchanged.
			if (ret == false)
			{
				this.lastError = this.vdataMan.LastError;
				return ret;
			}

			return ret;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x033A0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }


        /// <summary>
        /// swapdata: the driver value srcvalue selects the mode of newvalue; a value given twice
        /// is refused (the first is kept).
        /// </summary>
        public bool AddSwapData(int srcvalue, int newvalue)
        {
            if (swapdataTable.ContainsKey(srcvalue))
            {
                // The shared code passes through SetLastError, so it is stored with this class's
                // offset 0x1B3A0000 added.
                SetLastError(ErrorCode.BaseCode302);
                return false;
            }
            swapdataTable.Add(srcvalue, newvalue);
            return true;
        }

        #region IDocumentSetter メンバ

        public void SetDocument(MEXE02CommonLib.IDocument doc)
        {
            this.doc = doc;
        }

        #endregion

        #region ILastError メンバ
        public virtual int LastError
        {
            get
            {
                 return lastError;
            }
        }
        #endregion

    }
}
