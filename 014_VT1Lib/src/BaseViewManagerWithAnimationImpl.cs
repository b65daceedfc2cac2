/*
 * Manages a BaseView whose parts are built from a table keyed by grid position, and hands the view
 * to an animation manager. CreatePartsView creates each control item through AssemblyManager and
 * configures it. Each control is wrapped in an AllocationItem. Part groups are built recursively,
 * laid out by locMan and placed in a GroupBox or UserControl sized from their parts. The
 * allocations are returned in grid order, row by row or, with UniformX, column by column. InitView
 * creates the view once and passes it to animMan before the parts are set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    public class BaseViewManagerWithAnimationImpl : BaseViewManagerImpl
    {
        /// <summary>
        /// Animation manager that receives the view as soon as InitView creates it.
        /// </summary>
        protected AnimationControlManagerImpl animMan;

        public BaseViewManagerWithAnimationImpl(AnimationControlManagerImpl animMan, string viewManagerName, IViewManager viewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan,Hashtable viewManList, PartsViewLocationManager locMan)
            : base(viewManagerName, viewMan, resMan, vdataMan, dataMan, viewManList, locMan)
        {
            this.animMan = animMan;
        }

        /// <summary>
        /// Keys must have the form X&lt;column&gt;Y&lt;row&gt; with positive integers, for example
        /// X2Y3. A key missing X or Y throws IndexOutOfRangeException, and a non-numeric part
        /// throws FormatException.
        /// </summary>
        protected override ArrayList CreatePartsView(Hashtable viewPartsTbl)
        {
            int maxPosX = 0;
            int maxPosY = 0;
            // Collects allocations under their original keys so they can be emitted in grid order
            // after the loop.
            Hashtable tmpTbl = new Hashtable();
            ArrayList viewPartsArray = new ArrayList();

            //中に入っているパーツの数だけ繰り返し
            IDictionaryEnumerator e = viewPartsTbl.GetEnumerator();
            while (e.MoveNext())
            {

                //-------------------------------------------------------------------
                // パーツの種類を分ける
                //-------------------------------------------------------------------
                if (e.Value is ControlStructItem)
                {
                    ControlStructItem controlItem = (ControlStructItem)e.Value;

                    //-------------------------------------------------------------------
                    // アセンブリ名、名前空間名、クラス名、場所、サイズのセットを分ける
                    //-------------------------------------------------------------------
                    String assemblyName = controlItem.Assembly;
                    String className = controlItem.ClassName;

                    //-------------------------------------------------------------------
                    // インスタンスの生成
                    //-------------------------------------------------------------------
                    object objInstance = AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
                    if (objInstance == null)
                    {
                        // A part that cannot be created is skipped, and the remaining parts
                        // are still built.
                        continue;    // クラス作成失敗
                    }

                    if (objInstance is UserControl)
                    {
                        ((UserControl)objInstance).TabStop = controlItem.TabStop;
                    }

                    // メソッドの中に表示位置、表示サイズ、生成パーツ名などを入れる
                    ((IPartsView)objInstance).SetParameter(controlItem.SetPoint, controlItem.OffsetSize, controlItem.TabNo, controlItem.BaseName);
                    // Resources are passed only when both the part and the resource manager
                    // support it.
                    if ((objInstance is IPartsView2) && (resMan is IInitResourceData))
                    {
                        ((IPartsView2)objInstance).InitResource((IInitResourceData)resMan);
                    }

                    // 配置オフセット情報を取得する。GridControlはここでサイズを伸ばす
                    if ((controlItem.Size.Width >= 0) || (controlItem.Size.Height >= 0))
                    {
                        ((Control)objInstance).Size = new Size(
                            ((controlItem.Size.Width < 0) ? ((Control)objInstance).Size.Width : controlItem.Size.Width),
                            ((controlItem.Size.Height < 0) ? ((Control)objInstance).Size.Height : controlItem.Size.Height)
                        );
                    }

                    // 各パーツのメソッドを呼び出す
                    if (vdataMan != null)
                    {
                        ((IPartsView)objInstance).SetManager(this, dataMan, vdataMan);
                    }
                    else
                    {
                        ((IPartsView)objInstance).SetManager(this, dataMan);
                    }

                    // パーツの情報をテーブルにセットしていく
                    AllocationItem partsAllocation = new AllocationItem(
                        (Control)objInstance,
                        ((IPartsView)objInstance).ObjSize,
                        new Point(((IPartsView)objInstance).PosX, ((IPartsView)objInstance).PosY),
                        ((IPartsView)objInstance).OffsetSize);
                    tmpTbl.Add(e.Key, (object)partsAllocation);
                }
                //-------------------------------------------------------------------
                // パーツがひとかたまりの映像か調べる。
                //-------------------------------------------------------------------
                if (e.Value is PartsGroupStructItem)
                {
                    PartsGroupStructItem groupItem = (PartsGroupStructItem)e.Value;

                    Hashtable groupControls = groupItem.CtrlTbl;
                    // locMan is reset for the group's own layout before the group's parts are
                    // built and adjusted.
                    locMan.InitManager();
                    ArrayList ae = CreatePartsView(groupControls);
                    ae = locMan.AdjustLocation(ae, true);

                    Control gb;
                    if (groupItem.GroupBoxType)
                    {
                        gb = new GroupBox();
                    }
                    else
                    {
                        gb = new UserControl();
                    }

                    gb.TabStop = true;
                    //-------------------------------------------------------------------
                    // 列挙子を取得
                    //-------------------------------------------------------------------
                    IEnumerator er = ae.GetEnumerator();

                    // tmpX maps each PosX to the running total of part height plus offset height.
                    // tmpY does the same per PosY for widths. Both are cleared for each group.
                    int maxWidth = 0;
                    int maxHeight = 0;
                    tmpX.Clear();
                    tmpY.Clear();

                    //-------------------------------------------------------------------
                    // 列挙子から要素を取得して、UserControlに配置していく
                    //-------------------------------------------------------------------
                    while (er.MoveNext())
                    {
                        Object c = (Object)er.Current;

                        //-------------------------------------------------------------------
                        // 列挙子の中身が、パーツだった場合の処理
                        //-------------------------------------------------------------------
                        if (c is IPartsView)
                        {
                            Control pc = (Control)c;

                            //-------------------------------------------------------------------
                            // グループ化したパーツの横方向のサイズを調整
                            //-------------------------------------------------------------------
                            int resNo1 = 0;
                            // For example, two parts at the same PosX with heights 20 and 30 and
                            // offset height 5 give 25 and then 25 + 35 = 60, so maxHeight becomes
                            // 60. Remove followed by Add replaces the running total.
                            if (!tmpX.Contains(((IPartsView)pc).PosX))
                            {
                                resNo1 = (int)(pc.Height + ((IPartsView)pc).OffsetSize.Height);
                                tmpX.Add(((IPartsView)pc).PosX, resNo1);
                            }
                            else
                            {
                                resNo1 = (int)((int)tmpX[((IPartsView)pc).PosX] + pc.Height + ((IPartsView)pc).OffsetSize.Height);
                                tmpX.Remove(((IPartsView)pc).PosX);
                                tmpX.Add(((IPartsView)pc).PosX, (int)resNo1);
                            }
                            maxHeight = Math.Max(maxHeight, resNo1);

                            //-------------------------------------------------------------------
                            // グループ化したパーツの縦方向のサイズを調整
                            //-------------------------------------------------------------------
                            int resNo = 0;
                            if (!tmpY.Contains(((IPartsView)pc).PosY))
                            {
                                resNo = (int)(pc.Width + ((IPartsView)pc).OffsetSize.Width);
                                tmpY.Add(((IPartsView)pc).PosY, resNo);
                            }
                            else
                            {
                                resNo = (int)((int)tmpY[((IPartsView)pc).PosY] + pc.Width + ((IPartsView)pc).OffsetSize.Width);
                                tmpY.Remove(((IPartsView)pc).PosY);
                                tmpY.Add(((IPartsView)pc).PosY, (int)resNo);
                            }
                            maxWidth = Math.Max(maxWidth, resNo);

                            //-------------------------------------------------------------------
                            // UserControlに追加したパーツの名前をセット
                            //-------------------------------------------------------------------
                            ((IPartsView)pc).SetGroupName(groupItem.AddCtlName);
                        }

                        //-------------------------------------------------------------------
                        // それを取得して、UserControlに画像を追加していく
                        //-------------------------------------------------------------------
                        gb.Controls.Add((Control)c);
                    }

                    //-------------------------------------------------------------------
                    // gropWidth、gropHeightが負だったら、GroupControl  から取得してくるように
                    //-------------------------------------------------------------------
                    if (groupItem.GropWidth >= 0)
                    {
                        // An explicit size of 0 or more replaces the computed one, and padding of
                        // 0 or more is then added. For example, a computed width of 120 with
                        // GropWidth -1 and PaddingRight 8 gives 128, while GropWidth 200 gives
                        // 208.
                        maxWidth = groupItem.GropWidth;
                    }
                    if (groupItem.PaddingRight >= 0)
                    {
                        maxWidth += groupItem.PaddingRight;
                    }
                    if (groupItem.GropHeight >= 0)
                    {
                        maxHeight = groupItem.GropHeight;
                    }
                    if (groupItem.PaddingBottom >= 0)
                    {
                        maxHeight += groupItem.PaddingBottom;
                    }

                    gb.Size = new Size(maxWidth, maxHeight);

                    gb.TabIndex = groupItem.TabNo;

                    // グルーブ化したパーツにキー名をセットする
                    gb.Name = groupItem.BaseName;

                    // The group's allocation uses the final container size together with the
                    // item's own SetPoint and OffsetSize.
                    AllocationItem groupAllocation = new AllocationItem(gb, new Size(maxWidth, maxHeight), groupItem.SetPoint, groupItem.OffsetSize);
                    tmpTbl.Add(e.Key, (object)groupAllocation);
                }

                //-------------------------------------------------------------------
                // 配置するパーツを取得する
                //-------------------------------------------------------------------
                String[] tmpx = ((String)e.Key).Split(new Char[] { 'X' });
                // Every entry's key updates the grid extent, whatever its value type. The only
                // exception is a control that could not be created, because the continue above
                // skips this step.
                String[] tmpy = tmpx[1].Split(new Char[] { 'Y' });
                maxPosX = Math.Max(maxPosX, int.Parse(tmpy[0]));
                maxPosY = Math.Max(maxPosY, int.Parse(tmpy[1]));
            }

            //-------------------------------------------------------------------
            // 列挙子から要素を取得　Start
            //-------------------------------------------------------------------

            int reNum;
            int reNum2;

            reNum = maxPosX;
            reNum2 = maxPosY;

            // With maxPosX 2 and maxPosY 2, the default order is X1Y1, X2Y1, X1Y2, X2Y2. With
            // UniformX, the order is X1Y1, X1Y2, X2Y1, X2Y2.
            if (locMan.UniformX)
            {
                reNum = maxPosY;
                reNum2 = maxPosX;
            }

            for (int j = 1; j <= reNum2; j++)
            {
                for (int k = 1; k <= reNum; k++)
                {
                    // {0:D} writes numbers without padding. A key such as X01Y02 still counts
                    // toward the extent but is never looked up.
                    String str = "X" + String.Format("{0:D}", k) + "Y" + String.Format("{0:D}", j);
                    if (locMan.UniformX)
                    {
                        str = "X" + String.Format("{0:D}", j) + "Y" + String.Format("{0:D}", k);
                    }

                    // Empty grid cells are skipped, so gaps in the numbering add no entries.
                    Object allocation = tmpTbl[str];
                    if (allocation != null)
                    {
                        viewPartsArray.Add(allocation);
                    }
                }
            }
            //-------------------------------------------------------------------
            // 列挙子から要素を取得 End
            //-------------------------------------------------------------------

            return viewPartsArray;
        }

        /// <summary>
        /// シナリオデータからビューを作成する
        /// </summary>
        /// <returns></returns>
        protected override bool InitView()
        {
            lastError = 0;

            if (view == null)
            {
                //-------------------------------------------------------------------------------
                // ビューの作成
                //-------------------------------------------------------------------------------
                isCreateView = true;

                view = new BaseView(this, resMan, vdataMan, dataMan);
                // animMan receives the view before its parts are set and before the view is
                // initialized.
                animMan.SetBaseView(view);

                ArrayList ctrlTbl = AdjustLocation();

                view.SetViewParts(ctrlTbl, locMan.UsedAreaSize);
                ClientWindowManager clientWindowMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                view.SetClientWindowManager(clientWindowMan);

                view.InitializeView();
                isCreateView = false;
            }
            else // 更新時は現状のビューを更新する
            {
                // A failed UpdateView returns before isUpdate is cleared, so the update is
                // attempted again on the next call.
                if (isUpdate)
                {
                    if (!view.UpdateView())
                    {
                        lastError = view.LastError;
                        return (false);
                    }
                }
            }
            isUpdate = false;

            return true;
        }

        /// <summary>
        /// パーサー内包機能のエラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Local codes get the offset 0x1B4D0000, for example 0x100 becomes 0x1B4D0100.
            return errorCode + 0x18000000 + 0x34D0000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
