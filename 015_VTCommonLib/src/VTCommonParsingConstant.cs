/*
 * Attribute names read by the communication parsers: wait time, maximum wait time, priority list
 * and name.
 */
namespace VTCommonLib
{
    /// <summary>
    /// 通信系パーサーが読む属性名
    /// </summary>
    public static class VTCommonParsingConstant
    {
        public const string ATTR_WAITTIME = "waittime";
        public const string ATTR_MAXWAITTIME = "maxwaittime";
        public const string ATTR_PRIORITYLIST = "prioritylist";
        public const string ATTR_NAME = "name";
    }
}
