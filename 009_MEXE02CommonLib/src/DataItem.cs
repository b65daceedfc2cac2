namespace MEXE02CommonLib
{
    /// <summary>
    /// データID（gid）と値の組
    /// </summary>
    public class DataItem
    {
        public int Gid { get; set; }

        public int Val { get; set; }
    }
}
