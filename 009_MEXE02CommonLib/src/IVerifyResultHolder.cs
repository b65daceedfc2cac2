namespace MEXE02CommonLib
{
    /// <summary>
    /// パラメータの設定を行うクラスに実装するプロパティを記述したインターフェースです。
    /// </summary>
    public interface IVerifyResultHolder
    {
        /// <summary>
        /// パラメータ照合結果を返す。
        /// </summary>
        /// <returns>照合結果</returns>
		System.Collections.ArrayList GetVerifyResult();
    }
}
