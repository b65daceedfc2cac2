/*
 * Builds the streaming monitor's object graph from an XML definition and stores it on a shared
 * document. Parse first stores fresh managers in the document and then hands the tree to the base
 * parser, which reaches the handlers mapped to element names in the constructor. Each handler
 * reads attributes, builds one object, and either stores it in the document by key or adds it to
 * the container held in synthesisObject. Handlers look up objects made by earlier elements, so
 * element order matters, and a StreamingViewManager assembled from everything stored becomes the
 * result.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;
using BitmapResourceLib;

namespace Streaming
{
    /// <summary>
    /// Parser for the streaming view definition. SetDocument must be called before Parse, because
    /// every handler reads and writes objects through the document field.
    /// </summary>
    public class StreamingViewManagerParser : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// Shared property store set by SetDocument. Handlers pass objects to each other through
        /// its string-keyed properties rather than through fields, so a later element finds an
        /// earlier element's object by key.
        /// </summary>
        private IDocument doc;

        /// <summary>
        /// Maps each XML element name, written here in lower case, to its handler. Container
        /// handlers save synthesisObject, point it at their new object while their children are
        /// handled, and restore it afterwards, so XML nesting decides which container an item lands
        /// in. The channel and signal elements only group their children and map to ParseVoid.
        /// </summary>
        public StreamingViewManagerParser()
        {
            parseElementTable.Add("staticresource", new ParseElement(ParseStaticResource));
            parseElementTable.Add("dynamicresource", new ParseElement(ParseDynamicResource));
            parseElementTable.Add("address", new ParseElement(ParseAddress));
            parseElementTable.Add("addressset", new ParseElement(ParseAddressset));
            parseElementTable.Add("analogsignal", new ParseElement(ParseAnalogSignal));
            parseElementTable.Add("digitalsignal", new ParseElement(ParseDigitalSignal));
            parseElementTable.Add("scale", new ParseElement(ParseScale));
            parseElementTable.Add("scaleitem", new ParseElement(ParseScaleItem));

            parseElementTable.Add("time", new ParseElement(ParseTime));

            parseElementTable.Add("analogchannel", new ParseElement(ParseAnalogChannel));
            parseElementTable.Add("digitalchannel", new ParseElement(ParseDigitalChannel));
            parseElementTable.Add("timescale", new ParseElement(ParseTimescale));
            parseElementTable.Add("timescaleitem", new ParseElement(ParseTimescaleItem));
            parseElementTable.Add("triggers", new ParseElement(ParseTriggers));
            parseElementTable.Add("trigger", new ParseElement(ParseTrigger));
            parseElementTable.Add("edgecollection", new ParseElement(ParseEdgeCollection));
            parseElementTable.Add("upedge", new ParseElement(ParseUpEdge));
            parseElementTable.Add("downedge", new ParseElement(ParseDownEdge));
            parseElementTable.Add("updownedge", new ParseElement(ParseUpDownEdge));
            parseElementTable.Add("digitalupedge", new ParseElement(ParseDigitalUpEdge));
            parseElementTable.Add("digitaldownedge", new ParseElement(ParseDigitalDownEdge));
            parseElementTable.Add("digitalupdownedge", new ParseElement(ParseDigitalUpDownEdge));
            parseElementTable.Add("triggermode", new ParseElement(ParseTriggerMode));
            parseElementTable.Add("automode", new ParseElement(ParseAutoMode));
            parseElementTable.Add("normalmode", new ParseElement(ParseNormalMode));
            parseElementTable.Add("singlemode", new ParseElement(ParseSingleMode));
            parseElementTable.Add("singlestopmode", new ParseElement(ParseSingleStopMode));
            parseElementTable.Add("triggerposition", new ParseElement(ParseTriggerPosition));
            parseElementTable.Add("model", new ParseElement(ParseModel));
            parseElementTable.Add("samplingfrequency", new ParseElement(ParseSamplingFrequency));
            parseElementTable.Add("streamcommand", new ParseElement(ParseStreamCommand));
            parseElementTable.Add("setupcommand", new ParseElement(ParseSetupCommand));
            parseElementTable.Add("controlcommand", new ParseElement(ParseControlCommand));

            parseElementTable.Add("channel", new ParseElement(ParseVoid));
            parseElementTable.Add("signal", new ParseElement(ParseVoid));

            parseElementTable.Add("mongon", new ParseElement(ParseMongon));
            parseElementTable.Add("image", new ParseElement(ParseImage));
            parseElementTable.Add("location", new ParseElement(ParseLocation));
            parseElementTable.Add("channellocation", new ParseElement(ParseChannelLocation));
        }

        #region IDocumentSetter メンバ

        /// <summary>
        /// Stores the document that every handler uses and copies its XML root path into the
        /// inherited xmlRootPath.
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region IParser2 Members

        /// <summary>
        /// Returns whatever synthesisObject holds at the moment of the call. After a successful
        /// Parse that is the StreamingViewManager built at its end.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// パース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            // Fresh managers are stored in the document before the tree is walked, because child
            // handlers fetch them by these exact keys. Each call to Parse replaces the previous
            // set.
            ScaleManager scaleManager = new ScaleManager();
            doc.SetProperty("ScaleManager", scaleManager);

            SignalManager signalManager = new SignalManager();
            doc.SetProperty("SignalManager", signalManager);

            ChannelManager channelManager = new ChannelManager();
            doc.SetProperty("ChannelManager", channelManager);

            TimeManager timeManager = new TimeManager();
            doc.SetProperty("TimeManager", timeManager);

            // ParseModel later asks this manager for the load named BasicLoad, so that load is
            // added here rather than taken from the XML.
            LoadManager loadManager = new LoadManager();
            loadManager.Add(new Load("BasicLoad"));
            doc.SetProperty("LoadManager", loadManager);

            RecordManager recordManager = new RecordManager(new FileSize(2147483648));
            doc.SetProperty("RecordManager", recordManager);

            // LocalStorage wraps this same RecordManager instance. Every trigger manager, channel,
            // time and model that receives LocalStorage therefore works against it.
            LocalStorage localStorage = new LocalStorage(recordManager);
            doc.SetProperty("LocalStorage", localStorage);

            // Built only after all the properties above are in the document.
            util = new ParserUtil(doc);

            // If handling of the tree reports failure, false is returned at once and no view
            // manager is built.
            if (!base.Parse(element))
            {
                return false;
            }

            // Reads every object back by key after the walk. The model, time scale, location
            // manager, trigger manager and dynamic resource table exist only if their elements
            // were present. An absent one comes back as null from the as cast and is passed on as
            // null.
            ScaleManager scman = doc.GetProperty("ScaleManager") as ScaleManager;
            SignalManager signalman = doc.GetProperty("SignalManager") as SignalManager;
            ChannelManager channelman = doc.GetProperty("ChannelManager") as ChannelManager;
            TimeManager timeman = doc.GetProperty("TimeManager") as TimeManager;
            StreamingModel model = doc.GetProperty("StreamingModel") as StreamingModel;
            TimeScale timeScale = doc.GetProperty("TimeScale") as TimeScale;
            LoadManager loadman = doc.GetProperty("LoadManager") as LoadManager;
            WaveLocationManager locman = doc.GetProperty("WaveLocationManager") as WaveLocationManager;
            RecordManager recordman = doc.GetProperty("RecordManager") as RecordManager;
            DynamicResourceTable resourceTable = doc.GetProperty("DynamicResource") as DynamicResourceTable;

            TriggerManager triggerManager = doc.GetProperty("TriggerManager") as TriggerManager;

            // Read from the same RecordManager key as recordman, so both constructor arguments
            // receive the same instance.
            RecordManager storedRecordManager = doc.GetProperty("RecordManager") as RecordManager;

            StreamingViewManager vman =
                new StreamingViewManager("MonitorStreamingViewManager", channelman, signalman, scman, timeman, model, timeScale,
                loadman, locman, resourceTable, recordman, triggerManager, storedRecordManager, doc);

            // Stored under the same name twice: once as a view manager of the document and once as
            // an ordinary property.
            doc.AddViewManager(vman.ViewManagerName, vman);
            doc.SetProperty(vman.ViewManagerName, vman);

            // Makes the view manager the object that GetParseSynsesisObject reports.
            synthesisObject = vman;

            return true;
        }

        /// <summary>
        /// Grouping elements carry no data of their own; only their children are handled.
        /// </summary>
        private bool ParseVoid(XmlElement element)
        {
            return base.Parse(element);
        }

        /// <summary>
        /// Reads maxstep before maxdiv, but passes maxdiv first to the constructor. A missing
        /// attribute gives an empty string, so int.Parse throws, and the exception escapes Parse
        /// rather than becoming a false result.
        /// </summary>
        private bool ParseLocation(XmlElement element)
        {
            string maxStepStr = GetXmlAttribute(element, "maxstep");

            WaveLocationManager man = new WaveLocationManager(
                int.Parse(GetXmlAttribute(element, "maxdiv")),
                int.Parse(maxStepStr));
            doc.SetProperty("WaveLocationManager", man);

            return base.Parse(element);
        }

        /// <summary>
        /// Uses the WaveLocationManager stored by a location element, which must come first. Note
        /// that step is passed before div to MakeLocation. The result is filed under key so that
        /// channels can refer to it through defaultlocationref.
        /// </summary>
        private bool ParseChannelLocation(XmlElement element)
        {
            WaveLocationManager man = doc.GetProperty("WaveLocationManager") as WaveLocationManager;

            string key = GetXmlAttribute(element, "key");
            string div = GetXmlAttribute(element, "div");
            string step = GetXmlAttribute(element, "step");

            WaveLocation location = man.MakeLocation(int.Parse(step), int.Parse(div));
            man.AddLocation(key, location);

            return base.Parse(element);
        }

        /// <summary>
        /// Creates the trigger manager from the trigger mode and position stored under the keys
        /// given in modekey and positionkey. Matching triggermode and triggerposition elements must
        /// therefore appear earlier. The manager is stored before the children run, so ParseTrigger
        /// can add to it.
        /// </summary>
        private bool ParseTriggers(XmlElement element)
        {
            string modeKey = GetXmlAttribute(element, "modekey");
            string positionKey = GetXmlAttribute(element, "positionkey");

            TriggerMode mode = doc.GetProperty(modeKey) as TriggerMode;
            TriggerPosition position = doc.GetProperty(positionKey) as TriggerPosition;
            LocalStorage localStorage = doc.GetProperty("LocalStorage") as LocalStorage;

            TriggerManager man = new TriggerManager(mode, position, localStorage);
            doc.SetProperty("TriggerManager", man);

            return base.Parse(element);
        }

        /// <summary>
        /// Builds a trigger from the edge collection already stored under the key given in edges,
        /// and adds it to the trigger manager. The trigger is made the current container while its
        /// children are handled, and a false result from them is returned at once.
        /// </summary>
        private bool ParseTrigger(XmlElement element)
        {
            string key = GetXmlAttribute(element, "key");
            string label = GetXmlAttribute(element, "name");
            string edgeKey = GetXmlAttribute(element, "edges");

            TriggerEdgeCollection edges = doc.GetProperty(edgeKey) as TriggerEdgeCollection; 
            Trigger trigger = new Trigger(key, label, edges);

            (doc.GetProperty("TriggerManager") as TriggerManager).AddTrigger(trigger);
            
            object save = synthesisObject;
            synthesisObject = trigger;

            if (!base.Parse(element))
            {
                return false;
            }

            synthesisObject = save;

            return true;
        }

        /// <summary>
        /// Stores a position under its own key for ParseTriggers to fetch. The constructor order is
        /// step, div, maxstep, maxdiv, which differs from the order the attributes are read.
        /// </summary>
        private bool ParseTriggerPosition(XmlElement element)
        {
            string key = GetXmlAttribute(element, "key");
            string divStr = GetXmlAttribute(element, "div");
            string stepStr = GetXmlAttribute(element, "step");
            string maxDivStr = GetXmlAttribute(element, "maxdiv");
            string maxStepStr = GetXmlAttribute(element, "maxstep");

            TriggerPosition position = new TriggerPosition(
                int.Parse(stepStr),
                int.Parse(divStr),
                int.Parse(maxStepStr),
                int.Parse(maxDivStr));
            doc.SetProperty(key, position);

            return base.Parse(element);
        }

        /// <summary>
        /// Stores the collection under its key before its children run. Edge elements nested inside
        /// add to it through synthesisObject, and a trigger element can later fetch it by the same
        /// key.
        /// </summary>
        private bool ParseEdgeCollection(XmlElement element)
        {
            string key = GetXmlAttribute(element, "key");

            TriggerEdgeCollection collection= new TriggerEdgeCollection(key);
            doc.SetProperty(key, collection);

            object save = synthesisObject;
            synthesisObject = collection;
            
            if (!base.Parse(element))
            {
                return false;
            }

            synthesisObject = save;

            return true;
        }

        /// <summary>
        /// Every edge handler has this shape. It must be nested in an edgecollection, since outside
        /// one the as cast yields null and Add throws. It creates its edge type and wraps it in an
        /// item labelled by name. The default attribute is read with Boolean.TryParse, which
        /// accepts true or false in any letter case. A missing attribute (an empty string) or any
        /// other text leaves the item unselected.
        /// </summary>
        private bool ParseUpEdge(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            TriggerUpEdge edge = new TriggerUpEdge();

            string isSelectedStr = GetXmlAttribute(element, "default");

            TriggerEdgeItem item = null;

            bool isSelected;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerEdgeItem(name, edge, isSelected);
            }
            else
            {
                item = new TriggerEdgeItem(name, edge, false);
            }

            (synthesisObject as TriggerEdgeCollection).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseUpEdge, using the digital up-edge type.
        /// </summary>
        private bool ParseDigitalUpEdge(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            TriggerUpEdgeDigital edge = new TriggerUpEdgeDigital();

            string isSelectedStr = GetXmlAttribute(element, "default");

            TriggerEdgeItem item = null;

            bool isSelected;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerEdgeItem(name, edge, isSelected);
            }
            else
            {
                item = new TriggerEdgeItem(name, edge, false);
            }

            (synthesisObject as TriggerEdgeCollection).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseUpEdge, using the down-edge type.
        /// </summary>
        private bool ParseDownEdge(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            TriggerDownEdge edge = new TriggerDownEdge();

            string isSelectedStr = GetXmlAttribute(element, "default");

            TriggerEdgeItem item = null;

            bool isSelected;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerEdgeItem(name, edge, isSelected);
            }
            else
            {
                item = new TriggerEdgeItem(name, edge, false);
            }

            (synthesisObject as TriggerEdgeCollection).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseUpEdge, using the digital down-edge type.
        /// </summary>
        private bool ParseDigitalDownEdge(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            TriggerDownEdgeDigital edge = new TriggerDownEdgeDigital();

            string isSelectedStr = GetXmlAttribute(element, "default");

            TriggerEdgeItem item = null;

            bool isSelected;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerEdgeItem(name, edge, isSelected);
            }
            else
            {
                item = new TriggerEdgeItem(name, edge, false);
            }

            (synthesisObject as TriggerEdgeCollection).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseUpEdge, using the edge type for both directions.
        /// </summary>
        private bool ParseUpDownEdge(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            TriggerUpDownEdge edge = new TriggerUpDownEdge();

            string isSelectedStr = GetXmlAttribute(element, "default");

            TriggerEdgeItem item = null;

            bool isSelected;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerEdgeItem(name, edge, isSelected);
            }
            else
            {
                item = new TriggerEdgeItem(name, edge, false);
            }

            (synthesisObject as TriggerEdgeCollection).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseUpEdge, using the digital edge type for both directions.
        /// </summary>
        private bool ParseDigitalUpDownEdge(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            TriggerUpDownEdgeDigital edge = new TriggerUpDownEdgeDigital();

            string isSelectedStr = GetXmlAttribute(element, "default");

            TriggerEdgeItem item = null;

            bool isSelected;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerEdgeItem(name, edge, isSelected);
            }
            else
            {
                item = new TriggerEdgeItem(name, edge, false);
            }

            (synthesisObject as TriggerEdgeCollection).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Stores an empty mode set under its key, where ParseTriggers later fetches it. It is also
        /// made the container for the mode elements nested inside.
        /// </summary>
        private bool ParseTriggerMode(XmlElement element)
        {
            string key = GetXmlAttribute(element, "key");

            TriggerMode triggerMode = new TriggerMode();
            doc.SetProperty(key, triggerMode);

            object save = synthesisObject;

            synthesisObject = triggerMode;

            if (!base.Parse(element))
            {
                return false;
            }
            synthesisObject = save;
            return true;
        }

        /// <summary>
        /// Like the edge handlers, but the element must be nested in triggermode. The default
        /// attribute falls back to false when it is missing or is not true or false.
        /// </summary>
        private bool ParseAutoMode(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            AutoMode mode = new AutoMode();

            string isSelectedStr = GetXmlAttribute(element, "default");

            bool isSelected;

            TriggerModeItem item = null;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerModeItem(name, mode, isSelected);
            }
            else
            {
                item = new TriggerModeItem(name, mode, false);
            }

            (synthesisObject as TriggerMode).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseAutoMode, using the normal mode.
        /// </summary>
        private bool ParseNormalMode(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            NormalMode mode = new NormalMode();

            string isSelectedStr = GetXmlAttribute(element, "default");

            bool isSelected;
            TriggerModeItem item = null;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerModeItem(name, mode, isSelected);
            }
            else
            {
                item = new TriggerModeItem(name, mode, false);
            }

            (synthesisObject as TriggerMode).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseAutoMode, using the single mode.
        /// </summary>
        private bool ParseSingleMode(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            SingleMode mode = new SingleMode();

            string isSelectedStr = GetXmlAttribute(element, "default");

            bool isSelected;
            TriggerModeItem item = null;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerModeItem(name, mode, isSelected);
            }
            else
            {
                item = new TriggerModeItem(name, mode, false);
            }

            (synthesisObject as TriggerMode).Add(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseAutoMode, using the single-stop mode.
        /// </summary>
        private bool ParseSingleStopMode(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            SingleStopMode mode = new SingleStopMode();

            string isSelectedStr = GetXmlAttribute(element, "default");

            bool isSelected;
            TriggerModeItem item = null;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TriggerModeItem(name, mode, isSelected);
            }
            else
            {
                item = new TriggerModeItem(name, mode, false);
            }

            (synthesisObject as TriggerMode).Add(item);

            return base.Parse(element);
        }

        private bool ParseTimescale(XmlElement element)
        {
            object save = synthesisObject;

            // The assignment inside the call both stores the new scale under TimeScale and makes
            // it the container for nested timescaleitem elements.
            doc.SetProperty("TimeScale", synthesisObject = new TimeScale());

            if (!base.Parse(element))
            {
                return false;
            }

            synthesisObject = save;

            return true;
        }

        /// <summary>
        /// The millisecond attribute must be an integer string, or int.Parse throws. The default
        /// attribute follows the same true-or-false fallback as the edge items.
        /// </summary>
        private bool ParseTimescaleItem(XmlElement element)
        {
            string name = GetXmlAttribute(element, "name");
            string unit = GetXmlAttribute(element, "unit");
            string millisecondStr = GetXmlAttribute(element, "millisecond");
            string isSelectedStr = GetXmlAttribute(element, "default");

            bool isSelected;
            TimeScaleItem item = null;

            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new TimeScaleItem(name, int.Parse(millisecondStr), unit, isSelected);
            }
            else
            {
                item = new TimeScaleItem(name, int.Parse(millisecondStr), unit, false);
            }

            (synthesisObject as TimeScale).AddTimeScaleItem(item);

            return base.Parse(element);
        }

        /// <summary>
        /// Valid only inside a model element, where synthesisObject is the StreamingModel. It
        /// passes the address key and an integer default value to the model.
        /// </summary>
        private bool ParseSamplingFrequency(XmlElement element)
        {
            string addressKey = GetXmlAttribute(element, "addresskey");
            string defaultValueStr = GetXmlAttribute(element, "defaultvalue");

            (synthesisObject as StreamingModel).SetSamplingFrequencyInfo(addressKey, int.Parse(defaultValueStr));

            return base.Parse(element);
        }

        /// <summary>
        /// Builds the streaming model from managers already in the document. The trigger manager
        /// must exist, so triggers come before model, and a time element with key BasicTime must
        /// already have been added. A new WaveDataProcessor combines the channel and time managers,
        /// the trigger manager, BasicLoad and LocalStorage. The model then becomes the container
        /// for the command and samplingfrequency elements nested inside.
        /// </summary>
        private bool ParseModel(XmlElement element)
        {
            object save = synthesisObject;

            ProtocolManager2Impl protocolManager = doc.GetProperty("ProtocolManager") as ProtocolManager2Impl;
            ChannelManager cman = doc.GetProperty("ChannelManager") as ChannelManager;
            LoadManager loadman = doc.GetProperty("LoadManager") as LoadManager;
            TimeManager timeman = doc.GetProperty("TimeManager") as TimeManager;
            Time time = timeman.GetTime("BasicTime");
            Load load = loadman.GetLoad("BasicLoad");
            LocalStorage localStorage = doc.GetProperty("LocalStorage") as LocalStorage;
            TriggerManager triggerman = doc.GetProperty("TriggerManager") as TriggerManager;
            RecordManager recordman = doc.GetProperty("RecordManager") as RecordManager;
            // Whatever the document holds under this key is passed on; nothing in this parser
            // stores it.
            BasicDataManager managerTop = doc.GetProperty("MonitorStreamingTopDataManager") as BasicDataManager; 
            synthesisObject = new StreamingModel(protocolManager, new WaveDataProcessor(cman, timeman, triggerman, load, localStorage), cman,
                triggerman, managerTop, recordman);
            doc.SetProperty("StreamingModel", synthesisObject);

            if (!base.Parse(element))
            {
                return false;
            }

            synthesisObject = save;

            return true;
        }

        /// <summary>
        /// Builds a write command whose address map holds every key from addresslist, where any
        /// item may be a {key} reference. It registers the command with the protocol manager under
        /// key and hands that key to the model as a one-element array. Every command handler sets
        /// the protocol version to V2 before registering.
        /// </summary>
        private bool ParseSetupCommand(XmlElement element)
        {
            string key = GetXmlAttribute(element, "key");
            string[] addresskeys = GetXmlAttributeList(element, "addresslist", '|');

            // Setup, control and stream commands each use a different packet formatter, and each
            // formatter is given its own code.
            CommandData2 setupCommand = new CommandData2(new FullAddressWritePacketFormatterImpl(0x83));
            foreach (string addresskey in addresskeys)
            {
                setupCommand.AddAddressMapKey(addresskey);
            }

            ProtocolManager2Impl pmanager = doc.GetProperty("ProtocolManager") as ProtocolManager2Impl;
            pmanager.ProtocolVersion = "V2";

            pmanager.AddCommandData(key, setupCommand);

            (synthesisObject as StreamingModel).SetSetupCommand(new string[] { key});


            return base.Parse(element);
        }

        /// <summary>
        /// Same pattern as ParseSetupCommand, but with one address and a single-write formatter.
        /// </summary>
        private bool ParseControlCommand(XmlElement element)
        {
            string key = GetXmlAttribute(element, "key");
            string addresskey = GetXmlAttribute(element, "address");
            CommandData2 controlCommand = new CommandData2(new SingleWritePacketFormatterImpl(0x81));
            controlCommand.AddAddressMapKey(addresskey);

            ProtocolManager2Impl pmanager = doc.GetProperty("ProtocolManager") as ProtocolManager2Impl;
            pmanager.ProtocolVersion = "V2";
            
            pmanager.AddCommandData(key, controlCommand);

            (synthesisObject as StreamingModel).SetControlCommand(new string[] { key});

            return base.Parse(element);
        }

        /// <summary>
        /// Splits the streaming read into as many read commands as needed and registers them under
        /// commandkeyheader followed by a running number. The model receives all of their keys.
        /// Must be nested in model.
        /// </summary>
        private bool ParseStreamCommand(XmlElement element)
        {
            string basetimeKey = GetXmlAttribute(element, "basetimeaddress");
            string stateKey = GetXmlAttribute(element, "stateaddress");
            string commandKeyHeader = GetXmlAttribute(element, "commandkeyheader");
            // Both lists are split on '|'. An item written as {key} is replaced by its
            // static-resource value, which may itself hold several '|'-separated keys.
            string[] channelKeys = GetXmlAttributeList(element, "channelsref", '|');
            string[] splitedAddressListRefStr = GetXmlAttributeList(element, "addresslistref", '|');
            
            // Splits each reference again, so each reference becomes an array with one key per
            // time index.
            IEnumerable<string[]> splitAddressKeys = from keys in splitedAddressListRefStr select keys.Split('|');

            // Transposes the references into one row per time index. For example, with {A} = a0|a1
            // and {B} = b0|b1, the rows are [a0, b0] and [a1, b1]. The row count comes from the
            // first reference, so every other reference needs at least that many entries, or
            // keys[i] throws.
            var addressListRefs =
                from i in Enumerable.Range(0, splitAddressKeys.First().Count())
                select (from keys in splitAddressKeys select keys[i]).ToArray();

            var addressListRefsList = addressListRefs.ToList();

            string timeName = GetXmlAttribute(element, "timeref");

            ProtocolManager2Impl pmanager = doc.GetProperty("ProtocolManager") as ProtocolManager2Impl;
            TimeManager timeManager = doc.GetProperty("TimeManager") as TimeManager;

            ChannelManager chman = doc.GetProperty("ChannelManager") as ChannelManager;

            // This is a deferred query. It is re-run for every index below, calling
            // GetChannelAddressKeys once per channel each time.
            var chAddressPairs = (from key in channelKeys select new { key, addresses = chman.GetChannelAddressKeys(key) });

            // The number of time addresses sets how many rows exist. The channel address arrays
            // and the address-list rows are indexed by the same position, so each must be at least
            // this long.
            string[] timeaddresses =  timeManager.GetTimeAddressKey(timeName);

            pmanager.ProtocolVersion = "V2";
            // Makes one StreamKeyItem per time index i. Each holds that index's time key and, for
            // every channel, the channel's i-th address key.
            var streamKeyItems = Enumerable.Range(0, timeaddresses.Length).Select(i =>
            {
                StreamKeyItem streamKeyItem = new StreamKeyItem(i);
                streamKeyItem.SetTimeKey(timeaddresses[i]);
                foreach (var pair in chAddressPairs)
                {
                    streamKeyItem.AddKey(pair.key, pair.addresses[i]);
                }
                return streamKeyItem;
            }).ToList();

            var maxNumberOfAddress = 63;
            var addressNumber = addressListRefsList.Sum(keys => keys.Count());
            var minNumber = Enumerable.Count(splitAddressKeys);
            // Rows per command are 63 divided by the number of address-list references, using
            // integer division. For example, 2 references give 31 rows.
            int minPacketNumber = maxNumberOfAddress / minNumber;

            List<StreamingCommandData> commandDatas = new List<StreamingCommandData>();

            int startPos = 0;
            int keyCount = 0;
            // Cuts the rows into consecutive chunks of at most minPacketNumber rows. For example,
            // 70 time addresses with 2 references give chunks of 31, 31 and 8 rows, keyed with the
            // header followed by 0, 1 and 2.
            while(startPos < timeaddresses.Length)
            {
                int residue = timeaddresses.Length - startPos;
                int packetNumber = Math.Min(residue, minPacketNumber);
                StreamingCommandData commandData
                    = new StreamingCommandData(commandKeyHeader + keyCount++, new FullAddressReadPacketFormatterImpl(0x82));
                commandDatas.Add(commandData);

                // Each address map is ordered as the base-time key, then each row's address keys
                // in row order, then the state key. A full 31-row chunk with 2 references
                // therefore holds 64 keys.
                commandData.AddAddressMapKey(basetimeKey);
                for(int i = 0; i < packetNumber; i++)
                {
                    // The row index is offset by startPos, so each chunk continues where the
                    // previous one stopped.
                    commandData.AddStreamKeyItem(streamKeyItems[i + startPos]);

                    foreach(string addresskey in addressListRefsList[i + startPos])
                    {
                        commandData.AddAddressMapKey(addresskey);
                    }
                }
                commandData.AddAddressMapKey(stateKey);

                startPos += packetNumber;
            }

            // Commands are registered only after all have been built, under the same keys that are
            // then handed to the model.
            foreach(StreamingCommandData command in commandDatas)
            {
                pmanager.AddCommandData(command.Key, command);
            }

            IEnumerable<string> names = from command in commandDatas select command.Key;
            (synthesisObject as StreamingModel).SetStreamCommand(names.ToArray());

            return base.Parse(element);
        }

        /// <summary>
        /// Adds the scale to the scale manager at once, so signals can find it through scaleref. It
        /// also becomes the container for nested scaleitem elements.
        /// </summary>
        private bool ParseScale(XmlElement element)
        {
            string key = GetXmlAttribute(element, "key");

            object save = synthesisObject;

            SignalScale scale = new SignalScale(key);

            (doc.GetProperty("ScaleManager") as ScaleManager).AddScale(scale);

            synthesisObject = scale;

            if (!base.Parse(element))
            {
                return false;
            }

            synthesisObject = save;

            return true;
        }

        /// <summary>
        /// The value attribute is parsed as a decimal, so a missing or malformed value throws
        /// before the item is made. The default attribute falls back to false.
        /// </summary>
        private bool ParseScaleItem(XmlElement element)
        {
            string text = GetXmlAttribute(element, "text");
            string valueStr = GetXmlAttribute(element, "value");
            string isSelectedStr = GetXmlAttribute(element, "default");

            ScaleItem item = null;
            decimal value = decimal.Parse(valueStr);
            bool isSelected = false;
            if (Boolean.TryParse(isSelectedStr, out isSelected))
            {
                item = new ScaleItem(text, value,isSelected);
            }
            else
            {
                item = new ScaleItem(text, value, false);
            }

            (synthesisObject as SignalScale).AddScaleItem(item);
            return base.Parse(element);
        }

        /// <summary>
        /// Builds an analog channel from earlier objects: the trigger named in trigger, the
        /// location named in defaultlocationref, the analog signal whose id is defaultsignalid, and
        /// the time keyed BasicTime. Triggers, locations, signals and that time must therefore be
        /// defined first. The datakeys attribute may be a single {key} reference that resolves to a
        /// '|'-separated list, which is then split.
        /// </summary>
        private bool ParseAnalogChannel(XmlElement element)
        {
            string channelNumStr = GetXmlAttribute(element, "channelnumber");
            string channelValStr = GetXmlAttribute(element, "channelvalue");
            string dataKeysStr = GetXmlAttribute(element, "datakeys");
            string signalSetKey = GetXmlAttribute(element, "signalsetkey");
            string defaultSignalIdStr = GetXmlAttribute(element, "defaultsignalid");
            string defaultLocationRef = GetXmlAttribute(element, "defaultlocationref");
            string label = GetXmlAttribute(element, "pointerlabel");
            string colorKey = GetXmlAttribute(element, "colorkey");
            string trigger = GetXmlAttribute(element, "trigger");

            Time timebase = (doc.GetProperty("TimeManager") as TimeManager).GetTime("BasicTime");
            ProtocolManager2Impl protman = doc.GetProperty("ProtocolManager") as ProtocolManager2Impl;
            SignalManager sigman = doc.GetProperty("SignalManager") as SignalManager;
            WaveLocationManager locman = doc.GetProperty("WaveLocationManager") as WaveLocationManager;
            ChannelManager chman = doc.GetProperty("ChannelManager") as ChannelManager;
            LocalStorage localStorage = doc.GetProperty("LocalStorage") as LocalStorage;
            Trigger trig = (doc.GetProperty("TriggerManager") as TriggerManager).GetTrigger(trigger);

            WaveLocation loc = locman.GetLocation(defaultLocationRef);
            Signal signal = sigman.GetSignal(SignalType.Analog, int.Parse(defaultSignalIdStr));

            AnalogChannel channel = new AnalogChannel(int.Parse(channelNumStr), int.Parse(channelValStr), dataKeysStr.Split('|'),
                signalSetKey, timebase, protman, signal, loc, sigman, label, colorKey, localStorage, trig);

            chman.AddChannel(channel);

            return base.Parse(element);
        }

        /// <summary>
        /// Same as ParseAnalogChannel, but it looks up a digital signal. It also reads bit, an
        /// integer passed between signalsetkey and the time base.
        /// </summary>
        private bool ParseDigitalChannel(XmlElement element)
        {
            string channelNumStr = GetXmlAttribute(element, "channelnumber");
            string channelValStr = GetXmlAttribute(element, "channelvalue");
            string dataKeysStr = GetXmlAttribute(element, "datakeys");
            string signalSetKey = GetXmlAttribute(element, "signalsetkey");
            string defaultSignalIdStr = GetXmlAttribute(element, "defaultsignalid");
            string defaultLocationRef = GetXmlAttribute(element, "defaultlocationref");
            string label = GetXmlAttribute(element, "pointerlabel");
            string bitStr = GetXmlAttribute(element, "bit");
            string colorKey = GetXmlAttribute(element, "colorkey");
            string trigger = GetXmlAttribute(element, "trigger");

            Time timebase = (doc.GetProperty("TimeManager") as TimeManager).GetTime("BasicTime");
            ProtocolManager2Impl protman = doc.GetProperty("ProtocolManager") as ProtocolManager2Impl;
            SignalManager sigman = doc.GetProperty("SignalManager") as SignalManager;
            WaveLocationManager locman = doc.GetProperty("WaveLocationManager") as WaveLocationManager;
            ChannelManager chman = doc.GetProperty("ChannelManager") as ChannelManager;
            LocalStorage localStorage = doc.GetProperty("LocalStorage") as LocalStorage;

            Trigger trig = (doc.GetProperty("TriggerManager") as TriggerManager).GetTrigger(trigger);

            WaveLocation loc = locman.GetLocation(defaultLocationRef);
            Signal signal = sigman.GetSignal(SignalType.Digital, int.Parse(defaultSignalIdStr));

            DigitalChannel channel = new DigitalChannel(int.Parse(channelNumStr), int.Parse(channelValStr), dataKeysStr.Split('|'),
                signalSetKey, int.Parse(bitStr), timebase, protman, signal, loc, sigman, label, colorKey, localStorage, trig);

            chman.AddChannel(channel);

            return base.Parse(element);
        }

        /// <summary>
        /// "staticresource" 要素をパースします
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool ParseStaticResource(XmlElement element)
        {
            // Created only when absent, so several staticresource elements share one dictionary.
            // It must exist before any {key} attribute is resolved.
            if (doc.GetProperty("StaticResource") == null)
            {
                doc.SetProperty("StaticResource", new Dictionary<string, string>());
            }

            return base.Parse(element);
        }

        /// <summary>
        /// "dynamicresource" 要素をパースします
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool ParseDynamicResource(XmlElement element)
        {
            // Likewise created only once, and stored under the key the table reports for itself.
            if (doc.GetProperty("DynamicResource") == null)
            {
                DynamicResourceTable table = new DynamicResourceTable("DynamicResource");
                doc.SetProperty(table.Key, table);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// "address" 要素をパースします
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool ParseAddress(XmlElement element)
        {
            // Reads the attributes raw, so definitions are taken literally and cannot refer to
            // other resources. Dictionary.Add throws on a repeated key.
            string key = element.GetAttribute("key");
            string addresskey = element.GetAttribute("addresskey");

            (doc.GetProperty("StaticResource") as Dictionary<string, string>).Add(key, addresskey);

            return base.Parse(element);
        }

        /// <summary>
        /// "addressset" 要素をパースします
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool ParseAddressset(XmlElement element)
        {
            // Stores the whole '|'-separated list as one string. Callers split it after
            // substitution.
            string key = element.GetAttribute("key");
            string addresskeys = element.GetAttribute("addresskeys");

            (doc.GetProperty("StaticResource") as Dictionary<string, string>).Add(key, addresskeys);

            return base.Parse(element);
        }

        /// <summary>
        /// "time" 要素をパースします
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool ParseTime(XmlElement element)
        {
            // The key attribute is read raw, while the other attributes may be {key} references.
            // The datakeys attribute is split on '|'. The time gets a fixed 1, 1 quantization and
            // is added to the TimeManager, where ParseModel and the channels look up the one keyed
            // BasicTime.
            string key = element.GetAttribute("key");
            string label = GetXmlAttribute(element, "label");

            string basetimekey = GetXmlAttribute(element, "basetimekey");
            string[] datakeyStrArray = GetXmlAttribute(element, "datakeys").Split('|');

            ProtocolManager2Impl protocolman = doc.GetProperty("ProtocolManager") as ProtocolManager2Impl;
            TimeManager manager = doc.GetProperty("TimeManager") as TimeManager;

            SignalQuantization qua = new SignalQuantization(1, 1);

            LocalStorage localStorage = doc.GetProperty("LocalStorage") as LocalStorage;

            Time t = new Time(key, basetimekey, datakeyStrArray, protocolman, qua, label, localStorage);

            manager.AddTime(t);

            return base.Parse(element);
        }

        /// <summary>
        /// Splits the raw attribute first and then resolves each item, so a {K} item becomes the
        /// stored string as one element even if that string contains the delimiter. For example,
        /// a|{K} with K mapped to x|y gives [a, x|y].
        /// </summary>
        private string[] GetXmlAttributeList(XmlElement element, string attributeName, char delimiter)
        {
            string[] values = element.GetAttribute(attributeName).Split(delimiter);
            List<string> ret = new List<string>();
            foreach(string value in values)
            {
                // A reference to a key that is not in the dictionary throws a plain Exception.
                if (value.StartsWith("{") && value.EndsWith("}"))
                {
                    Dictionary<string, string> _static = doc.GetProperty("StaticResource") as Dictionary<string, string>;

                    string key = value.Trim('{', '}');
                    if (_static.ContainsKey(key))
                    {
                        ret.Add(_static[key]);
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
                else
                {
                    ret.Add(value);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Returns the attribute text or, when it is wrapped in braces, the static-resource value
        /// for the inner key. A missing attribute gives an empty string, which is returned
        /// unchanged.
        /// </summary>
        private string GetXmlAttribute(XmlElement element, string attributeName)
        {
            string value = element.GetAttribute(attributeName);

            if (value.StartsWith("{") && value.EndsWith("}"))
            {
                Dictionary<string, string> _static = doc.GetProperty("StaticResource") as Dictionary<string, string>;

                // Trim removes every leading and trailing brace, so {{K}} also looks up K.
                string key = value.Trim('{', '}');
                if (_static.ContainsKey(key))
                {
                    return _static[key];
                }
                else
                {
                    throw new Exception();
                }
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Strips the braces but does not look the key up, so the caller receives the resource key
        /// itself, to be resolved later against the dynamic resource table.
        /// </summary>
        private string GetDynamicResourceKey(XmlElement element, string attributeName)
        {
            string value = element.GetAttribute(attributeName);

            if (value.StartsWith("{") && value.EndsWith("}"))
            {
                return value.Trim('{', '}');
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Adds a text resource under key to the dynamic resource table. The table must already
        /// exist, created by a dynamicresource element.
        /// </summary>
        private bool ParseMongon(XmlElement element)
        {
            string key = element.GetAttribute("key");
            string value = element.GetAttribute("value");

            TextDynamicResource resource = new TextDynamicResource(key, value);

            (doc.GetProperty("DynamicResource") as DynamicResourceTable).AddResource(resource);
            
            return base.Parse(element);
        }

        /// <summary>
        /// Loads the bitmap from the shared BitmapManager by group and integer index, and registers
        /// it as a background-image resource with ImageLayout.None.
        /// </summary>
        private bool ParseImage(XmlElement element)
        {
            string key = element.GetAttribute("key");
            string group = element.GetAttribute("group");
            string index = element.GetAttribute("index");
            string layout = element.GetAttribute("layout");

            Bitmap image = BitmapManager.GetBitmapManager().GetImage(group, int.Parse(index));
            BackgroundImageDynamicResource resource = new BackgroundImageDynamicResource(key, image, ImageLayout.None);
            (doc.GetProperty("DynamicResource") as DynamicResourceTable).AddResource(resource);

            return base.Parse(element);
        }

        /// <summary>
        /// Digital signals get a fixed 1, 1 quantization and a unit with empty unit keys. The name
        /// is kept as a dynamic-resource key. The scale named by scaleref must already be in the
        /// ScaleManager.
        /// </summary>
        private bool ParseDigitalSignal(XmlElement element)
        {
            string id = GetXmlAttribute(element, "id");
            string nameKey = GetDynamicResourceKey(element, "name");
            string scaleRef = GetXmlAttribute(element, "scaleref");

            DynamicResourceTable table = doc.GetProperty("DynamicResource") as DynamicResourceTable;
            SignalScale scale = (doc.GetProperty("ScaleManager") as ScaleManager).GetScale(scaleRef);

            SignalId signalId = new SignalId(int.Parse(id));
            SignalQuantization q = new SignalQuantization(1, 1);
            WaveUnit unit = new WaveUnit(table, "", "");

            Signal signal = new Signal(SignalType.Digital, signalId, nameKey, unit, scale, q,
                table);

            (doc.GetProperty("SignalManager") as SignalManager).AddSignal(signal);

            return base.Parse(element);
        }

        /// <summary>
        /// Analog signals take their quantization from the integers in range and units, and their
        /// unit texts from unitkey and divunitkey. Channels later fetch the signal by analog type
        /// and id.
        /// </summary>
        private bool ParseAnalogSignal(XmlElement element)
        {
            string id = GetXmlAttribute(element, "id");
            string nameKey = GetXmlAttribute(element, "namekey");
            string unitKey = GetXmlAttribute(element, "unitkey");
            string divUnitKey = GetXmlAttribute(element, "divunitkey");
            string scaleRef = GetXmlAttribute(element, "scaleref");
            string range = GetXmlAttribute(element, "range");
            string units = GetXmlAttribute(element, "units");

            DynamicResourceTable table = doc.GetProperty("DynamicResource") as DynamicResourceTable;
            SignalScale scale = (doc.GetProperty("ScaleManager") as ScaleManager).GetScale(scaleRef);

            SignalId signalId = new SignalId(int.Parse(id));
            SignalQuantization q = new SignalQuantization(int.Parse(range), int.Parse(units));
            WaveUnit unit = new WaveUnit(table, unitKey, divUnitKey);
            
            Signal signal = new Signal(SignalType.Analog, signalId, nameKey, unit, scale, q,
                table);

            (doc.GetProperty("SignalManager") as SignalManager).AddSignal(signal);
            return base.Parse(element);
        }
        #endregion        
    }
}
