/*
 * Keeps an in-memory table of signal names, each tied to a signal type and a numeric id, and
 * translates in both directions. AddSignalNameItem appends items in order and refuses a name
 * already present, recording an error code readable through LastError. GetName looks up by type
 * and id, GetId looks up by name, and GetNameList collects all names of one type. Lookups use
 * List.Find, so the first matching item in insertion order wins.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace WaveLib {
  public class WaveSignalNameItem {
    protected string signalType;
    protected int id;
    protected string name;

    public WaveSignalNameItem (string signalType, int id, string name) {
      this.signalType = signalType;
      this.id = id;
      this.name = name;
    }

    public string SignalType {
      get { return signalType; }
    }

    public int Id {
      get { return id; }
    }

    public string Name {
      get { return name; }
    }
  }

  public class WaveSignalNameManagerImpl: ILastError {
    protected List<WaveSignalNameItem> signalNameItemList = new List<WaveSignalNameItem> ();
    protected int lastError = 0;

    protected WaveSignalNameItem GetSignalNameItem (string signalType, int id) {
      // Only name uniqueness is enforced, so two items may share a type and id; Find then returns
      // the earlier one.
      return signalNameItemList.Find (delegate(WaveSignalNameItem n) {
        return ((n.SignalType == signalType) && (n.Id == id));
      });
    }
    
    protected WaveSignalNameItem GetSignalNameItem (string name) {
      return signalNameItemList.Find (delegate(WaveSignalNameItem n) {
        return (n.Name == name);
      });
    }

    public bool AddSignalNameItem (WaveSignalNameItem waveSignalNameItem) {
      // Name comparison is ordinal and case-sensitive, so "A" and "a" are both accepted.
      if (GetSignalNameItem (waveSignalNameItem.Name) != null) {
        // lastError is not cleared on success, so it keeps the code of the latest failure; here
        // 0x12e becomes 0x10F0012E.
        SetLastError (0x12e);
        return false;
      }
			
      signalNameItemList.Add (waveSignalNameItem);
      return true;
    }

    public string GetName (string signalType, int id) {
      WaveSignalNameItem waveSignalNameItem = GetSignalNameItem (signalType, id);
      if (waveSignalNameItem == null)
        return null;
			
      return waveSignalNameItem.Name;
    }

    public int GetId (string name) {
      WaveSignalNameItem waveSignalNameItem = GetSignalNameItem (name);
      // An unknown name gives -1.
      if (waveSignalNameItem == null)
        return -1;
			
      return waveSignalNameItem.Id;
    }

    public List<string> GetNameList (string signalType) {
      // A new list is built on each call, and it is empty when no item has the type.
      List<string> nameList = new List<string> ();
			
      foreach (WaveSignalNameItem waveSignalNameItem in signalNameItemList) {
        if (waveSignalNameItem.SignalType == signalType)
          nameList.Add (waveSignalNameItem.Name);
      }
			
      return nameList;
    }

    public int LastError {
      get { return lastError; }
    }

    private int GetLastError (int errorCode) {
      return errorCode + 0x10000000 + 0xF00000;
    }

    private void SetLastError (int errorCode) {
      lastError = GetLastError (errorCode);
    }
  }
}
