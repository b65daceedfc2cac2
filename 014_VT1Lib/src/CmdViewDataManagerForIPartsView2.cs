/*
 * Holds initialization and update logic per control name and per section id, and applies it by
 * walking a form's control tree. AddInitializeLogic and AddUpdateLogic fill a two-level table,
 * control name to an inner Hashtable of section id to logic, and reject empty names, a null logic
 * or a repeated section for the same control. InitializeViewCore and UpdateViewCore override the
 * base walkers: they run every logic found for a control, also accept a single logic stored
 * directly under a control name, and descend only into controls that have no entry. The first
 * failure stops the walk and leaves the failing logic's error code in lastError.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// CmdViewDataManager2クラスをIPartsView2向けに独自機能を付けた機能クラス
    /// </summary>
    public class CmdViewDataManagerForIPartsView2 : CmdViewDataManager, IViewDataManagerForIPartsView2
    {
        public CmdViewDataManagerForIPartsView2( CmdDataManagerImpl dataMan ) : base( dataMan ) { }

        #region IViewDataManager2 メンバ

        /// <summary>
        /// 初期化時、画面コントロールの設定を行うロジックを設定する。
        /// コントロール名が重なっていたら、設定はできない。
        /// </summary>
        /// <param name="ctrlName">リソースのコントロール名</param>
        /// <param name="location">viewLayerのセクションのid名</param>
        /// <param name="initializeLgc">初期化時ロジック</param>
        /// <returns>
        /// true:設定成功
        /// 　false:コントロール名が重なりまたは空文字のため設定できなかった。
        /// </returns>
        public virtual bool AddInitializeLogic( string ctrlName, string location, IInitializeLogic initializeLgc )
        {
            // Empty names and a null logic are reported with the NameAlreadyExists code, the same
            // code used for a repeated section.
            if ( ctrlName.Equals( "" ) || location.Equals( "" ) || initializeLgc == null )
            {
                SetLastError( ( int )ErrorCode.NameAlreadyExists );
                return false;
            }

            Hashtable table = null;
            // The inner table is created with the first logic for a control; later calls for that
            // control add further sections to it.
            if ( !initializeLgcTable.ContainsKey( ctrlName ) )
            {
                table = new Hashtable();
                initializeLgcTable.Add( ctrlName, table );
            }
            else
            {
                table = ( Hashtable )initializeLgcTable[ctrlName];
            }
            // Example: adding for control btnA with section s1 and then s2 succeeds twice, while a
            // second s1 for btnA returns false and keeps the first logic.
            if ( table.ContainsKey( location ) )
            {
                SetLastError( ( int )ErrorCode.NameAlreadyExists );
                return false;
            }
            table.Add( location, initializeLgc );
            return true;
        }

        /// <summary>
        /// 定周期処理以外で任意のタイミングで動作させる画面コントロールの更新を行うロジックを設定する。
        /// コントロール名が重なっていたら、設定はできない。
        /// </summary>
        /// <param name="ctrlName">リソースのコントロール名</param>
        /// <param name="location">viewLayerのセクションのid名</param>
        /// <param name="updateLgc">画面更新時ロジック</param>
        /// <returns>
        /// true:設定成功
        /// 　false:コントロール名が重なりまたは空文字のため設定できなかった。
        /// </returns>
        public virtual bool AddUpdateLogic( string ctrlName, string location, IUpdateLogic updateLgc )
        {
            if ( ctrlName.Equals( "" ) || location.Equals( "" ) || updateLgc == null )
            {
                SetLastError( ( int )ErrorCode.NameAlreadyExists );
                return false;
            }

            Hashtable tbl = null;
            // Same two-level layout as the initialize table: control name to section id to update
            // logic.
            if ( !updateLgcTable.ContainsKey( ctrlName ) )
            {
                tbl = new Hashtable();
                updateLgcTable.Add( ctrlName, tbl );
            }
            else
            {
                tbl = ( Hashtable )updateLgcTable[ctrlName];
            }
            if ( tbl.ContainsKey( location ) )
            {
                SetLastError( ( int )ErrorCode.NameAlreadyExists );
                return false;
            }
            tbl.Add( location, updateLgc );
            return true;
        }

        #endregion

        /// <summary>
        /// 画面の初期化を行うコア処理（非同期プロセスに使用）
        /// </summary>
        /// <param name="paretCtrl">検索を開始するコントロールの親</param>
        /// <param name="lgcTbl">対応するロジックテーブル</param>
        /// <returns>処理結果 true:成功　false:失敗</returns>
        protected override bool InitializeViewCore( Control paretCtrl, Hashtable lgcTbl )
        {
            bool res = true;
            // Only the direct children are enumerated here; deeper levels are reached through the
            // recursive call below.
            IEnumerator enm = paretCtrl.Controls.GetEnumerator();
            while ( enm.MoveNext() )
            {
                Control ctrl = ( Control )enm.Current;
                // A Hashtable entry holds logic registered per section; all of them run on the
                // same control, in the Hashtable's own enumeration order rather than the order
                // they were added.
                if ( lgcTbl[ctrl.Name] is Hashtable )
                {
                    foreach ( IInitializeLogic initializeLgc in ( ( Hashtable )lgcTbl[ctrl.Name] ).Values )
                    {
                        res = initializeLgc.Initialize( ctrl );
                        if ( !res )
                        {
                            // Each logic must also implement ILastError, because its error code is
                            // copied out through that interface.
                            lastError = ( ( ILastError )initializeLgc ).LastError;
                            break;
                        }
                    }
                    if ( !res )
                    {
                        break;
                    }
                    // A control that has registered logic is not searched further, so logic
                    // registered under the names of its children is not reached from here.
                    continue;
                }

                // Otherwise the entry must be a single IInitializeLogic or absent; a missing name
                // yields null from the Hashtable and leads to the recursive branch.
                IInitializeLogic logic = ( IInitializeLogic )lgcTbl[ctrl.Name];
                if ( logic != null )
                {
                    res = logic.Initialize( ctrl );
                    if ( !res )
                    {
                        lastError = ( ( ILastError )logic ).LastError;
                        break;
                    }
                }
                else
                {
                    if ( ctrl.Controls.Count > 0 )
                    {
                        // On failure the nested call has already stored lastError, so this level
                        // only stops its own loop and passes false up.
                        res = InitializeViewCore( ctrl, lgcTbl );
                        if ( !res )
                        {
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// 画面の更新を行うコア処理（非同期プロセスに使用）
        /// </summary>
        /// <param name="paretCtrl">検索を開始するコントロールの親</param>
        /// <param name="lgcTbl">対応するロジックテーブル</param>
        /// <returns>処理結果 true:成功　false:失敗</returns>
        protected override bool UpdateViewCore( Control paretCtrl, Hashtable lgcTbl )
        {
            bool res = true;
            IEnumerator enm = paretCtrl.Controls.GetEnumerator();
            while ( enm.MoveNext() )
            {
                Control ctrl = ( Control )enm.Current;
                // Mirrors InitializeViewCore: per-section update logic first, then a single logic,
                // then descent into children that have no entry.
                if ( lgcTbl[ctrl.Name] is Hashtable )
                {
                    foreach ( IUpdateLogic updateLgc in ( ( Hashtable )lgcTbl[ctrl.Name] ).Values )
                    {
                        res = updateLgc.Update( ctrl );
                        if ( !res )
                        {
                            lastError = ( ( ILastError )updateLgc ).LastError;
                            break;
                        }
                    }
                    if ( !res )
                    {
                        break;
                    }
                    continue;
                }

                IUpdateLogic logic = ( IUpdateLogic )lgcTbl[ctrl.Name];
                if ( logic != null )
                {
                    res = logic.Update( ctrl );
                    if ( !res )
                    {
                        lastError = ( ( ILastError )logic ).LastError;
                        break;
                    }
                }
                else
                {
                    if ( ctrl.Controls.Count > 0 )
                    {
                        res = UpdateViewCore( ctrl, lgcTbl );
                        if ( !res )
                        {
                            break;
                        }
                    }
                }
            }
            return res;
        }

        private int GetLastError( int errorCode )
        {
            // Example: errorCode 2 gives 0x18000000 + 0x01590000 + 2 = 0x19590002.
            return errorCode + 0x18000000 + 0x01590000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
