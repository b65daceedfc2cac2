/*
 * Builds and starts a multi-key poll covering only the axes that the axis manager currently marks
 * as targets. SetAxisOrder splits a '|'-separated string into one name per axis slot.
 * SetCommandKeyName can optionally map each of those names to a '|'-separated list of command
 * keys. Start combines the names with the target flags, expands them through the mapping table
 * when it has entries, and registers the resulting keys with the protocol manager. SetAxisOrder
 * has to run before Start, because Start reads axisOrderTable directly.
 */
using System;
using System.Collections.Generic;
using MEXE02CommonLib;
using VTCommonLib;
using System.Collections;

namespace VT1Lib
{
    /// <summary>
    /// 軸選択監視ロジッククラス
    /// </summary>
    public class MonitorLogic4Impl : MonitorLogic2Impl, ICommandKeyName2, ILastError
    {
        // 軸情報管理クラスインスタンスホルダ
        protected AxisBankInfoManagerImpl axisInfoMan = null;
        // 軸順の格納配列
        protected String[] axisOrderTable = null;
        // コマンドキー名の格納テーブル
        protected Hashtable commandKeyNameTable = new Hashtable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="protMan">引継ぎプロトコルマネージャー</param>
        /// <param name="axisInfoMan">引継ぎ軸情報マネージャー</param>
        public MonitorLogic4Impl(IProtocolManager protMan, AxisBankInfoManagerImpl axisInfoMan)
            : base(protMan)
        {
            // The axis manager is kept rather than queried here, so each Start call sees the
            // target flags as they are at that moment.
            this.axisInfoMan = axisInfoMan;
        }

        /// <summary>
        /// 監視開始メソッド
        /// </summary>
        /// <param name="viewMan">引継ぎビューマネージャー</param>
        /// <param name="type">監視タイプ</param>
        /// <returns>true：成功、false：失敗</returns>
        /// <seealso cref="MEXE02CommonLib.MonitorLogic.PollingType"/>
        public override bool Start(IViewManager viewMan, PollingType type)
        {
            // メンバー変数へ保持
            this.viewMan = viewMan;
            // 最終エラー情報を初期化
            lastError = 0;

            // 軸対象番号リストを取得する
            List<bool> axisOrderList = axisInfoMan.GetTargetAxis();
            // 監視コマンドキーのArrayListを作成
            ArrayList tmpKeyList = new ArrayList();
            // 対象軸情報リストをもとにしてキー名を生成する
            for (int i = 0; i < axisOrderTable.Length; i++)
            {
                // Slot i is taken only when target flag i is true and the name is not empty, so
                // GetTargetAxis must return at least as many flags as there are names. For
                // example, order "X|Y||Z" with flags [true,false,true,true] selects X and Z. Once
                // the key-name table has any entry, every selected name needs a mapping, which is
                // then split on '|'; mapping X to "A|B" turns X into the keys A and B.
                if (axisOrderList[i] == true && axisOrderTable[i] != "")
                {
                    // trueの場合、軸順文字をArrayListへ登録する
                    tmpKeyList.Add(axisOrderTable[i]);
                }
            }
            // 監視対象コマンドキーリストを初期化
            cmdKeyList = new ArrayList();
            // 登録テーブルがなければ軸順文字をそのまま格納する
            if (commandKeyNameTable.Count == 0)
            {
                // リストをそのまま監視対象Cmdキーリストにする
                cmdKeyList = tmpKeyList;
            }
            else
            {
                // テーブルがあればコマンドキー名に展開する
                foreach (String tmpValue in tmpKeyList)
                {
                    // 参照する
                    String keys = (String)commandKeyNameTable[tmpValue];
                    // キー名登録リストへ登録する
                    cmdKeyList.AddRange(keys.Split('|'));
                }
            }

            // 生成したキー名をListからArrayに変換する
            cmdKeys = (String[])cmdKeyList.ToArray(typeof(String));
            // ポーリング回数初期化
            polingCount = 0;

            // デリゲートを生成し、複数コマンドキーのポーリング指定を行う
            CommandRequestResponseHandler callback = OnPollingMultiResponse;
            // コマンドキーリストでポーリングを登録する
            sendDataIdItem = protMan.AdvancedPollingMulti(cmdKeys, callback);
            // A null item means the poll was not registered, and the protocol manager's own error
            // code is copied unchanged rather than composed with this class's prefix.
            if (sendDataIdItem == null)
            {
                // ポーリング登録に失敗したとき、ProtocolManagerの最終エラーをコピー
                lastError = ((ILastError)protMan).LastError;
                // cmdKeyList, cmdKeys and polingCount have already been replaced by this point, so
                // they hold the new key list even when registration fails.
                return false;
            }

            // 正常終了
            return true;
        }

        /// <summary>
        /// 内部コマンドキー名セットメソッド
        /// </summary>
        /// <param name="name">内部コマンドキー名</param>
        /// <param name="addrMapKey">登録名</param>
        /// <returns>処理結果</returns>
        public bool SetCommandKeyName(string name, string addrMapKey)
        {
            // 登録済みチェック
            if (commandKeyNameTable.ContainsKey(name) == true)
            {
                // 登録済みのとき、登録情報を置き換える
                commandKeyNameTable[name] = addrMapKey;
            }
            else
            {
                // 未登録のとき、登録情報をセットする
                commandKeyNameTable.Add(name, addrMapKey);
            }

            // Always reports success. Registering the same name again overwrites the earlier
            // mapping, so the last call wins.
            return true;
        }

        /// <summary>
        /// 軸順設定メソッド
        /// </summary>
        /// <param name="command">軸順指定文字列</param>
        /// <returns>処理結果</returns>
        public virtual bool SetAxisOrder(string command)
        {
            // Split keeps empty entries, so "X||Z" gives three slots, and Start skips the empty
            // middle one. A null command throws inside the try and returns false without setting
            // lastError.
            try
            {
                // コマンド分割(|)
                axisOrderTable = command.Split('|');

                return true;
            }
            catch
            {
                return false;
            }
        }
        
        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // Adds the fixed values 0x18000000 and 0x03BF0000 to the case number; an argument of
            // 0x10 gives 0x1BBF0010.
            return errorCode + 0x18000000 + 0x03BF0000;
        }
        
        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            // Replaces any earlier code in lastError with the composed value.
            lastError = GetLastError(errorCode);
        }
    }
}
