/*
 * Contract for a command queue: command sets are added and removed by id, and the current item is
 * read and advanced. It also exposes polling, timeout and retry settings.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
  public interface ICommandQueueType
  {
    int EnQueue(CommandSet cmdSet);
    bool DeQueue(int id);
    void ClearQueue();
    CommandItem GetCommandItem();
    bool NextCommandItem();
    CommandResponseHandler CommandAnalysisHandler { get; }
    int PollingTime
    {
      get;
    }
    int ReceiveTimeout
    {
      get;
    }
    int CurrentQueueId
    {
      get;
    }
    int Count
    {
      get;
    }
    int GetCount(ArrayList cmdSetList);
    int TryCount
    {
      get;
      set;
    }
  }
}
