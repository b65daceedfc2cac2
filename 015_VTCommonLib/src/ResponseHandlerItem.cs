/*
 * Pairs a command response handler with a save response handler so that both can be kept and
 * passed as one object; the getters return whatever was given, null included.
 */
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class ResponseHandlerItem
    {
        private CommandRequestResponseHandler crrh;
        private SaveRequestResponseHandler srrh;

        public ResponseHandlerItem(CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
        {
            this.srrh = srrh;
            this.crrh = crrh;
        }

        public CommandRequestResponseHandler Crrh
        {
            get { return crrh; }
        }

        public SaveRequestResponseHandler Srrh
        {
            get { return srrh; }
        }
    }
}
