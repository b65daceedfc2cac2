/*
 * Reads an XML layout description into a WavePictureBoxManager. The constructor maps the element
 * names rectangle, size, location and drawitem to handler methods. Each handler checks its
 * attributes, converts them to integers and stores the result in a field. Parse resets the error,
 * builds a ParserUtil from the document passed to SetDocument, runs the base parse and, if that
 * succeeds, builds the manager from the fields, which GetParseSynsesisObject then returns.
 * SetDocument is therefore called before Parse, and failures are reported through lastError rather
 * than exceptions.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Drawing;

namespace WaveLib
{
 /// <summary>
 /// WavePictureBoxManagerParserImplのクラスの概要です。
 /// </summary>
 public class WavePictureBoxManagerParserImpl : ParserImpl, IDocumentSetter
 {
  protected IDocument doc; //!< 対象ドキュメント

  /// <summary>
  /// Stays null until a Parse succeeds; a later failed Parse keeps the earlier manager, because it
  /// is only replaced after the base parse succeeds.
  /// </summary>
  protected WavePictureBoxManager wavePictureBoxMan;
  /// <summary>
  /// These fields keep their defaults (empty rectangle and size, origin points, null draw info)
  /// when the matching element never appears, and a repeated element overwrites the earlier value.
  /// </summary>
  protected Rectangle rect;
  protected Size divSize;
  protected Point waveLocation;
  protected Point textLocation;
  protected DrawDefaultInfo waveDrawInfo;
  protected DrawDefaultInfo textDrawInfo;

  /// <summary>
  /// WavePictureBoxManagerParserImplのコンストラクタです。
  /// </summary>
  public WavePictureBoxManagerParserImpl()
  {
   //解析エレメント文字列とメソッド(delegate)の要素を登録
   parseElementTable.Add("rectangle", new ParseElement(this.ParseRectangle));
   parseElementTable.Add("size", new ParseElement(this.ParseSize));
   parseElementTable.Add("location", new ParseElement(this.ParseLocation));
   parseElementTable.Add("drawitem", new ParseElement(this.ParseDrawItem));
  }

  public void SetDocument(IDocument doc)
  {
   this.doc = doc;
   xmlRootPath = doc.XmlRootPath;
  }

  /// <summary>
  /// 解析メソッドです。
  /// </summary>
  /// <returns=bool>解析ができたかどうか</returns>
  /// <param name="element" type="System.Xml.XmlElement">
  /// <para>解析するエレメント</para>
  /// </param>
  public override bool Parse(XmlElement element)
  {
   lastError = 0;

   util = new ParserUtil(this.doc);

   if(!base.Parse(element))
    return false;

   // Built even when some elements were absent, using whatever defaults remain in the fields.
   wavePictureBoxMan = new WavePictureBoxManager(rect, divSize,
    waveLocation, waveDrawInfo, textLocation, textDrawInfo);

   return true;
  }

  public override object GetParseSynsesisObject()
  {
   return this.wavePictureBoxMan;
  }

  protected virtual bool ParseRectangle(XmlElement element)
  {
   try {
    String szx = element.GetAttribute("x");
    String szy = element.GetAttribute("y");
    String szw = element.GetAttribute("width");
    String szh = element.GetAttribute("height");

    // GetAttribute returns an empty string for a missing attribute, so a missing value is reported
    // as 290. A non-numeric or out-of-range value instead makes Convert.ToInt32 throw, and the
    // catch reports it as 864.
    if(szx.Equals("") || szy.Equals("") || szw.Equals("") || szh.Equals("")) {
     SetLastError(290);
     return false;
    }

    int x = System.Convert.ToInt32(szx);
    int y = System.Convert.ToInt32(szy);
    int width = System.Convert.ToInt32(szw);
    int height = System.Convert.ToInt32(szh);

    this.rect = new Rectangle(x, y, width, height);

    return true;
   } catch {
    SetLastError(864);
    return false;
   }
  }

  protected virtual bool ParseSize(XmlElement element)
  {
   try {
    String szw = element.GetAttribute("width");
    String szh = element.GetAttribute("height");

    if(szw.Equals("") || szh.Equals("")) {
     SetLastError(290);
     return false;
    }

    int width = System.Convert.ToInt32(szw);
    int height = System.Convert.ToInt32(szh);

    divSize = new Size(width, height);

    return true;
   } catch {
    SetLastError(864);
    return false;
   }
  }

  protected virtual bool ParseLocation(XmlElement element)
  {
   try {
    String szx = element.GetAttribute("x");
    String szy = element.GetAttribute("y");
    String name = element.GetAttribute("name");

    if(szx.Equals("") || szy.Equals("") || name.Equals("")) {
     SetLastError(290);
     return false;
    }

    int x = System.Convert.ToInt32(szx);
    int y = System.Convert.ToInt32(szy);

    // Names other than WaveLocation and TextLocation are accepted and ignored, and the method
    // still returns true.
    if(name == "WaveLocation") {
     waveLocation = new Point(x, y);
    } else if(name == "TextLocation") {
     textLocation = new Point(x, y);
    }

    return true;
   } catch {
    SetLastError(864);
    return false;
   }
  }

  protected virtual bool ParseDrawItem(XmlElement element)
  {
   try {
    String name = element.GetAttribute("name");

    String szRow = element.GetAttribute("row");
    String szCol = element.GetAttribute("col");
    String szStrCou = element.GetAttribute("strcount");
    String szRowPos = element.GetAttribute("rowpos");
    String szCatchMargin = element.GetAttribute("catchmargin");

    if(name.Equals("") || szRow.Equals("") || szCol.Equals("")
      || szStrCou.Equals("") || szRowPos.Equals("") || szCatchMargin.Equals("")) {
     SetLastError(290);
     return false;
    }

    int row = System.Convert.ToInt32(szRow);
    int col = System.Convert.ToInt32(szCol);
    int strCou = System.Convert.ToInt32(szStrCou);
    int rowPos = System.Convert.ToInt32(szRowPos);
    int catchMargin = System.Convert.ToInt32(szCatchMargin);

    // An unrecognised name is likewise accepted without storing anything, and the last constructor
    // argument is always an empty string here.
    if(name == "WaveItem") {
     waveDrawInfo = new DrawDefaultInfo(row, col, strCou, rowPos,
      catchMargin, "");
    } else if(name == "TextItem") {
     textDrawInfo = new DrawDefaultInfo(row, col, strCou, rowPos,
      catchMargin, "");
    }

    return true;
   } catch {
    SetLastError(864);
    return false;
   }
  }

  private int GetLastError(int errorCode)
  {
   // Adds a fixed offset of 273481728 to the local code, so 290 is stored as 273482018 and 864 as
   // 273482592.
   return errorCode + 268435456 + 5046272;
  }

  private void SetLastError(int errorCode)
  {
   lastError = GetLastError(errorCode);
  }
 }
}
