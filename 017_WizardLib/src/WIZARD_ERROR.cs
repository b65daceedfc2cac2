/*
 * Error numbers for setting-value cleanup, scene decision failure and scene change failure.
 */
using MEXE02CommonLib;
using MEXE02CommonLib.STD;

namespace WizardLib
{
    public enum WIZARD_ERROR
    {
        WIZARD_SETTINGVALCLEAN = 7536,
        WIZARD_CURRENTSCENEDECISIONFAIL = 7584,  // 現在シーンの決定に失敗
        WIZARD_CHANGESCENEFAIL = 7585,  // シーンの遷移に失敗
    }
}
