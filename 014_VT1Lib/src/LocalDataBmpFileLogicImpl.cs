/*
 * Saves images of selected views as BMP files into a new folder. On every SaveImage call, the
 * view-manager key given to the constructor is looked up in doc and cast to IEditViewManager2,
 * which supplies one Image per view name. Callers set SelectedViewNameList before saving.
 * SaveImage then creates a timestamped folder under the given path, turns each view name into a
 * file name and writes the image there. Any exception after the view manager lookup ends the whole
 * call with error 2753, and images already written stay on disk.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// DataManagerから値を取得して、BMPファイルを作成するクラスです。
    /// </summary>
    public class LocalDataBmpFileLogicImpl : IMemoryRelease
    {
        private IDocument doc = null;
        private string encodingCode = "";
        protected string viewManName;
        /// <summary>
        /// Starts empty, so calling SaveImage without assigning a list only creates the folder and
        /// returns true.
        /// </summary>
        private ArrayList selectedViewNameList = new ArrayList();
        protected int lastError = 0;

        /// <summary>
        /// ファイルオブジェクトを構築します。
        /// </summary>
        /// <param name="doc">Documentのインスタンス。</param>
        public LocalDataBmpFileLogicImpl(IDocument doc, string viewManName)
        {
            this.doc = doc;
            this.viewManName = viewManName;
        }

        /// <summary>
        /// 選択したViewの画像をBMPファイルとして保存します。
        /// </summary>
        /// <param name="filePath">保存先のフォルダパス</param>
        /// <returns>保存に成功した場合はtrue、失敗した場合はfalseを返却します。</returns>
        public virtual bool SaveImage(string filePath)
        {
            // EditViewManagerを取得します。
            IEditViewManager2 editViewMan = (IEditViewManager2)doc.GetProperty(viewManName);

            // The view manager is fetched before this try, so a missing or wrongly typed property
            // reaches the caller as an exception instead of being turned into error 2753.
            try
            {
                // 年月日時間分秒がフォルダ名になります。
                string path = Path.Combine(filePath, DateTime.Now.ToString("yyyyMMddhhmmss"));

                // フォルダを作成
                string directoryPath = CreateDirectory(path, 0);

                // 選択したView名をループします。
                foreach (string viewName in selectedViewNameList)
                {
                    // キー名から、画像を取得します。
                    Image image = editViewMan.GetViewImage(viewName);

                    // ファイル名に付けられない文字を取得します。
                    char[] inValidChars = Path.GetInvalidFileNameChars();

                    // キー名に含まれるファイル名に付けられない文字を削除します。
                    string withoutInValidCharsViewName = inValidChars.Aggregate<char, string>(viewName, (s, c) => s.Replace(c.ToString(), ""));

                    // ViewManagerは削除します
                    // 例 MainViewManager →  MainView.bmp
                    withoutInValidCharsViewName = withoutInValidCharsViewName.Replace("ViewManager", "") + ".bmp";

                    // フォルダ名とファイル名を結合し、BMPファイル名を作成します。
                    string bmpPath = Path.Combine(directoryPath, withoutInValidCharsViewName);

                    // BMPを保存します。
                    image.Save(bmpPath, ImageFormat.Bmp);

                    // Bitmapの後始末を行います。
                    image.Dispose();
                }

                // 保存に成功の場合はtrueを返却します。
                return true;
            }
            catch
            {
                // BMPファイルの保存に失敗の場合はエラーを返却します。
                this.SetLastError(2753);
                // lastError now holds 2753 + 1476395008 + 1376256 = 1477774017; nothing here
                // removes files saved before the failure.
                return false;
            }
        }

        // フォルダを作成します。
        // 引数に同名のフォルダが存在する場合は連番を付与したフォルダを作成します。
        private string CreateDirectory(string path, int num)
        {
            // The suffix is always appended to the original path, not to the previous attempt, so
            // the names go X, X_1, X_2 and never X_1_2.
            string directoryPath = path;

            // 連番が付与されている場合は、拡張した文字列をフォルダ名に付加します。
            if (num != 0)
            {
                directoryPath = directoryPath + "_" + num;
            }

            // ディレクトリが存在しない場合
            // フォルダを作成します。
            if (Directory.Exists(directoryPath) == false)
            {
                Directory.CreateDirectory(directoryPath);

                // 作成したフォルダ名を返却します。
                return directoryPath;
            }
            else
            {
                // If X and X_1 already exist, the calls run with num 0, 1 and 2 and create X_2;
                // the recursion grows one level per existing folder.
                ++num;

                // フォルダが存在している場合は連番+1して自身を呼び出す。
                return CreateDirectory(path, num);
            }
        }

        /// <summary>
        /// 選択したViewを格納します。
        /// </summary>
        public virtual ArrayList SelectedViewNameList
        {
            set
            {
                // A null list makes SaveImage's foreach throw, and the catch reports that as 2753.
                this.selectedViewNameList = value;
            }
        }

        /// <summary>
        /// エンコード名を設定する。
        /// </summary>
        /// <param name="encodingCode">エンコード名</param>
        public void AddEncodingCode(string encodingCode)
        {
            this.encodingCode = encodingCode;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 1476395008 + 1376256;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// メモリ解放
        /// </summary>
        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }
    }
}
