using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// グリッド編集のGUIの共通インタフェース。
    /// </summary>
    public interface IGridEditViewMan
    {
        /// <summary>指定した列、行に該当するパラメータ情報を取得。</summary>
        /// <param name="col">列</param>
        /// <param name="row">行</param>
        /// <returns>ICellInfo のインスタンス</returns>
        ICellInfo GetCellInfo(int col, int row);
        /// <summary>編集領域のデータを保持するクラスのインスタンス取得</summary>
        /// <returns>編集領域のデータを保持するクラスのインスタンス</returns>
        IEditDataManager GetEditDataManager();
        /// <summary>クリップボード関連のデータを保持するクラスのインスタンス取得</summary>
        /// <returns>GridEditViewDataManクラスのインスタンス</returns>
        IGridEditViewDataMan GetEditViewDataManager();
        /// <summary>画面にある柱ビューを自動実行関数化する</summary>
        void InitializeAutoExecFunction();
        /// <summary>パラメータの排他処理</summary>
        /// <returns>true 排他開始</returns>
        bool GetMutex();
        /// <summary>パラメータの排他解除処理</summary>
        void ReleaseMutex();
        /// <summary>貼り付け処理</summary>
        /// <param name="setStr">セットする文字列</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="gidTbl">GIDのテーブル</param>
        /// <returns>ペーストに成功したら true</returns>
        bool Paste(string[] setStr, int row, uint[] col, uint[] gidTbl);
        /// <summary>一番上の表示マネジャ</summary>
        IViewManager TopViewManager { get; }
    }
    /// <summary>
    /// クリップボードに関わる処理の共通インタフェース。
    /// </summary>
    public interface IGridEditViewDataMan
    {
        /// <summary>クリップボードデータの取得</summary>
        /// <param name="setStr">貼り付け文字列</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="gidTbl">GIDのテーブル</param>
        /// <param name="editViewMan">編集領域インタフェース</param>
        /// <returns>貼り付けに成功したら true</returns>
        bool Paste(string[] setStr, int row, uint[] col, uint[] gidTbl, IGridEditViewMan editViewMan);
    }

    /// <summary>
    /// GridEdit固定項目の変換を行うインターフェイス
    /// </summary>
    public interface IGridEditViewFixItem
    {
        /// <summary>
        /// 変換対象の文字列と変換後の文字列の対応を定義した辞書
        /// </summary>
        Dictionary<String, String> StringReplacer { get;}
    }
}
