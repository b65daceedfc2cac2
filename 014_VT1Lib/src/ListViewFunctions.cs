/*
 * Holds a ListView column-width function and the parser that builds it.
 * ListViewColumnsAdjustFunctionParserImpl.Parse creates a fresh ListViewColumnsAdjustFunctionImpl,
 * keeps it in columnsAdjustFunc and lets the base parser handle the child elements;
 * GetParseSynsesisObject hands that instance to the caller. The real work happens in
 * DoFunction(Control), which splits the list view's client width evenly across its columns, while
 * the parameterless DoFunction does nothing. SetDocument must be called before Parse, because
 * Parse builds its ParserUtil from doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// コントロールの表示領域によって、表示する列の数を計算し表示する列の幅を自動計算する処理を行うクラスです。
    /// </summary>
    public class ListViewColumnsAdjustFunctionImpl : IFunctionPrm, IFunction, IAddLogic, ILastError
    {
        /// <summary>
        /// Plain flag exposed through BreakOperation; nothing in this class reads it.
        /// </summary>
        private bool breakOperation = false;
        private int lastError = 0;

        /// <summary>
        /// ListViewColumnsAdjustFunctionImplオブジェクトを初期化します。
        /// </summary>
        public ListViewColumnsAdjustFunctionImpl ()
        {
        }

        /// <summary>
        /// 論理を登録します。
        /// </summary>
        /// <param name="key">キー名</param>
        /// <param name="o">論理クラスのインスタンス</param>
        /// <returns>
        /// 成功した場合はtrueを返却します。
        /// 失敗した場合はfalseを返却します。
        /// </returns>
        public bool AddLogic(string key, Object o)
        {
            return false;
        }

        /// <summary>
        /// 処理を全て確認したかを取得または設定します。
        /// </summary>
        /// <value>
        /// ユーザが全て処理を確認した場合にtrueを返却します。
        /// ユーザが全て処理を確認していない場合はfalseを返却します。
        /// </value>
        public bool BreakOperation
        {
            get
            {
                return breakOperation;
            }
            set
            {
                breakOperation = value;
            }
        }

        /// <summary>
        /// ILogicが登録されているかをチェックします。
        /// </summary>
        /// <returns>
        /// 全て登録されている場合はtrueを返却します。
        /// 登録漏れがある場合はfalseを返却します。
        /// </returns>
        public bool CheckSetLogic()
        {
            return false;
        }

        /// <summary>
        /// 何も行わずにtrueを返却します。
        /// </summary>
        /// <returns>常にtrueを返却します。</returns>
        public bool DoFunction()
        {
            return true;
        }

        /// <summary>
        /// 最後に起きたエラーのエラーコードを取得します。
        /// </summary>
        /// <value>
        /// 最後に起きたエラーのエラーコード
        /// </value>
        public int LastError
        {
            get 
            {
                return lastError; 
            }
        }

        /// <summary>
        /// デリゲートコール時に呼んでいただくメソッドです。
        /// </summary>
        /// <param name="ctl">処理呼出元のコントロールです</param>
        /// <returns>常にtrueを返却します</returns>
        public bool DoFunction(Control ctl)
        {
            // The cast throws InvalidCastException when the caller passes any control that is not
            // a ListView.
            ListView listView = (ListView)ctl;

            // 列数が0(ゼロ)以外の時の処理
            if (listView.Columns.Count != 0)
            {
                // コントロール表示領域のX軸幅を列数で割り、
                // 各列の幅を均等に割り当てる。
                int width = listView.ClientSize.Width / listView.Columns.Count;
                // Integer division drops the remainder: a 500-pixel client area with 3 columns
                // gives each column 166 pixels and leaves 2 pixels unassigned. With no columns the
                // division is skipped entirely, so nothing is divided by zero and the method still
                // returns true.
                foreach (ColumnHeader column in listView.Columns)
                {
                    column.Width = width;
                }
            }
            // Returns true whatever the column count, so callers cannot tell whether any width was
            // changed.
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 48758784;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }

    /// <summary>
    /// パーサが解析したエレメントからListViewColumnAdjustオブジェクト
    /// を構築するクラスです。
    /// </summary>
    public class ListViewColumnsAdjustFunctionParserImpl : ParserImpl, IDocumentSetter
    {
        /// <summary>
        /// 各MfcListCtrl共通を記述したxmlファイルへのパスを含んだハンドラ
        /// </summary>
        protected IDocument doc = null;
        /// <summary>
        /// 実際に物理的な振舞いを行うインスタンス自体を
        /// 保持するメンバ変数
        /// </summary>
        protected ListViewColumnsAdjustFunctionImpl columnsAdjustFunc;

        /// <summary>
        /// ListViewColumnsAdjustFunctionParserImplオブジェクトを初期化します。
        /// </summary>
        public ListViewColumnsAdjustFunctionParserImpl()
        {
        }

        /// <summary>
        /// パラメータとして与えられたdocumentのインスタンスを
        /// メンバー変数にセットします
        /// </summary>
        /// <param name="doc">
        /// ParserでParse()を行う際にそのコンテキスト情報となるドキュメント
        /// </param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// WinMEXEの文書記述言語(xmlファイル)を解析し、
        /// 物理的な振舞いを行うオブジェクトを構築し
        /// その参照を保持するメンバ変数にセットします
        /// </summary>
        /// <param name="element">
        /// Parserが解析する各MfcListView共通のデータを扱うXMLドキュメント
        /// </param>
        /// <returns>
        /// 解析に失敗した場合はfalseを、成功した場合trueを返却します
        /// </returns>
        public override bool Parse(XmlElement element)
        {
            // Each Parse resets lastError and replaces columnsAdjustFunc, so
            // GetParseSynsesisObject returns only the object for the most recently parsed element.
            lastError = 0;
            columnsAdjustFunc = new ListViewColumnsAdjustFunctionImpl();
            // ParserUtil is built from doc, which stays null until SetDocument has run.
            util = new ParserUtil(doc);
            // No registration check follows here; the result of base.Parse is the whole result.
            return base.Parse(element);
        }

        /// <summary>
        /// 物理的な振舞いを行う振舞いを行うオブジェクトを構築するメソッド
        /// </summary>
        /// <returns>
        /// 物理的な振舞いを行うオブジェクトへの参照
        /// </returns>
        public override object GetParseSynsesisObject()
        {
            return columnsAdjustFunc;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 48824320;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
