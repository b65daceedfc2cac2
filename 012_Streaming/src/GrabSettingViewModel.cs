/*
 * Holds the grab mode flag, which starts in individual mode. IndividualModeChanged is raised only
 * when UpdateIndividualMode actually changes the value. The setter is private, so that method is
 * the only way to change the flag from outside.
 */
using System;

namespace Streaming
{
    public class GrabSettingViewModel
    {
        bool isIndividualMode = true;  //初期値は個別グラブ。

        /// <summary>
        /// 個別モード変更時
        /// </summary>
        public event Action IndividualModeChanged;

        /// <summary>
        /// モードフラグ
        /// </summary>
        public bool IsIndividualMode
        {
            get
            {
                return isIndividualMode;
            }
            private set
            {
                // Passing the same value again raises nothing.
                if (isIndividualMode != value)
                {
                    isIndividualMode = value;
                    if (IndividualModeChanged != null)
                    {
                        IndividualModeChanged();
                    }
                }
            }
        }

        /// <summary>
        /// 個別モードを更新する
        /// </summary>
        /// <param name="isIndividualMode"></param>
        public void UpdateIndividualMode(bool isIndividualMode)
        {
            IsIndividualMode = isIndividualMode;
        }
    }
}
