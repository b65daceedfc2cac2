/*
 * Immutable record of one code: its number plus the message, cause and measures texts, all set
 * once in the constructor because the setters are private.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// コード（アラーム、警告など）の内容
    /// </summary>
    public class CodeItem
    {
        public CodeItem(int code, string message, string cause, string measures)
        {
            this.Code = code;
            this.Message = message;
            this.Cause = cause;
            this.Measures = measures;
        }

        public int Code { get; private set; }

        public string Message { get; private set; }

        public string Cause { get; private set; }

        public string Measures { get; private set; }
    }
}
