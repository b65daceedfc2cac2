using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 編集画面の管理をおこなう。
    /// </summary>
    public interface IEditViewManager : IViewManager, IDocumentSetter, ILastError
    {
        /// <summary>パラメータ編集終了通知をおこなう。</summary>
        void FinishEditing();
        /// <summary>指定したグリッドのIDからセル情報を取得する。</summary>
        /// <param name="id">GIDか目盛番号</param>
        /// <returns>セル情報 セル情報が取れないときはnull</returns>
        ICellInfo GetCellInfo(int id);
        /// <summary>指定した列から、その列がある行に対応する値を取得する。</summary>
        /// <param name="col">グリッド座標上の列</param>
        /// <returns>指定した列に表示されている値</returns>
        string GetFixedCol(int col);
        /// <summary>指定した行から、その行がある列に対応する値を取得する。</summary>
        /// <param name="row">グリッド座標上の行</param>
        /// <returns>指定した行に表示されている値</returns>
        string GetFixedRow(int row);
        /// <summary>カーソルの位置を設定する。</summary>
        /// <param name="col">カーソルを設定する列</param>
        /// <param name="row">カーソルを設定する行</param>
        /// <returns>正しく処理した場合はtrue</returns>
        bool SetActiveCell(int col, int row);
        /// <summary>現在表示されているパラメータをリストにして返す。</summary>
        /// <returns>現在表示されているパラメータのリスト</returns>
        ArrayList GetCellDatas();
        /// <summary>指定した範囲内のパラメータ情報取得</summary>
        /// <param name="mode">取得モード</param>
        /// <param name="Selected">最終選択セルを含まないとき:true</param>
        /// <returns>左→右 上→下に格納する</returns>
        EditViewItemList[,] GetAllCellDatas(ColorMode mode, bool Selected);
        /// <summary>指定した範囲内のパラメータの文字色情報取得</summary>
        /// <param name="mode">取得モード</param>
        /// <returns>列が格納される</returns>
        ArrayList GetRowsForeColor(ColorMode mode);
        /// <summary>指定した範囲内のパラメータの背景色情報取得</summary>
        /// <param name="mode">取得モード</param>
        /// <returns>列が格納される</returns>
        ArrayList GetRowsBackColor(ColorMode mode);
        /// <summary>グリッドの端を設定する</summary>
        /// <param name="leftCol">左端の列(返り値)</param>
        /// <param name="rightCol">右端の列(返り値)</param>
        /// <param name="topRow">上端の行(返り値)</param>
        /// <param name="bottomRow">下端の行(返り値)</param>
        void GetSelectRange(
            ref int leftCol, 
            ref int rightCol, 
            ref int topRow, 
            ref int bottomRow);
        /// <summary>グリッドに対して、固定されている列数を返す</summary>
        /// <returns>固定されている列数</returns>
        int GetFixedCols();
        /// <summary>グリッドに対して、固定されている行数を返す</summary>
        /// <returns>固定されている行数</returns>
        int GetFixedRows();
    }

    /// <summary>
    /// 編集画面の管理をおこなう 画像取得追加版
    /// </summary>
    public interface IEditViewManager2 : IEditViewManager, IViewManager, IDocumentSetter, ILastError
    {
        /// <summary>ビューの画像を取得する</summary>
        /// <param name="viewManName">画像を取得するビューマネジャ名</param>
        /// <returns>画像</returns>
        Image GetViewImage(String viewManName);
    }

    /// <summary>
    /// 編集データを持つオブジェクトのインタフェース
    /// </summary>
    public interface IEditDataManager : ILastError
    {
        /// <summary>Gridのテーブルから、GIDを取得する。</summary>
        /// <returns>GIDのリスト</returns>
        ArrayList GetGidList();
        /// <summary>Gridのテーブルから、値を取得する。</summary>
        /// <returns>スイッチ情報</returns>
        int GetValue(int gid);
        /// <summary>Gridのテーブルから、すべてのスイッチデータを取得する。</summary>
        /// <returns>スイッチ情報</returns>
        ArrayList GetValues();
        /// <summary>Gridのテーブルを初期化する。</summary>
        /// <param name="gidList">Gidのリスト</param>
        void InitializeValue(ArrayList gidList);
        /// <summary>Gridのテーブルで、ダウンロードする値が変更されているか。</summary>
        /// <returns>true:変更あり</returns>
        bool IsDownloadModify(int gid);
        /// <summary>
        /// Gridのテーブルにgidを設定する。
        /// </summary>
        /// <param name="gid">スイッチ情報Gid</param>
        /// <returns>設定に成功した場合はtrue</returns>
        bool SetGid(int gid);
        /// <summary>
        /// Gridのテーブルに値を設定する。
        /// </summary>
        /// <param name="gid">スイッチ情報</param>
        /// <param name="val">スイッチデータ</param>
        /// <returns>設定に成功した場合はtrue</returns>
        bool SetValue(int gid, int val);
        /// <summary>
        /// Gridのテーブルに値を設定する。
        /// </summary>
        /// <param name="dataItemList">(gid val)の順番で格納しているリスト</param>
        /// <returns>設定に成功した場合はtrue</returns>
        bool SetValue(ArrayList dataItemList);
    }

    /// <summary>
    /// 編集データを持つオブジェクトのインタフェース 追加とオーバーロードで置き換え
    /// </summary>
    public interface IEditDataManager2 : IEditDataManager, ILastError
    {
        /// <summary>
        /// 編集画面を閉じる際に、表示画面への反映処理
        /// </summary>
        /// <returns>true 反映処理成功 false 反映処理失敗</returns>
        bool UpdateEditView();
        /// <summary>Gridのテーブルで、指定したリストのgidのダウンロード変更フラグをクリアする。</summary>
        /// <param name="gidList">Gidのリスト</param>
        void ClearDownloadModify(ArrayList gidList);
        /// <summary>undo/redoバッファをクリアする</summary>
        void ClearUndoRedoBuffer();
        /// <summary>
        /// Gridのテーブルで、ダウンロードする値が変更されているか。
        /// </summary>
        /// <returns>true:変更あり</returns>
        bool IsDownloadModify();
        /// <summary>
        /// 編集画面の名前を取得/設定する
        /// </summary>
        string EditViewManagerName { get; set; }
    }

    /// <summary>
    /// マルチバンク対応した編集領域データを保持するインターフェース
    /// </summary>
    public interface IEditDataManagerMultiBankSupport : IEditDataManager, ILastError
    {
        /// <summary>
        /// 全てのGidテーブルを取得する
        /// </summary>
        /// <returns>全Gidを保持するテーブル</returns>
        Dictionary<int, ArrayList> GetAllGidTable();
        /// <summary>
        /// Valueテーブルを取得する
        /// </summary>
        /// <returns>Valueテーブル</returns>
        Dictionary<int, ArrayList> GetValueTable();
        /// <summary>
        /// 指定バンクのGridテーブルにgidを格納する
        /// </summary>
        /// <param name="bank">バンク番号</param>
        /// <param name="gid">gid</param>
        /// <returns>成功したかどうか</returns>
        bool SetGid(int bank, int gid);
        /// <summary>
        /// 指定バンクのgidの格納されたテーブルを取得する
        /// </summary>
        /// <param name="bank">バンク番号</param>
        /// <returns>指定バンクのGidの格納されたテーブル</returns>
        Dictionary<int, ArrayList> GetTargetGidTable(List<int> bank);
    }

    /// <summary>
    /// バンクを内部に保持する編集領域データのインターフェース
    /// </summary>
    public interface IEditDataManangerEncapsulationBank : IEditDataManager, ILastError
    {
        /// <summary>
        /// 対象のバンク番号
        /// </summary>
        int Bank { get; set; }
        /// <summary>
        /// コマンドキーの先頭文字列
        /// </summary>
        string CmdKeyHeader { get; set; }
    }

    /// <summary>
    /// 編集メニューに対応する画面のインターフェース
    /// </summary>
    public interface IEditMenuView
    {
        /// <summary>コピー処理</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool Copy();
        /// <summary>部品の初期化処理</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool InitializeParts();
        /// <summary>貼り付け処理</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool Paste();
        /// <summary>すべて選択する処理</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool SelectAll();
        /// <summary>ウインドウ管理クラスを設定する</summary>
        /// <param name="clientWinMan">ウインドウ管理クラス</param>
        void SetClientWindowManager(ClientWindowManager clientWinMan);
        /// <summary>コンテキストメニューを設定する</summary>
        /// <param name="contextMenu">コンテキストメニュー</param>
        void SetContextMenu(ContextMenu contextMenu);
        /// <summary>画面を更新する。</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateView();
        /// <summary>最後に発生したエラー</summary>
        int LastError { get; }
    }

    /// <summary>
    /// パラメータ名のコピーに対応した編集メニュー画面のインターフェース
    /// </summary>
    public interface IEditMenuView3 : IEditMenuView
    {
        /// <summary>パラメータ名をコピーする</summary>
        /// <param name="side">コピー対象の側</param>
        /// <param name="rowcol">行か列の指定</param>
        void ParameterNameCopy(string side, string rowcol);
    }

    /// <summary>
    /// ステータス監視ロジックのインターフェース
    /// </summary>
    public interface IStatusCheckLogic : ILastError
    {
        /// <summary>
        /// ステータスを取得
        /// </summary>
        bool IsStatusOk { get; }
        /// <summary>
        /// ステータスを監視し、ステータス OKのとき true, ステータスNG タイムアウトのとき false を返す。<br/>
        /// <example>OperationControlLogicなどからwhile文中にて使用する。</example>
        /// </summary>
        bool IsStatusWaitOk { get; }
    }

    /// <summary>
    /// パラメータ欄を管理するロジッククラスのインタフェース
    /// </summary>
    public interface ISetLogic : ILastError
    {
        /// <summary>
        /// パラメータカラムに値を設定する機能<br/>
        /// パラメータカラムが未設定の場合、設定し値を反映する。
        /// </summary>
        /// <param name="viewData">設定値</param>
        /// <returns>処理正常:true</returns>
        bool SetValue(string viewData);
    }

    /// <summary>
    /// 更新ロジッククラスのインタフェース
    /// </summary>
    public interface IUpdateLogic : ILastError
    {
        /// <summary>
        /// 関連付けられたDocumentデータに定義された情報を更新。
        /// </summary>
        /// <param name="ctrl">IPartsView2 情報保持オブジェクト</param>
        /// <returns>
        /// true:更新正常 false:更新異常
        /// </returns>
        bool Update(object ctrl);
    }

    /// <summary>
    /// 二進数の値をVariable型のオブジェクトに双方向に変換するロジック
    /// </summary>
    /// <typeparam name="T">Variable派生型の型</typeparam>
    public interface IUlongVariableConverter<T> : ILastError
    {
        /// <summary>
        /// Variable型のオブジェクトから二進数への変換を試行する
        /// </summary>
        /// <param name="input">入力値</param>
        /// <param name="result">結果</param>
        /// <returns>成功時true</returns>
        bool TryConvertBack(T input, out ulong result);
        /// <summary>
        /// 二進数からVariable型のオブジェクトへの変換を試行する
        /// </summary>
        /// <param name="input">入力値</param>
        /// <param name="result">結果（変換失敗時はnull）</param>
        /// <returns>成功時true</returns>
        bool TryConvert(ulong input, out T result);
        /// <summary>
        /// 変換に使用するマップを設定するメソッド
        /// </summary>
        /// <param name="item1">二進数オブジェクト</param>
        /// <param name="item2">Variable派生型オブジェクト</param>
        /// <returns>成功時true</returns>
        bool AddPairItem(ulong item1, T item2);
    }

    /// <summary>
    /// ツールチップコントローラを取得するインターフェース
    /// </summary>
    public interface IGetToolTip
    {
        /// <summary>
        /// ツールチップコントローラを取得する
        /// </summary>
        ToolTipController ToolTip { get ; }
    }
    /// <summary>
    /// ツールチップコントローラを設定するインターフェース
    /// </summary>
    public interface ISetToolTip
    {
        /// <summary>
        /// ツールチップコントローラを設定する
        /// </summary>
        /// <param name="controller">ツールチップコントローラ</param>
        void SetToolTip(ToolTipController controller);
    }

    /// <summary>
    /// テキスト変換などを行うセル情報インターフェース
    /// </summary>
    public interface ITextCellInfo : ICellInfo
    {
        /// <summary>
        /// テキスト文字を二進数の配列に変換する機能
        /// </summary>
        /// <param name="viewData">変換対象</param>
        /// <returns>変換後の二進数のint配列</returns>
        int[] ConvertToDocDataMulti(String viewData);

        /// <summary>
        /// 二進数の配列をテキスト文字に変換する機能
        /// </summary>
        /// <param name="iDatas">変換対象</param>
        /// <returns>変換後のテキスト</returns>
        String ConvertToViewDataMulti(int[] iDatas);

        /// <summary>
        /// IDリストのプロパティ
        /// </summary>
        int[] Ids { get; }
    }

    /// <summary>
    /// TextAutoWrapperを設定可能なインターフェース
    /// </summary>
    public interface ITextAutoWrapperSettable
    {
        /// <summary>
        /// TextAutoWrapperを設定する
        /// </summary>
        void SetTextAutoWrapper(TextAutoWrapper textAutoWrapper);
    }
    
    /// <summary>
    /// 列ごとの表示を設定するクラスにアクセスを要求するインターフェース
    /// </summary>
    public interface ISetColumnsShowMan
    {
        /// <summary>
        /// 列ごとの表示を設定するクラスのインスタンスを設定する
        /// </summary>
        /// <param name="colShowMan">インスタンス</param>
        void SetColumnsShowMan( ColumnsShowManagerImpl colShowMan );
    }
}
