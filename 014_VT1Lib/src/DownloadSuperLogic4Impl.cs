/*
 * Runs one download for a range. It blocks driving, sends the data through the download logic
 * behind a modal progress dialog, then writes NV and checks for a reboot when the dialog ends with
 * OK, or reads NV back when it ends with Abort. Finally it permits driving again. Results are left
 * in the fields lastError, retDialogResult, dlData and isReboot as well as in the returned flag.
 * Port errors and some cancels return early and skip the drive permission step.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
using MEXE02CommonLib.Util;
using VTCommonLib;

namespace VT1Lib
{
    /////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// DownloadSuperLogic4Implクラス
    /// </summary>
    /// <remarks> IDownloadLogicの実装並びに、ダウンロード処理をオーバーライドするクラス</remarks>
    /////////////////////////////////////////////////////////////////////////////////////////
    public class DownloadSuperLogic4Impl : DownloadSuperLogicImpl
    {
        public DownloadSuperLogic4Impl(IDocument doc) :
            base(doc)
        {
        }

        /// <summary>
        /// ダウンロードを実行する
        /// </summary>
        /// <param name="range">レンジ番号 1-4</param>
        /// <param name="downloadData">ダウンロードデータ</param>
        /// <returns></returns>
        public virtual bool DownloadSuperLogicCore(int range, Data[] downloadData)
        {//呼び出し元のXMLファイルを判定するため、引数のレンジ番号を保持
            getRange = range;
            retDialogResult = DialogResult.None; //処理結果を初期化
            lastError = 0; //エラー番号を初期化

            //ダウンロードデータ件数チェック(0件は不可)
            if (downloadData.Length == 0)
            {
                // An empty array fails at once with 0x1609 + 0x18000000 + 0x25D0000 = 0x1A5D1609,
                // before driving is blocked, so no permission step is needed.
                SetLastError(0x1609);
                return false;
            }

            if (!driveManLgc.ProhibitionDrive())
            {
                lastError = driveManLgc.LastError;

                //エラーコードのスワップ処理
                int wlastError = lastError & 0xFFFF;
                if (swapMessageCodeTbl.ContainsKey(wlastError))
                    SetLastError((int)swapMessageCodeTbl[wlastError]);
                
                retDialogResult = DialogResult.Abort;
                return false;
            }

            // dlData stays 0 unless the progress dialog runs; it becomes 1 when the dialog returns
            // OK and 2 when it returns Abort.
            dlData = 0;

            bool ret = false;

            //データダウンロード処理を実行
            if (!dwlLgc.Download(downloadData))
            {
                // A failed Download whose low 16 bits are 0x1609 counts as success: ret is true
                // and the result OK, no dialog is shown and no NV write happens here, and the
                // method goes on to permit driving.
                if ((dwlLgc.LastError & 0xFFFF) == 0x1609)
                {//ダウンロードの必要がないデータ
                    retDialogResult = DialogResult.OK;
                    //書き込み有効データは存在しないが、次のNV処理を続行
                    ret = true;
                }
                else
                {   //ダウンロード以外のエラーはアボート
                    lastError = dwlLgc.LastError;
                    retDialogResult = DialogResult.Abort;
                    ret = false;
                }
            }
            else
            {
                ProgressDialog dialog = dwlLgc.GetDialog();
                // This object becomes the cancel handler of the download dialog before that dialog
                // is shown, and of the NV dialog only after the download dialog has closed.
                dialog.SetCancelLogic(this);
                retDialogResult = dialog.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
                nvLgc.GetDialog().SetCancelLogic(this);
                //手動操作を再開
                dwlLgc.ClearWriteMultiCommand();
                if (retDialogResult == DialogResult.OK)
                {//データダウンロードの結果がOK

                    dlData = 1;

                    //NVライト
                    if (!nvLgc.WriteNv(range))
                    {
                        lastError = nvLgc.LastError;
                        retDialogResult = DialogResult.Abort;
                        if (commuCommonLgc.CheckPortError(lastError))
                            //ポートエラーであれば処理終了
                            return false;
                    }
                    else if (nvLgc.ShutDownStatus)
                    {//キャンセル
                        ret = false;
                    }
                    else if (!nvLgc.CheckReboot(out isReboot))
                    {
                        lastError = nvLgc.LastError;
                        retDialogResult = DialogResult.Abort;
                        if (commuCommonLgc.CheckPortError(lastError))
                            //ポートエラーであれば処理終了
                            return false;
                    }
                    else
                    {//ダウンロードは成功
                        ret = true;
                    }
                }
                else if (retDialogResult == DialogResult.Cancel)
                {//データダウンロードの結果がCancel
                    // Low 16 bits of lastError other than 0x1541 return false at once and skip
                    // drive permission; 0x1541 falls through to it with ret false.
                    if ((lastError & 0xFFFF) != 0x1541)
                    {
                        return false;
                    }
                    else
                    {//未確定はダウンロード失敗
                        ret = false;
                    }
                }
                else if (retDialogResult == DialogResult.Abort)
                {//データダウンロードの結果がAbort
                    dlData = 2;

                    lastError = dwlLgc.LastError;
                    bool portErrorFlag = commuCommonLgc.CheckPortError(lastError);

                    if (!portErrorFlag)
                    {
                        //NVリード
                        if (!nvLgc.ReadNv(range))
                        {
                            portErrorFlag = commuCommonLgc.CheckPortError(nvLgc.LastError);
                        }
                    }

                    if (portErrorFlag)
                    {//ポートエラー

                        return false;
                    }

                    //ダウンロード失敗
                    ret = false;
                }
            }

            // Driving is permitted again only when neither the download dialog nor the NV logic
            // reports a shutdown; a failed permission overrides ret with false and sets Abort.
            if (!dwlLgc.GetDialog().ShutDownStatus && !nvLgc.ShutDownStatus)
            {
                if (!driveManLgc.PermissionDrive())//ドライブ許可
                {
                    lastError = driveManLgc.LastError;
                    retDialogResult = DialogResult.Abort;
                    return false;
                }
            }
            return ret;
        }
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// TaskManagerが戻すエラーに変換する
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        /// <returns>エラー属性込みのエラー</returns>
        /////////////////////////////////////////////////////////////////////////
        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x18000000 + 0x25D0000);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
