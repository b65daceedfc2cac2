/*
 * Members a wizard scene exposes: default visibility and enablement, setup, loading, decision and
 * view refresh.
 */
using System;

namespace WizardLib.View
{
    internal interface IScene
    {

        bool IsDefaultVisible { get; }

        bool IsDefaultEnable { get; }

        /// <summary>
        /// Marked obsolete as an error, so any use of it fails to compile.
        /// </summary>
        [Obsolete("未実装機能のため使用しないでください。", true)]
        bool IsSkip { get; }

        bool SetDefault();

        bool SceneInitialize();
        void SceneLoad(bool ReAllocResource = false);

        bool SceneDecision(bool isUpdateViewModel);

        bool UpdateView(bool isUpdateAll = true );

        void UpdateViewModel();
    }

}
