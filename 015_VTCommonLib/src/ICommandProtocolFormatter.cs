/*
 * Contract for a formatter that builds the write bytes for an axis and processes and error-checks
 * replies of a fixed size.
 */
using MEXE02CommonLib;

namespace VTCommonLib
{
  public interface ICommandProtocolFormatter
  {
    byte[] GetWriteCommand(
      int axis,
      ICommandData data);

    void ProcessResponse(
      ICommandData data,
      byte[] response);

    int ErrorResponse(
      int axis,
      ICommandData data,
      byte[] response);

    int GetCommandSize();
    int GetResponseSize();
  }
}
