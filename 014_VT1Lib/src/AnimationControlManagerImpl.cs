/*
 * Keeps a list of AnimationControlItem entries, each pairing an animator control name with an
 * optional communicator object, and drives the controls that implement IPartsAnimation.
 * StartAnimation and StopAnimation run the control, then set the IsAnimMove flag on every item
 * bound to it and pass the new state to communicators that implement INotifyReceiver. In the other
 * direction, Notify takes a status from a communicator and forwards it to the animators paired
 * with that communicator; it does nothing until SetBaseView has been called. Failures set
 * lastError, which is never cleared.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;


namespace VT1Lib
{
    /// <summary>
    /// アニメーションコントロールマネージクラス
    /// </summary>
    public class AnimationControlManagerImpl : INotifyReceiver, ILastError
    {

        /// <summary>
        /// 最後のエラーコード
        /// </summary>
        private int lastError;

        /// <summary>
        /// ベースビュー
        /// </summary>
        private BaseView view;

        /// <summary>
        /// アニメーション項目テーブルリスト
        /// </summary>
        private List<AnimationControlItem> itemList = new List<AnimationControlItem>();

        /// <summary>
        /// コンストラクタ
        /// 初期化処理
        /// </summary>
        public AnimationControlManagerImpl()
        {
        }

        /// <summary>
        /// ベースビューセッター
        /// </summary>
        /// <param name="view">ベースビュー</param>
        public virtual void SetBaseView(BaseView view)
        {
            // The view is the root from which Notify looks up animators by name.
            this.view = view;
        }

        /// <summary>
        /// アニメーションコントロールテーブルリスト追加
        /// </summary>
        /// <param name="animatorName">アニメーション名</param>
        public virtual bool AddAnimationControl(string animatorName)
        {
            // There is no duplicate check: the same name can be added any number of times, and the
            // call always returns true.
            AnimationControlItem item = new AnimationControlItem(animatorName);
            //add item to itemlist
            this.itemList.Add(item);
            return true;
        }

        /// <summary>
        /// アニメーションコントロールテーブルリスト追加
        /// </summary>
        /// <param name="animatorName">アニメーション名</param>
        /// <param name="communicator">コミュニケーションオブジェクト</param>
        public virtual bool AddCommunicatorToAnimation(string animatorName, object communicator)
        {

            //Error code if the item information already exists
            if (this.itemList.Exists(delegate (AnimationControlItem item)
            {
                // Communicators are compared by reference, so the same name with a different
                // communicator object counts as a new pairing. An exact repeat gives error 5873.
                return item.GetAnimatorName() == animatorName && item.GetCommunicator() == communicator;
            }))
            {
                this.SetLastError(5873);
                return false;
            }
            // A name added earlier without a communicator is completed in place rather than given
            // a second item. For example, after AddAnimationControl("A"), pairing ("A", c1) fills
            // that item, ("A", c2) adds a new one, and ("A", c1) again fails.
            if (this.itemList.Exists(delegate (AnimationControlItem item)
            {
                return item.GetAnimatorName() == animatorName && item.GetCommunicator() == null;
            }))
            {
                this.itemList.Find(delegate (AnimationControlItem item)
                {
                    return item.GetAnimatorName() == animatorName && item.GetCommunicator() == null;
                }).SetCommunicator(communicator);
            }
            else
            {
                AnimationControlItem item = new AnimationControlItem(animatorName, communicator);
                //add item to itemlist
                this.itemList.Add(item);
            }
            return true;
        }

        /// <summary>
        /// 排他制御処理
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        public virtual bool StartAnimationExclusively(Control ctl)
        {
            // If no managed control contains ctl, error 5872 is set and nothing is started or
            // stopped.
            Control animator = this.SearchAnimator(ctl);
            if (animator == null)
            {
                this.SetLastError(5872);
                return false;
            }
            // The target is started first; if that fails, no other animation is stopped.
            bool bret = this.StartAnimation(animator);
            if (!bret)
            {
                return bret;
            }
            foreach (AnimationControlItem current in this.itemList)
            {
                // Each item's control is resolved starting from the started animator. Items bound
                // to that same control are skipped, and every other control that resolves is
                // stopped.
                Control animator2 = current.GetAnimator(animator);
                if (animator2 != null && (IPartsAnimation)animator2 != (IPartsAnimation)animator)
                {
                    bret = this.StopAnimation(animator2);
                }
                // The loop ends at the first stop that fails, leaving later animations running.
                // Items that resolve to nothing leave bret as it was.
                if (!bret)
                {
                    break;
                }
            }
            return bret;
        }

        /// <summary>
        /// アニメーションコントロールサーチ処理
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        private Control SearchAnimator(Control ctl)
        {
            // Find repeats the Exists test, so it cannot return null here. The repeated
            // GetAnimator calls reuse the control each item cached on its first lookup.
            if (this.itemList.Exists(delegate (AnimationControlItem item)
            {
                // A name that is not found near ctl (GetAnimator returns null) matches nothing.
                return item.GetAnimator(ctl)?.Contains(ctl) == true;
            }))
            {
                return this.itemList.Find(delegate (AnimationControlItem item)
                {
                    return item.GetAnimator(ctl)?.Contains(ctl) == true;
                }).GetAnimator(ctl);
            }
            return null;
        }

        /// <summary>
        /// アニメーション開始処理
        /// 全てのアニメーションスタート
        /// </summary>
        /// <param name="ctrl">コントロールオブジェクト</param>
        public virtual bool StartAllAnimation(Control ctl)
        {
            // Starts every item that is not moving yet.
            bool bret = true;

            // FindAll takes its snapshot before any start, so flags changed by
            // NotifyAnimationStatusChanged during the loop do not change which items are visited.
            this.itemList.FindAll(delegate (AnimationControlItem item)
            {
                return !item.IsAnimMove;
            }).ForEach(delegate (AnimationControlItem item)
            {
                Control animator = item.GetAnimator(ctl);
                // A failing item does not stop the loop. The result is false if any start failed,
                // and lastError holds the last failure.
                bool current = this.StartAnimation(animator);
                if (!current)
                {
                    bret = current;
                }
            });
            return bret;
        }

        /// <summary>
        /// アニメーション開始処理
        /// アニメーション操作
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        public virtual bool StartAnimation(Control ctl)
        {
            // Both a control that does not implement IPartsAnimation and one whose StartAnimation
            // returns false give error 5874.
            if (!(ctl is IPartsAnimation) || !((IPartsAnimation)ctl).StartAnimation())
            {
                this.SetLastError(5874);
                return false;
            }
            // Only a successful start reaches the status update, and that update always returns
            // true.
            return this.NotifyAnimationStatusChanged((IPartsAnimation)ctl, true);
        }

        /// <summary>
        /// アニメーション停止処理
        /// アニメーション操作
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        public virtual bool StopAnimation(Control ctl)
        {
            // Mirrors StartAnimation, with error 5875 for a control that is not an IPartsAnimation
            // or whose stop fails.
            if (!(ctl is IPartsAnimation) || !((IPartsAnimation)ctl).StopAnimation())
            {
                this.SetLastError(5875);
                return false;
            }
            return this.NotifyAnimationStatusChanged((IPartsAnimation)ctl, false);
        }

        /// <summary>
        /// アニメーション停止処理
        /// 全てのアニメーションストップ
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        public virtual bool StopAllAnimation(Control ctl)
        {
            bool bret = true;


            // Only items marked as moving are stopped. As with starting, every one is tried, and
            // any failure makes the result false.
            this.itemList.FindAll(delegate (AnimationControlItem item)
            {
                return item.IsAnimMove;
            }).ForEach(delegate (AnimationControlItem item)
            {
                Control animator = item.GetAnimator(ctl);
                bool current = this.StopAnimation(animator);
                if (!current)
                {
                    bret = current;
                }
            });
            return bret;
        }

        /// <summary>
        /// アニメーションイベントのプロパティを変更通知処理
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        /// <param name="isAnimMove">アニメーション実行中</param>
        protected virtual bool NotifyAnimationStatusChanged(IPartsAnimation ctl, bool isAnimMove)
        {
            bool ret = true;

            this.itemList.FindAll(delegate (AnimationControlItem item)
            {
                // Selects items bound to ctl whose flag differs from the new state, so
                // communicators hear only real changes. Resolving each item from ctl can also
                // cache a control for items that were not yet resolved.
                return item.GetAnimator((Control)ctl) == (Control)ctl && item.IsAnimMove != isAnimMove;
            }).ForEach(delegate (AnimationControlItem item)
            {
                item.IsAnimMove = isAnimMove;
                object communitor = item.GetCommunicator();

                // The communicator gets the new state with null as its extra information.
                if (communitor != null && communitor is INotifyReceiver)
                {
                    ((INotifyReceiver)communitor).Notify(isAnimMove, null);
                }
            });
            return ret;
        }

        /// <summary>
        /// 通知処理
        /// </summary>
        /// <param name="notifyStatus">通知ステータス</param>
        /// <param name="optionalInfo">オブジェクト</param>
        public void Notify(bool notifyStatus, object optionalInfo)
        {

            // Without a view there is no root for the name lookup, so the call returns without
            // doing anything.
            if (this.view == null)
            {
                return;
            }
            this.itemList.FindAll(delegate (AnimationControlItem item)
            {
                // GetAnimatorName(optionalInfo) is non-null only for items whose communicator is
                // the same object as optionalInfo, so the sender reaches only the animators paired
                // with it.
                return item.GetAnimatorName(optionalInfo) != null && item.GetAnimator(view, item.GetAnimatorName(optionalInfo)) is IPartsAnimation;
            }).ForEach(delegate (AnimationControlItem item)
            {
                Control animator = item.GetAnimator(view, item.GetAnimatorName(optionalInfo));
                ((IPartsNotifyReciever)animator).Notify(notifyStatus);
                // After the status is forwarded, item flags are synchronised with the control's
                // own IsAnim value rather than with notifyStatus.
                this.NotifyAnimationStatusChanged((IPartsAnimation)animator, ((IPartsAnimation)animator).IsAnim);
            });
        }

        /// <summary>
        /// ラストエラーセッター
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private int GetLastError(int errorCode)
        {
            // Error codes add two fixed constants to the local code; for example, 5872 becomes
            // 458168048.
            return 402653184 + 55508992 + errorCode;
        }

        /// <summary>
        /// ラストエラーセッター
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        /// <summary>
        /// ラストエラーゲッター
        /// </summary>
        public int LastError
        {
            get
            {
                return this.lastError;
            }
        }
    }
}
