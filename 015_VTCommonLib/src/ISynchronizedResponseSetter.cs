/*
 * Lets a caller supply the SynchronizedResponseHandler an implementer should use.
 */
using MEXE02CommonLib;

namespace VTCommonLib
{
  public interface ISynchronizedResponseSetter
  {
    void SetSynchronizedResponse(
      SynchronizedResponseHandler srh);
  }
}
