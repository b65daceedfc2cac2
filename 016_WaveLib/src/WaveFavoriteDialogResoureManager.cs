/*
 * Resource manager for the favorite dialog that adds a table of context entries, each mapping an
 * item name to its text, on top of the base ResourceManager.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
namespace WaveLib {
    public class WaveFavoriteDialogResoureManager : ResourceManager
    {
        protected Hashtable contextInfoList = new Hashtable();
        public WaveFavoriteDialogResoureManager()
            : base() {
        }
        /// <summary>
        /// The first text for a name is kept; a second AddContextInfo with the same name returns
        /// false and sets the WaveFavoriteCombineOverlap code.
        /// </summary>
        public bool AddContextInfo(String itemName, String text){
            if (this.contextInfoList.ContainsKey(itemName)) {
                this.SetLastError((int)ErrorCode.WaveFavoriteCombineOverlap);
                return false;
            }
            this.contextInfoList.Add(itemName, text);
            return true;
        }
        /// <summary>
        /// Returns the table itself, so callers see and can change the stored entries.
        /// </summary>
        public virtual Hashtable GetContextInfo()
        {
            return contextInfoList;
        }
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 10747904; 
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
