/*
 * Adds per-mode resource update logics on top of the per-mode view tables of
 * ExCmdViewDataManagerV2. AddMode creates or selects a mode's table and makes it the active
 * updateIoResLgc. ChangeMode switches to a mode added earlier, and AddUpdateResourceLogic and
 * UpdateResource work on whichever table is active.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;
using System.Windows.Forms;
using System.Collections;

namespace VT1Lib
{
	/// <summary>
	/// ExCmdViewDataManager2V2 の概要の説明です。
	/// </summary>
	public class ExCmdViewDataManager2V2 : ExCmdViewDataManagerV2
	{
        /// <summary>
        /// Active resource logic table; it stays null until AddMode or ChangeMode succeeds.
        /// </summary>
        Hashtable updateIoResLgc;

        // モード別更新リソースロジックテーブル
        // キーに更新リソースロジックのロジック名を使用、
        // 値にリソース更新時に更新処理を行うロジックオブジェクトを格納する
        // キーのロジック名とロジックを返すGetProperty()メソッドにより
        // リソース更新の対象を絞る
        private Hashtable modeUpdateIoResLgcTable = new Hashtable();

		public ExCmdViewDataManager2V2(CmdDataManagerImpl dataMan) : base(dataMan)
		{
		}

        public override bool AddMode(int mode)
        {
            // 初めて呼ばれる場合は、モードをキーにして、ロジック用のhashtableを作成
            // 作成したhashtableオブジェクトを更新リソースロジック用のテーブルから取得しておく
            if (!modeUpdateIoResLgcTable.ContainsKey(mode))
            {
                modeUpdateIoResLgcTable.Add(mode, new Hashtable());
            }
            // Repeated AddMode calls for one mode reuse its table, and later
            // AddUpdateResourceLogic calls fill whichever mode was selected last.
            updateIoResLgc = ((Hashtable)modeUpdateIoResLgcTable[mode]);

            // 更新リソース用以外の処理を行う。
            return base.AddMode(mode);
        }

        public override bool ChangeMode(int mode)
        {
            lastError = (int)VT100LIBRARY.NOERROR;

            //// 設定モードが追加されているか
            if (!modeUpdateIoResLgcTable.ContainsKey(mode))
            {
                //// 追加がなければ異常処理
                this.SetLastError((int)VT100LIBRARY.ビューデータ管理モード設定済);
                return false;
            }

            // 追加されていれば、モード作成時に作成したロジック用のテーブルを取得
            updateIoResLgc = ((Hashtable)modeUpdateIoResLgcTable[mode]);

            // updateIoResLgc is already switched when base.ChangeMode runs, so it changes even if
            // the base check returns false.
            return base.ChangeMode(mode);
        }

        /// <summary>
		/// リソース更新ロジックを追加する。
		/// </summary>
		/// <param name="keyname">リソース更新ロジックのキー</param>
		/// <param name="logic">リソース更新ロジック</param>
		/// <returns>正常に追加が出来たならtrue、引数にnullが渡されているならfalseをリターンする。</returns>
		public virtual bool AddUpdateResourceLogic(string keyname, IUpdateResourceLogic logic)
		{
			if( (keyname.Equals("")) || (logic == null) )
			{
				SetLastError((int)VT100LIBRARY.ビューデータ管理初期化設定パラメータ異常);
				return false;

			}

            // Keys must be unique only within the active mode; the same key may appear in other
            // modes. A null updateIoResLgc throws here, so a mode must be selected first.
            if (updateIoResLgc.ContainsKey(keyname))
            {
                SetLastError((int)VT100LIBRARY.ビューデータ管理初期化設定パラメータ異常);
                return false;
            }
			updateIoResLgc.Add( keyname, logic );

			return true;
		}

		/// <summary>
		/// リソースを更新する →　モード追加によりモード別の処理へ変更
		/// </summary>
		/// <returns></returns>
		public virtual bool UpdateResource()
		{
			lastError = (int)VT100LIBRARY.NOERROR;

			if( updateIoResLgc == null )
			{
				return true;
			}

			// An empty table returns true, because isResult keeps its initial value.
			bool isResult = true;
			foreach( IUpdateResourceLogic obj in updateIoResLgc.Values )
			{
				// Runs the active mode's logics in Hashtable order and stops at the first false,
				// so the remaining logics are skipped.
				isResult = obj.UpdateResource();
				if( !isResult )
				{
					break;
				}
			}

			return isResult;
		}

        private int GetLastError(int errorCode)
        {
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.エクストラコマンドのビューデータ管理オブジェクトV2V2;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
	}
}
