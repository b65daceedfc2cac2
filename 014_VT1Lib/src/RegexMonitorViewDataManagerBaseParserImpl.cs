/*
 * Turns monitor-definition XML elements into view data by handing each recognised tag to
 * VT1ParserRegexUtil. The constructor maps each tag name to a handler. Each handler calls the
 * matching util method with the current element, vdataMan and dataMan. On success it keeps the
 * util's SynthesisObject and then runs the same element through the inherited Parse. The handlers
 * need util to already hold a VT1ParserRegexUtil and need vdataMan and dataMan to be set, which
 * RegexMonitorViewDataManagerParserImpl.Parse does before it calls into this class.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
public class RegexMonitorViewDataManagerBaseParserImpl : IoMonitorTestViewDataManagerBaseParserImpl {
    /// <summary>
    /// Registers each supported tag name with its handler in parseElementTable. Each delegate is
    /// bound to a virtual method on this instance, so if a subclass overrides one of these
    /// handlers, its override is what runs for that tag.
    /// </summary>
    public RegexMonitorViewDataManagerBaseParserImpl() {
      parseElementTable.Add("bytemonex", new ParseElement(ParseByteMonEx));
      parseElementTable.Add("wordmonex", new ParseElement(ParseWordMonEx));
      parseElementTable.Add("monex", new ParseElement(ParseMonEx));
      parseElementTable.Add("gridbitmon", new ParseElement(ParseGridBitMon));
      parseElementTable.Add("gridbytemon", new ParseElement(ParseGridByteMon));
      parseElementTable.Add("gridwordmon", new ParseElement(ParseGridWordMon));
      parseElementTable.Add("gridmon", new ParseElement(ParseGridMon));
      parseElementTable.Add("gridvariablemon", new ParseElement(ParseGridVariableMon));
      // gridstrmon and the later gridstringmon are separate tags with separate handlers and util
      // methods, even though the names look alike.
      parseElementTable.Add("gridstrmon", new ParseElement(ParseGridStrMon));
      parseElementTable.Add("gridbytemonex", new ParseElement(ParseGridByteMonEx));
      parseElementTable.Add("gridwordmonex", new ParseElement(ParseGridWordMonEx));
      parseElementTable.Add("gridmonex", new ParseElement(ParseGridMonEx));
      parseElementTable.Add("gridmon3", new ParseElement(ParseGridMon3));
      parseElementTable.Add("gridvariablewordmon", new ParseElement(ParseGridVariableWordMon));
      parseElementTable.Add("gridvariablebytemon", new ParseElement(ParseGridVariableByteMon));
      // The tag and method names differ here. griddeciplacemon goes to ParseDecimalPlaceGridMon,
      // gridstringmon to ParseGridValueStringMon and gridwordstringvaremon to
      // ParseGridVariableWordStringMon. When tracing a tag, search for the tag string in this
      // table, not for the method name.
      parseElementTable.Add("griddeciplacemon", new ParseElement(ParseDecimalPlaceGridMon));
      parseElementTable.Add("gridstringmon", new ParseElement(ParseGridValueStringMon));
      parseElementTable.Add("gridbytestringmon", new ParseElement(ParseGridByteStringMon));
      parseElementTable.Add("gridwordstringvaremon", new ParseElement(ParseGridVariableWordStringMon));
      parseElementTable.Add("gridmondigits", new ParseElement(ParseGridMonDigits));
    }

    /// <summary>
    /// <byte type="ByteMonEx"> 処理
    /// </summary>
    protected virtual bool ParseByteMonEx(XmlElement element) {
      // The cast requires util to be a VT1ParserRegexUtil; any other type throws
      // InvalidCastException. This is why util must be assigned before any handler runs. vdataMan
      // and dataMan are passed as they stand, so they must also be set first.
      if (!((VT1ParserRegexUtil)util).ParseByteMonEx(element, vdataMan, dataMan)) {
        // On failure the util's own error code is passed through unchanged. Neither
        // synthesisObject nor the inherited parse is touched for this element.
        lastError = util.LastError;
        return false;
      }
      // The object the util built for this element replaces whatever synthesisObject held before.
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      // base.Parse is a non-virtual call to IoMonitorTestViewDataManagerBaseParserImpl's Parse.
      // The vdataman tag and attribute checks in RegexMonitorViewDataManagerParserImpl.Parse are
      // therefore not repeated for this element.
      return base.Parse(element);
    }
    
    /// <summary>
    /// <word type="WordMonEx"> 処理
    /// </summary>
    protected virtual bool ParseWordMonEx(XmlElement element) {
      // Same three steps as ParseByteMonEx: call the util, copy its error on a false result,
      // otherwise keep its SynthesisObject and continue with the inherited Parse.
      if (!((VT1ParserRegexUtil)util).ParseWordMonEx(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <mon type="MonEx"> 処理
    /// </summary>
    protected virtual bool ParseMonEx(XmlElement element) {
      // util.LastError is read only after a false result; on success lastError is left as it was
      // before this handler.
      if (!((VT1ParserRegexUtil)util).ParseMonEx(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridbitmon> 処理
    /// </summary>
    protected virtual bool ParseGridBitMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridBitMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridbytemon> 処理
    /// </summary>
    protected virtual bool ParseGridByteMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridByteMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridwordmon> 処理
    /// </summary>
    protected virtual bool ParseGridWordMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridWordMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridmon> 処理
    /// </summary>
    protected virtual bool ParseGridMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridvariablemon> 処理
    /// </summary>
    protected virtual bool ParseGridVariableMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridVariableMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridstrmon> 処理
    /// </summary>
    protected virtual bool ParseGridStrMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridStrMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridbytemonex> 処理
    /// </summary>
    protected virtual bool ParseGridByteMonEx(XmlElement element) {
      // The Ex grid variants call their own util methods, so how they differ from ParseGridByteMon
      // is decided entirely inside the util.
      if (!((VT1ParserRegexUtil)util).ParseGridByteMonEx(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridwordmonex> 処理
    /// </summary>
    protected virtual bool ParseGridWordMonEx(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridWordMonEx(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridmonex> 処理
    /// </summary>
    protected virtual bool ParseGridMonEx(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridMonEx(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridmon3> 処理
    /// </summary>
    protected virtual bool ParseGridMon3(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridMon3(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridmondigits> 処理
    /// </summary>
    protected virtual bool ParseGridMonDigits(XmlElement element) {
      // gridmondigits is registered last, but its handler keeps the same order as the rest: util
      // call, then error copy or synthesis capture, then inherited Parse.
      if (!((VT1ParserRegexUtil)util).ParseGridMonDigits(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <griddeciplacemon> 処理
    /// </summary>
    protected virtual bool ParseDecimalPlaceGridMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseDecimalPlaceGridMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridvariablewordmon> 処理
    /// </summary>
    protected virtual bool ParseGridVariableWordMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridVariableWordMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridvariablebytemon> 処理
    /// </summary>
    protected virtual bool ParseGridVariableByteMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridVariableByteMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridstringmon> 処理
    /// </summary>
    protected virtual bool ParseGridValueStringMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridValueStringMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridwordstringvaremon> 処理
    /// </summary>
    protected virtual bool ParseGridVariableWordStringMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridVariableWordStringMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      return base.Parse(element);
    }

    /// <summary>
    /// <gridbytestringmon> 処理
    /// </summary>
    protected virtual bool ParseGridByteStringMon(XmlElement element) {
      if (!((VT1ParserRegexUtil)util).ParseGridByteStringMon(element, vdataMan, dataMan)) {
        lastError = util.LastError;
        return false;
      }
      synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

      // If the inherited Parse fails, its false result is returned as is, and synthesisObject
      // keeps the value just taken from the util.
      return base.Parse(element);
    }

    private int GetLastError(int errorCode) {
      // An error number is the sum of the local code, the VT1ParserLib error type, the Error level
      // and this class's offset. Because of the offset, the same local code from different classes
      // yields different numbers.
      return errorCode + (int)ErrorType.VT1ParserLib + (int)ErrorLevel.Error + (int)LocalErrRegexMonitorViewDataManagerBaseParserImpl.ErrorOffset;

    }
    private void SetLastError(int errorCode) {
      lastError = GetLastError(errorCode);
    }
  }
}
