/*
 * Runs a partial data communication with the drives. It connects, checks the system, motor series,
 * motor kind and mechanism, writes the communication command, optionally confirms the version,
 * then prohibits drive for the axes in info. It narrows info to the target axes, maps them to
 * drive instances and a data table, and runs the online sub-functions chosen by the first option
 * flag through LoadDoSubFunction, stopping at the first refusal. After permitting drive and
 * disconnecting, it runs the matching offline sub-functions unless the online step stopped. Every
 * exit passes lastError through SwapMessageCode.
 */
using MEXE02CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VT1Lib
{
    /// <summary>
    /// DataCommunicationPartiallySubFunctionImpl 部分（良否、警告）！
    /// </summary>
    public class DataCommunicationPartiallySubFunctionImpl : DataCommunicationAllSubFunctionImpl, ISubFunctionWithInfoOption
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataCommunicationPartiallySubFunctionImpl(IDocument doc, AxisBankInfoManagerImpl axisBankMan)
            : base(doc, axisBankMan)
        {
        }

        /// <summary>
        /// 機能部を実行するメソッド
        /// </summary>
        /// <returns>ture: 処理実行可！／false: 処理実行不可！</returns>
        public virtual bool DoSubFunction(List<bool> info, List<bool> option)
        {
            // Error and message codes are cleared first so values from an earlier run cannot carry
            // over; a failed system check leaves messageSubject at this 0.
            lastError = 0;
            messageSubject = 0;

            isAllowedToDoNextStep = true;

            // 通信開始
            if (!StartCommunication())
            {
                // 確認メッセージ設定
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];

                // モーターから切断
                FinishCommunication(lastError);

                lastError = SwapMessageCode(lastError);

                // とりあえず、戻り値は「通信処理のエラー」とする。
                return false;
            }




            // システム確認とサーボ通信確認

            bool checkResult = false;       // システム確認通信の結果が格納される変数
            bool isMotorSeries = false;     // ＶＴ１のシリーズが同じか判断する変数
            bool isMotorKind = false;       // ＶＴ１のモーターが同じか判断する変数
            bool isDstMecha = false;        // ＶＴ１が本ツールに対応しているのか判断する変数

            // システム確認ロジック
            if (checkSystemLogic is CheckSystemLogic2V2Impl)
            {
                checkResult = ((CheckSystemLogic2V2Impl)checkSystemLogic).CheckSystem(out isMotorSeries,
                                                                        out isMotorKind,
                                                                        out isDstMecha);
            }
            else
            {
                checkResult = checkSystemLogic.CheckSystem(out isMotorSeries,
                                                           out isMotorKind);

                // Logic that is not CheckSystemLogic2V2Impl cannot report mechanism support, so
                // isDstMecha is forced true and DIFFERENT_MECHA never fires for it.
                isDstMecha = true;
            }

            // エラーが発生している場合。
            bool isErrorChecked = false;

            // The first failing check picks the message, tried in the order call, series, kind,
            // mechanism. Example: matching series but a different kind gives DIFFERENT_SYSTEM,
            // even if the mechanism also differs.
            if (!checkResult)
            {
                isErrorChecked = true;
            }
            else if (!isMotorSeries)    // モーターのシリーズが同じか判断
            {
                messageSubject = confirmingMessageCodeTable[DIFFERENT_SERIES];
                isErrorChecked = true;
            }
            else if (!isMotorKind)      // モーターの種類が同じか判断
            {
                messageSubject = confirmingMessageCodeTable[DIFFERENT_SYSTEM];
                isErrorChecked = true;
            }
            else if (!isDstMecha)
            {
                messageSubject = confirmingMessageCodeTable[DIFFERENT_MECHA];
                isErrorChecked = true;
            }

            if (isErrorChecked)
            {
                // Every check failure takes its code from checkSystemLogic, even when only the
                // series, kind or mechanism differed.
                lastError = checkSystemLogic.LastError;

                // ここでドライブを開放するように修正しておきます。
                FinishCommunication(lastError);

                lastError = SwapMessageCode(lastError);

                // とりあえず、戻り値は「通信処理のエラー」とする。
                return false;
            }


            // サーボの通信確認
            // 今回は、通信コマンドを書き込むだけ。
            if (!cmdWriteLogic.WriteCmd())
            {
                // 確認メッセージ設定
                lastError = cmdWriteLogic.LastError;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];

                // モーターから切断
                FinishCommunication(lastError);

                lastError = SwapMessageCode(lastError);

                // とりあえず、戻り値は「通信処理のエラー」とする。
                return false;
            }
 
            // On this path the drives are disconnected before the method returns.
            if ((versionCheckLogic != null) && !versionCheckLogic.ConfirmTheVersion())
            {
                // versionCheckLogic is optional; when it is null the version step is skipped.
                lastError = versionCheckLogic.LastError;

                isDstMecha = false;

                // 確認メッセージ設定
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];

                // モーターから切断
                FinishCommunication(lastError);

                lastError = SwapMessageCode(lastError);

                // とりあえず、戻り値は「通信処理のエラー」とする。
                return false;
            }


            // ドライブ禁止ロジック
            if ((driveManageLogic != null) && !((DriveManageMultiAxisLogicImpl)driveManageLogic).ProhibitionDrive(info))
            {
                // driveManageLogic, when set, is cast to DriveManageMultiAxisLogicImpl, so it must
                // be that type; info tells it which axes to prohibit. Later failure paths call
                // PermissionDrive to undo this before disconnecting.
                lastError = driveManageLogic.LastError;

                // 確認メッセージ設定
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];

                // モーターから切断
                FinishCommunication(lastError);

                lastError = SwapMessageCode(lastError);

                // とりあえず、戻り値は「通信処理のエラー」とする。
                return false;
            }

            // ja 軸の番号を取得
            List<bool> targetAxis = axisbankMan.GetTargetAxis();

            // ja 軸数が一致しないとエラーではじく
            if (targetAxis.Count != info.Count)
            {
                // info and the target axis list must be the same length because they are combined
                // element by element below; a mismatch fails after drive is permitted again.
                lastError = axisbankMan.LastError;
                isAllowedToDoNextStep = false;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                if (driveManageLogic != null)
                {
                    driveManageLogic.PermissionDrive();
                }
                FinishCommunication(lastError);
                lastError = SwapMessageCode(lastError);
                return false;
            }

            // ja axisの通信対象軸以外のフラグをオフにした行列をつくる。
            for (int j = 0; j < info.Count; j++)
            {
                // Narrows info in place, so the caller's list changes too. Example: info
                // true,true,false with target true,false,true leaves true,false,false.
                info[j] &= targetAxis[j];
            }

            // ja 二行目で新たに対象デバイスの番号を決める。
            List<int> driveInstances = axisbankMan.GetTargetBank(info);

            if (driveInstances == null)
            {
                // A null drive list fails with the axis manager's error, again permitting drive
                // before disconnecting.
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                lastError = axisbankMan.LastError;
                isAllowedToDoNextStep = false;
                if (driveManageLogic != null)
                {
                    driveManageLogic.PermissionDrive();
                }
                FinishCommunication(lastError);
                lastError = SwapMessageCode(lastError);
                return false;
            }

            Dictionary<int, int[]> convertedTable = CreateDataTable(driveInstances);

            // エラーの時
            if (convertedTable == null)
            {
                // lastError is not reassigned on this path, so the reported code is whatever
                // lastError holds after CreateDataTable.
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                isAllowedToDoNextStep = false;
                if (driveManageLogic != null)
                {
                    driveManageLogic.PermissionDrive();
                }
                FinishCommunication(lastError);
                lastError = SwapMessageCode(lastError);
                return false;
            }

            // オプションの情報を取得します。
            bool optionStatus = option.First();

            
            // ja 巡る
            // 機能部を型のオンラインのリストから引き出して機能部を実行する
            List<ISubFunction> subFunctions = subFunctionsTable[optionStatus];
            // optionStatus, the first element of option, picks this list, so option must not be
            // empty or First throws. Each sub-function gets the narrowed info, option and data
            // table, and its result becomes isAllowedToDoNextStep.
            for (int i = 0; i < subFunctions.Count; i++)
            {
                // 非良によらず、実行すべき機能があるか判断する。
                // そして機能を実行する=============================
                isAllowedToDoNextStep = LoadDoSubFunction(subFunctions[i], info, option, convertedTable);

                // 機能部の処理プログラムを実行不可能な場合、ループを抜ける。
                if (!isAllowedToDoNextStep)
                {
                    // A refusal stops the remaining online sub-functions and, further down, the
                    // whole offline step.
                    break;
                }
            }

            // ポート確認でエラーをはじく       
            if (portLogic.CheckPortError(lastError))
            {
                // When the port check flags lastError, the method disconnects and returns true at
                // once, skipping PermissionDrive and the offline step.
                FinishCommunication(lastError);
                lastError = SwapMessageCode(lastError);
                return true;
            }

            if ((driveManageLogic != null) && !driveManageLogic.PermissionDrive())
            {
                // A failed PermissionDrive records its error and message but leaves
                // isAllowedToDoNextStep unchanged, so the offline step can still run.
                lastError = driveManageLogic.LastError;

                // 確認メッセージ設定
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
            }

            // 通信しとったら、モーターから切断
            FinishCommunication(lastError);

            // さっきの機能で良をひとつでもはじいたら、やめる！
            if (!isAllowedToDoNextStep)
            {
                lastError = SwapMessageCode(lastError);

                // True here means the online loop ran; the refusal is visible only through
                // isAllowedToDoNextStep, which stays false after return.
                return true;
            }

            List<ISubFunction> offlineSubFunctions = offlineSubFunctionsTable[optionStatus];
            // Offline sub-functions run after FinishCommunication, with the same info, option and
            // data table, and stop at the first refusal.
            for (int i = 0; i < offlineSubFunctions.Count; i++)
            {
                // 非良によらず、実行すべき機能があるか判断する。
                // そして機能を実行する=============================
                isAllowedToDoNextStep = LoadDoSubFunction(offlineSubFunctions[i], info, option, convertedTable);

                // 機能部の処理プログラムを実行不可能な場合、ループを抜ける。
                if (!isAllowedToDoNextStep)
                {
                    break;
                }
            }

            lastError = SwapMessageCode(lastError);

            // 次の機能部を実行する。OKとしておく。
            return true;
        }


        /// <summary>
        /// エラーオブジェクトを作成
        /// １行目の情報を付与
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// 変換コードにレイヤとクラスの番号を付与したエラーコードを返します。
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode /*変換コード*/)
        {
            return errorCode + 402653184 + 57278464;
        }
    }
}
