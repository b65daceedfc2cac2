/*
 * Builds the layout table for a parts view from a partsviewstruct XML definition. Parse checks the
 * root element, then finds the Hashtable stored in the global manager under the root's keyname, or
 * creates and registers one, before passing the element to base.Parse, which reaches the handlers
 * registered in the constructor by element name. Each handler turns one element into a part,
 * group, tab control or tab page part item and stores it under a position key such as "X10Y20".
 * The include handlers load another file through VT1ParserUtil2 and leave the result in getobj or
 * tabPageList. The enclosing loadgroup or loadtabcontrol handler reads it there once its own
 * base.Parse call returns.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using MEXE02CommonLib;
using System.Drawing;

namespace VT1Lib
{
    /// <summary>
    /// パーツビューの定義ファイルパーサー実装クラスです。
    /// </summary>
    public class PartsViewStructParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コントロール情報リストです。
        /// </summary>
        protected Hashtable ctrlStructList;

        /// <summary>
        /// ユーティリティです。
        /// </summary>
        protected VT1ParserUtil2   vt1Parse2;

        /// <summary>
        /// 読み込んでオブジェクトです。
        /// </summary>
        protected object  getobj;

        /// <summary>
        /// 格納キーワード文字列です。
        /// </summary>
        protected string   keyname = "";

        /// <summary>
        ///読み込んだタブページのHashtableのリストです。
        /// </summary>
        protected ArrayList    tabPageList = new ArrayList();

        /// <summary>
        /// 各種コンストラクタです。
        /// </summary>
        public PartsViewStructParserImpl() : base()
        {
            // Maps child element names to handlers. loadgroup and loadtabcontrol depend on
            // includegroup and includetabpage being handled as their children, because they read
            // what those two handlers leave in getobj and tabPageList.
            parseElementTable.Add("loadparts", new ParseElement(ParseLoadParts));
            parseElementTable.Add("partsview", new ParseElement(ParsePartsView));
            parseElementTable.Add("loadgroup", new ParseElement(ParseLoadGroup));
            parseElementTable.Add("includegroup", new ParseElement(ParseIncludeGroup));
            parseElementTable.Add("loadtabcontrol", new ParseElement(ParseLoadTabControl));
            parseElementTable.Add("includetabpage", new ParseElement(ParseIncludeTabPage));
            parseElementTable.Add("loadtabpageparts", new ParseElement(ParseLoadTabPageParts));
        }

        /// <summary>
        /// パース処理を実行します。
        /// </summary>
        /// <param name="element">コンフィグファイルのドキュメントエレメントです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            // lastError is cleared first so that a value left by an earlier Parse call on this
            // instance is not reported after a success.
            lastError = 0;
            // Only a partsviewstruct root with a non-empty keyname attribute is accepted, and
            // either failure sets code 289.
            if (element.Name != "partsviewstruct")
            {
                SetLastError(289);
                return false;
            }
            keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            bool   bRet = false;
            // An existing Hashtable under the same keyname is reused, so several definition files
            // with one keyname add into one table. No value, or a value of another type, leads to
            // a new table being registered.
            object  obj = gm.GetProperty(keyname);
            if (obj is Hashtable)
            {
                ctrlStructList = (Hashtable)obj;
            }
            else
            {
                // 初めて該当情報が定義されたので新規に作成する。
                ctrlStructList = new Hashtable();
                if (keyname != "")
                {
                    // GmainManagerへ作成された情報を登録する。
                    bRet = gm.SetProperty(keyname, ctrlStructList);
                    // If the global manager refuses the new table, its error code is copied and
                    // parsing stops before any child element is read.
                    if (!bRet)
                    {
                        // エラー発生時の処理
                        this.lastError = ((ILastError)gm).LastError;
                        return bRet;
                    }
                }
            }

            // vt1Parse2 is also installed as util, so base-class helpers and the include handlers
            // use the same object. It has to be set before base.Parse because the include handlers
            // call it.
            vt1Parse2 = new VT1ParserUtil2(gm);
            util = vt1Parse2;
            bRet = base.Parse(element);
            return bRet;
        }

        /// <summary>
        /// パース処理を実行した際に生成された合成をした返します。
        /// </summary>
        /// <returns>生成されたインスタンスです。</returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the shared control table, or null if Parse has not yet assigned it.
            return ctrlStructList;
        }
        
        /// <summary>
        /// パーツ定義をパースします。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected  virtual  bool   ParseLoadParts(XmlElement element)
        {
            // Any exception in this handler ends in code 290. Examples are int.Parse on an empty
            // or non-numeric tabindex, bool.Parse on an invalid tabstop, or a position already in
            // the table.
            try
            {
                string  strPosX = element.GetAttribute("posx");
                string  strPosY = element.GetAttribute("posy");

                if (strPosX.Equals("") || strPosY.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // The key joins both position values, e.g. posx "10" and posy "20" give "X10Y20".
                // This local keyname hides the field of the same name.
                string   keyname = "X" + strPosX + "Y" + strPosY;
                string   strAssemblyName = element.GetAttribute("partsassembly");
                string   strClassName = element.GetAttribute("partsclass");
                string   strTabIndex = element.GetAttribute("tabindex");
                string   strBaseName = element.GetAttribute("basename");
                Point   p = new Point(int.Parse(strPosX), int.Parse(strPosY));
                string  strOffsetX = element.GetAttribute("offsetx");
                string  strOffsetY = element.GetAttribute("offsety");
                string  strWidth = element.GetAttribute("width");
                string  strHeight = element.GetAttribute("height");
                string  strTabStop = element.GetAttribute("tabstop");
                // -1 marks a width or height left unset. Each one is replaced only when its
                // attribute is present, so width "80" alone gives (80, -1).
                Size    size = new Size(-1, -1);

                if (strWidth != "")
                {
                    size.Width = int.Parse(strWidth);
                }
                if (strHeight != "")
                {
                    size.Height = int.Parse(strHeight);
                }
                // tabstop defaults to true when it is absent. Any value other than true or false,
                // in any letter case, throws and is reported as 290.
                bool   isTabStop = true;
                if (strTabStop != "")
                {
                    isTabStop = bool.Parse(strTabStop);
                }

                ControlStructItem   cs = new ControlStructItem(strAssemblyName, 
                                                                strClassName, 
                                                                p, 
                                                                size,
                                                                int.Parse(strTabIndex),
                                                                strBaseName,
                                                                isTabStop);
                // Hashtable.Add throws if any item already uses this position key, so two parts at
                // the same posx and posy fail with 290. loadgroup and loadtabcontrol instead skip
                // a duplicate.
                ctrlStructList.Add(keyname, cs);
                
                // The offset is applied only when both offsetx and offsety are given; one of them
                // alone is ignored.
                if (strOffsetX != "" && strOffsetY != "")
                {
                    Size    offsetsize = new Size(int.Parse(strOffsetX), int.Parse(strOffsetY));
                    cs.OffsetSize = offsetsize;
                }
                
                // The element is then passed to base.Parse, and that result becomes this handler's
                // result.
                return base.Parse(element);
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// パーツビュー定義情報をパースします。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected  virtual  bool   ParsePartsView(XmlElement element)
        {
            // Stores the view's basename, and addctlname when present, directly in the control
            // table as plain strings beside the position-keyed items. ParseLoadTabPageParts reads
            // addctlname back from here, and ParseLoadGroup takes both entries out of an included
            // group's table.
            string keyname = "basename";
            string  basename = element.GetAttribute("basename");
            string  otherctlname = element.GetAttribute("addctlname");

            if (basename.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // This Add is outside any try block, so a second partsview in the same table lets the
            // exception from Hashtable.Add leave this method instead of setting an error code.
            ctrlStructList.Add(keyname, basename);
            
            if (otherctlname != "")
            {
                ctrlStructList.Add("addctlname", otherctlname);
            }
            return base.Parse(element);
        }

        /// <summary>
        /// グループ定義をインクルードして展開するコマンドのパース処理を実行します。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected  virtual  bool   ParseIncludeGroup(XmlElement element)
        {
            // The file attribute is resolved against xmlRootPath with a backslash separator, e.g.
            // root "cfg" and file "g.xml" give "cfg\g.xml".
            string    path = xmlRootPath + "\\" + element.GetAttribute("file");
            XmlDocument xmldoc = new XmlDocument();
            try
            {
                // Any load failure, whether the file is missing or the XML is malformed, is
                // reported as 288.
                xmldoc.Load(path);
            }
            catch
            {
                SetLastError(288);
                return false;
            }

            XmlElement   root = xmldoc.DocumentElement;
            // The loaded root is parsed by VT1ParserUtil2, not by this parser's handlers. The
            // result is kept in getobj, where the enclosing loadgroup picks it up after its
            // base.Parse call returns.
            getobj = vt1Parse2.ParseGroupData(root);
            if (getobj == null)
            {
                // A null result means the utility failed, so the utility's error code is copied.
                lastError = vt1Parse2.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// グループ生成コマンドのパース処理を実行します。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected  virtual  bool   ParseLoadGroup(XmlElement element)
        {
            // Any exception ends in code 290. This includes bool.Parse on an empty or absent
            // groupbox attribute and a non-numeric size, padding, offset or tabindex.
            try 
            {
                string   strPosX = element.GetAttribute("posx");
                string   strPosY = element.GetAttribute("posy");
                string   strTabIndex = element.GetAttribute("tabindex");
                string   strWidth = element.GetAttribute("width");
                string   strHeight = element.GetAttribute("height");
                string   strGroupBox = element.GetAttribute("groupbox");
                string   strBaseName = element.GetAttribute("basename");
                string   strOffsetX = element.GetAttribute("offsetx");
                string   strOffsetY = element.GetAttribute("offsety");
                string   strPaddingR = element.GetAttribute("paddingright");
                string   strPaddingB = element.GetAttribute("paddingbottom");
    
                // Position and tabindex are required before anything else is done. Width, height
                // and both paddings fall back to -1 when they are absent.
                if (strPosX.Equals("") || strPosY.Equals("") || strTabIndex.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
    
                // Child elements are parsed first so that an includegroup inside this element can
                // fill getobj. The group item is built only if parsing succeeds and getobj holds a
                // Hashtable.
                bool   bRet = base.Parse(element);
                if (bRet && getobj != null && getobj is Hashtable)
                {
                    Point   pos = new Point(int.Parse(strPosX), int.Parse(strPosY));
                    int      width = -1;
                    if (strWidth != "")
                    {
                        width = int.Parse(strWidth);
                    }
                    int      height = -1;
                    if (strHeight != "")
                    {
                        height = int.Parse(strHeight);
                    }
                    int paddingRight = -1;
                    if (!strPaddingR.Equals(""))
                    {
                        paddingRight = int.Parse(strPaddingR);
                    }
                    int paddingBottom = -1;
                    if (!strPaddingB.Equals(""))
                    {
                        paddingBottom = int.Parse(strPaddingB);
                    }
    
    
                    // The group's basename is taken from the included table when that table has
                    // one, and it is removed so it does not stay among the position keys.
                    // Otherwise the element's own basename attribute is used, which may be empty.
                    object  obj = ((Hashtable)getobj)["basename"];
                    if (obj != null)
                    {
                        ((Hashtable)getobj).Remove("basename");
                    }
                    else 
                    {
                        obj = strBaseName;
                    }
                    // addctlname is likewise taken out of the included table. When it is absent,
                    // obj2 stays null and the group item receives null.
                    object  obj2 = ((Hashtable)getobj)["addctlname"];
                    if (obj2 != null)
                    {
                        ((Hashtable)getobj).Remove("addctlname");
                    }
                    
                    PartsGroupStructItem    pgs = new PartsGroupStructItem(pos, int.Parse(strTabIndex),
                                                    (string)obj, (string)obj2,
                                                    width, height, paddingRight, paddingBottom, bool.Parse(strGroupBox));
                    pgs.CtrlTbl = (Hashtable)getobj;
                    // When the included table is the same object as ctrlStructList, the group
                    // keeps a shallow copy and the shared table is emptied. The group item added
                    // below then becomes that table's only entry.
                    if (getobj == ctrlStructList)
                    {
                        // getobj と ctrlStructListが等しい場合、ctrlStructListを初期化される前の情報に書き換えないように
                        // 既知のctrlStructListのクローンオブジェクトを生成して代入する。
                        pgs.CtrlTbl = (Hashtable)((Hashtable)getobj).Clone();
                        this.ctrlStructList.Clear();
                    }
                    
                    // As with parts, the offset needs both offsetx and offsety.
                    if (strOffsetX != "" && strOffsetY != "")
                    {
                        Size   offsetSize = new Size(int.Parse(strOffsetX), int.Parse(strOffsetY));
                        pgs.OffsetSize = offsetSize;
                    }
    
                    // Unlike ParseLoadParts, an item already stored at this position is kept and
                    // the new group is dropped without an error code, while bRet is still
                    // returned.
                    string   keyname = "X" + strPosX + "Y" + strPosY;
                    if (! this.ctrlStructList.Contains(keyname))
                    {
                        ctrlStructList.Add(keyname, pgs);
                    }
                }
                return bRet;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// タブコントロール生成コマンドのパース処理を実行します。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected  virtual  bool   ParseLoadTabControl(XmlElement element)
        {
            try
            {
                string   strPosX = element.GetAttribute("posx");
                string   strPosY = element.GetAttribute("posy");
                string   strTabIndex = element.GetAttribute("tabindex");
                // Position and tabindex are checked before anything is parsed. A missing one gives
                // 290 without replacing tabPageList.
                if (strPosX.Equals("") || strPosY.Equals("") || strTabIndex.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                string   strWidth = element.GetAttribute("width");
                string   strHeight = element.GetAttribute("height");
                string   strBaseName = element.GetAttribute("basename");
                string   strAddCtlName = element.GetAttribute("addctlname");
                string   strOffsetX = element.GetAttribute("offsetx");
                string   strOffsetY = element.GetAttribute("offsety");

                // A new list is created before the children are parsed, so each includetabpage
                // inside this element appends to it.
                tabPageList = new ArrayList();
                bool   bRet = base.Parse(element);
                if (bRet && tabPageList != null )
                {
                    // Each page table loses its basename and addctlname entries, so only the
                    // control items remain in the pages handed to the tab control.
                    foreach (object o in tabPageList)
                    {
                        if (o is Hashtable)
                        {
                            if (((Hashtable)o).Contains("basename"))
                            {
                                ((Hashtable)o).Remove("basename");
                            }
                            if (((Hashtable)o).Contains("addctlname"))
                            {
                                ((Hashtable)o).Remove("addctlname");
                            }
                        }
                    }

                    Point   pos = new Point(int.Parse(strPosX), int.Parse(strPosY));
                    int      width = -1;
                    if (strWidth != "")
                    {
                        width = int.Parse(strWidth);
                    }
                    int      height = -1;
                    if (strHeight != "")
                    {
                        height = int.Parse(strHeight);
                    }
                    // basename and addctlname are passed straight from this element's attributes
                    // and may be empty strings.
                    TabControlStructItem    tcs = new TabControlStructItem(pos, int.Parse(strTabIndex),
                                                    strBaseName, strAddCtlName,
                                                    width, height);
                    // The list is handed over as is; each tab control starts with a new list,
                    // so it receives only its own pages.
                    tcs.TabPageList = this.tabPageList;
                    if (strOffsetX != "" && strOffsetY != "")
                    {
                        Size   offsetSize = new Size(int.Parse(strOffsetX), int.Parse(strOffsetY));
                        tcs.OffsetSize = offsetSize;
                    }

                    // A tab control at a position that is already used is dropped without an
                    // error, as in ParseLoadGroup.
                    string   keyname = "X" + strPosX + "Y" + strPosY;
                    if (! this.ctrlStructList.Contains(keyname))
                    {
                        ctrlStructList.Add(keyname, tcs);
                    }
                }
                return bRet;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// タブページステートメントインクルードのパース処理を実行します。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected  virtual  bool   ParseIncludeTabPage(XmlElement element)
        {
            // Loads a page file in the same way and with the same error codes as
            // ParseIncludeGroup. The resulting table is appended to tabPageList, so pages follow
            // the order in which their includetabpage elements are handled.
            string    path = xmlRootPath + "\\" + element.GetAttribute("file");
            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.Load(path);
            }
            catch
            {
                SetLastError(288);
                return false;
            }

            XmlElement   root = xmldoc.DocumentElement;
            // getobj is overwritten here as well, so it always holds the table from the most
            // recent include of either kind.
            getobj = vt1Parse2.ParseGroupData(root);
            if (getobj == null)
            {
                lastError = vt1Parse2.LastError;
                return false;
            }
            tabPageList.Add(getobj);
            return true;
        }

        /// <summary>
        /// タブページ内のパーツ配置用のパース処理を実行します。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected  virtual  bool   ParseLoadTabPageParts(XmlElement element)
        {
            // Builds a TabPageStructItem from the same attributes, defaults and error handling as
            // ParseLoadParts, adding the control name that partsview stored.
            try
            {
                string    strPosX = element.GetAttribute("posx");
                string    strPosY = element.GetAttribute("posy");
    
                if (strPosX.Equals("") || strPosY.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                string    keyname = "X" + strPosX + "Y" + strPosY;
                string    strAssemblyName = element.GetAttribute("partsassembly");
                string    strClassName = element.GetAttribute("partsclass");
                string    strTabIndex = element.GetAttribute("tabindex");
                string    strBaseName = element.GetAttribute("basename");
                Point    p = new Point(int.Parse(strPosX), int.Parse(strPosY));
                string   strOffsetX = element.GetAttribute("offsetx");
                string   strOffsetY = element.GetAttribute("offsety");
                string   strWidth = element.GetAttribute("width");
                string   strHeight = element.GetAttribute("height");
                string   strTabStop = element.GetAttribute("tabstop");
                Size     size = new Size(-1, -1);
    
                if (strWidth != "")
                {
                    size.Width = int.Parse(strWidth);
                }
                if (strHeight != "")
                {
                    size.Height = int.Parse(strHeight);
                }
    
                bool bTabStop = true;
                if (strTabStop != "")
                {
                    bTabStop = bool.Parse(strTabStop);
                }
                // addctlname is read from the current table, so a partsview element with
                // addctlname must already have been parsed into the same table. Otherwise the item
                // receives null.
                string   strCtrlName = (string)this.ctrlStructList["addctlname"];
                TabPageStructItem    ts = new TabPageStructItem(strAssemblyName, 
                                                                strClassName, 
                                                                p, 
                                                                size,
                                                                int.Parse(strTabIndex),
                                                                strBaseName,
                                                                strCtrlName,
                                                                bTabStop);
                // A repeated position makes Add throw, which ends in 290.
                ctrlStructList.Add(keyname, ts);
                
                if (strOffsetX != "" && strOffsetY != "")
                {
                    Size    offsetsize = new Size(int.Parse(strOffsetX), int.Parse(strOffsetY));
                    ((ControlStructItem)ts).OffsetSize = offsetsize;
                }
                // Unlike ParseLoadParts, the element is not passed to base.Parse. Success is
                // returned as soon as the item is stored.
                return true;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        /// <returns>10進数のエラー検出値です。</returns>
        private int GetLastError(int errorCode)
        {
            // The code is offset by two fixed constants, e.g. 290 becomes 290 + 402653184 +
            // 14352384 = 417005858.
            return errorCode + 402653184 + 14352384;
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換して格納します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
