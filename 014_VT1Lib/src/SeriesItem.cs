/*
 * Immutable holder for one series definition (name, product ids, revisions and protocol manager
 * name), all set once in the constructor.
 */
namespace VT1Lib
{
    /// <summary>
    /// What a seriesdef tag says about a product series.
    /// </summary>
    public class SeriesItem
    {
        protected string name;
        protected uint[] productIds;
        protected string[] revisions;
        protected string protocolManagerName;

        public SeriesItem(string name, uint[] productIds, string[] revisions, string protocolManagerName)
        {
            this.name = name;
            // The arrays are stored as given, not copied, so later changes to the caller's arrays
            // show through the properties.
            this.productIds = productIds;
            this.revisions = revisions;
            this.protocolManagerName = protocolManagerName;
        }

        public string Name
        {
            get { return name; }
        }

        public uint[] ProductIds
        {
            get { return productIds; }
        }

        public string[] Revisions
        {
            get { return revisions; }
        }

        public string ProtocolManagerName
        {
            get { return protocolManagerName; }
        }
    }
}
