/*
 * Manages one view built from a table of part descriptions. It creates the BaseView only when the
 * manager is current, and it forwards mode changes, sequence control and error reports. CreateView
 * and UpdateView set a pending-update flag. InitView builds the view on its first run, and on
 * later runs it refreshes the view only when that flag is set. CreatePartsView makes the part
 * controls, recursing into groups, and returns them in grid order taken from keys of the form
 * X<col>Y<row>. Locking and registry calls go to the parent manager when it is an
 * IBaseViewManager; otherwise a local mutex is used. lastError holds the code of the most recent
 * failure.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;
using System.Threading;
using System.Reflection;
namespace VT1Lib
{
    #region Class BaseViewManagerImpl
    /// <summary>
    /// 基本的なビューマネージャ
    /// </summary>
    public class BaseViewManagerImpl : IBaseViewManager, IModeViewManager, IViewManager, IDocumentSetter, ILastError, IViewManagerEx, IReleaseObject, IUpdateResourceManager, IMemoryRelease, IExportFileViewManager
    {
        #region member
        /// <summary>
        /// Built by InitView; it stays null until the manager first initialises while current, and
        /// DeleteView resets it to null only while not current.
        /// </summary>
        protected BaseView view;
        protected IDocument doc;
        /// <summary>
        /// Parent manager, null at top level. Mutex, registry, error-notify and refresh requests
        /// are passed up to it.
        /// </summary>
        protected IViewManager topViewMan;

        protected ResourceManager resMan;
        protected CmdViewDataManager vdataMan;
        protected CmdDataManagerImpl dataMan;

        protected string viewManagerName = "";

        protected bool isCurrent;					// カレント状態
        protected bool isUpdate;					// 更新要求有無
        /// <summary>
        /// True only while InitView is constructing a new view, and exposed through IsCreateView so
        /// code running during the build can tell it from a refresh.
        /// </summary>
        protected bool isCreateView;
        protected bool isFloationgView;
        protected IOnlineModeManager onlineModeMan;
        /// <summary>
        /// Re-entry guard for ErrorNotify: while a notification is being forwarded, a nested
        /// ErrorNotify call does nothing.
        /// </summary>
        protected bool isErrorNotify;

        protected int lastError;

        /// <summary>
        /// Part descriptions keyed by strings such as "X2Y3"; CreatePartsView parses the column and
        /// row from these keys.
        /// </summary>
        protected Hashtable viewPartsTbl = new Hashtable();
        protected PartsViewLocationManager locMan;

        /// <summary>
        /// Scratch tables for sizing a group in CreatePartsView: running height per column (PosX)
        /// and running width per row (PosY). Nested groups do not disturb them, because the
        /// recursive call returns before they are cleared and filled.
        /// </summary>
        protected Hashtable tmpX = new Hashtable();
        protected Hashtable tmpY = new Hashtable();
        #endregion

        /// <summary>
        /// Local mutex, created unowned; used only when there is no IBaseViewManager parent.
        /// </summary>
        protected Mutex processMutex = new Mutex(false);

        public BaseViewManagerImpl(string viewManagerName,
								   IViewManager topViewMan,
								   ResourceManager resMan,
								   CmdViewDataManager vdataMan,
								   CmdDataManagerImpl dataMan,
                                   Hashtable viewManList,
                                   PartsViewLocationManager locMan)
        {
            this.viewManagerName = viewManagerName;

            this.topViewMan = topViewMan;

            this.resMan = resMan;
            this.vdataMan = vdataMan;
            this.dataMan = dataMan;

            // The given table replaces the empty one from the field initializer; the constructor
            // only stores references and builds no view.
            this.viewPartsTbl = viewManList;
            this.locMan = locMan;
        }

        #region IBaseViewManager メンバ
        /// <summary>
        /// レジストリに文字列を設定する
        /// <param name="name">レジストリ値</param>
        /// </summary>
        public virtual void RegSetValue(string name)
        {
            // Only forwards; with no parent, or a parent that is not an IBaseViewManager, the call
            // has no effect.
            if (topViewMan is IBaseViewManager)
            {
                ((IBaseViewManager)topViewMan).RegSetValue(name);
            }
        }
        /// <summary>
        /// このビューのデータ編集用データマネージャを取得する
        /// </summary>
        public virtual IEditDataManager GetEditDataManager()
        {
            // A view that edits data has a data manager that is also the edit data manager
            // (CmdDataManager(2)WithDataEditImpl).
            return dataMan as IEditDataManager;
        }
        /// <summary>
        /// 編集情報取得
        /// </summary>
        /// <returns></returns>
        public virtual IEditViewManager GetEditViewManager()
        {
            // That data manager's view manager (its viewman) is the edit view it edits.
            if (dataMan is IEditDataManager)
            {
                return dataMan.ViewManager as IEditViewManager;
            }
            return null;
        }
        /// <summary>
        /// 自分もしくは、子供のビューマネージャーを返す。
        /// </summary>
        /// <param name="selfname">自分のビューのキー名</param>
        /// <returns></returns>
        public virtual IViewManager GetViewManager(string selfname)
        {
            // The base manager has no children and does not match itself by name, so this lookup
            // returns null.
            return null;
        }
        /// <summary>
        /// ビュー内の機能を実行する
        /// </summary>
        /// <param name="funcname"></param>
        /// <returns></returns>
        public virtual bool DoInnerFunction(string funcname)
        {
            // A name with no registered function counts as success, because ret starts as true.
            bool ret = true;

            // 機能ファンクションマップの解決
            if (vdataMan != null)
            {
                // The view data manager may map the requested name to another function name before
                // lookup; without one, the name is used as given.
                funcname = vdataMan.GetFunctionName(funcname);
            }

            // 機能ファンクションの取得
            IFunction func = dataMan.GetFunction(funcname);
            if (func != null)
            {
                // 機能ファンクションの実行
                if (func is IFunctionPrm)
                {
                    // Parameterised functions receive the view, which is null if InitView has not
                    // built it yet.
                    ret = ((IFunctionPrm)func).DoFunction(view);
                }
                else
                {
                    ret = func.DoFunction();
                }
            }
            return ret;
        }
        /// <summary>
        /// Must pair with a successful GetMutex, since both go to the same parent chain or the same
        /// local mutex; releasing the local mutex from a thread that does not own it throws
        /// ApplicationException.
        /// </summary>
        public virtual void ReleaseMutex()
        {
            if (topViewMan != null && topViewMan is IBaseViewManager)
            {
                ((IBaseViewManager)topViewMan).ReleaseMutex();
            }
            else
            {
                processMutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Returns the parent's answer, or blocks without a timeout on the local mutex until it is
        /// acquired.
        /// </summary>
        public virtual bool GetMutex()
        {
            bool bRet = true;
            if (topViewMan != null && topViewMan is IBaseViewManager)
            {
                bRet = ((IBaseViewManager)topViewMan).GetMutex();
                if (bRet == false)
                {
                    // On a refusal from the parent, its error is copied; this cast needs the
                    // parent to implement ILastError as well.
                    lastError = ((ILastError)topViewMan).LastError;
                }
            }
            else
            {
                bRet = processMutex.WaitOne();
            }
            return bRet;
        }
        #endregion


        /// <summary>
        /// リソース更新
        /// </summary>
        /// <returns></returns>
        public virtual bool UpdateResource()
        {
            // A view not built yet takes its resources when it is built.
            return view == null || view.UpdateResource();
        }
        /// <summary>
        /// モード変更
        /// </summary>
        public virtual bool ChangeMode( int mode )
        {
            // Order is resources, then view data, then the parent's refresh. A refusal returns at
            // once with that manager's error, so if resources switch and the view data manager
            // then refuses, the resources stay switched and nothing is refreshed.
            lastError = 0;
            bool bRet = true;
            if (resMan is ExResourceManager)
            {
                bRet = ((ExResourceManager)resMan).ChangeMode(mode); 
                if (!bRet)
                {
                    lastError = resMan.LastError;
                    return bRet;
                }
                // リソースの更新
                if (view != null)
                {
                        // The result is ignored, so ChangeMode does not fail when the view cannot
                        // reload its resources.
                        view.UpdateResource(); 
                    
                }
            }

			if( vdataMan is ExCmdViewDataManager )
			{
                bRet = ((ExCmdViewDataManager)vdataMan).ChangeMode(mode);
                if (!bRet)
                {
                    lastError = vdataMan.LastError;
                    return bRet;
                }
			}
			
			// 上位ビューを更新
            if (topViewMan != null)
            {
                // The parent's UpdateView is called rather than this manager's own; its result is
                // not checked.
                topViewMan.UpdateView();
            }
            return bRet;
        }
        /// <summary>
        /// ドキュメントを設定する
        /// </summary>
        public virtual void SetDocument( IDocument doc )
        {
			this.doc = doc;
        }

        /// <summary>
        /// このビューマネージャの名前
        /// </summary>
        public virtual string ViewManagerName
        {
            get
            {
                return viewManagerName;
            }
        }
        /// <summary>
        /// ビューの表示名
        /// </summary>
        public virtual string ViewName
        {
            get
            {
                // A missing or non-string ViewName entry gives an empty string.
                object name = resMan.ResourceTable["ViewName"];
                if ( name is string )
                    return (string)name;

                return "";
            }
        }
		/// <summary>
        /// イメージインデックス
		/// </summary>
        public virtual string ImageIndex
		{
			get
			{
				// A missing or non-string ImageIndex entry gives "0".
				object index = resMan.ResourceTable["ImageIndex"];
				if( index is string )
					return (string)index;

				return "0";
			}
		}
        /// <summary>
        /// ビューの作成
        /// </summary>
        public virtual UserControl CreateView()
        {
			// The view is built only while current; otherwise the current field value (null before
			// any build) is returned, and the build waits for a later CreateView or UpdateView
			// made while current.
			isUpdate = true;

            if ( isCurrent )
                InitView();

            return view;
        }
        /// <summary>
        /// ビューを閉じる
        /// </summary>
        public virtual void CloseView()
	    {
	    }
        /// <summary>
        /// ビューを削除する
        /// </summary>
        public virtual void DeleteView()
        {
            // A call while current leaves the view in place.
            if ( !isCurrent )
			{
				view = null;
			}
        }
        /// <summary>
        /// カレントビューであるかどうかのプロパティ
        /// </summary>
        public virtual bool IsCurrentView
        {
            get
            {
                return isCurrent;
            }
            set
            {
                isCurrent = value;
            }
        }
        /// <summary>
        /// ビューを更新する
        /// </summary>
        public virtual bool UpdateView()
        {
            // The flag is set first, so the refresh still happens once the manager becomes
            // current; while not current, the call reports success without touching the view.
            isUpdate = true;

            return !isCurrent || InitView();
        }
        /// <summary>
        /// シーケンスのスタート
        /// </summary>
        public virtual bool Start()
        {
            // Requires a built view; on failure, the view's error is copied.
            lastError = 0;
            bool ret = view.Start();
            if (!ret)
            {
                lastError = view.LastError;
            }
            return ret;
        }
        /// <summary>
        /// シーケンスのストップ
        /// </summary>
        public virtual bool PreStop(bool shutdown)
        {
            lastError = 0;
            bool ret = view.PreStop(shutdown);
            // Unlike Start, the view's error is copied even on success, so lastError reflects the
            // view after the call.
            lastError = view.LastError;
            return ret;
        }
        /// <summary>
        /// シーケンスのストップ
        /// </summary>
        public virtual void Stop()
        {
            view.Stop();
            // An error already recorded, for example by PreStop, is kept; the view's error is
            // taken only when none is set.
            if (lastError == 0)
            {
                lastError = view.LastError;
            }
        }
        /// <summary>
        /// シーケンスの強制終了
        /// </summary>
        public virtual void ErrorStop()
        {
            view.ErrorStop();
        }
		/// <summary>
		/// シーケンスの強制終了(異常検出)
		/// </summary>
		/// <param name="errorCode"></param>
        public virtual void ErrorNotify( int errorCode )
        {
            // Nothing is forwarded without a parent, not even to the online mode manager.
            // Otherwise the parent is told first, then the online mode manager is told and asked
            // to go offline.
            if (topViewMan != null && !isErrorNotify)
            {
                isErrorNotify = true;
                topViewMan.ErrorNotify(errorCode);

                if (onlineModeMan != null)
                {
                    onlineModeMan.ErrorNotify(errorCode);
                    onlineModeMan.RequestOffline(false);
                }
                isErrorNotify = false;
            }
        }


        public virtual bool IsCreateView
        {
            get
            {
                return isCreateView;
            }
        }
        public virtual bool IsFloatingView
        {
            get
            {
                return isFloationgView;
            }
            set
            {
                isFloationgView = value;
            }
        }

        #region ILastError メンバ

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        #endregion
        public virtual void ErrorStop(int code)
        {
            view.ErrorStop(code);
        }


        #region IReleaseObject メンバ

        /// <summary>
        /// Needs BaseView to implement IReleaseObject; with no view built, nothing is released.
        /// </summary>
        public virtual void ReleaseObject()
        {
            if (view != null)
            {
                ((IReleaseObject)view).ReleaseObject();
            }
        }

        #endregion

        #region IExcelDataViewMan メンバ
        public virtual ArrayList GetControlData(string ctlName)
        {
            ArrayList ary = null;
            if (view != null)
            {
                // Null while the view is not built.
                ary = view.GetControlData(ctlName);
            }
            return ary;
        }
        #endregion

        #region IExportFileViewManager メンバ

        public virtual Bitmap GetViewImage(string viewName)
        {
            if (view != null)
            {
                // Refreshes first so the image shows current data; UpdateView rebuilds only while
                // current, and its result is ignored.
                UpdateView();
                return view.GetViewImage(viewName);
            }

            return null;
        }
        #endregion

        #region ILogHistoryViewManager メンバ

        public virtual bool SetValue(string name, string val)
        {
            // Writes by name through the view data manager, which must be set.
            return vdataMan.SetValue(name,val);
        }

        #endregion
        #region IOnlineModeManager メンバ

        /// <summary>
        /// Optional; without it, ErrorNotify stops at the parent.
        /// </summary>
        public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
        {
            this.onlineModeMan = onlineModeMan;
        }

        #endregion
        #region Protected Member Function

        /// <summary>
        /// ビューの初期化処理
        /// </summary>
        protected virtual bool InitView()
        {
            // First call builds the view, and later calls refresh it only when an update is
            // pending. The build order is: create and place the parts, hand them over with the
            // used area size, set the client window manager, and only then call InitializeView.
            lastError = 0;

            // ビューが未生成なら生成する
            if (view == null)
            {
                isCreateView = true;
                view = new BaseView(this, resMan, vdataMan, dataMan);

                // Creates every part control and returns them in layout order.
                ArrayList ary = AdjustLocation();
                // UsedAreaSize is read after AdjustLocation has placed the parts.
                view.SetViewParts(ary, locMan.UsedAreaSize);

                // クライアントウィンドウ選択を取得してビューに設定する
                ClientWindowManager clientWindowMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                view.SetClientWindowManager(clientWindowMan);

                view.InitializeView();

                isCreateView = false;
            }
            else
            {
                // On refresh failure, the method returns before clearing isUpdate, so the next
                // call tries again.
                if (isUpdate)
                {
                    if (!view.UpdateView())
                    {
                        lastError = view.LastError;
                        return false;
                    }
                }
            }

            // Cleared only after a successful build or refresh.
            isUpdate = false;
            return true;
        }
        /// <summary>
        /// 制御のロジックをセットする
        /// </summary>
        /// <param name="logicTbl"></param>
        protected virtual void SetViewDataLogic(Hashtable logicTbl)
        {
            // ※ データマネージャの設定、初期化、更新、設定処理を一度にセットする
            IDictionaryEnumerator e = logicTbl.GetEnumerator();

            // One logic object can implement several interfaces, so it is registered under the
            // same key in each matching table; the data manager is injected before registration.
            // Entries that implement none of the interfaces are ignored.
            while (e.MoveNext())
            {
                Object key = e.Key;
                Object val = e.Value;

                // データマネージャをセットする
                if (val is ISetDataManager)
                {
                    ((ISetDataManager)val).SetDataManager(dataMan);
                }
                // 初期化処理をデータ制御マップにセットする
                if (val is IInitializeLogic)
                {
                    // Keys must be strings; the cast throws otherwise.
                    vdataMan.AddInitializeLogic((string)key, (IInitializeLogic)val);
                }
                // 設定処理をデータ制御マップにセットする
                if (val is ISetLogic)
                {
                    vdataMan.AddSetLogic((string)key, (ISetLogic)val);
                }
                // 更新処理をデータ制御マップにセットする
                if (val is IUpdateLogic)
                {
                    vdataMan.AddUpdateLogic((string)key, (IUpdateLogic)val);
                }


            }
        }

        /// <summary>
        /// パーツ追加
        /// </summary>
        protected virtual ArrayList AdjustLocation()
        {
            // Top-level placement uses false, while group contents in CreatePartsView are placed
            // with true.
            ArrayList allocArray = CreatePartsView(viewPartsTbl);

            allocArray = locMan.AdjustLocation(allocArray, false);

            return allocArray;
        }

        /// <summary>
        /// Returns one allocation item per created part or group, ordered by the grid position
        /// parsed from each key. Parts must derive from Control and implement IPartsView, because
        /// both casts are applied without checks.
        /// </summary>
        protected virtual ArrayList CreatePartsView(Hashtable viewPartsTbl)
        {
            // Largest column and row numbers found in the keys; they bound the ordering loops
            // below.
            int maxX = 0;
            int maxY = 0;
            Hashtable tmpTbl = new Hashtable();
            ArrayList allocArray = new ArrayList();

            IDictionaryEnumerator e = viewPartsTbl.GetEnumerator();

            while (e.MoveNext())
            {
                Object obj = e.Value;
                string[] posStr;
                // 単一パーツの場合
                if (obj is ControlStructItem)
                {
                    string assemblyName = ((ControlStructItem)obj).Assembly;
                    string type = ((ControlStructItem)obj).ClassName;

                    // インスタンスの作成
                    Object parts = AssemblyManager.GetInstance().CreateInstance(assemblyName, type);
                    // Because continue also skips the key parsing at the end of the loop, a part
                    // that cannot be created does not raise maxX or maxY.
                    if (null == parts)
                    {
                        // A part that cannot be created is skipped, and the remaining parts
                        // are still built.
                        continue;
                    }
                    // TabStop is applied only to UserControl parts.
                    if (parts is UserControl)
                    {
                        ((UserControl)parts).TabStop = ((ControlStructItem)obj).TabStop;
                    }
                    ((IPartsView)parts).SetParameter(((ControlStructItem)obj).SetPoint,
                                                   ((ControlStructItem)obj).OffsetSize,
                                                   ((ControlStructItem)obj).TabNo,
                                                   ((ControlStructItem)obj).BaseName);

                    // A negative configured dimension keeps the control's own value; for example,
                    // Size (120, -1) on a 100x30 control gives 120x30.
                    if (((ControlStructItem)obj).Size.Width >= 0 || ((ControlStructItem)obj).Size.Height >= 0)
                    {
                        int width = ((Control)parts).Size.Width;
                        if (((ControlStructItem)obj).Size.Width >= 0)
                        {
                            width = ((ControlStructItem)obj).Size.Width;
                        }

                        int height = ((Control)parts).Size.Height;
                        if (((ControlStructItem)obj).Size.Height >= 0)
                        {
                            height = ((ControlStructItem)obj).Size.Height;
                        }
                        ((Control)parts).Size = new Size(width, height);
                    }

                    // The view data manager is passed only when present, and dataMan must be a
                    // BasicDataManager for the cast to succeed.
                    if (vdataMan != null)
                    {
                        ((IPartsView)parts).SetManager((IViewManager)this, (BasicDataManager)dataMan, (IViewDataManager)vdataMan);
                    }
                    else
                    {
                        ((IPartsView)parts).SetManager((IViewManager)this, (BasicDataManager)dataMan);
                    }
                    // Position and size come from the part itself after SetParameter has run.
                    AllocationItem viewAll = new AllocationItem((Control)parts, ((IPartsView)parts).ObjSize, new Point(((IPartsView)parts).PosX, ((IPartsView)parts).PosY), ((IPartsView)parts).OffsetSize);
                    tmpTbl.Add(e.Key, viewAll);

                }
                // グループパーツの場合
                if (obj is PartsGroupStructItem)
                {
                    Hashtable ctrlTbl = ((PartsGroupStructItem)obj).CtrlTbl;
                    // The location manager is reset before the group's contents are created and
                    // placed.
                    locMan.InitManager();

                    //再帰的にコントロール生成
                    ArrayList tmpAray = CreatePartsView(ctrlTbl);


                    //グループを生成して貼り付けを行う
                    tmpAray = locMan.AdjustLocation(tmpAray, true);

                    Control uctl;
                    if (((PartsGroupStructItem)obj).GroupBoxType)
                    {
                        uctl = new GroupBox();
                    }
                    else
                    {
                        uctl = new UserControl();
                    }
                    // Every group container, GroupBox or UserControl, is a tab stop.
                    uctl.TabStop = true;

                    IEnumerator viewGroupPartsEnum = tmpAray.GetEnumerator();

                    int width = 0;
                    int height = 0;
                    // For each column the method sums child heights plus offset heights, and for
                    // each row it sums widths plus offset widths; the group takes the largest
                    // sums. For example, two parts at PosX 1 with heights 20 and 30 and offset
                    // height 5 give 25 and then 60, so the height is at least 60.
                    tmpX.Clear();
                    tmpY.Clear();
                    // コントロールグループの追加
                    while (viewGroupPartsEnum.MoveNext())
                    {
                        Object viewGroupParts = viewGroupPartsEnum.Current;
                        // Only IPartsView children count toward the size and receive the group
                        // name, but every child is added to the container.
                        if (viewGroupParts is IPartsView)
                        {
                            Control viewUC = (Control)viewGroupParts;
                            int x = 0;
                            if (!tmpX.Contains(((IPartsView)viewUC).PosX))
                            {
                                x = viewUC.Height + ((IPartsView)viewUC).OffsetSize.Height;
                                tmpX.Add(((IPartsView)viewUC).PosX, x);
                            }                            
                            else
                            {
                                x = (int)tmpX[((IPartsView)viewUC).PosX] + viewUC.Height + ((IPartsView)viewUC).OffsetSize.Height;
                                tmpX.Remove(((IPartsView)viewUC).PosX);
                                tmpX.Add(((IPartsView)viewUC).PosX, x);
                            }
                            height = Math.Max(height, x);

                            int y = 0;
                            if (!tmpY.Contains(((IPartsView)viewUC).PosY))
                            {
                                y = viewUC.Width + ((IPartsView)viewUC).OffsetSize.Width;
                                tmpY.Add(((IPartsView)viewUC).PosY, y);
                            }
                            else
                            {
                                y = (int)tmpY[((IPartsView)viewUC).PosY] + viewUC.Width + ((IPartsView)viewUC).OffsetSize.Width;
                                tmpY.Remove(((IPartsView)viewUC).PosY);
                                tmpY.Add(((IPartsView)viewUC).PosY, y);
                            }
                            width = Math.Max(width, y);

                            ((IPartsView)viewUC).SetGroupName(((PartsGroupStructItem)obj).AddCtlName);
                        }
                        uctl.Controls.Add((Control)viewGroupParts);
                    }

                    // A non-negative configured width or height replaces the computed one, and a
                    // non-negative padding is then added; for example, computed width 200,
                    // GropWidth -1 and PaddingRight 10 give 210.
                    if (((PartsGroupStructItem)obj).GropWidth >= 0)
                    {
                        width = ((PartsGroupStructItem)obj).GropWidth;
                    }
                    if (((PartsGroupStructItem)obj).PaddingRight >= 0)
                    {
                        width += ((PartsGroupStructItem)obj).PaddingRight;
                    }
                    if (((PartsGroupStructItem)obj).GropHeight >= 0)
                    {
                        height = ((PartsGroupStructItem)obj).GropHeight;
                    }
                    if (((PartsGroupStructItem)obj).PaddingBottom >= 0)
                    {
                        height += ((PartsGroupStructItem)obj).PaddingBottom;
                    }

                    uctl.Size = new Size(width, height);
                    uctl.TabIndex = ((PartsGroupStructItem)obj).TabNo;

                    uctl.Name = ((PartsGroupStructItem)obj).BaseName;
                    // The group is placed at its configured SetPoint, not at a position taken from
                    // a child.
                    AllocationItem obj2 = new AllocationItem(uctl, new Size(width, height), ((PartsGroupStructItem)obj).SetPoint, ((PartsGroupStructItem)obj).OffsetSize);
                    tmpTbl.Add(e.Key, obj2);
                }

                // Keys must have the form X<col>Y<row>. For example, "X2Y3" splits into "" and
                // "2Y3", then "2Y3" splits into "2" and "3", giving column 2 and row 3. Other
                // shapes throw when indexing or parsing. Entries of neither known type still have
                // their keys parsed here.
                posStr = ((string)e.Key).Split("X".ToCharArray());
                posStr = posStr[1].Split("Y".ToCharArray());
                maxX = Math.Max(maxX, int.Parse(posStr[0]));
                maxY = Math.Max(maxY, int.Parse(posStr[1]));

            }
            // By default, rows form the outer loop, giving X1Y1, X2Y1 and so on row by row; with
            // UniformX the loops swap, giving X1Y1, X1Y2 and so on column by column.
            int fstart = maxX;
            int fend = maxY;
            if (locMan.UniformX)
            {
                fstart = maxY;
                fend = maxX;
            }

            for (int fy = 1; fy <= fend; fy++)
            {
                for (int fx = 1; fx <= fstart; fx++)
                {
                    string numStr = "X" + fx.ToString() + "Y" + fy.ToString();
                    if (locMan.UniformX)
                    {
                        numStr = "X" + fy.ToString() + "Y" + fx.ToString();
                    }
                    // Cells with no built item are skipped; numbering starts at 1, so a key with
                    // column or row 0 is never collected.
                    Object obj = tmpTbl[numStr];

                    if (obj != null)
                        allocArray.Add(obj);
                }
            }
            return allocArray;
        }

        #endregion

        #region エラーコードの取得、設定
        /// <summary>
		/// エラーコードの取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError( int errorCode )
		{
			return( errorCode + 402653184 + 13369344 );
		}
	
		/// <summary>
		/// エラーコード設定
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError( int errorCode )
		{
			this.lastError = GetLastError( errorCode );
		}
		#endregion


        #region IMemoryRelease メンバ

        /// <summary>
        /// メモリ解放
        /// </summary>
        public virtual void MemoryRelease()
        {
            // The common library's MemoryRelease helper is given this manager.
            MEXE02CommonLib.MemoryRelease memoryRelease = new MEXE02CommonLib.MemoryRelease();
            memoryRelease.MemRelease(this);
        }

        #endregion

    }
    #endregion
}
