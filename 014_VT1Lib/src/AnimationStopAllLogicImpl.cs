/*
 * Stops every animation on a control through the animation manager, copying the manager's error
 * code into lastError when the stop fails.
 */
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    public class AnimationStopAllLogicImpl : AnimationDoLogicImpl
    {
        public AnimationStopAllLogicImpl(AnimationControlManagerImpl animMan) : base(animMan) { }

        public override bool DoAnimation(Control ctl)
        {
            bool ret = animMan.StopAllAnimation(ctl);
            if (!ret)
            {
                lastError = animMan.LastError;
            }
            return ret;
        }
    }
}
