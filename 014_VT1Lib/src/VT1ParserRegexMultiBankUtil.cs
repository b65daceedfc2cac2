/*
 * Reads XML view-logic elements, builds the matching monitor or DIO logic object for each one, and
 * registers it with a view data manager. Each Parse method first checks that its required
 * attributes are not empty, failing with code 290 if one is. It then converts the numeric
 * attributes, passes the command key through commandkyAddressChange, and stores the new object in
 * the inherited synthesisObject before registering it. Grid variants register under a "row-col"
 * cell key as both initialize and update logic; the others register update logic by keyname alone.
 * ParseBank fills the two fields that commandkyAddressChange reads, so a Bank element only affects
 * keys of elements parsed after it on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace VT1Lib
{
	public class VT1ParserRegexMultiBankUtil : VT1ParserRegexUtil
	{
        /// <summary>
        /// Offset added to the integer part of a command key that begins with bankCommand. It is
        /// assigned only in ParseBank, and it is read only while bankCommand is non-null, so its
        /// default of zero is never applied on its own.
        /// </summary>
        private int bank;
        /// <summary>
        /// Prefix that marks command keys for bank remapping. It stays null until ParseBank
        /// succeeds, and while it is null commandkyAddressChange returns every key unchanged.
        /// </summary>
        private string bankCommand;

		/// <summary>
		/// Hands the application object to the base constructor. No bank is active until ParseBank
		/// runs on this instance.
		/// </summary>
		public VT1ParserRegexMultiBankUtil(MEXE02CommonLib.IApplication app)
			: base(app)
		{
        }

		/// <summary>
		/// Hands the document to the base constructor. ParseGridMon3 later passes an inherited doc
		/// field on to the logic object it builds.
		/// </summary>
		public VT1ParserRegexMultiBankUtil(MEXE02CommonLib.IDocument doc)
			: base(doc)
		{
        }

		/// <summary>
		///	<ParameterPanelViewLogic
		///	 keyname="Par004Bit00" 
		///	 commandky="RIN-%hPAR-0-0005{81}"
        ///	 axis="1"
        ///	 activelevel="0" 
        ///	 bitno="0"
        ///	/>
        ///	各DIO毎に軸を指定可能
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseBitDigEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a BitDigitalExViewLogicImpl for one bit of one axis and registers it as
            // update logic under keyname. Unlike the MonEx methods, it accepts any
            // CmdDataManagerImpl and supplies it through SetDataManager after construction. It
            // also does not call CommonAttributeAnalize, so extra attributes on this element are
            // ignored.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");				//軸No.
                string activelevel = element.GetAttribute("activelevel");
                string bitno = element.GetAttribute("bitno");
                // GetAttribute returns an empty string for a missing attribute, so an absent
                // attribute and a blank one both fail here with 290. This check runs before any
                // number is converted.
                if (keyname.Equals("") || commandky.Equals("") || axis.Equals("") || activelevel.Equals("") || bitno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // Convert.ToInt32 reads integer text in base ten. Text such as "abc" throws
                // FormatException, which the catch below turns into 864. The example attributes
                // axis="1", activelevel="0" and bitno="0" give 1, 0 and 0.
                int intAxis = System.Convert.ToInt32(axis);
                int intActiveLevel = System.Convert.ToInt32(activelevel);
                int intBitNo = System.Convert.ToInt32(bitno);

                // The key is remapped only after all numbers have converted, so a bad number fails
                // before any bank arithmetic. With no Bank parsed, "RIN-%hPAR-0-0005{81}" passes
                // through unchanged.
                commandky = commandkyAddressChange(commandky);
                // The new object replaces whatever synthesisObject held from the previous element.
                // It stays there even if the registration below fails.
                synthesisObject
                    = new BitDigitalExViewLogicImpl(commandky, intAxis, intActiveLevel, intBitNo);
                ((BitDigitalExViewLogicImpl)synthesisObject).SetDataManager(dataMan);
                // Registration uses keyname only, with no cell key. The view data manager decides
                // whether the key is accepted.
                bool result = (vdataMan.AddUpdateLogic(
                                    keyname,
                                    (MEXE02CommonLib.IUpdateLogic)synthesisObject));
                // On refusal, the manager's LastError is copied into lastError as it is, without
                // the offset that SetLastError adds. Callers therefore see two kinds of codes.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                // result can only be true at this point, so the method returns true.
                return result;
            }
            catch
            {
                // Any exception in the try block ends here as 864. That includes a failed
                // conversion, a throw from the key remap, or a throw from the logic constructor.
                // GetLastError turns it into 462095200.
                SetLastError(864);
                return false;
            }
		}

		/// <summary>
		///	<MonitorViewLogicEx 
        ///	 keyname="MonExDioInput0" 
        ///	 commandky="MON-IN00" 
        ///	 axis="2"
        ///	 indexno="0"
        ///	/>
        ///	軸n、indexnoを指定可能
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseByteMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a byte monitor tied to an axis and an index, and registers it as update logic
            // by keyname. All four attributes are required. The data manager must also be a
            // CmdDataManagerExImpl, because the logic's constructor takes that type.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");		//軸No.
                string indexno = element.GetAttribute("indexno");	//indexNo
                // Only attribute emptiness is checked here. A present but non-numeric axis or
                // indexno passes this test and fails later, during conversion.
                if (keyname.Equals("") || commandky.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                else if (!(dataMan is CmdDataManagerExImpl))
                {
                    // A plain CmdDataManagerImpl is rejected with 864, not 290, before any number
                    // is converted. A wrong manager type and a bad number therefore report the
                    // same code.
                    SetLastError(864);
                    return false;
                }
                // With axis="2" and indexno="0", intAxis is 2 and intIndex is 0. Negative text
                // such as "-1" also converts, and nothing here checks the range.
                int intAxis = System.Convert.ToInt32(axis);
                int intIndex = System.Convert.ToInt32(indexno);
                commandky = commandkyAddressChange(commandky);
                // The cast to CmdDataManagerExImpl in the constructor call cannot fail, because of
                // the type test above.
                synthesisObject
                    = new ByteMonitorViewLogicExImpl(commandky, intAxis, intIndex, (CmdDataManagerExImpl)dataMan);
                // Runs after construction and before registration, so the registered object
                // already carries whatever this base method reads from element.
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                bool result = (vdataMan.AddUpdateLogic(
                                    keyname,
                                    (MEXE02CommonLib.IUpdateLogic)synthesisObject));
                // A refused registration leaves synthesisObject set to the new monitor but not
                // registered, and lastError holds the manager's own code.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Conversion errors, remap errors and constructor exceptions all collapse to 864
                // here, the same code as the wrong-manager case.
                SetLastError(864);
                return false;
            }
        }
		
        /// <summary>
        ///	<MonitorViewLogicEx
        ///	 keyname="MonExParInput0"
        ///	 commandky="RIN-%c1PAR-0-0111"
        ///	 axis="2"
        ///	 indexno="0"
        ///	/>
        ///	軸、indexNo紐付け
        /// <summary>
        /// <param name="element"></param>
        /// <param name="vdataMan"></param>
        /// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseWordMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Same flow as ParseByteMonEx, except that it builds a WordMonitorViewLogicExImpl. The
            // attribute set, the CmdDataManagerExImpl requirement and keyname-only registration
            // are identical.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");		//軸No.
                string indexno = element.GetAttribute("indexno");	//indexNo
                // keyname, commandky, axis and indexno must all be non-empty. Nothing else on the
                // element is checked at this point.
                if (keyname.Equals("") || commandky.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                else if (!(dataMan is CmdDataManagerExImpl))
                {
                    // Type test on the data manager. It happens after the attribute check, so an
                    // element missing attributes reports 290 even with the wrong manager.
                    SetLastError(864);
                    return false;
                }
                int intAxis = System.Convert.ToInt32(axis);
                int intIndex = System.Convert.ToInt32(indexno);
                // Remapped only when a Bank element was parsed earlier on this instance and the
                // key starts with its prefix.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new WordMonitorViewLogicExImpl(commandky, intAxis, intIndex, (CmdDataManagerExImpl)dataMan);
                // Must follow construction, since it works on the monitor object itself.
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                bool result = (vdataMan.AddUpdateLogic(
                                    keyname,
                                    (MEXE02CommonLib.IUpdateLogic)synthesisObject));
                // The manager's error is copied unchanged.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Every exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridDecimalPlaceMonitorViewLogic 
        ///	 keyname="MonGdValueStr1"
        ///	 row="1" col="4" 
		///	 commandky="MON-IPS*1001"
		///	 decimalPlaceKey = "MON-PRMS-100001"
        /// /> 
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseDecimalPlaceGridMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor that takes a second command key for its decimal places.
            // It registers the monitor for the cell at row and col as both initialize and update
            // logic.
            try
            {
                string keyname = element.GetAttribute("keyname");
				string cmdky = element.GetAttribute("commandky");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
				// XML attribute names are case-sensitive, so only an attribute spelled exactly
				// decimalplacekey is read. Any other spelling comes back empty and fails the check
				// below with 290.
				string dKey = element.GetAttribute("decimalplacekey");//decimal
                // All five values are required, including the decimal-place key.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || cmdky.Equals("") || dKey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // With row="1" and col="4", intRow is 1 and intCol is 4. These later form the cell
                // key "1-4".
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);

                // Each of the two keys goes through the bank remap on its own. With a Bank active,
                // every key that starts with the prefix gets the same offset added.
                string command = commandkyAddressChange(cmdky);
                string dplaceCommand = commandkyAddressChange(dKey);
                synthesisObject
					= new GridDecimalPlaceMonitorViewLogicImpl(command, dataMan, intRow, intCol, dplaceCommand);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // Joins row and col with a dash, so 1 and 4 give "1-4". Both registrations below
                // use this one key, which ties the initialize and update logic to the same cell.
                string key = intRow + "-" + intCol;
                // vdataMan is cast to IViewDataManagerForIPartsView2 for the overloads that take a
                // cell key. If the object does not implement that interface, the
                // InvalidCastException is caught below as 864.
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
											keyname,
											key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize logic is registered first. If that fails, the method returns before
                // any update logic is added.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // If only this second registration fails, the initialize logic added above stays
                // registered. The method just reports the manager's error.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
    			// Both registrations succeeded, so this returns true.
    			return result;
            }
            catch
            {
                // Casting and conversion failures end here as 864.
                SetLastError(864);
                return false;
            }
		}


		/// <summary>
		///	<MonitorViewLogicEx
		///	 keyname="MonExParInput0" 
		///	 commandky="RIN-%c1PAR-0-0111"
		///	 axis="2"
		///	 indexno="0"
		///	/>
		///	軸n、indexnoを指定可能
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a MonitorViewLogicExImpl with an axis and index, the general form beside the
            // byte and word variants. It requires a CmdDataManagerExImpl and registers by keyname
            // only, with no cell key.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");		//軸No.
                string indexno = element.GetAttribute("indexno");	//indexNo
                // Four attributes are required. An empty one gives 290 before the data manager
                // type is tested.
                if (keyname.Equals("") || commandky.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                else if (!(dataMan is CmdDataManagerExImpl))
                {
                    // A manager that is not a CmdDataManagerExImpl is refused with 864.
                    SetLastError(864);
                    return false;
                }
                // Both values are read as base-ten integers. Non-numeric text throws, and the
                // catch maps it to 864.
                int intAxis = System.Convert.ToInt32(axis);
                int intIndex = System.Convert.ToInt32(indexno);
                // Unchanged unless an earlier ParseBank set a prefix that this key starts with.
                commandky = commandkyAddressChange(commandky);
                synthesisObject 
                    = new MonitorViewLogicExImpl(commandky, intAxis, intIndex, (CmdDataManagerExImpl)dataMan);
                // Runs after construction so the common attributes reach the object that is then
                // registered.
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                bool result = (vdataMan.AddUpdateLogic(
                                    keyname,
                                    (MEXE02CommonLib.IUpdateLogic)synthesisObject));
                // Registration failure copies the manager's code without the offset.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception becomes 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridBitMonitorViewLogic 
		///	 keyname="Grid_Bit_Input0"
		///	 commandky="GMON-INBIT"
		///	 bitno="0"
		///	 activelevel="1"
		///	 row="8"
		///	 col="2"
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridBitMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a monitor for one bit of a grid cell value, with an active level. It
            // registers the monitor for the cell under its row-col key. Any CmdDataManagerImpl is
            // accepted.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string bitno = element.GetAttribute("bitno");		//bitNo
                string activelevel = element.GetAttribute("activelevel");	//activelevel
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                // Six attributes are required. Leaving out activelevel or bitno fails here with
                // 290.
                if (keyname.Equals("") || commandky.Equals("") || bitno.Equals("")
                     || activelevel.Equals("") || row.Equals("") || col.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                // With bitno="0", activelevel="1", row="8" and col="2", the values are 0, 1, 8 and
                // 2. The cell key becomes "8-2".
                int intBit = System.Convert.ToInt32(bitno);
                int intActiveLevel = System.Convert.ToInt32(activelevel);

                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridBitMonitorViewLogicImpl(commandky, intBit, intActiveLevel, dataMan, intRow, intCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // Same dash-joined cell key used by every grid method. Two elements with the same
                // row and col produce the same key, and the view data manager decides what happens
                // then.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // The update registration below is skipped when initialize registration fails.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // A failure here leaves the initialize logic for this cell registered.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Exceptions from the cast, conversion or constructor all give 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridByteMonitorViewLogic
		///	 keyname="Grid_Byte_Vref_Input0" 
		///	 commandky="GMON-VBF"
		///	 byteno="1e"
		///	 row="1"
		///	 col="1"
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridByteMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a monitor for one byte of a grid cell value and registers it for the cell as
            // initialize and update logic. Any CmdDataManagerImpl is accepted.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string byteno = element.GetAttribute("byteno");		//byteNo
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                // Five attributes are required. Any empty one gives 290.
                if (keyname.Equals("") || commandky.Equals("") || byteno.Equals("") || row.Equals("") || col.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // row, col and byteno are each converted with Convert.ToInt32. The first one that
                // fails stops the method through the catch.
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intByte = System.Convert.ToInt32(byteno);

                // The key is remapped before the monitor is constructed, so the object only ever
                // sees the final key.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridByteMonitorViewLogicImpl(commandky, intByte, dataMan, intRow, intCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // With row="1" and col="1", the key is "1-1".
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // On initialize failure the method stops here, and lastError holds the manager's
                // code.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // A failed update registration leaves the earlier initialize registration in
                // place.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridWordMonitorViewLogic 
		///	 keyname="Grid_Word_Vref_Input0"
		///	 commandky="GMON-VWD"
		///	 wordno="10"
		///	 row="1"
		///	 col="2"
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridWordMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a monitor for one word of a grid cell value and registers it for the cell.
            // Apart from the word number, it mirrors ParseGridByteMon.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string wordno = element.GetAttribute("wordno");		//wordno
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                // keyname, commandky, wordno, row and col are required.
                if (keyname.Equals("") || commandky.Equals("") || wordno.Equals("") || row.Equals("") || col.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // With row="1", col="2" and wordno="10", the values are 1, 2 and 10. The key
                // becomes "1-2".
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intWord = System.Convert.ToInt32(wordno);
                // Bank remapping applies only to keys that start with the stored prefix.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridWordMonitorViewLogicImpl(commandky, intWord, dataMan, intRow, intCol);
                // Common attributes are read after construction.
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Registration order is initialize first, then update.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure; the initialize logic stays registered.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }

		/// <summary>
		///	<GridMonitorViewLogic 
		///	 keyname="Grid_DWORD_Value_Input0"
		///	 row="2" col="1" 
		///	 commandky="GMON-VWD*3,GMON-VWD*2,GMON-VWD"
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor from a command key string, with no bit, byte or word
            // selector, and registers it for the cell.
            try
            {
                string keyname = element.GetAttribute("keyname");
				string commandky = element.GetAttribute("commandky");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col

                // Only keyname, row, col and commandky are read and required.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                // The whole string, including any comma-separated list such as the one shown in
                // the summary, goes through commandkyAddressChange as one key. It is not split
                // here, unlike the '|' list in ParseGridStrMon.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
					= new GridMonitorViewLogicImpl(commandky, dataMan, intRow, intCol);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // For row="2" and col="1", the key is "2-1".
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Stops before update registration if initialize registration is refused.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // The manager's error is copied unchanged.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
				return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }

		
		/// <summary>
		///	<GridVariableMonitorViewLogic 
		///	 keyname="Grid_Var_SpdRefOffset0"
		///	 commandky="RIN-%c1MON-OPD"
		///	 units="6" //RPM
		///	 range="7" //0x8000
		///	 row="1" 
		///	 col="1" />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridVariableMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor with a units code and a range code, and registers it for
            // the cell as initialize and update logic.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string units = element.GetAttribute("units");		//units
                string range = element.GetAttribute("range");		//range
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                // Six attributes are required. units and range have no default, so leaving either
                // out gives 290.
                if (keyname.Equals("") || units.Equals("") || range.Equals("")
                     || row.Equals("") || col.Equals("") || commandky.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intUnits = System.Convert.ToInt32(units);
                // With units="6", range="7", row="1" and col="1", the values are 6, 7, 1 and 1.
                // The key becomes "1-1".
                int intRange = System.Convert.ToInt32(range);

                // No rule here prevents a key with a "%c1" part from matching the bank prefix.
                // Matching is left to commandkyAddressChange.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridVariableMonitorViewLogicImpl(commandky, intUnits, intRange, dataMan, intRow, intCol);
                // Common attributes are read after construction and before registration.
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

                // Dash-joined cell key shared by both registrations.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // An initialize failure returns before update registration.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // An update failure leaves the initialize logic in place.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridStrMonitorViewLogic
		///	 keyname="Grid_Str_RevNo" 
		///	 commandky="GMON-REVB|GMON-REVA|GMON-REV"
		///	 encoding="EUC-JP" //文字コード
		///	 row="10" 
		///	 col="1" />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridStrMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid string monitor from one or more command keys and a text encoding, and
            // registers it for the cell. Unlike the other grid methods, it does not call
            // CommonAttributeAnalize.
            try
            {
                string keyname = element.GetAttribute("keyname");
				string commandky = element.GetAttribute("commandky");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
				string encoding = element.GetAttribute("encoding");	//encoding
				// encoding is required, but it is passed on without any check here. Any non-empty
				// text gets past this method.
				if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals("") || encoding.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int intRow = System.Convert.ToInt32(row);
				int intCol = System.Convert.ToInt32(col);

				// "GMON-REVB|GMON-REVA|GMON-REV" gives three keys in that order. Text with no '|'
				// gives a one-element array. Empty pieces, as in "A||B", are kept as empty
				// strings.
				string[] commandkies = commandky.Split('|');//CommandKyを|で分割
				// Each piece is remapped on its own, writing back into the same array. Pieces that
				// start with the bank prefix get the offset, and the others stay as they are.
				for(int i=0;i<commandkies.Length;i++)
				{
					string command = commandkies[i];
					commandkies[i] = commandkyAddressChange(command);
				}
                // The array itself, in split order, is handed to the logic object.
                synthesisObject
					= new GridStringMonitorViewLogic(commandkies, encoding, dataMan, intRow, intCol);
                // The cell key is "10-1" for row="10" and col="1".
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration comes first.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // An update failure leaves the initialize registration in place.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
				return result;
            }
            catch
            {
                // A remap throw on any single piece fails the whole element with 864.
                SetLastError(864);
                return false;
            }
        }

		
		/// <summary>
		///	<GridByteMonitorViewLogicEx 
		///	 keyname="GridExParAmpIn0x51"
		///	 row="2" 
		///	 col="10" 
		///	 commandky="RIN-FMON-PAR-0-0051"
		///	 axis="1"
		///	 indexno="0"
		///	 />
        ///	軸、indexNo紐付け
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridByteMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds an axis- and index-bound byte monitor for a grid cell and registers it for
            // the cell. It requires a CmdDataManagerExImpl, like the other Ex methods.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                string commandky = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");		//軸No.
                string indexno = element.GetAttribute("indexno");	//indexNo
                // Six attributes are required.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                else if (!(dataMan is CmdDataManagerExImpl))
                {
                    // A manager of the wrong type gives 864 before conversion.
                    SetLastError(864);
                    return false;
                }
                // With row="2", col="10", axis="1" and indexno="0", the values are 2, 10, 1 and 0.
                // The key becomes "2-10".
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intAxis = System.Convert.ToInt32(axis);
                int intIndex = System.Convert.ToInt32(indexno);
                commandky = commandkyAddressChange(commandky);
                // This constructor takes row and col first, then key, axis, index and manager.
                synthesisObject
                    = new GridByteMonitorViewLogicExImpl(intRow, intCol, commandky, intAxis, intIndex, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // Dash-joined cell key.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration failure stops the method.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure; the initialize logic stays registered.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridWordMonitorViewLogicEx 
		///	 keyname="GridExParAmpIn0x51"
		///	 row="2" 
		///	 col="10" 
		///	 commandky="RIN-FMON-PAR-0-0051"
		///	 axis="1"
		///	 indexno="0"
		///	 />
        ///	軸、indexNo紐付け
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridWordMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Word counterpart of ParseGridByteMonEx. It has the same attributes, the same
            // CmdDataManagerExImpl requirement, and the same dual registration under the row-col
            // key.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                string commandky = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");		//軸No.
                string indexno = element.GetAttribute("indexno");	//indexNo
                // All six attributes must be non-empty.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                else if (!(dataMan is CmdDataManagerExImpl))
                {
                    // The type test guards the cast in the constructor call below.
                    SetLastError(864);
                    return false;
                }
                // Base-ten conversion. Failures end in the catch.
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intAxis = System.Convert.ToInt32(axis);
                int intIndex = System.Convert.ToInt32(indexno);
                // Bank remap, if one is active.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridWordMonitorViewLogicExImpl(intRow, intCol, commandky, intAxis, intIndex, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // Key for both registrations.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Returns before update registration on failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // The manager's code is copied unchanged.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }

		
		/// <summary>
		///	<GridMonitorViewLogicEx 
		///	 keyname="GridExParAmpIn0x51"
		///	 row="2" 
		///	 col="10" 
		///	 commandky="RIN-FMON-PAR-0-0051"
		///	 axis="1"
		///	 indexno="0"
		///	 />
        ///	軸、indexNo紐付け
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridMonEx(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // General Ex grid monitor. It builds GridMonitorViewLogicExImpl with axis and index
            // and registers it for the cell.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                string commandky = element.GetAttribute("commandky");
                string axis = element.GetAttribute("axis");		//軸No.
                string indexno = element.GetAttribute("indexno");	//indexNo
                // Six attributes are required.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals("") || axis.Equals("") || indexno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                else if (!(dataMan is CmdDataManagerExImpl))
                {
                    // A manager that is not a CmdDataManagerExImpl gives 864.
                    SetLastError(864);
                    return false;
                }
                // Row, col, axis and index are converted in that order.
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intAxis = System.Convert.ToInt32(axis);
                int intIndex = System.Convert.ToInt32(indexno);
                // Remapped key.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridMonitorViewLogicExImpl(intRow, intCol, commandky, intAxis, intIndex, (CmdDataManagerExImpl)dataMan);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // "row-col" key.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration comes first.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration; a failure leaves the initialize logic registered.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridMonitorViewLogic3
		///	 keyname="Grid_DWORD_Value_Input3"
		///	 row="3" col="1" 
		///	 commandky="GMON-VWD*3,GMON-VWD*2,GMON-VWD"
		///	 meccalc="M1*65536+M2"
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridMon3(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor that also receives the inherited doc, and optionally sets
            // a calculation expression from meccalc. It then registers the monitor for the cell.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col

                // meccalc is not part of this check, so it is optional.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                // Remapped key.
                commandky = commandkyAddressChange(commandky);

                // doc is passed as held by the base class at this point.
                synthesisObject
                    = new GridMonitorViewLogic3Impl(commandky, dataMan, intRow, intCol, doc);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);


                // meccalc is read only after CommonAttributeAnalize has run on the object.
                string meccalc = element.GetAttribute("meccalc");		//meccalc
                // An empty or missing meccalc skips the assignment, and the object keeps whatever
                // default it has.
                if (!meccalc.Equals(""))
                {
                    ((MonitorViewLogic3Impl)synthesisObject).MecCalc = meccalc;
                    // Setting MecCalc reports problems through the object's LastError rather than
                    // an exception, so that value is checked right after the assignment. A nonzero
                    // value is copied into lastError unchanged, and nothing is registered.
                    if (((MonitorViewLogic3Impl)synthesisObject).LastError != 0)
                    {
                        lastError = ((MonitorViewLogic3Impl)synthesisObject).LastError;
                        return false;
                    }
                }

                // Cell key, formed after any meccalc error has already returned.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure; the initialize logic stays registered.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864, including one thrown while setting MecCalc.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridVariableWordMonitorViewLogic 
		///	 keyname="Grid_VarWord_VrefFilt0"
		///	 row="5"
		///	 col="4" 
		///	 commandky="RIN-%c1MON-VFO"
		///	 wordno="0"
		///	 units="4"	//単位指定
        ///  range="7"	//レンジ
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridVariableWordMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor for one word with units and range codes, and registers it
            // for the cell.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                string commandky = element.GetAttribute("commandky");
                string wordno = element.GetAttribute("wordno");	//indexNo
                string units = element.GetAttribute("units");	//units
                string range = element.GetAttribute("range");	//range
                // Seven attributes are required.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals("") || wordno.Equals("")
                     || units.Equals("") || range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                // wordno is converted into intIndex and passed as the index argument. wordno="0"
                // gives 0.
                int intIndex = System.Convert.ToInt32(wordno);
                int intUnits = System.Convert.ToInt32(units);
                // With units="4" and range="7", the values are 4 and 7.
                int intRange = System.Convert.ToInt32(range);
                // Bank remap applies.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridVariableWordMonitorViewLogicImpl(commandky, intIndex, dataMan, intRow, intCol, intUnits, intRange);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // With row="5" and col="4", the key is "5-4".
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration failure stops the method.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridVariableByteMonitorViewLogic
		///	 keyname="Grid_VarByte_Vref_Input0"
		///	 commandky="RIN-%c1GMON-VBF"
		///	 byteno="1e"
		///	 row="1"
		///	 col="1"
		///	 units="6" //RPM
		///	 range="7" //0x8000
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridVariableByteMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor for one byte with units and range codes, and registers it
            // for the cell. It differs from ParseGridVariableWordMon only in the selector
            // attribute and the class built.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string byteno = element.GetAttribute("byteno");		//byteNo
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                string units = element.GetAttribute("units");		//units
                string range = element.GetAttribute("range");		//range
                // Seven attributes are required.
                if (keyname.Equals("") || commandky.Equals("") || byteno.Equals("")
                     || row.Equals("") || col.Equals("") || units.Equals("") || range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // Row, col, byte, units and range are converted in that order. The first failure
                // goes to the catch.
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intByte = System.Convert.ToInt32(byteno);
                int intUnits = System.Convert.ToInt32(units);
                int intRange = System.Convert.ToInt32(range);


                // Remap happens after all conversions.
                commandky = commandkyAddressChange(commandky);

                synthesisObject
                    = new GridByteVariableMonitorViewLogicImpl(commandky, intByte, dataMan, intRow, intCol, intUnits, intRange);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // Cell key.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridMonitorValueStringViewLogic 
		///	 keyname="MonGdUserName1"
		///	 row="1" col="2" 
		///	 commandky="RIN-%c1MON-FEC*4,RIN-%c1MON-FEC*3,RIN-%c1MON-FEC*2,RIN-%c1MON-FEC,RIN-%c1MON-REV,RIN-%c1MON-REV"
		///	 maskstr="EtEx#B000&EU=*.nc#BF00#&" />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridValueStringMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor that formats its value with an optional mask string, and
            // registers it for the cell.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                // maskstr is not in the required check. When it is missing, GetAttribute returns
                // an empty string, which is passed on as is.
                string maskstr = element.GetAttribute("maskstr");		//maskstr
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // row="1" and col="2" give the key "1-2".
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                // The whole comma-separated key list is remapped as one string.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridMonitorValueStringViewLogicImpl(commandky, dataMan, intRow, intCol, maskstr);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridVariableWordStringMonitorViewLogic
		///	 keyname="Grid_Str_VrefGain0"
		///	 row="3" 
		///	 col="1" 
		///	 commandky="RIN-%c1MON-OPG"
		///	 maskstr="StWord!%d&.##"	//マスク文字列
		///	 wordno="0"
		///	 units="5"	//単位指定
        ///  range="7"	//レンジ
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridVariableWordStringMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor for one word with units, range and an optional mask
            // string, and registers it for the cell.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                string commandky = element.GetAttribute("commandky");
                string wordno = element.GetAttribute("wordno");	//indexNo
                string maskstr = element.GetAttribute("maskstr");	//maskstr
                string units = element.GetAttribute("units");	//units
                string range = element.GetAttribute("range");	//range
                // maskstr is the only attribute read here that is not required.
                if (keyname.Equals("") || row.Equals("") || col.Equals("") || commandky.Equals("") || wordno.Equals("")
                     || units.Equals("") || range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                // wordno becomes intIndex. units and range are converted after it.
                int intIndex = System.Convert.ToInt32(wordno);
                int intUnits = System.Convert.ToInt32(units);
                int intRange = System.Convert.ToInt32(range);
                // Bank remap.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridVariableWordStringMonitorViewLogicImpl(commandky, intIndex, dataMan, intRow, intCol, maskstr, intUnits, intRange);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // With row="3" and col="1", the key is "3-1".
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }


		/// <summary>
		///	<GridByteStringMonitorViewLogic
		///	 keyname="Grid_Str_VibBand0"
		///	 commandky="RIN-%c1GMON-VBB"
		///	 byteno="1e"
		///	 row="1"
		///	 col="1"
		///	 maskstr="StByte!.##/V&" //マスク文字
		///	 />
		/// <summary>
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
        /// <returns></returns>
        public override bool ParseGridByteStringMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a grid cell monitor for one byte with an optional mask string, and registers
            // it for the cell.
            try
            {
                string keyname = element.GetAttribute("keyname");
                string commandky = element.GetAttribute("commandky");
                string byteno = element.GetAttribute("byteno");		//byteNo
                string row = element.GetAttribute("row");		//row
                string col = element.GetAttribute("col");		//col
                string maskstr = element.GetAttribute("maskstr");		//maskstr
                // maskstr is left out of this check, so an element without it is accepted with an
                // empty mask.
                if (keyname.Equals("") || commandky.Equals("") || byteno.Equals("")
                     || row.Equals("") || col.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // Row, col and byte are converted in that order.
                int intRow = System.Convert.ToInt32(row);
                int intCol = System.Convert.ToInt32(col);
                int intByte = System.Convert.ToInt32(byteno);
                // Remapped key.
                commandky = commandkyAddressChange(commandky);
                synthesisObject
                    = new GridByteStringMonitorViewLogicImpl(commandky, intByte, dataMan, intRow, intCol, maskstr);
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                // Cell key.
                string key = intRow + "-" + intCol;
                bool result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IInitializeLogic)synthesisObject);
                // Initialize registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                result = ((MEXE02CommonLib.IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(
                                            keyname,
                                            key,
                                            (MEXE02CommonLib.IUpdateLogic)synthesisObject);
                // Update registration failure.
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    return false;
                }
                return result;
            }
            catch
            {
                // Any exception maps to 864.
                SetLastError(864);
                return false;
            }
        }

		/// <summary>
		/// <Bank
		///	 value="12"	//指定Bank
		///	 commandky="RIN-" //置換対象文字（先頭）
		/// />
		/// <param name="element"></param>
		/// <param name="vdataMan"></param>
		/// <param name="dataMan"></param>
		/// <returns></returns>
		public virtual bool ParseBank(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
		{
			// Reads a Bank element and stores the bank offset and prefix used by every later
			// commandkyAddressChange call on this instance. It registers nothing, and it never
			// uses vdataMan or dataMan.
			try
			{
				string value = element.GetAttribute("value");
				string commandky = element.GetAttribute("commandky");
				// Both value and commandky are required. A failure here leaves any earlier bank
				// untouched.
				if (value.Equals("") || commandky.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				//Bank計算（数値）
				string tmp = value + "0000";
				// value has four "0" characters appended before Int32ParseHex converts it, so "12"
				// becomes the text "120000". If the conversion throws, the catch reports 864, and
				// neither field changes.
				bank = Int32ParseHex(tmp);
				// Assigned only after bank has been computed, so the pair is updated together. A
				// later Bank element replaces both values, and nothing shown here resets
				// bankCommand to null.
				bankCommand = commandky;
				// Success only stores state. Elements parsed before this call keep their original
				// keys.
				return true;
			}
			catch
			{
				// Conversion failure maps to 864.
				SetLastError(864);
				return false;
			}
		}

		/// <summary>
		/// コマンドキー置換
		/// </summary>
		/// <param name="cmdky"></param>
		/// <returns></returns>
		private string commandkyAddressChange(string cmdky)
		{
		    // Remaps only keys that begin with bankCommand. The prefix is cut off, the rest is
		    // parsed with Int32.Parse, bank is added, and the prefix is put back in front of the
		    // sum. With bankCommand "RIN-" and bank 100, "RIN-5" becomes "RIN-105", while
		    // "MON-IN00" is returned unchanged.
		    if (bankCommand != null)
		    {
		        // IndexOf == 0 means the key starts with the prefix. A match further inside the
		        // key does not count.
		        if (cmdky.IndexOf(bankCommand) == 0)
		        {
		            string cmdkyChange = cmdky.Remove(0, bankCommand.Length);
		            // The remainder must be plain integer text. "RIN-%c1MON-OPD" leaves
		            // "%c1MON-OPD", which throws FormatException; the calling Parse method catches
		            // it as 864.
		            int comand = bank + Int32.Parse(cmdkyChange);

		            // The sum is written with default integer formatting, so leading zeros
		            // disappear: "RIN-0005" with bank 100 becomes "RIN-105".
		            cmdky = bankCommand + comand;
		        }
		    }
		    // Returns the original string when no bank is set or the prefix does not match.
		    return cmdky;
		}

        /// <summary>
        /// Turns a local code into the value stored in lastError by adding two fixed constants,
        /// 462094336 in total. For example, 290 becomes 462094626 and 864 becomes 462095200.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 59441152;
        }
        private void SetLastError(int errorCode)
        {
            // This is the only place in this class that applies the offset. Codes copied from
            // vdataMan.LastError or from MonitorViewLogic3Impl.LastError bypass it.
            lastError = GetLastError(errorCode);
        }
    }
}
