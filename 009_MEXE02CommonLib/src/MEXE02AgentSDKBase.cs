/*
 * Declares two callback delegate types, each receiving an integer result first.
 */
namespace MEXE02CommonLib
{
    public delegate void SaveRequestResponseHandler(int result, string cmdkey, byte[] response);

    public delegate void SynchronizedResponseHandler(int result, int queueLevel, int queueId);
}
