/*
 * Builds one monitor display-logic object per call from a single XML element and registers it with
 * the view data manager under the element's keyname. Every Parse method runs the same steps: read
 * attributes as strings, reject an empty required one with code 290, convert the numeric ones,
 * store a new logic object in the inherited synthesisObject field, apply shared attributes through
 * CommonAttributeAnalize in most methods, then register it. Grid methods register twice, first as
 * initialize logic and then as update logic, keyed by keyname plus a "row-col" place string, while
 * the non-grid Ex methods register update logic only. A failure sets the inherited lastError and
 * returns false, and exceptions become code 864 in every method except ParseGridMonDigits, which
 * has no try block.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// VT1用ファイルパーサのEX拡張クラス
    /// </summary>
    /// <remarks>
    /// postfix [Ex]は、軸番Indexno指定あり
    /// </remarks>
    public class VT1ParserRegexUtil : VT1ParserMaskedUtil
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="app">アプリケーションI/F</param>
        public VT1ParserRegexUtil(IApplication app)
            : base(app)
        {   }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントI/F</param>
        public VT1ParserRegexUtil(IDocument doc)
            : base(doc)
        {   }

        /// <summary>
        /// Bitモニタ(軸番指定あり)のパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseBitDigEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // The try block covers attribute conversion, construction, casts and registration. A
            // non-numeric or out-of-range axis, activelevel or bitno (FormatException or
            // OverflowException from Convert.ToInt32) therefore ends in the catch below and
            // returns false with 864 instead of propagating to the caller.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string axisStr = element.GetAttribute("axis");
                string activeLevel = element.GetAttribute("activelevel");
                string bitNo = element.GetAttribute("bitno");

                // XmlElement.GetAttribute returns an empty string, not null, when the attribute is
                // absent, so this one test covers both missing and blank attributes. All five are
                // mandatory, and any one of them empty gives code 290 before a conversion is
                // tried.
                if (keyname.Equals("") || cmd.Equals("") || axisStr.Equals("") 
                    || activeLevel.Equals("") || bitNo.Equals(""))
                {
                    // SetLastError passes 290 through GetLastError, so lastError holds the
                    // combined value 457703714, not 290 itself.
                    SetLastError(290);
                    return false;
                }
                // Convert.ToInt32 accepts a leading sign and surrounding whitespace, so " 3" gives
                // 3. "3.0" or "x" throws FormatException, and "9999999999" throws
                // OverflowException. No range is checked here, so a value such as -1 reaches the
                // constructor unchanged.
                int axis = Convert.ToInt32(axisStr);
                int nActiveLevel = Convert.ToInt32(activeLevel);
                int nBitNo = Convert.ToInt32(bitNo);
                // This method takes the plain CmdDataManagerImpl without the CmdDataManagerExImpl
                // type check that the other Ex parsers make. It hands the manager over through
                // SetDataManager after construction, not through the constructor. It never calls
                // CommonAttributeAnalize, so shared display attributes on the element are not
                // applied to this logic object.
                synthesisObject = new BitDigitalExViewLogicImpl(cmd, axis, nActiveLevel, nBitNo);
                ((BitDigitalExViewLogicImpl)synthesisObject).SetDataManager(dataMan);

                // The object is registered as update logic only and without a place string. The
                // cast to IUpdateLogic throws InvalidCastException if the constructed type does
                // not implement it, and the catch turns that into 864.
                bool ret = vdataMan.AddUpdateLogic(keyname, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    // The manager's own error code is copied as it is, without GetLastError
                    // wrapping, so lastError can come from either numbering depending on where the
                    // failure occurred.
                    lastError = vdataMan.LastError;
                    return false;
                }
                // ret is always true here, because the false case returned just above.
                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                // Every exception from the try block, including a NullReferenceException from a
                // null element or vdataMan, becomes code 864 (457703998 after wrapping). The
                // exception object and its message are discarded. synthesisObject may already hold
                // the new object at this point.
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Byteモニタ(軸番指定あり)のパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseByteMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Same flow as the bit parser, but here the data manager must be the Ex
            // implementation, and CommonAttributeAnalize is applied before registration.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string axisStr = element.GetAttribute("axis");
                string indexnoStr = element.GetAttribute("indexno");
                // indexno is required along with axis. Both stay strings until the type check
                // below passes, so a bad number cannot mask a missing attribute.
                if (keyname.Equals("") || cmd.Equals("") || axisStr.Equals("") || indexnoStr.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // dataMan型チェック
                if (!(dataMan is CmdDataManagerExImpl))
                {
                    // A dataMan that is null or not a CmdDataManagerExImpl fails the is test and
                    // reports 864 without throwing. The empty-attribute test runs first, so when
                    // both problems exist the reported code is 290.
                    SetLastError(864);
                    return false;
                }

                // Conversion happens only after both checks pass. A non-numeric axis or indexno
                // throws here and reaches the catch, which also reports 864, the same code as the
                // type check.
                int axis = Convert.ToInt32(axisStr);
                int indexno = Convert.ToInt32(indexnoStr);
                // The downcast of dataMan cannot fail here because the is test above guarantees
                // the type. The Ex logic receives the manager through its constructor along with
                // axis and indexno.
                synthesisObject = new ByteMonitorViewLogicExImpl(cmd, axis, indexno, (CmdDataManagerExImpl)dataMan);
                // CommonAttributeAnalize reads the shared display attributes from the same element
                // into the new object. The cast to MonitorViewLogic throws, and then reports 864,
                // if the constructed type is not one.
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                // Only update logic is registered for this monitor. No initialize logic or place
                // string is involved, unlike the grid parsers further down.
                bool ret = vdataMan.AddUpdateLogic(keyname, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Wordモニタ(軸番指定あり)のパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseWordMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Mirrors ParseByteMonEx step for step. The only difference is the class constructed
            // at the end, so a change to the shared flow must be made in both.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string axisStr = element.GetAttribute("axis");
                string indexnoStr = element.GetAttribute("indexno");

                // keyname, commandky, axis and indexno are all mandatory; an absent or blank one
                // returns 290 before any number is parsed.
                if (keyname.Equals("") || cmd.Equals("") || axisStr.Equals("") || indexnoStr.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // dataMan型チェック
                if (!(dataMan is CmdDataManagerExImpl))
                {
                    // The Ex word logic needs the extended manager; a plain CmdDataManagerImpl or
                    // null stops here with 864.
                    SetLastError(864);
                    return false;
                }

                int axis = Convert.ToInt32(axisStr);
                int indexno = Convert.ToInt32(indexnoStr);
                // Constructor arguments are command key, axis, index number and the extended
                // manager, in that order, the same order as the byte variant.
                synthesisObject = new WordMonitorViewLogicExImpl(cmd, axis, indexno, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                // A false result from registration leaves synthesisObject pointing at the
                // unregistered object; the next Parse call overwrites it.
                bool ret = vdataMan.AddUpdateLogic(keyname, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// モニタ(軸番指定あり)のパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Generic monitor counterpart of the byte and word Ex parsers, with identical
            // attribute requirements and error codes.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string axisStr = element.GetAttribute("axis");
                string indexnoStr = element.GetAttribute("indexno");

                // The same four attributes are required as in the byte and word Ex parsers.
                if (keyname.Equals("") || cmd.Equals("") || axisStr.Equals("") || indexnoStr.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // dataMan型チェック
                if (!(dataMan is CmdDataManagerExImpl))
                {
                    // Reached only when all attributes are present, so 864 from here always means
                    // a wrong or null data manager, not bad input text.
                    SetLastError(864);
                    return false;
                }

                int axis = Convert.ToInt32(axisStr);
                int indexno = Convert.ToInt32(indexnoStr);
                // MonitorViewLogicExImpl takes no byte or word number. The element's axis and
                // indexno alone select the value, through the extended manager.
                synthesisObject = new MonitorViewLogicExImpl(cmd, axis, indexno, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                // Registration is keyed only by keyname. The view data manager decides what
                // happens on a duplicate name and reports it through its LastError.
                bool ret = vdataMan.AddUpdateLogic(keyname, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        //==================================================
        #region グリッド関連
        //==================================================

        /// <summary>
        /// Bitグリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridBitMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Grid parsers add row and col attributes. Each logic object is addressed by keyname
            // plus a cell position and needs both an initialize and an update registration.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string bitNo = element.GetAttribute("bitno");
                string activeLevel = element.GetAttribute("activelevel");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                // Six attributes are mandatory here: keyname, commandky, bitno, activelevel, row
                // and col.
                if (keyname.Equals("") || cmd.Equals("") || bitNo.Equals("") || activeLevel.Equals("") || row.Equals("") || col.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // row and col are converted before bitno and activelevel. A bad value in any of
                // the four throws and reports 864 through the catch, so the code does not show
                // which attribute was wrong.
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int bitnum = Convert.ToInt32(bitNo);
                int active = Convert.ToInt32(activeLevel);
                // The non-Ex grid constructors take the command key first and row and col last.
                // The base CmdDataManagerImpl is passed without a type check.
                synthesisObject = new GridBitMonitorViewLogicImpl(cmd, bitnum, active, dataMan, nRow, nCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                // place is rebuilt from the parsed integers, not from the raw attributes, so row "
                // 2" and col "07" give "2-7". Two elements with the same keyname and the same cell
                // therefore get the same place string.
                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // vdataMan is cast to IViewDataManagerForIPartsView2 to reach the overloads that
                // take a place. If the manager does not implement that interface,
                // InvalidCastException reports 864. Initialize logic is added before update logic.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                // If this second registration fails, the initialize registration made just above
                // stays in the manager; nothing in this method removes it.
                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                // ret is true here; both registrations succeeded.
                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Byteグリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridByteMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {

            // Byte-number variant of the grid monitor: instead of a bit and an active level it
            // needs a byteno.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                // byteno is read as a string and is converted to an int only after the
                // empty-attribute test passes.
                string byteNo = element.GetAttribute("byteno");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                if (keyname.Equals("") || cmd.Equals("")
                    || byteNo.Equals("") 
                    || row.Equals("") || col.Equals(""))
                {
                    // keyname, commandky, byteno, row and col are all required; any one absent or
                    // blank returns 290.
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nByteNo = Convert.ToInt32(byteNo);
                // Argument order is command key, byte number, manager, row, col. Unlike the bit
                // version there is no active level.
                synthesisObject = new GridByteMonitorViewLogicImpl(cmd, nByteNo, dataMan, nRow, nCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // Registration uses the same two-step initialize-then-update sequence with the
                // same "row-col" place string as the other grid parsers.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Wordグリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridWordMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Word-number variant of the byte grid parser; the flow and error codes are identical.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                // wordno plays the role that byteno plays in the byte grid parser.
                string wordNo = element.GetAttribute("wordno");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                if (keyname.Equals("") || cmd.Equals("")
                    || wordNo.Equals("")
                    || row.Equals("") || col.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nWordNo = Convert.ToInt32(wordNo);
                // Constructor order: command key, word number, manager, row, col.
                synthesisObject = new GridWordMonitorViewLogicImpl(cmd, nWordNo, dataMan, nRow, nCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // The first registration is the initialize logic. Its failure returns before any
                // update logic is added.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Plainest grid monitor: only the command key and a cell position, with no bit, byte
            // or word selector.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                // Only four attributes are required; other attributes on the element are read
                // later, if at all, by CommonAttributeAnalize.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                // Command key and manager come before row and col in this constructor.
                synthesisObject = new GridMonitorViewLogicImpl(cmd, dataMan, nRow, nCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // Example: an element with row "0" and col "3" registers under place "0-3" for
                // both initialize and update.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// 小数位指定グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseDecimalPlaceGridMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Grid monitor whose decimal places are given by another key rather than a fixed
            // number.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                // decimalplacekey is kept as a string and passed through unconverted; it is
                // required but not interpreted here.
                string decimalPlaceKey = element.GetAttribute("decimalplacekey");
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || decimalPlaceKey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                // The decimal-place key is the last constructor argument, after row and col.
                synthesisObject = new GridDecimalPlaceMonitorViewLogicImpl(cmd, dataMan, nRow, nCol, decimalPlaceKey);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // The same keyname and place pair is used for both registrations, so they address
                // the same cell.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }


        /// <summary>
        /// 小数点移動可能文字数グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridVariableMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Grid monitor with a numeric digit count and range, both given as attributes.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string Units = element.GetAttribute("units");
                string Range = element.GetAttribute("range");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                // All six attributes (keyname, units, range, row, col, commandky) must be
                // non-empty.
                if (keyname.Equals("") || Units.Equals("") || Range.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") )
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                // The units attribute becomes nPlaceMax and range becomes nRange. Example: units
                // "5" and range "2" pass 5 and 2 to the constructor. Non-numeric text in either
                // reports 864.
                int nPlaceMax = Convert.ToInt32(Units);
                int nRange = Convert.ToInt32(Range);
                // Unlike the word and byte variable parsers below, placeMax and range come before
                // the manager and the cell position here.
                synthesisObject = new GridVariableMonitorViewLogicImpl(cmd, nPlaceMax, nRange, dataMan, nRow, nCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // Failure of AddInitializeLogic returns the manager's code unwrapped.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// 文字列グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridStrMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // String grid monitor whose text is assembled from one or more command keys.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                // encoding is required but kept as text and passed through; it is not checked
                // against known encodings here.
                string encoding = element.GetAttribute("encoding");
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || encoding.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                // commandky may list several keys separated by '|'. "W1|W2|W3" gives three keys, a
                // value with no '|' gives a one-element array, and "W1||W2" gives three entries
                // with an empty middle one, because Split keeps empty segments.
                string[] wordKeys = cmd.Split('|');
                // This is the only grid parser in this class that does not call
                // CommonAttributeAnalize, so shared display attributes on the element are not
                // applied to string monitors.
                synthesisObject = new GridStringMonitorViewLogic(wordKeys, encoding, dataMan, nRow, nCol);
                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // The object is cast straight to IInitializeLogic, and later to IUpdateLogic, with
                // no MonitorViewLogic cast in between.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);

                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Byteグリッドモニタ(軸番指定あり)のパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridByteMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Grid form of the Ex byte monitor: a cell position plus axis and index number,
            // requiring the extended data manager.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");
                string indexno = element.GetAttribute("indexno");
                // Six attributes are required: keyname, row, col, commandky, axis and indexno.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // dataMan型チェック
                if (!(dataMan is CmdDataManagerExImpl))
                {
                    // The type check precedes every conversion, so a wrong manager with
                    // unparseable numbers still reports 864, the same code the catch would give.
                    SetLastError(864);
                    return false;
                }

                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nAxis = Convert.ToInt32(axis);
                int nIndexno = Convert.ToInt32(indexno);
                // Ex grid constructors take row and col first, then command key, axis, index
                // number and manager. The non-Ex grid constructors put row and col last, so the
                // two orders must not be mixed up.
                synthesisObject = new GridByteMonitorViewLogicExImpl(nRow, nCol, cmd, nAxis, nIndexno, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                // Same "row-col" format as the non-Ex grid parsers, so Ex and non-Ex cells share
                // one place naming scheme.
                string place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Wordグリッドモニタ(軸番指定あり)のパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridWordMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Word counterpart of ParseGridByteMonEx with identical checks and ordering.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");
                string indexno = element.GetAttribute("indexno");
                // All six attributes are mandatory, as in the byte Ex grid parser.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // dataMan型チェック
                if (!(dataMan is CmdDataManagerExImpl))
                {
                    // A plain manager or null stops here with 864, before any conversion.
                    SetLastError(864);
                    return false;
                }

                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nAxis = Convert.ToInt32(axis);
                int nIndexno = Convert.ToInt32(indexno);
                // Row and col come first in this constructor, matching the other Ex grid logic
                // classes.
                synthesisObject = new GridWordMonitorViewLogicExImpl(nRow, nCol, cmd, nAxis, nIndexno, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                string place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // Both registrations use place, so initialize and update logic are tied to the
                // same grid cell.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// グリッドモニタ(軸番指定あり)のパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Generic Ex grid monitor: a cell position, axis and index number, with no byte or
            // word selector.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");
                string indexno = element.GetAttribute("indexno");
                // The required set is the same six attributes as in the other Ex grid parsers.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // dataMan型チェック
                if (!(dataMan is CmdDataManagerExImpl))
                {
                    // Again 864 here means only a wrong or null data manager, since attribute
                    // problems were reported earlier as 290.
                    SetLastError(864);
                    return false;
                }

                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nAxis = Convert.ToInt32(axis);
                int nIndexno = Convert.ToInt32(indexno);
                // The constructor takes row, col, command key, axis, index number and the extended
                // manager.
                synthesisObject = new GridMonitorViewLogicExImpl(nRow, nCol, cmd, nAxis, nIndexno, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                string place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // Initialize logic is registered before update logic, in the same order as every
                // other grid parser.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// MEC計算文字列式あり、置換対象文字列指定なしグリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridMon3(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Grid monitor with an optional calculation expression in the meccalc attribute.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                // meccalc is not in this check, because it is optional.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                // The inherited doc field is passed to this logic object, the only constructor in
                // this class that receives it.
                synthesisObject = new GridMonitorViewLogic3Impl(cmd, dataMan, nRow, nCol, doc);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                // 置換文字列
                string mecCalc = element.GetAttribute("meccalc");
                // When meccalc is absent or blank, MecCalc is never assigned and the object keeps
                // whatever default its constructor set.
                if (!mecCalc.Equals(""))
                {
                    ((MonitorViewLogic3Impl)synthesisObject).MecCalc = mecCalc;
                    // The MecCalc setter reports problems through LastError, not by throwing, so
                    // it is read immediately after the assignment. A nonzero value is copied
                    // unwrapped and the method returns before any registration, so a rejected
                    // expression leaves nothing registered.
                    if (((MonitorViewLogic3Impl)synthesisObject).LastError != 0)
                    {
                        lastError = ((MonitorViewLogic3Impl)synthesisObject).LastError;
                        return false;
                    }
                }

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // Registration happens only after the expression has been accepted, or when none
                // was given.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }


        /// <summary>
        /// WORD変数指定グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridVariableWordMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Word-number grid monitor that also carries a digit count (units) and a range.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                string wordno = element.GetAttribute("wordno");
                string Units = element.GetAttribute("units");
                string Range = element.GetAttribute("range");
                // Seven attributes are required: keyname, row, col, commandky, wordno, units and
                // range.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || wordno.Equals("") ||
                    Units.Equals("") || Range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                // wordno, units and range are converted after row and col. Any non-numeric value
                // among the five ends in the catch with 864.
                int nWordNo = Convert.ToInt32(wordno);
                int nPlaceMax = Convert.ToInt32(Units);
                int nRange = Convert.ToInt32(Range);
                // Argument order differs from ParseGridVariableMon: the word number precedes the
                // manager, and placeMax and range come after row and col.
                synthesisObject = new GridVariableWordMonitorViewLogicImpl(cmd, nWordNo, dataMan, nRow, nCol, nPlaceMax, nRange);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // Initialize and update registrations share keyname and place, as elsewhere.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Byte変数指定グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridVariableByteMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Byte-number counterpart of ParseGridVariableWordMon.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string byteno = element.GetAttribute("byteno");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string Units = element.GetAttribute("units");
                string Range = element.GetAttribute("range");
                // The required set mirrors the word variant, with byteno in place of wordno.
                if (keyname.Equals("") || cmd.Equals("") || byteno.Equals("") ||
                    row.Equals("") || col.Equals("") || Units.Equals("") || Range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nByteNo = Convert.ToInt32(byteno);
                int nPlaceMax = Convert.ToInt32(Units);
                int nRange = Convert.ToInt32(Range);
                // Same argument layout as the word variant: command key, byte number, manager,
                // row, col, placeMax, range.
                synthesisObject = new GridByteVariableMonitorViewLogicImpl(cmd, nByteNo, dataMan, nRow, nCol, nPlaceMax, nRange);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

                // A failure here leaves nothing registered for this element; a failure at the
                // update step leaves only the initialize entry.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }
        /// <summary>
        /// 数値変換文字列グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridValueStringMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {

            // Grid monitor that turns a value into text using an optional mask.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string cmd = element.GetAttribute("commandky");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                // maskstr is read but not required. When absent it reaches the constructor as an
                // empty string.
                string maskstr = element.GetAttribute("maskstr");
                // Only keyname, row, col and commandky are mandatory; a missing mask does not
                // trigger 290.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                // The mask is the last constructor argument and is passed through exactly as read.
                synthesisObject = new GridMonitorValueStringViewLogicImpl(cmd, dataMan, nRow, nCol, maskstr);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);
                // Registration starts directly after place is built, with initialize logic first.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);

                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }
        /// <summary>
        /// WORD変数数値変換文字列グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridVariableWordStringMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Word-number variant of the value-string grid monitor that also takes units and
            // range.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                string wordno = element.GetAttribute("wordno");
                // maskstr is optional here as well; it is read but is not part of the required set
                // below.
                string maskstr = element.GetAttribute("maskstr");
                string Units = element.GetAttribute("units");
                string Range = element.GetAttribute("range");
                // wordno, units and range are required in addition to the cell and key attributes;
                // maskstr is not.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || wordno.Equals("")
                    || Units.Equals("") || Range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nWordNo = Convert.ToInt32(wordno);
                int nPlaceMax = Convert.ToInt32(Units);
                int nRange = Convert.ToInt32(Range);
                // Argument order: command key, word number, manager, row, col, mask, placeMax,
                // range. The mask sits between the cell position and the numeric limits.
                synthesisObject = new GridVariableWordStringMonitorViewLogicImpl(cmd, nWordNo, dataMan, nRow, nCol, maskstr, nPlaceMax, nRange);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);
                // Registration follows the usual initialize-then-update order.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }
        /// <summary>
        /// Byte変数数値変換文字列グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridByteStringMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {

            // Byte-number value-string grid monitor. Unlike the word variant above, it takes no
            // units or range.
            try
            {
                // XMLから必要な属性を取ってくる
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");
                string col = element.GetAttribute("col");
                string cmd = element.GetAttribute("commandky");
                string byteno = element.GetAttribute("byteno");
                // maskstr is optional and is not in the required check below.
                string maskstr = element.GetAttribute("maskstr");
                // Five attributes are required: keyname, row, col, commandky and byteno.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmd.Equals("") || byteno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int nRow = Convert.ToInt32(row);
                int nCol = Convert.ToInt32(col);
                int nByteNo = Convert.ToInt32(byteno);
                // The constructor order is command key, byte number, manager, row, col, mask.
                synthesisObject = new GridByteStringMonitorViewLogicImpl(cmd, nByteNo, dataMan, nRow, nCol, maskstr);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);
                // The byte-number variant registers in the same two steps.
                bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);

                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
                if (!ret)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }

                return ret;
            }
            // 例外発生時は、イレギュラーエラーとしてreturn false
            catch
            {
                SetLastError(864);
                return false;
            }
        }
        /// <summary>
        ///  モニタ数表示指定グリッドモニタのパース
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <param name="vdataMan">表示更新データマネージャ</param>
        /// <param name="dataMan">コマンド間データマネージャインタフェースクラス</param>
        /// <returns>true:正常,false:異常</returns>
        public virtual bool ParseGridMonDigits(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // 属性取得と属性値チェック
            string keyname = element.GetAttribute("keyname");
            // This method has no try block. Exceptions from the constructor, the casts,
            // CommonAttributeAnalize or registration propagate to the caller and leave lastError
            // unchanged, unlike every other Parse method here.
            string cmdKey = element.GetAttribute("commandky");
            int nRow;
            int nCol;
            // baseformat is required and passed to the logic object unconverted.
            string baseFormat = element.GetAttribute("baseformat");
            string unit = element.GetAttribute("unit");
            // digitscommandky is a second command key, required, and passed as the constructor's
            // second argument.
            string digitsCmd = element.GetAttribute("digitscommandky");
            // zerodigits is optional; when blank, the zero-digit handling is left at the logic
            // object's default.
            string zeroDigits = element.GetAttribute("zerodigits");

            // row and col use int.TryParse instead of Convert.ToInt32, so non-numeric text such as
            // row "abc" returns 290 here rather than throwing. A blank row or col also fails
            // TryParse and gives 290.
            if (keyname.Equals("") || cmdKey.Equals("") 
                || baseFormat.Equals("") || digitsCmd.Equals("") 
                || !int.TryParse(element.GetAttribute("row"), out nRow)
                || !int.TryParse(element.GetAttribute("col"), out nCol))
            {
                SetLastError(290);
                return false;
            }

            // The cell position is already validated, so construction can start without a try
            // block around the conversions.
            synthesisObject = new GridMonitorDigitsViewLogicImpl(cmdKey, digitsCmd, baseFormat, dataMan, nRow, nCol);
            
            if (!zeroDigits.Equals(""))
            {
                // The enum type is captured once so that its values can be listed and their names
                // looked up.
                Type en = typeof(GridMonitorDigitsViewLogicImpl.ZeroDigitsStr);
                // Each enum member is checked in turn against the zerodigits text.
                foreach (GridMonitorDigitsViewLogicImpl.ZeroDigitsStr zds in Enum.GetValues(en))
                {
                    // Names are compared with string.Equals, which is ordinal and case-sensitive.
                    // zerodigits must spell a member name exactly, and an unmatched value is
                    // ignored silently, with no error code.
                    if (Enum.GetName(en, zds).Equals(zeroDigits))
                    {
                        ((GridMonitorDigitsViewLogicImpl)synthesisObject).SetZeroDigitsStr(zds);
                        // The loop stops at the first match, so SetZeroDigitsStr is called at most
                        // once.
                        break;
                    }
                }
            }
            
            // 共通属性設定
            CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

            // Example: row "4" and col "1", parsed by TryParse, give place "4-1".
            String place = Convert.ToString(nRow) + "-" + Convert.ToString(nCol);

            // A cast failure here throws to the caller instead of reporting 864, because no catch
            // surrounds it.
            bool ret = ((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyname, place, (IInitializeLogic)synthesisObject);
            if (!ret)
            {
                lastError = vdataMan.LastError;
                return false;
            }

            // The update registration follows the initialize registration; a failure leaves the
            // initialize entry in place and copies the manager's code.
            ret = ((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyname, place, (IUpdateLogic)synthesisObject);
            if (!ret)
            {
                lastError = vdataMan.LastError;
                return false;
            }

            return ret;
        }


        #endregion
        //--------------------------------------------------

        /// <summary>
        /// 最終エラー情報の取得
        /// </summary>
        /// <param name="errorCode">スクリーン情報ファイルパーサのエラー分類</param>
        private int GetLastError(int errorCode)
        {
            // The error code is added to two fixed shifted constants. For example, 290 gives
            // 402653184 + 55050240 + 290 = 457703714, and 864 gives 457703998. The constants are
            // added, not ORed.
            return errorCode + (24 << 24) + (840 << 16);
        }

        /// <summary>
        /// 最終エラー情報の設定
        /// </summary>
        /// <param name="errorCode">スクリーン情報ファイルパーサのエラー分類</param>
        private void SetLastError(int errorCode)
        {
            // Every code that this class produces itself goes through this wrapping. Codes copied
            // from vdataMan or a logic object do not.
            lastError = GetLastError(errorCode);
        }
    }
}
