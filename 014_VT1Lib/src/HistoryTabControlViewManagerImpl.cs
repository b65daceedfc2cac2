/*
 * Builds the controls of a history view whose layout can nest parts, groups and tab controls.
 * CreatePartsView walks a table of layout items keyed by position strings, creates each item and
 * returns them ordered by their X and Y numbers. SetGroup and SetTabControl call CreatePartsView
 * again for their own contents, so nesting is handled by recursion. SizeCalc sums part sizes per
 * column and per row in the shared tmpX and tmpY tables to find a container's size. The tab
 * Selecting handler can refuse a tab while the protocol is open.
 */
namespace VT1Lib
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using MEXE02CommonLib;

	/// <summary>
	/// <br>Class Name   : VT1Lib.HistoryTabControlViewManagerImpl</br>
	/// .<br></br>
	/// <br>Note         : VT1Lib.HistoryTabControlViewManagerImpl[柔軟性テンプレート]</br>
	/// <br>Date         : 2007.***</br>
	/// </summary>
    public class HistoryTabControlViewManagerImpl  : HistoryBaseViewManagerImpl
    {
        #region Private members

        /// <summary>
        /// タブコントロール
        /// </summary>
        protected TabControl tabControl;

        /// <summary>
        /// 軸情報管理クラス
        /// </summary>
        protected AxisBankInfoManagerImpl axisInfoMan;

        /// <summary>エラーメッセージ管理</summary>
        protected ErrorMessageManager errorMan = ErrorMessageManager.GetErrorMessageManager();

        #endregion

        #region Constructors

        /// <summary>
        /// ViewManagerName コントロールの新しいインスタンスを初期化します。
        /// </summary>
        public HistoryTabControlViewManagerImpl
        (
            string viewManagerName,
            IViewManager topViewMan,
            ResourceManager resMan,
            CmdViewDataManager vdataMan,
            CmdDataManagerImpl dataMan,
            Hashtable viewManList,
            PartsViewLocationManager locMan,
            AxisBankInfoManagerImpl axisInfoMan
        ) : base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan)
        {
            // Stored for the tab Selecting handler. When it is null, SetTabControl attaches no
            // handler.
            this.axisInfoMan = axisInfoMan;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Supplies a HistoryTabControlView, built with this manager and its resource, view data
        /// and data managers, as this manager's view.
        /// </summary>
        protected override void CreateHistoryView()
        {
            // Viewコントロールを生成
            this.view = new HistoryTabControlView(this, this.resMan, this.vdataMan, this.dataMan);
        }

        /// <summary>
        /// Turns each layout item into an AllocationItem that holds its control, size, position and
        /// offset, then returns the items sorted by position. Each key must hold an X and a Y
        /// number, such as "X2Y3". Splitting on 'X' gives "2Y3", and splitting that on 'Y' gives 2
        /// and 3. The largest X and Y seen bound the ordering loops below.
        /// </summary>
        protected override ArrayList CreatePartsView(Hashtable viewPartsTbl)
        {
            int x = 0;
            int y = 0;
            Hashtable partsTable = new Hashtable();     // key = "X000Y000",value=パーツと配置情報
            ArrayList  ret = new ArrayList();
     
            foreach (string keyname in viewPartsTbl.Keys)
            {
                object wkobj = viewPartsTbl[keyname];
            
                // アセンブリ、名前空間、クラス名からパーツのインスタンスを作成
                if (wkobj is ControlStructItem)
                {
                    // タブコントロール上に配置されているTabPageの親がUserControlだった場合にここで生成する。
                    object p = SetParts(wkobj);
                    if (p == null)
                    {
                        // A part that cannot be created is skipped, and the remaining parts
                        // are still built.
                        continue;
                    }
                    AllocationItem obj = new AllocationItem(((Control)p), ((IPartsView)p).ObjSize,
                        new Point(((IPartsView)p).PosX,((IPartsView)p).PosY),((IPartsView)p).OffsetSize);  
                    partsTable.Add(keyname, obj);
            
                }
                else if (wkobj is PartsGroupStructItem)
                {
                    // The group size starts at 0 and is filled in by SetGroup through the ref
                    // arguments.
                    int mw = 0;
                    int mh = 0;
                    AllocationItem obj = new AllocationItem(this.SetGroup(wkobj, ref mw, ref mh), new Size(mw, mh), ((PartsGroupStructItem)wkobj).SetPoint, ((PartsGroupStructItem)wkobj).OffsetSize);          
                    partsTable.Add(keyname, obj);
                }
                else if (wkobj is TabControlStructItem)
                {                    
            
                    int mw = 0;
                    int mh = 0;

                    AllocationItem obj = new AllocationItem((Control)this.SetTabControl(wkobj, ref mw, ref mh), new Size(mw, mh), ((TabControlStructItem)wkobj).SetPoint, ((TabControlStructItem)wkobj).OffsetSize);          
                    partsTable.Add(keyname, obj);
                }

                // X & Y情報から並び情報を取得
                string[] tmp = keyname.Split('X');
                // Keys of the other item types are parsed here. A part skipped by continue above
                // is not parsed, so it does not raise the X or Y maximum.
                tmp = tmp[1].Split('Y');

                // X,Yの最大数を取得
                x = Math.Max(x, int.Parse(tmp[0]));
                y = Math.Max(y, int.Parse(tmp[1]));
            }
            int maxX = x;
            int maxY = y;
      
            // With UniformX the loops below go column by column: the outer loop runs over X values
            // and the inner over Y, so "X1Y1" and "X1Y2" come before "X2Y1". Without UniformX they
            // go row by row.
            if (this.locMan.UniformX)
            {
                maxX = y;
                maxY = x;
            }
            for (int newy = 1; newy <= maxY; newy++)
            {
                for (int newx = 1; newx <= maxX; newx++)
                {
                    // X,Yの配置情報取り出し
                    string newkeyname = "X" + newx.ToString() + "Y" + newy.ToString();
                    if (this.locMan.UniformX)
                    {
                        newkeyname = "X" + newy.ToString() + "Y" + newx.ToString();
                    }
                    // Lookups use unpadded numbers starting at 1, so only keys written that way,
                    // like "X1Y2", are returned. Positions with no item are passed over.
                    object obj = partsTable[newkeyname];
                    if ((obj != null))
                    {
                        ret.Add(obj);
                    }
                }
            }            
            return ret;
        }
     

        #endregion 

        #region Protected create members

        /// <summary>
        /// 埋め込みコントロールのインスタンスを作成し、nameプロパティを再定義します
        /// </summary>
        /// <returns></returns>
        protected virtual object SetParts(object obj)
        {
            string asm = ((ControlStructItem)obj).Assembly;
            string className = ((ControlStructItem)obj).ClassName;

            // アセンブリ、名前空間、クラス名からパーツのインスタンスを作成
            object instance = AssemblyManager.GetInstance().CreateInstance(asm, className);
            // A class that cannot be created gives null, which CreatePartsView skips.
            if (instance == null)
            {
                return instance;
            }

            if (instance is UserControl)
            {
                ((UserControl)instance).TabStop = ((ControlStructItem)obj).TabStop;
            }

            // A part on a tab page is named with the page's AddCtlName prefix followed by
            // BaseName. Any other part gets BaseName alone.
            if (obj is TabPageStructItem)
            {
                // 上位がタブペイジコントロール。
                ((IPartsView)instance).SetParameter(((ControlStructItem)obj).SetPoint, ((ControlStructItem)obj).OffsetSize, ((ControlStructItem)obj).TabNo, ((TabPageStructItem)obj).AddCtlName + ((ControlStructItem)obj).BaseName);
            }
            else { 
                // 上位がタブペイジコントロールでない
                ((IPartsView)instance).SetParameter(((ControlStructItem)obj).SetPoint, ((ControlStructItem)obj).OffsetSize, ((ControlStructItem)obj).TabNo, ((ControlStructItem)obj).BaseName);
            }
            if (instance is IPartsView2)
            {
                if (resMan is IInitResourceData)
                {
                    ((IPartsView2)instance).InitResource((IInitResourceData)resMan);
                }
            }
            // 表示サイズをセットします
            if ((!((((ControlStructItem)obj).Size.Width < 0) &&
                    (((ControlStructItem)obj).Size.Height < 0))))
            {
                // A size is applied unless both width and height are negative. A negative value
                // keeps the control's own size on that axis. Example: Size (-1, 40) on a 100 x 20
                // control gives 100 x 40.
                int setw = ((Control)instance).Size.Width;
                if (((ControlStructItem)obj).Size.Width >= 0)
                {
                    setw = ((ControlStructItem)obj).Size.Width;
                }
                int seth = ((Control)instance).Size.Height;
                if (((ControlStructItem)obj).Size.Height >= 0)
                {
                    seth = ((ControlStructItem)obj).Size.Height;
                }
                ((Control)instance).Size = new Size(setw, seth);
            }
            // Managers are handed over in one of three forms. An IPartsView3 with a
            // HistoryResourceManager also gets the resource manager. Otherwise a non-null vdataMan
            // is passed. Otherwise only this manager and the data manager are passed.
            if ((instance is IPartsView3) && (resMan is HistoryResourceManager))
            {
                ((IPartsView3)instance).SetManager
                (
                    this, 
                    (BasicDataManager)this.dataMan, 
                    (IViewDataManager)this.vdataMan,
                    (HistoryResourceManager)resMan
                );
            }
            else if (vdataMan != null)
            {
                ((IPartsView)instance).SetManager
                (
                    this, 
                    (BasicDataManager)this.dataMan,
                    (IViewDataManager)this.vdataMan
                );
            }
            else
            {
                ((IPartsView)instance).SetManager(this, (BasicDataManager)this.dataMan);
            }
            return instance;
        }

        /// <summary>
        /// グループボックスのインスタンスを作成、必要ならサイズを再定義します
        /// </summary>
        /// <returns></returns>
        protected virtual Control SetGroup(
            object obj, 
            ref int maxWidth, 
            ref int maxHeight
        )
        {
            // Builds the group's parts through a recursive CreatePartsView call and has locMan lay
            // them out. The parts are then placed in a GroupBox or in a plain UserControl.
            Hashtable cntrTbl = ((PartsGroupStructItem)obj).CtrlTbl;
            // 配置情報を作る
            this.locMan.InitManager();
            ArrayList ret = this.CreatePartsView(cntrTbl);
		
            ret = this.locMan.AdjustLocation(ret, true);

            // 親のグループがUserControlだった場合、ここで生成される
            Control grpSubject;
            if (((PartsGroupStructItem)obj).GroupBoxType == true)
            {
                // プロパティでGroupBoxを指定
                grpSubject = new GroupBox();
            }
            else
            {
                grpSubject = new UserControl();
            }
            // TabStopはTrueでなければならない
            grpSubject.TabStop = true;

            // The per-column and per-row sums are cleared only after the nested CreatePartsView
            // call, because groups built there use the same tmpX and tmpY tables.
            this.tmpX.Clear();
            this.tmpY.Clear();
            foreach (object getObj in ret)
            {
                if (getObj is IPartsView)
                {
                    // ユーザーサイズのセット
                    this.SizeCalc(getObj, ref maxWidth, ref maxHeight);

                    // 埋め込みコントロール名（接頭子）のセット
                    ((IPartsView)getObj).SetGroupName(((PartsGroupStructItem)obj).AddCtlName);
                }
                grpSubject.Controls.Add((Control)getObj);
            }
		
            # region プロパティでサイズ指定されていた場合
            // Explicit sizes override the computed ones, and padding is added on top; a negative
            // value means not set. Example: computed width 150, GropWidth -1 and PaddingRight 10
            // give 160.
            if (((PartsGroupStructItem) obj).GropWidth >= 0)
            {
                maxWidth = ((PartsGroupStructItem)obj).GropWidth;
            }
            if (((PartsGroupStructItem)obj).PaddingRight >= 0)
            {
                maxWidth = maxWidth + ((PartsGroupStructItem)obj).PaddingRight;
            }
            if (((PartsGroupStructItem)obj).GropHeight >= 0)
            {
                maxHeight = ((PartsGroupStructItem)obj).GropHeight;
            }
            if (((PartsGroupStructItem)obj).PaddingBottom >= 0)
            {
                maxHeight = maxHeight + ((PartsGroupStructItem)obj).PaddingBottom;
            }
		
            grpSubject.Size = new Size(maxWidth, maxHeight);
            #endregion

            // 必須項目
            grpSubject.TabIndex = ((PartsGroupStructItem)obj).TabNo;

            // ユーザー定義
            grpSubject.Name = ((PartsGroupStructItem)obj).BaseName;
		
            return grpSubject;
        }

        /// <summary>
        /// TabControlのインスタンスを作成、必要ならサイズを再定義します
        /// </summary>
        /// <returns></returns>
        protected virtual TabControl SetTabControl(
            object obj,
            ref int maxWidth,
            ref int maxHeight
        )
        {
            this.tabControl = new TabControl();
            // The Selecting check needs axisInfoMan, so it is attached only when one was given.
            if (axisInfoMan != null)
            {
                this.tabControl.Selecting += new TabControlCancelEventHandler(this.tabControl_Selecting);
            }

      
            // 必須項目
            this.tabControl.TabIndex = ((TabControlStructItem)obj).TabNo;
       
            // ユーザー定義
            this.tabControl.Name = ((TabControlStructItem)obj).BaseName;

            ArrayList tabPageVLst = ((TabControlStructItem)obj).TabPageList;


            // Each entry of TabPageList is a table of layout items for one page. It is built and
            // laid out the same way as a group's contents.
            for (int i = 0; i < tabPageVLst.Count; i++)
            {
		        Hashtable viewPartsTbl = (Hashtable)tabPageVLst[i];

                // 配置情報を作る
                this.locMan.InitManager();
                ArrayList ret = this.CreatePartsView(viewPartsTbl);

                ret = this.locMan.AdjustLocation(ret, true);

                TabPage tabPage = new TabPage(); 

                // Cleared after the page is built, for the same reason as in SetGroup. maxWidth
                // and maxHeight are not reset between pages, so the tab control ends up as large
                // as its largest page.
                this.tmpX.Clear();
                this.tmpY.Clear();
                foreach (object getObj in ret)
                {
                    if (getObj is IPartsView)
                    {
                        // ユーザーサイズのセット
                        this.SizeCalc(getObj, ref maxWidth, ref maxHeight);
                    }

                    tabPage.Controls.Add((Control)getObj);
                    // The page is named from the tab control name and the page index: "tabs" and
                    // page 1 give "tabstabPage1". A page with no parts is not renamed.
                    tabPage.Name = tabControl.Name + "tabPage" + i.ToString();


                }
                {
                    Graphics g;
                    // Creating a Graphics object makes the page create its window handle. The
                    // object itself is disposed at once.
                    g = tabPage.CreateGraphics();
                    g.Dispose();
                }

                this.tabControl.TabPages.Add(tabPage);

                
            }

            # region プロパティでサイズ指定されていた場合
            // A Width or Height of 0 or more replaces the computed value; a negative value keeps
            // it.
            if (((TabControlStructItem)obj).Width >= 0)
            {
                maxWidth = ((TabControlStructItem)obj).Width;
            }
       
            if (((TabControlStructItem)obj).Height >= 0)
            {
                maxHeight = ((TabControlStructItem)obj).Height;
            }
               
            this.tabControl.Size = new Size(maxWidth, maxHeight);
            #endregion

            return this.tabControl;
        }

        /// <summary>
        /// tmpX maps a column number (PosX) to the height stacked in that column so far, and tmpY
        /// maps a row number (PosY) to the width stacked in that row. Each part adds its size plus
        /// offset, and the largest column height and row width become maxHeight and maxWidth.
        /// Example: two parts at PosX 1 with heights 50 and 30 and offset height 5 give 55, then
        /// 90.
        /// </summary>
        protected virtual void SizeCalc(
            object getObj,
            ref int maxWidth,
            ref int maxHeight
        )
        {
            // 配置上のサイズを算出
            Control uc = (Control)getObj;

            // 縦
            int ycal = 0;
            if (!(this.tmpX.Contains(((IPartsView)uc).PosX)))
            {
                ycal = uc.Height + ((IPartsView)uc).OffsetSize.Height;
                this.tmpX.Add(((IPartsView)uc).PosX, ycal);
            }
            else
            {
                // The stored sum is replaced by Remove followed by Add, because Hashtable.Add
                // throws on a key that already exists.
                ycal = (int) this.tmpX[((IPartsView)uc).PosX] + uc.Height + ((IPartsView)uc).OffsetSize.Height;
                this.tmpX.Remove(((IPartsView)uc).PosX);
                this.tmpX.Add(((IPartsView)uc).PosX,ycal);
            }
            maxHeight = Math.Max(maxHeight, ycal);
		
            // 横
            int xcal = 0;
            if (!(this.tmpY.Contains(((IPartsView)uc).PosY)))
            {
                xcal = uc.Width + ((IPartsView)uc).OffsetSize.Width;
                this.tmpY.Add(((IPartsView)uc).PosY, xcal);
            }
            else
            {
                xcal = (int) this.tmpY[((IPartsView)uc).PosY] + uc.Width + ((IPartsView)uc).OffsetSize.Width;
                this.tmpY.Remove(((IPartsView)uc).PosY);
                this.tmpY.Add(((IPartsView)uc).PosY,xcal);
            }
            maxWidth = Math.Max(maxWidth, xcal);
        }

        #endregion

        #region Event handler

        /// <summary>
        /// タブ選択イベント
        /// </summary>
        protected void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // IO通信状態を取得
            IProtocolManager proMan = (IProtocolManager)doc.GetProperty("ProtocolManager");               

            // A tab is refused only when all three hold: a target axis array exists, the protocol
            // is open, and the array entry at the new tab's index is false. Messages 5731 and 5730
            // then go to the error message manager with an OK button.
            if (this.axisInfoMan.GetTargetAxis() != null)
            {                    
                if (proMan.IsOpen == true)
                {                    
                    if (!this.axisInfoMan.GetTargetAxis()[e.TabPageIndex])
                    {
                        // キャンセル
                        e.Cancel = true;
                        // IO通信エラー
                        errorMan.SetError(5731, 5730, MessageBoxButtons.OK);
                    }
                }
            }
        }
        #endregion

        #region LastError Members

        /// <summary>
        /// 指定のエラーコードをMEXEのエラーに変更します
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Adds the local code to two fixed constants. For example, 290 becomes 290 + 402653184
            // + 57868288.
            return (errorCode + 402653184 + 57868288);
        }

        /// <summary>
        /// MEXEエラーコードをセットします
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        #endregion

    }
}
