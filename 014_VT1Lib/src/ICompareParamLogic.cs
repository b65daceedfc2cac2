using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// One check of ParametersCompareLogicImpl: compares one parameter of the document with
    /// the drive; ResultMassage tells the user about a mismatch.
    /// </summary>
    public interface ICompareParamLogic : ILastError
    {
        bool CompareSingleParam();

        string ResultMassage { get; }
    }
}
