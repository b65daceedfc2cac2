/*
 * Resolves a function by key for a data manager. A control name is first translated to its
 * function name through ctrlNameToFuncNameTable; the manager's own functionTable is tried next,
 * and the owning document is used as the fallback.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    // ----------------------------------------
    // [対象メソッド]
    // ・GetFunction()
    // [変更理由]
    // 「CmdDataManagerImpl」は機能・メソッドを持つが、その各機能・メソッドを抽出したPBのユニットを生成するとき、
    // Documentのオブジェクトからしか生成しない場合、この「CmdDataManagerImpl」を流用できなくなる。
    // また「CmdDataManagerImpl」にはreferExternalDocFunction="true"の時（「MEXE02HPD」対応時）、機能（Function）に関し
    // 別のDocument（この場合「Common*1.0.xml」）に存在するものからも情報を取りに行くという要件があるが、
    // 「GetFunction()」ではPBのユニットのDocumentから情報を取りに行くので矛盾が発生する。
    // ---------------------------------------
    public class CmdDataManager2ReferToDocFunctionImpl : CmdDataManager2Impl
    {
        public CmdDataManager2ReferToDocFunctionImpl(IDocument doc)
            : base(doc)
        {
            
        }
        
        public override IFunction GetFunction(string funcKeyName)
        {
            // Only control names present in the table are translated. Any other key is used
            // unchanged as the function name.
            if (ctrlNameToFuncNameTable.ContainsKey(funcKeyName))
            {
                funcKeyName = (string)ctrlNameToFuncNameTable[funcKeyName];
            }

            // If the local table yields null for the key, the document's GetFunction is returned
            // instead. A null result therefore means neither source had the function.
            return (IFunction)functionTable[funcKeyName] ?? doc.GetFunction(funcKeyName);
        }
        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x58040001.
            int fixErrorCode = errorCode + (22 << 26)
                                        + (4 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
