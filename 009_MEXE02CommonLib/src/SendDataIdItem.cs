/*
 * Pairs a level with a queue ID. Both are plain settable ints, and the constructor routes queueId
 * through the Id property, which stores it in the queueId field.
 */
namespace MEXE02CommonLib
{
    public class SendDataIdItem
    {
        private int level;
        private int queueId;

        public SendDataIdItem(int level, int queueId)
        {
            this.level = level;
            Id = queueId;
        }

        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        public int Id
        {
            get
            {
                return queueId;
            }
            set
            {
                queueId = value;
            }
        }
    }
}
