/*
 * Switches a resource manager to a mode read from two device address items, then refreshes a view
 * data manager. The mode is built from both address values and can be remapped through a swap
 * table filled by AddSwapData. SetDocument must be called before ChangeResource, because the
 * protocol manager comes from the document. The first failing step stops the sequence and leaves
 * its code in LastError.
 */
using System.Collections;
using System.Reflection;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class ChangeResourceLogic5V2Impl : IChangeResourceLogic, ILastError, IDocumentSetter
    {
        protected IDocument doc;
        protected DifferenceResourceManager resMan = null;	// リソースマネージャ
        /// <summary>
        /// Maps a raw mode to a replacement mode. Keys are unique, because AddSwapData refuses
        /// duplicates.
        /// </summary>
        protected Hashtable swapdataTable = new Hashtable();// リソーススワップ変換データ

        protected string addmapKey1 = "";
        protected string addmapKey2 = "";

        protected int lastError;

        protected ExCmdViewDataManager2V2 exvDataMan;
    
        public ChangeResourceLogic5V2Impl(ExCmdViewDataManager2V2 vdataMan, DifferenceResourceManager resMan, string addmapKey1, string addmapKey2)
        {
            this.exvDataMan = vdataMan;
            this.resMan = resMan;
            this.addmapKey1 = addmapKey1;
            this.addmapKey2 = addmapKey2;
        }

        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
        }

        public bool ChangeResource()
        {
            // When resMan is set, this protocol manager is cast to ProtocolManager2Impl, so the
            // document property must be of that type.
            IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

            lastError = 0;

            bool ret = false;

            // リソースマネージャのモード変更
            if (resMan != null)
            {
                // 切換え中デバイス(ISC)完了監視(CH1)アドレスアイテム取得
                AddressItem addrItem1 = ((ProtocolManager2Impl)protMan).GetAddressItem(addmapKey1);
                if (addrItem1 == null)
                {
                    SetLastError((int)ProtocolManagerErrorNo.AddressItemAccessErr);		// アドレスアイテムアクセスエラー
                    return false;
                }
                // 切換え中デバイス(ISC)完了監視(CH2)アドレスアイテム取得
                AddressItem addrItem2 = ((ProtocolManager2Impl)protMan).GetAddressItem(addmapKey2);
                if (addrItem2 == null)
                {
                    SetLastError((int)ProtocolManagerErrorNo.AddressItemAccessErr);      // アドレスアイテムアクセスエラー
                    return false;
                }

                // Item 1 becomes the high bit and item 2 is added as the low value. Data 1 and 0
                // give 2, and 1 and 1 give 3. If the swap table maps 2 to 5, then 5 is passed to
                // ChangeMode.
                int changedMode = addrItem1.Data << 1;
                changedMode += addrItem2.Data;
                if (swapdataTable.ContainsKey(changedMode))
                {
                    changedMode = (int)swapdataTable[changedMode];
                }

                // On failure the resource manager's own error code is copied, so it is not
                // rewritten by the local SetLastError.
                ret = resMan.ChangeMode(changedMode);
                if (ret == false)
                {
                    lastError = resMan.LastError;
                    return ret;		// 失敗
                }
            }

            // This runs even when resMan is null. In that case the mode switch is skipped, but the
            // view data is still refreshed.
            ret = exvDataMan.UpdateResource();
            if (ret == false)
            {
                lastError = exvDataMan.LastError;
            }

            return ret;
        }

        //////////////////	ILastErrorのメンバ		//////////////////

        public virtual int LastError
        {
            get { return lastError; }
        }

        ////////////////////////////	リソース変換データ作成メソッド	////////////////////////////

        public virtual bool AddSwapData(int srcvalue, int newvalue)
        {
            // A repeated source value is rejected, so the first mapping for a key stays in force.
            if (swapdataTable.ContainsKey(srcvalue))
            {
                SetLastError((int)ChangeResourceErrorNo.MultipleKeyErr);					// マルチキーエラー
                return false;
            }

            swapdataTable.Add(srcvalue, newvalue);
            return true;
        }

        //////////////////////////////		プライベート処理	//////////////////////////////

        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x18060001.
            int fixErrorCode = errorCode + (6 << 26)
										+ (6 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
