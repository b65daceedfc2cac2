/*
 * Finds the result holder to copy from by following two names: the linked function in the
 * document, then a sub-function inside it that must also implement IVerifyResultHolder. A holder
 * that is found is cached in resultHolder, so later calls skip the lookup. A failed lookup returns
 * null and leaves the cache empty, so the next call tries again.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    public class VerifyResultCopyFunction2Impl : VerifyResultCopyFunction
    {
        protected string linkSubFuncName = "";

        //コンストラクタ
        public VerifyResultCopyFunction2Impl(IDocument doc, string linkFuncName, string linkSubFuncName)
            : base(doc, linkFuncName)
        {
            this.linkSubFuncName = linkSubFuncName;
        }

        //リンク先の検証結果状態保持IFのGET【サブクラスオーバーライド可（タイミングに注意）】
        protected override IVerifyResultHolder GetVerifyResultHolder()
        {
            //取得済みなら即リターン
            if (resultHolder != null)
            {
                return resultHolder;
            }

            try
            {
                //検証機能の検証結果状態保持IFのGET
                IFunction func = doc.GetFunction(linkFuncName);
                if (func == null)
                {
                    lastError = doc.LastError;
                    // Throwing here jumps to the bare catch, which keeps the code just copied from
                    // the document instead of setting a local one.
                    throw new System.Exception();
                }

                //サブファンクションを取得
                ISubFunction subFunc = ((ISubFuncContainer)func).GetSubFunc(linkSubFuncName);
                if (subFunc == null)
                {
                    lastError = func.LastError;
                    throw new System.Exception();
                }

                // A function that isn't an ISubFuncContainer, or a sub-function that isn't an
                // IVerifyResultHolder, throws InvalidCastException and is reported as local code
                // 2562.
                resultHolder = (IVerifyResultHolder)subFunc;
            }
            catch (System.InvalidCastException)
            {
                //処理失敗
                SetLastError(2562);
            }
            catch (System.ArgumentNullException)
            {
                //処理失敗
                SetLastError(2562);
            }
            catch
            {
                resultHolder = null;
            }

            return resultHolder;
        }

        //エラーコード設定
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 65601536;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
