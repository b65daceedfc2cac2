/*
 * Turns single XML configuration elements into VT1 runtime objects. View logic objects are
 * registered with a CmdViewDataManager under the element's keyname, and command definitions are
 * registered with an IProtocolManager under its commandky. Each Parse method reads attributes with
 * GetAttribute, rejects missing required ones, converts text to numbers, builds and configures one
 * object, then registers it and returns whether registration succeeded. Failure is signalled by
 * false (or null from ParseData), with a code left in the inherited lastError field. View parsers
 * also keep the object they built in synthesisObject, which SynthesisObject exposes until the next
 * view element is parsed.
 */
using System;
using MEXE02CommonLib;
using System.Xml;//Xmlを使用する
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// VT1Lib独自のパーサーユーティリティクラス
    /// </summary>
    public class VT1ParserUtil : ParserUtil
    {
        /// <summary>
        /// パーサーにより生成されるオブジェクト
        /// </summary>
        protected object synthesisObject;

        /// <summary>
        /// 親アプリケーションを指定したコンストラクタ
        /// </summary>
        /// <param name="app">アプリケーションのインスタンス</param>
        public VT1ParserUtil(IApplication app)
            : base(app)
        {
        }
        /// <summary>
        /// 親ドキュメントを指定したコンストラクタ
        /// </summary>
        /// <param name="doc">親ドキュメントのインスタンス</param>
        public VT1ParserUtil(IDocument doc)
            : base(doc)
        {
        }

        /// <summary>
        /// パーサーにより生成されるオブジェクト
        /// </summary>
        public virtual object SynthesisObject
        {
            // Returns whatever the last view parser assigned to synthesisObject. The field is
            // written as soon as the object is constructed, before registration, so after a failed
            // AddInitializeLogic, AddUpdateLogic or AddSetLogic it still points to the
            // unregistered object. ParseData and the command parsers, those that call
            // AddCommandData, never assign it, so it keeps the previous view object across them.
            // Before any view parser has run it is null, the default for a reference field.
            get { return synthesisObject; }
        }

        /// <summary>
        /// BitMonタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">VT1の場合のViewDataMan</param>
        /// <param name="dataMan">VT1の場合のDataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseBitMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Everything up to the return runs inside this try. A FormatException or
            // OverflowException from Convert.ToInt32 ends in the catch as 864. So does anything
            // thrown inside CommonAttributeAnalize, which converts decimalplaces, tobase and
            // maxlength with Convert.ToInt32 when they are present and copies format and unit as
            // text. An InvalidCastException from the interface casts is handled the same way. Only
            // the empty-attribute check reports 290.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                // GetAttribute returns an empty string rather than null for an absent attribute,
                // so each required value is tested with Equals(""). An attribute written as empty
                // text is treated the same as a missing one. The key is spelled commandky in every
                // parser of this class, so configuration files must use that exact name.
                String commandKey = element.GetAttribute("commandky");
                String bitno = element.GetAttribute("bitno");
                // bitno and activelevel must be decimal integer text for Convert.ToInt32. "3"
                // gives 3, and " 3 " is accepted with its surrounding spaces, but "0x3" or "3.0"
                // throws and the method returns false with 864.
                String activelevel = element.GetAttribute("activelevel");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || bitno.Equals("") || activelevel.Equals(""))
                {
                    // SetLastError adds the class offset, so 290 is stored as 412942626. No object
                    // has been created yet, so synthesisObject still holds whatever the previous
                    // view parser left in it.
                    SetLastError(290);
                    return false;
                }
                //型変換
                int ibitno = Convert.ToInt32(bitno);
                // Both values go to BitMonitorViewLogicImpl exactly as converted. This method
                // checks neither sign nor range, so activelevel="5" or bitno="-1" reach the
                // constructor unchanged.
                int iactivelevel = Convert.ToInt32(activelevel);
                //インスタンス生成
                synthesisObject = new BitMonitorViewLogicImpl(commandKey,
                                                    ibitno, iactivelevel, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    // The manager's code is copied as it is, without the GetLastError offset, so
                    // after this path lastError holds the manager's own value. The object built
                    // above stays in synthesisObject even though it was not registered.
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                // AddUpdateLogic is attempted only after AddInitializeLogic succeeded. If it
                // fails, this method does not remove the initialize logic already added under
                // keyName, so the manager keeps that first registration while the method returns
                // false.
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                // The catch has no exception variable, so the cause and message are discarded.
                // Only 864, stored as 412943200 after the offset, records that something threw.
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// BitDigタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseBitDig(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a bit-level digital view that is registered for updates only. There is no
            // CommonAttributeAnalize call and no AddInitializeLogic, so decimalplaces, tobase,
            // maxlength, format and unit on this tag are never read. The data manager is handed
            // over through SetDataManager after construction instead of through the constructor.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String activelevel = element.GetAttribute("activelevel");
                // All four attributes, including both numeric ones, are required. One missing
                // attribute is enough to return 290 before anything is built.
                String bitno = element.GetAttribute("bitno");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || activelevel.Equals("") || bitno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int ibitno = Convert.ToInt32(activelevel);
                int iactivelevel = Convert.ToInt32(bitno);
                //インスタンス生成
                synthesisObject = new BitDigitalViewLogicImpl(commandKey,
                                                    ibitno, iactivelevel);
                ((BitDigitalViewLogicImpl)synthesisObject).SetDataManager(dataMan);
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                // With a single registration step, the result of AddUpdateLogic is the method's
                // result. When it is false, the manager's code is captured into lastError before
                // returning.
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                // Any exception, including one from SetDataManager or from the IUpdateLogic cast,
                // ends here as 864.
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }
        /// <summary>
        /// BitDigTestタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseBitDigTest(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Builds a bit test object that takes two roles under the same keyName: update logic
            // first, then set logic. There is no initialize registration and no
            // CommonAttributeAnalize call. The data manager is attached with SetDataManager before
            // either registration happens.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String activelevel = element.GetAttribute("activelevel");
                String bitno = element.GetAttribute("bitno");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || activelevel.Equals("") || bitno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int iactivelevel = Convert.ToInt32(activelevel);
                // activelevel and bitno are converted separately and passed in that order. For
                // example, activelevel="1" and bitno="4" give iactivelevel 1 and ibitno 4 as the
                // second and third constructor arguments.
                int ibitno = Convert.ToInt32(bitno);
                //インスタンス生成
                synthesisObject = new BitDigitalTestViewLogicImpl(commandKey,
                                                    iactivelevel, ibitno);
                ((BitDigitalTestViewLogicImpl)synthesisObject).SetDataManager(dataMan);
                //更新ロジック登録
                if (vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject) == false)
                {
                    // When update registration fails the method stops here, so AddSetLogic is
                    // never called and no set logic is added for keyName by this call.
                    lastError = vdataMan.LastError;
                    return false;
                }
                //判定ロジック登録
                bool result = vdataMan.AddSetLogic(keyName, (ISetLogic)synthesisObject);
                // If AddSetLogic fails, the update logic registered a moment earlier stays with
                // the manager. Only the false return and the copied LastError report the failure.
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// ByteMonタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseByteMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Byte-indexed monitor. It follows the same construct, CommonAttributeAnalize, then
            // initialize-then-update sequence as ParseBitMon, with one required numeric attribute,
            // byteno, in place of bitno and activelevel. dataMan is a constructor argument here,
            // not set afterwards.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                // byteno is required; for byteno="2" the constructor receives 2. Its range against
                // the size of the command's data is not checked in this method.
                String byteno = element.GetAttribute("byteno");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || byteno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int ibyteno = Convert.ToInt32(byteno);
                //インスタンス生成
                synthesisObject = new ByteMonitorViewLogicImpl(commandKey,
                                                                    ibyteno, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    // Failing here leaves nothing registered under keyName by this call, because
                    // AddUpdateLogic has not run yet.
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                // A failure at this second step leaves the initialize logic from the previous step
                // registered under keyName.
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                // A FormatException from byteno, an exception from CommonAttributeAnalize or a
                // cast failure all arrive here as 864.
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// ByteMon2タグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseByteMon2(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Same steps and attributes as ParseByteMon, with ByteMonitorViewLogic2Impl as the
            // concrete class. That class must derive from MonitorViewLogic and implement
            // IInitializeLogic and IUpdateLogic. Otherwise the three casts below throw
            // InvalidCastException, which the catch reports as 864.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String byteno = element.GetAttribute("byteno");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || byteno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int ibyteno = Convert.ToInt32(byteno);
                //インスタンス生成
                synthesisObject = new ByteMonitorViewLogic2Impl(commandKey,
                                                                    ibyteno, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    // As in ParseByteMon, the manager's code is stored raw and the update
                    // registration is skipped.
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// ByteTestタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseByteTest(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Numeric test bound to a byte position. Six attributes are required, and the object
            // is registered for initialization and set (judgment) logic but not for update logic.
            // This is a different pairing from ParseBitDigTest, which registers update and set.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String decimalPlaces = element.GetAttribute("decimalplaces");
                String byteno = element.GetAttribute("byteno");
                String min = element.GetAttribute("min");
                String max = element.GetAttribute("max");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || decimalPlaces.Equals("")
                    || byteno.Equals("") || min.Equals("") || max.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int idecimalPlaces = Convert.ToInt32(decimalPlaces);
                int ibyteno = Convert.ToInt32(byteno);
                int imin = Convert.ToInt32(min);
                // All four numbers are decimal text converted with Convert.ToInt32. For example,
                // decimalplaces="1", byteno="0", min="-10" and max="100" give 1, 0, -10 and 100 in
                // that constructor order. min and max are passed on without being compared with
                // each other.
                int imax = Convert.ToInt32(max);
                //インスタンス生成
                synthesisObject = new NumericByteTestViewLogicImpl(commandKey, idecimalPlaces,
                                                                    ibyteno, imin, imax);
                ((NumericByteTestViewLogicImpl)synthesisObject).SetDataManager(dataMan);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    // If initialization cannot be registered, AddSetLogic is skipped and the
                    // manager's code becomes lastError unchanged.
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //判定ロジック登録
                bool result = vdataMan.AddSetLogic(keyName, (ISetLogic)synthesisObject);
                // On a set-logic failure, the initialize logic registered above remains under
                // keyName.
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Codeタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseCode(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            //パラメータ取得
            String keyName = element.GetAttribute("keyname");
            // Unlike the other parsers, ParseCode has no try/catch. An exception here or below
            // reaches the caller instead of becoming 864. Examples are an InvalidCastException
            // when the property named by codeman is not a CodeManager, or an exception raised by
            // CodeViewLogicImpl or by the registration.
            String commandKey = element.GetAttribute("commandky");
            String codeman = element.GetAttribute("codeman");
            // subcommandky is optional and not part of the empty check. When it is absent, the
            // empty string is what reaches CodeViewLogicImpl as the second key.
            String sommandKey = element.GetAttribute("subcommandky");
            String isUseSubCodeMessageStr = element.GetAttribute("isusesubcodemessage");
            //空文字がある場合はエラー
            if (keyName.Equals("") || commandKey.Equals("") || codeman.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            bool isUseSubCodeMessage = false;
            // isusesubcodemessage is optional: empty or absent keeps the flag false. When present,
            // bool.TryParse must accept it; it takes "true" or "false" in any letter case with
            // surrounding white space. Values such as "1" or "yes" fail and return 290, the same
            // code as a missing required attribute.
            if (!String.IsNullOrEmpty(isUseSubCodeMessageStr)
                && !bool.TryParse(isUseSubCodeMessageStr, out isUseSubCodeMessage))
            {
                SetLastError(290);
                return false;
            }

            //コードマネージャ取得
            Object cmObj = doc.GetProperty(codeman);//ドキュメントからコードマネージャを取得
            // A null result stops the method with SetLastError(393), stored as 412942729, before
            // any object is built. synthesisObject therefore keeps its previous value.
            if (cmObj == null) //取得出来なかったらエラー
            {
                SetLastError(393);//とりあえず393
                return false;
            }
            // This is a direct cast, not as. A non-null property of a different type throws
            // InvalidCastException, and with no catch in this method it propagates to the caller.
            CodeManager cm = (CodeManager)cmObj;
            //インスタンス生成
            synthesisObject = new CodeViewLogicImpl(commandKey, sommandKey, cm,
                                        isUseSubCodeMessage);
            ((CodeViewLogicImpl)synthesisObject).SetDataManager(dataMan);
            //更新ロジック登録
            bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
            // Only update logic is registered for a code view, and its result is returned
            // directly.
            if (result == false)
            {
                lastError = vdataMan.LastError;    // 失敗する前に取得する
            }
            return result;
        }

        /// <summary>
        /// Dataタグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// Fileで指定されたファイルを読み込みstring型で返す。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <returns>タグ解析済のXmlElement</returns>
        public virtual XmlElement ParseData(XmlElement element)
        {
            // Loads the separate XML file named by the element's file attribute and returns that
            // file's root element, which must be named data. Nothing is registered and
            // synthesisObject is not touched. Failure returns null with lastError set, so callers
            // must check for null before using the result.
            XmlElement dataElement = null;//ファイルを読み込む場合の要素
            //外部ファイルを見てファイルタグを取り込む
            String filePath = this.xmlRootPath + "\\" + element.GetAttribute("file");//xmlがあるフォルダのパスにファイルパスを結合
            XmlDocument dataDocument = new XmlDocument();//要素をドキュメントから作る時に必要
            // With no resolver, a DOCTYPE or external entity reference in the data file is not
            // fetched from disk or network, so the file's content has to stand on its own.
            dataDocument.XmlResolver = null;//外部エンティティを解決しない
            try
            {
                // Any failure inside Load, such as a missing file, denied access or malformed XML,
                // is caught without distinction and reported as 288 (412942624).
                dataDocument.Load(filePath);//読み込み
            }
            catch
            {
                SetLastError(288);
                return null;
            }
            // Takes the root element of the file, whether or not an XML declaration or comments
            // come before it.
            dataElement = dataDocument.DocumentElement;//プロトコルタグを取得
            // LocalName ignores a namespace prefix, so a root written as x:data also passes. Any
            // other root name returns null with 289 (412942625).
            if (dataElement.LocalName != "data")
            {
                SetLastError(289);
                return null;
            }
            // The element still belongs to dataDocument. Inserting it into another XmlDocument
            // requires ImportNode first, as for any node owned by a different document.
            return dataElement;
        }

        /// <summary>
        /// DataCommendタグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseDataCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Builds a CommandData with a DataCommandProtocolFormatterImpl and registers it under
            // commandky. All eight attributes are required, and missing ones are reported as 289,
            // not the 290 used by the view parsers. synthesisObject is not touched.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmdHeader = element.GetAttribute("cmdheader");
                String cmd = element.GetAttribute("cmd");
                String opt = element.GetAttribute("opt");
                String resHeader = element.GetAttribute("resheader");
                String cmdSize = element.GetAttribute("cmdsize");
                String resSize = element.GetAttribute("ressize");
                String defData = element.GetAttribute("defdata");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmdHeader.Equals("") || cmd.Equals("")
                    || opt.Equals("") || resHeader.Equals("") || cmdSize.Equals("")
                    || resSize.Equals("") || defData.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmdHeader = ByteParseHex(cmdHeader);
                byte bcmd = ByteParseHex(cmd);
                byte bopt = ByteParseHex(opt);
                byte bresHeader = ByteParseHex(resHeader);
                int icmdSize = Convert.ToInt32(ByteParseHex(cmdSize));
                // cmdsize and ressize also pass through ByteParseHex before Convert.ToInt32 widens
                // them. Each size is therefore limited to a byte value, 0 to 255, before it
                // reaches the formatter.
                int iresSize = Convert.ToInt32(ByteParseHex(resSize));
                // Int32ParseHex already returns an integer no wider than int, so Convert.ToInt32
                // leaves the value unchanged. The result becomes the command's CmdData once the
                // CommandData exists.
                int idefData = Convert.ToInt32(Int32ParseHex(defData));
                //プロトコルマネージャに登録
                VTCommonLib.CommandData dataCommand = new VTCommonLib.CommandData(new DataCommandProtocolFormatterImpl(icmdSize, iresSize), bcmdHeader, bcmd, bopt, bresHeader);
                dataCommand.CmdData = idefData;
                // The manager's boolean is returned as is. On false, protocolManager must also
                // implement ILastError, because the cast used to read its code would otherwise
                // throw and the catch would report 864 instead.
                bool result = protocolManager.AddCommandData(commandKey, dataCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Digタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseDig(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Digital view with only an active level. keyname, commandky and activelevel are
            // required, the data manager is set afterwards with SetDataManager, and only update
            // logic is registered.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String activelevel = element.GetAttribute("activelevel");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || activelevel.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int iactivelevel = Convert.ToInt32(activelevel);
                //インスタンス生成
                synthesisObject = new DigitalViewLogicImpl(commandKey, iactivelevel);
                ((DigitalViewLogicImpl)synthesisObject).SetDataManager(dataMan);
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                // The single update registration decides the result; no initialize or set logic is
                // added for this tag.
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// ExMonタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseExMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Extended monitor. decimalcmdkey is a required command key string, passed to
            // ExMonitorViewLogicImpl as is beside the main commandKey and never converted to a
            // number.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String decimalcmdkey = element.GetAttribute("decimalcmdkey");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || decimalcmdkey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //インスタンス生成
                synthesisObject = new ExMonitorViewLogicImpl(commandKey,
                                                    decimalcmdkey, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// ExVariableタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseExVariable(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Extended variable monitor. units and range are required decimal integers.
            // decimalcmdkey, unitscmdkey and rangecmdkey are optional and reach the constructor as
            // empty strings when absent.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String units = element.GetAttribute("units");
                String range = element.GetAttribute("range");
                String decimalcmdkey = element.GetAttribute("decimalcmdkey");
                String unitscmdkey = element.GetAttribute("unitscmdkey");
                String rangecmdkey = element.GetAttribute("rangecmdkey");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || units.Equals("") || range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int iunits = Convert.ToInt32(units);
                // Constructor order differs from attribute order: unitscmdkey, rangecmdkey,
                // decimalcmdkey, units, range, then commandKey and dataMan.
                int irange = Convert.ToInt32(range);
                //インスタンス生成
                synthesisObject = new ExVariableMonitorViewLogicImpl(unitscmdkey, rangecmdkey,
                                                    decimalcmdkey, iunits, irange, commandKey, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //特別属性解析
                String format = element.GetAttribute("format");
                // CommonAttributeAnalize has already applied a non-empty format through the
                // MonitorViewLogic type. This second assignment writes the same value through the
                // ExVariableMonitorViewLogicImpl type, and an empty format leaves both untouched.
                if (!format.Equals(""))
                {
                    ((ExVariableMonitorViewLogicImpl)synthesisObject).Format = format;
                }
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// GeneralCommendタグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseGeneralCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Same eight required attributes and conversions as ParseDataCommand. Here the command
            // is formatted by GeneralCommandProtocolFormatterImpl and may carry an optional
            // defresdata response value.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmdHeader = element.GetAttribute("cmdheader");
                String cmd = element.GetAttribute("cmd");
                String opt = element.GetAttribute("opt");
                String resHeader = element.GetAttribute("resheader");
                String cmdSize = element.GetAttribute("cmdsize");
                String resSize = element.GetAttribute("ressize");
                String defData = element.GetAttribute("defdata");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmdHeader.Equals("") || cmd.Equals("")
                    || opt.Equals("") || resHeader.Equals("") || cmdSize.Equals("")
                    || resSize.Equals("") || defData.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmdHeader = ByteParseHex(cmdHeader);
                byte bcmd = ByteParseHex(cmd);
                byte bopt = ByteParseHex(opt);
                byte bresHeader = ByteParseHex(resHeader);
                int icmdSize = Convert.ToInt32(ByteParseHex(cmdSize));
                int iresSize = Convert.ToInt32(ByteParseHex(resSize));
                int idefData = Convert.ToInt32(Int32ParseHex(defData));
                ////プロトコルマネージャに登録
                VTCommonLib.CommandData commandData = new VTCommonLib.CommandData(new GeneralCommandProtocolFormatterImpl(icmdSize, iresSize), bcmdHeader, bcmd, bopt, bresHeader);
                commandData.CmdData = idefData;
                //DefResDataはオプションなので、ここで分ける、0でも良い
                //空文字がある場合は何もしない
                String defResData = element.GetAttribute("defresdata");
                // defresdata is converted with Convert.ToInt32, so it is read as decimal text,
                // while defdata went through Int32ParseHex; defresdata="16" stores 16. When the
                // attribute is absent, ResData is not assigned and keeps whatever value
                // CommandData starts with.
                if (!defResData.Equals(""))
                {
                    int idefResData = Convert.ToInt32(defResData);
                    commandData.ResData = idefResData;                }
                // Registration runs only after CmdData and the optional ResData have been set on
                // commandData.
                bool result = protocolManager.AddCommandData(commandKey, commandData);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// GeneralCommand2タグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseGeneralCommand2(XmlElement element, IProtocolManager protocolManager)
        {
            // Identical to ParseGeneralCommand except for the formatter class,
            // GeneralCommandProtocolFormatter2Impl. The required attributes, the hex conversions
            // and the optional decimal defresdata are handled the same way.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmdHeader = element.GetAttribute("cmdheader");
                String cmd = element.GetAttribute("cmd");
                String opt = element.GetAttribute("opt");
                String resHeader = element.GetAttribute("resheader");
                String cmdSize = element.GetAttribute("cmdsize");
                String resSize = element.GetAttribute("ressize");
                String defData = element.GetAttribute("defdata");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmdHeader.Equals("") || cmd.Equals("")
                    || opt.Equals("") || resHeader.Equals("") || cmdSize.Equals("")
                    || resSize.Equals("") || defData.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmdHeader = ByteParseHex(cmdHeader);
                byte bcmd = ByteParseHex(cmd);
                byte bopt = ByteParseHex(opt);
                byte bresHeader = ByteParseHex(resHeader);
                int icmdSize = Convert.ToInt32(ByteParseHex(cmdSize));
                int iresSize = Convert.ToInt32(ByteParseHex(resSize));
                // As in the other command parsers, defdata is hex-parsed and cmdsize and ressize
                // are byte-limited, so the same attribute values give the same numbers here as in
                // ParseDataCommand.
                int idefData = Convert.ToInt32(Int32ParseHex(defData));
                ////プロトコルマネージャに登録
                VTCommonLib.CommandData commandData = new VTCommonLib.CommandData(new GeneralCommandProtocolFormatter2Impl(icmdSize, iresSize), bcmdHeader, bcmd, bopt, bresHeader);
                commandData.CmdData = idefData;
                //DefResDataはオプションなので、ここで分ける、0でも良い
                //空文字がある場合は何もしない
                String defResData = element.GetAttribute("defresdata");
                // An empty or absent defresdata skips the assignment. A non-numeric one throws
                // FormatException, and the whole command is rejected with 864 before
                // AddCommandData is called.
                if (!defResData.Equals(""))
                {
                    int idefResData = Convert.ToInt32(defResData);
                    commandData.ResData = idefResData;
                }
                bool result = protocolManager.AddCommandData(commandKey, commandData);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// GeneralCommand3タグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseGeneralCommand3(XmlElement element, IProtocolManager protocolManager)
        {
            // GeneralCommand3 variant. Only the formatter differs:
            // GeneralCommandProtocolFormatter3Impl receives the byte-limited command and response
            // sizes.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmdHeader = element.GetAttribute("cmdheader");
                String cmd = element.GetAttribute("cmd");
                String opt = element.GetAttribute("opt");
                String resHeader = element.GetAttribute("resheader");
                String cmdSize = element.GetAttribute("cmdsize");
                String resSize = element.GetAttribute("ressize");
                String defData = element.GetAttribute("defdata");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmdHeader.Equals("") || cmd.Equals("")
                    || opt.Equals("") || resHeader.Equals("") || cmdSize.Equals("")
                    || resSize.Equals("") || defData.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmdHeader = ByteParseHex(cmdHeader);
                byte bcmd = ByteParseHex(cmd);
                byte bopt = ByteParseHex(opt);
                byte bresHeader = ByteParseHex(resHeader);
                int icmdSize = Convert.ToInt32(ByteParseHex(cmdSize));
                int iresSize = Convert.ToInt32(ByteParseHex(resSize));
                int idefData = Convert.ToInt32(Int32ParseHex(defData));
                ////プロトコルマネージャに登録
                VTCommonLib.CommandData commandData = new VTCommonLib.CommandData(new GeneralCommandProtocolFormatter3Impl(icmdSize, iresSize), bcmdHeader, bcmd, bopt, bresHeader);
                commandData.CmdData = idefData;
                //DefResDataはオプションなので、ここで分ける、0でも良い
                //空文字がある場合は何もしない
                String defResData = element.GetAttribute("defresdata");
                // An explicit "0" is assigned to ResData, while an absent attribute leaves ResData
                // unassigned.
                if (!defResData.Equals(""))
                {
                    int idefResData = Convert.ToInt32(defResData);
                    commandData.ResData = idefResData;
                }
                bool result = protocolManager.AddCommandData(commandKey, commandData);
                if (result == false)
                {
                    // The code read from the manager is stored raw, without the class offset that
                    // 289 and 864 receive.
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// GeneralCommand4タグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseGeneralCommand4(XmlElement element, IProtocolManager protocolManager)
        {
            // GeneralCommand4 variant using GeneralCommandProtocolFormatter4Impl. Apart from the
            // formatter type, the steps match ParseGeneralCommand.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmdHeader = element.GetAttribute("cmdheader");
                String cmd = element.GetAttribute("cmd");
                String opt = element.GetAttribute("opt");
                String resHeader = element.GetAttribute("resheader");
                String cmdSize = element.GetAttribute("cmdsize");
                String resSize = element.GetAttribute("ressize");
                String defData = element.GetAttribute("defdata");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmdHeader.Equals("") || cmd.Equals("")
                    || opt.Equals("") || resHeader.Equals("") || cmdSize.Equals("")
                    || resSize.Equals("") || defData.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmdHeader = ByteParseHex(cmdHeader);
                byte bcmd = ByteParseHex(cmd);
                byte bopt = ByteParseHex(opt);
                byte bresHeader = ByteParseHex(resHeader);
                int icmdSize = Convert.ToInt32(ByteParseHex(cmdSize));
                int iresSize = Convert.ToInt32(ByteParseHex(resSize));
                int idefData = Convert.ToInt32(Int32ParseHex(defData));
                ////プロトコルマネージャに登録
                VTCommonLib.CommandData commandData = new VTCommonLib.CommandData(new GeneralCommandProtocolFormatter4Impl(icmdSize, iresSize), bcmdHeader, bcmd, bopt, bresHeader);
                commandData.CmdData = idefData;
                //DefResDataはオプションなので、ここで分ける、0でも良い
                //空文字がある場合は何もしない
                String defResData = element.GetAttribute("defresdata");
                if (!defResData.Equals(""))
                {
                    // Convert.ToInt32 accepts a leading minus sign, so defresdata="-1" stores -1.
                    // A value beyond the int range, such as "99999999999", throws
                    // OverflowException and ends as 864.
                    int idefResData = Convert.ToInt32(defResData);
                    commandData.ResData = idefResData;
                }
                bool result = protocolManager.AddCommandData(commandKey, commandData);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// GeneralCommand5タグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseGeneralCommand5(XmlElement element, IProtocolManager protocolManager)
        {
            // GeneralCommand5 variant using GeneralCommandProtocolFormatter5Impl. The same eight
            // attributes are required, and defresdata stays optional decimal text.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmdHeader = element.GetAttribute("cmdheader");
                String cmd = element.GetAttribute("cmd");
                String opt = element.GetAttribute("opt");
                String resHeader = element.GetAttribute("resheader");
                String cmdSize = element.GetAttribute("cmdsize");
                String resSize = element.GetAttribute("ressize");
                String defData = element.GetAttribute("defdata");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmdHeader.Equals("") || cmd.Equals("")
                    || opt.Equals("") || resHeader.Equals("") || cmdSize.Equals("")
                    || resSize.Equals("") || defData.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmdHeader = ByteParseHex(cmdHeader);
                byte bcmd = ByteParseHex(cmd);
                byte bopt = ByteParseHex(opt);
                byte bresHeader = ByteParseHex(resHeader);
                int icmdSize = Convert.ToInt32(ByteParseHex(cmdSize));
                int iresSize = Convert.ToInt32(ByteParseHex(resSize));
                int idefData = Convert.ToInt32(Int32ParseHex(defData));
                ////プロトコルマネージャに登録
                VTCommonLib.CommandData commandData = new VTCommonLib.CommandData(new GeneralCommandProtocolFormatter5Impl(icmdSize, iresSize), bcmdHeader, bcmd, bopt, bresHeader);
                commandData.CmdData = idefData;
                //DefResDataはオプションなので、ここで分ける、0でも良い
                //空文字がある場合は何もしない
                String defResData = element.GetAttribute("defresdata");
                // Skipping this block leaves ResData at the value CommandData gives it; only a
                // non-empty attribute overrides it.
                if (!defResData.Equals(""))
                {
                    int idefResData = Convert.ToInt32(defResData);
                    commandData.ResData = idefResData;
                }
                bool result = protocolManager.AddCommandData(commandKey, commandData);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// LoginCommandタグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseLoginCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Login variant with the same eight required attributes and conversions, using
            // LoginCommandProtocolFormatterImpl as formatter. Unlike the GeneralCommand parsers it
            // reads no defresdata, so ResData is never assigned here.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmdHeader = element.GetAttribute("cmdheader");
                String cmd = element.GetAttribute("cmd");
                String opt = element.GetAttribute("opt");
                String resHeader = element.GetAttribute("resheader");
                String cmdSize = element.GetAttribute("cmdsize");
                String resSize = element.GetAttribute("ressize");
                String defData = element.GetAttribute("defdata");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmdHeader.Equals("") || cmd.Equals("")
                    || opt.Equals("") || resHeader.Equals("") || cmdSize.Equals("")
                    || resSize.Equals("") || defData.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmdHeader = ByteParseHex(cmdHeader);
                byte bcmd = ByteParseHex(cmd);
                byte bopt = ByteParseHex(opt);
                byte bresHeader = ByteParseHex(resHeader);
                int icmdSize = Convert.ToInt32(ByteParseHex(cmdSize));
                int iresSize = Convert.ToInt32(ByteParseHex(resSize));
                int idefData = Convert.ToInt32(Int32ParseHex(defData));
                ////プロトコルマネージャに登録
                VTCommonLib.CommandData commandData = new VTCommonLib.CommandData(new LoginCommandProtocolFormatterImpl(icmdSize, iresSize), bcmdHeader, bcmd, bopt, bresHeader);
                commandData.CmdData = idefData;
                bool result = protocolManager.AddCommandData(commandKey, commandData);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// BaseCommandタグを解析し、CmdProtocolDataを作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseBaseCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Registers a CommandData2 whose formatter, BasePacketFormatterImpl, is built from the
            // cmd byte alone. Only commandky and cmd are required, and no address map key is
            // attached.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 baseCommand = new CommandData2(new BasePacketFormatterImpl(bcmd));
                bool result = protocolManager.AddCommandData(commandKey, baseCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// SingleReadCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseSingleReadCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Builds a CommandData2 with SingleReadPacketFormatterImpl and exactly one address map
            // key. addrmapkey is passed whole, so a value containing '|' is added as one key
            // rather than split as the full, mask and non-address variants do.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    // addrmapkey is required even though only one key is used. An empty one
                    // returns 289 before the formatter is built.
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 singleReadCommand = new CommandData2(new SingleReadPacketFormatterImpl(bcmd));
                //アドレス登録
                singleReadCommand.AddAddressMapKey(addrmapkey);
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, singleReadCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// SingleWriteCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseSingleWriteCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Like ParseSingleReadCommand with one unsplit address map key, plus optional write
            // and default values for the SingleWritePacketFormatterImpl.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                // The formatter is kept in pf so that its WriteData and DefaultData can be
                // assigned after the CommandData2 has been built around it.
                SingleWritePacketFormatterImpl pf = new SingleWritePacketFormatterImpl(bcmd);
                CommandData2 singleWriteCommand = new CommandData2(pf);
                //アドレス登録
                singleWriteCommand.AddAddressMapKey(addrmapkey);
                //ライトデータ取得
                String data = element.GetAttribute("data");
                // data is optional. When present it is parsed with Int32ParseHex into WriteData;
                // when absent, WriteData keeps the value the formatter was constructed with.
                if (!data.Equals(""))
                {
                    pf.WriteData = Int32ParseHex(data);
                }
                //デフォルトデータ取得
                String defaultData = element.GetAttribute("default");
                // default follows the same rule for DefaultData. data and default are independent,
                // so either, both or neither may be given.
                if (!defaultData.Equals(""))
                {
                    pf.DefaultData = Int32ParseHex(defaultData);
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, singleWriteCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// FullAddressReadCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseFullAddressReadCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Full-address read: a CommandData2 with FullAddressReadPacketFormatterImpl and one
            // address map key per '|'-separated piece of addrmapkey.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    // The empty check runs before splitting, so addrmapkey="|" passes it and later
                    // yields two empty keys.
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 fullAddressReadCommand = new CommandData2(new FullAddressReadPacketFormatterImpl(bcmd));
                //アドレス登録
                string[] stringsArray = addrmapkey.Split('|');
                // Keys are added in the order written: "K1|K2|K3" adds K1, K2 and K3. String.Split
                // keeps empty pieces, so "K1||K2" adds K1, an empty key, then K2. A value without
                // '|' adds just itself.
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    fullAddressReadCommand.AddAddressMapKey(stringsArray[i]);
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, fullAddressReadCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// FullAddressWriteCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseFullAddressWriteCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Write counterpart of ParseFullAddressReadCommand. The address list is split and
            // added the same way, and unlike ParseSingleWriteCommand no data or default attribute
            // is read.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 fullAddressWriteCommand = new CommandData2(new FullAddressWritePacketFormatterImpl(bcmd));
                //アドレス登録
                string[] stringsArray = addrmapkey.Split('|');
                // Every piece becomes a key, including duplicates, so "K1|K1" adds K1 twice.
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    fullAddressWriteCommand.AddAddressMapKey(stringsArray[i]);
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, fullAddressWriteCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// MaskAddressReadCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseMaskAddressReadCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Mask-address read, with the same split-and-add handling of addrmapkey as the
            // full-address commands, using MaskAddressReadPacketFormatterImpl. No mask value is
            // read here, whereas ParseMask16bitAddressReadCommand requires mask and count.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 maskAddressReadCommand = new CommandData2(new MaskAddressReadPacketFormatterImpl(bcmd));
                //アドレス登録
                string[] stringsArray = addrmapkey.Split('|');
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    maskAddressReadCommand.AddAddressMapKey(stringsArray[i]);
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, maskAddressReadCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// MaskAddressWriteCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseMaskAddressWriteCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Write form using MaskAddressWritePacketFormatterImpl. The required attributes, error
            // codes and key splitting match ParseMaskAddressReadCommand.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 maskAddressWriteCommand = new CommandData2(new MaskAddressWritePacketFormatterImpl(bcmd));
                //アドレス登録
                string[] stringsArray = addrmapkey.Split('|');
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    maskAddressWriteCommand.AddAddressMapKey(stringsArray[i]);
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, maskAddressWriteCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// NonAddressReadCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseNonAddressReadCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Non-address read. The keys in addrmapkey are added first. An optional hex length
            // then extends the list with the keys of consecutive full addresses that follow the
            // first key's address.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    // An addrmapkey that passes this check is still split. When length is also
                    // given, its first piece is the name looked up to find the starting address.
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 nonAddressReadCommand = new CommandData2(new NonAddressReadPacketFormatterImpl(bcmd));
                //アドレス登録
                string[] stringsArray = addrmapkey.Split('|');
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    nonAddressReadCommand.AddAddressMapKey(stringsArray[i]);
                }
                //Length指定、省略可能
                String length = element.GetAttribute("length");
                // length is parsed with Int32ParseHex. When it is present, protocolManager must be
                // a ProtocolManager2Impl, since the lookups below cast to it. Any other manager
                // type throws InvalidCastException, and the method returns 864 without
                // registering.
                if (!length.Equals(""))
                {
                    //int型に変換する、HEX表記
                    int ilength = Int32ParseHex(length);
                    //最初のAddressItemを取得
                    AddressItem addressItem = ((ProtocolManager2Impl)protocolManager).GetAddressItem(stringsArray[0]);
                    //アドレス開始点+1から取るべき桁数分FullAddressが連続したAddressMapKeyをAddressItemから検索して登録する
                    int nextFullAddress = addressItem.FullAddress + 1;
                    // The loop runs length minus one times because the first key already accounts
                    // for one address. Example: addrmapkey is "A", A sits at full address 16 and
                    // length parses to 3. The lookups are then for 17 and 18, and the list becomes
                    // A followed by those two names. A length of 1 or less adds nothing, and the
                    // run always starts from the first key even when several are listed.
                    for (int i = 0; i < (ilength - 1); i++)//桁数から最初のアドレスを除いた数
                    {
                        // Each lookup is by numeric full address, not by name, and the found
                        // item's Name is what gets added. The extra keys therefore come from the
                        // address map the manager holds, not from the element.
                        addressItem = ((ProtocolManager2Impl)protocolManager).GetAddressItem(nextFullAddress + i);
                        nonAddressReadCommand.AddAddressMapKey(addressItem.Name);
                    }
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, nonAddressReadCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// NonAddressWriteCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseNonAddressWriteCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // Write counterpart of ParseNonAddressReadCommand, using
            // NonAddressWritePacketFormatterImpl. It adds only the listed keys and reads no length
            // attribute.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                CommandData2 nonAddressWriteCommand = new CommandData2(new NonAddressWritePacketFormatterImpl(bcmd));
                //アドレス登録
                string[] stringsArray = addrmapkey.Split('|');
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    nonAddressWriteCommand.AddAddressMapKey(stringsArray[i]);
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, nonAddressWriteCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Mask16AddressReadCommandタグを解析し、CmdProtocolData2を作成し、プロトコルマネージャに登録する。
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="protocolManager">VT1の場合のProtocolManager</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseMask16bitAddressReadCommand(XmlElement element, IProtocolManager protocolManager)
        {
            // 16-bit mask read. All five attributes are required. mask and count are assigned to
            // the Mask16bitAddressReadPacketFormatterImpl by an object initializer right after its
            // constructor runs, before the CommandData2 is built around it.
            try
            {
                //パラメータ取得
                String commandKey = element.GetAttribute("commandky");
                String cmd = element.GetAttribute("cmd");
                String addrmapkey = element.GetAttribute("addrmapkey");
                String mask = element.GetAttribute("mask");
                String count = element.GetAttribute("count");
                //空文字がある場合はエラー
                if (commandKey.Equals("") || cmd.Equals("") || addrmapkey.Equals("")
                    || mask.Equals("") || count.Equals(""))
                {
                    // mask and count are required here. The other address commands take only
                    // commandky, cmd and addrmapkey.
                    SetLastError(289);
                    return false;
                }
                //型変換
                byte bcmd = ByteParseHex(cmd);
                // The (short) cast keeps only the low 16 bits of the parsed mask in the default
                // unchecked context, so a parsed 65535 becomes -1 and 65536 becomes 0. count goes
                // through Int32ParseHex and is stored unchanged.
                CommandData2 mask16bitAddressReadCommand = new CommandData2(new Mask16bitAddressReadPacketFormatterImpl(bcmd)
                                                 { MaskBit = (short)UInt32ParseHex(mask), Count = Int32ParseHex(count) });
                //アドレス登録
                string[] stringsArray = addrmapkey.Split('|');
                // Address keys are split on '|' and added in order, as in the full-address
                // commands.
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    mask16bitAddressReadCommand.AddAddressMapKey(stringsArray[i]);
                }
                //プロトコルマネージャに登録
                bool result = protocolManager.AddCommandData(commandKey, mask16bitAddressReadCommand);
                if (result == false)
                {
                    lastError = ((ILastError)protocolManager).LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Monタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Plain monitor: only keyname and commandky are required, and the display settings
            // come from CommonAttributeAnalize. MonitorViewLogic itself is built here; the other
            // monitor parsers build objects that they cast to this type for the same shared
            // attributes.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //インスタンス生成
                synthesisObject = new MonitorViewLogic(commandKey, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    // Nothing is registered yet at this point, so a failure here leaves keyName
                    // free of anything added by this call.
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Mon2タグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseMon2(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Same as ParseMon, using MonitorViewLogic2Impl. The object is configured by
            // CommonAttributeAnalize before either registration.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //インスタンス生成
                synthesisObject = new MonitorViewLogic2Impl(commandKey, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Mon3タグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseMon3(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Like ParseMon2, but MonitorViewLogic3Impl also receives the document from the
            // inherited doc field. An optional meccalc attribute is applied and checked before any
            // registration.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //インスタンス生成
                synthesisObject = new MonitorViewLogic3Impl(commandKey, dataMan, doc);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //MECコージーコンバージョンコマンド設定
                String MECCalc = element.GetAttribute("meccalc");
                // meccalc is optional. After MecCalc is assigned, the object's own LastError is
                // read, and any nonzero value at that point aborts the method.
                if (!MECCalc.Equals(""))
                {
                    ((MonitorViewLogic3Impl)synthesisObject).MecCalc = MECCalc;
                    //MecCalcタグにエラーがあったら終了する
                    if (((MonitorViewLogic3Impl)synthesisObject).LastError != 0)
                    {
                        // The object's code is copied without the class offset. Nothing has been
                        // registered yet, so keyName gets no entry from this call, while
                        // synthesisObject still holds the rejected object.
                        lastError = ((MonitorViewLogic3Impl)synthesisObject).LastError;
                        return false;
                    }
                }
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// WordTestタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseWordTest(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Word-position counterpart of ParseByteTest. It has six required attributes, with
            // wordno in place of byteno, and is registered for initialization and set logic only.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String decimalPlaces = element.GetAttribute("decimalplaces");
                String wordNo = element.GetAttribute("wordno");
                String min = element.GetAttribute("min");
                String max = element.GetAttribute("max");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || decimalPlaces.Equals("")
                    || wordNo.Equals("") || min.Equals("") || max.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int idecimalPlaces = Convert.ToInt32(decimalPlaces);
                int iwordNo = Convert.ToInt32(wordNo);
                int imin = Convert.ToInt32(min);
                // decimalplaces, wordno, min and max are decimal text, so wordno="3" gives 3. A
                // value beyond the int range, such as "3000000000", throws OverflowException and
                // ends as 864.
                int imax = Convert.ToInt32(max);
                //インスタンス生成
                synthesisObject = new NumericWordTestViewLogicImpl(commandKey, idecimalPlaces,
                                                    iwordNo, imin, imax);
                ((NumericWordTestViewLogicImpl)synthesisObject).SetDataManager(dataMan);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //判定ロジック登録
                bool result = vdataMan.AddSetLogic(keyName, (ISetLogic)synthesisObject);
                // A set-logic failure leaves the initialize registration above in place.
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Variableタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseVariable(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Variable monitor. units and range are required decimal integers passed to
            // VariableMonitorViewLogic ahead of commandKey and dataMan. The shared display
            // attributes follow through CommonAttributeAnalize.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String units = element.GetAttribute("units");
                String range = element.GetAttribute("range");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("")
                    || units.Equals("") || range.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int iunits = Convert.ToInt32(units);
                // For units="2" and range="5", the constructor receives 2 and 5 as its first two
                // arguments. This method ties neither value to a set of allowed units or ranges.
                int irange = Convert.ToInt32(range);
                //インスタンス生成
                synthesisObject = new VariableMonitorViewLogic(iunits, irange, commandKey, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// WordMonタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseWordMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Word-indexed monitor. wordno is required and converted with Convert.ToInt32.
            // Construction, CommonAttributeAnalize and the initialize-then-update registrations
            // match ParseByteMon.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String wordNo = element.GetAttribute("wordno");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || wordNo.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int wordno = Convert.ToInt32(wordNo);
                //インスタンス生成
                synthesisObject = new WordMonitorViewLogicImpl(commandKey, wordno, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// WordMon2タグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseWordMon2(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Same as ParseWordMon, using WordMonitorViewLogic2Impl. The failure paths and codes
            // are identical.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String wordNo = element.GetAttribute("wordno");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || wordNo.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int wordno = Convert.ToInt32(wordNo);
                //インスタンス生成
                synthesisObject = new WordMonitorViewLogic2Impl(commandKey, wordno, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// MaskedWordMon2タグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseMaskedWordMon2(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Masked word monitor. wordno is decimal text for Convert.ToInt32, but maskdata goes
            // through the inherited Int32ParseHex, so the two numeric attributes are read by
            // different converters.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String wordNo = element.GetAttribute("wordno");
                String maskData = element.GetAttribute("maskdata");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || wordNo.Equals("")
                    || maskData.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int wordno = Convert.ToInt32(wordNo);
                // Both converted values go to MaskedWordMonitorViewLogicImpl in the order word
                // number, then mask. The mask is stored as an int without any width check here.
                int maskdata = Int32ParseHex(maskData);
                //インスタンス生成
                synthesisObject = new MaskedWordMonitorViewLogicImpl(commandKey, wordno, maskdata, dataMan);
                //共通属性解析
                CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// Testタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseTest(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Numeric test without a byte or word position. keyname, commandky, decimalplaces, min
            // and max are required, and the object is registered for initialization and set logic,
            // not update.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String decimalPlaces = element.GetAttribute("decimalplaces");
                String min = element.GetAttribute("min");
                String max = element.GetAttribute("max");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || decimalPlaces.Equals("")
                    || min.Equals("") || max.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int idecimalPlaces = Convert.ToInt32(decimalPlaces);
                int imin = Convert.ToInt32(min);
                // For decimalplaces="2", min="0" and max="999", the constructor receives 2, 0 and
                // 999 after commandKey. The data manager is attached separately right after
                // construction.
                int imax = Convert.ToInt32(max);
                //インスタンス生成
                synthesisObject = new NumericTestViewLogicImpl(commandKey, idecimalPlaces,
                                                    imin, imax);
                ((NumericTestViewLogicImpl)synthesisObject).SetDataManager(dataMan);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //判定ロジック登録
                bool result = vdataMan.AddSetLogic(keyName, (ISetLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// StrMonタグを解析し、Viewに追加する
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseStrMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // String monitor. commandky may list several command keys separated by '|', and all of
            // them are passed together with the encoding name to StringMonitorViewLogic.
            // CommonAttributeAnalize is not called, so numeric display attributes are not read for
            // this tag.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                // encoding is required, but it is only checked for being non-empty. Whether the
                // name is a known encoding is not tested in this method.
                String encoding = element.GetAttribute("encoding");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || encoding.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //Split
                string[] commandKeys = commandKey.Split('|');
                //インスタンス生成
                synthesisObject = new StringMonitorViewLogic(commandKeys, encoding, dataMan);
                //初期化ロジック登録
                if (vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject) == false)
                {
                    // With "K1|K2" as commandky, the object built from both keys is registered
                    // once under keyName for initialization, and then for updates.
                    lastError = vdataMan.LastError;
                    return false;    // 失敗
                }
                //更新ロジック登録
                bool result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                }
                return result;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// NotifyBitDigタグを解析し、Viewに追加する
        /// アラーム通知機能付き
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseNotifyBitDig(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Bit monitor with notification. activelevel, bitno and notifyactivelevel configure
            // BitMonitorViewLogicWithNotifyImpl, and an optional delaytime sets its delay. Only
            // update logic is registered.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String activelevel = element.GetAttribute("activelevel");
                String bitno = element.GetAttribute("bitno");
                String notifyActivelevel = element.GetAttribute("notifyactivelevel");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || activelevel.Equals("") || bitno.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //値変換
                int inotifyactivelevel = Convert.ToInt32(notifyActivelevel);
                // notifyactivelevel is left out of the empty check. An absent value therefore
                // reaches Convert.ToInt32 as an empty string, throws FormatException and ends as
                // 864 rather than 290. A present value must be 0 or 1; "2" or "-1" returns 290.
                if (inotifyactivelevel < 0 || inotifyactivelevel > 1)
                {
                    SetLastError(290);
                    return false;
                }
                //型変換
                int iactivelevel = Convert.ToInt32(activelevel);
                // activelevel and bitno are passed in that order, followed by the checked notify
                // level.
                int ibitno = Convert.ToInt32(bitno);
                //インスタンス生成
                synthesisObject = new BitMonitorViewLogicWithNotifyImpl(commandKey,
                                                    iactivelevel, ibitno, inotifyactivelevel);
                ((BitMonitorViewLogicWithNotifyImpl)synthesisObject).SetDataManager(dataMan);
                //アラーム発生の遅延時間
                double result;
                // delaytime is optional, and Double.TryParse reads it with the current culture. An
                // absent or unparsable value skips SetDelayTime, so the object keeps its own
                // delay. With a dot decimal separator, delaytime="1.5" passes 1.5.
                if (Double.TryParse(element.GetAttribute("delaytime"), out result))
                    ((BitMonitorViewLogicWithNotifyImpl)synthesisObject).SetDelayTime(result);
                //更新ロジック登録
                bool flg = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                // When registration fails, the manager's code is copied before returning.
                if (flg == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                    return flg;
                }
                return flg;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// NotifyMonタグを解析し、Viewに追加する
        /// アラーム通知機能付き
        /// </summary>
        /// <param name="element">タグに対応するXmlElement</param>
        /// <param name="vdataMan">ViewDataMan</param>
        /// <param name="dataMan">DataMan</param>
        /// <returns>処理結果</returns>
        public virtual bool ParseNotifyMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
        {
            // Monitor with notification. Unlike ParseNotifyBitDig, notifyactivelevel is required
            // here, so an absent value gives 290 instead of 864. There is no
            // CommonAttributeAnalize call and no initialize registration.
            try
            {
                //パラメータ取得
                String keyName = element.GetAttribute("keyname");
                String commandKey = element.GetAttribute("commandky");
                String notifyActivelevel = element.GetAttribute("notifyactivelevel");
                //空文字がある場合はエラー
                if (keyName.Equals("") || commandKey.Equals("") || notifyActivelevel.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                //値変換
                int inotifyactivelevel = Convert.ToInt32(notifyActivelevel);
                // Only 0 and 1 pass this check: "1" gives 1 and continues, while "3" returns 290
                // (412942626).
                if (inotifyactivelevel < 0 || inotifyactivelevel > 1)
                {
                    SetLastError(290);
                    return false;
                }
                //インスタンス生成
                synthesisObject = new MonitorViewLogicWithNotifyImpl(commandKey,
                                                    inotifyactivelevel);
                ((MonitorViewLogicWithNotifyImpl)synthesisObject).SetDataManager(dataMan);
                //更新ロジック登録
                bool flg = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                // The single update registration's result is the method's result; the data manager
                // was attached before it.
                if (flg == false)
                {
                    lastError = vdataMan.LastError;    // 失敗する前に取得する
                    return flg;
                }
                return flg;
            }
            catch
            {
                SetLastError(864);
                return false; //例外が発生したら失敗
            }
        }

        /// <summary>
        /// ビュークラス共通の属性を解析し、設定する
        /// </summary>
        /// <param name="targetObject">設定する対象のオブジェクト</param>
        /// <param name="element">タグに対応するXmlElement</param>
        public void CommonAttributeAnalize(MonitorViewLogic targetObject, XmlElement element)
        {
            //属性取得
            String decimalPlaces = element.GetAttribute("decimalplaces");
            //空文字がある場合は何もしない
            if (!decimalPlaces.Equals(""))
            {
                //型変換して設定
                targetObject.DecimalPlaces = Convert.ToInt32(decimalPlaces);
            }
            //属性取得
            String toBase = element.GetAttribute("tobase");
            //空文字がある場合は何もしない
            if (!toBase.Equals(""))
            {
                //型変換して設定
                targetObject.ToBase = Convert.ToInt32(toBase);
            }
            //属性取得
            String maxLength = element.GetAttribute("maxlength");
            //空文字がある場合は何もしない
            if (!maxLength.Equals(""))
            {
                //型変換して設定
                targetObject.MaxLength = Convert.ToInt32(maxLength);
            }
            //属性取得
            String format = element.GetAttribute("format");
            //空文字がある場合は何もしない
            if (!format.Equals(""))
            {
                //設定
                targetObject.Format = format;
            }
            //属性取得
            String unit = element.GetAttribute("unit");
            //空文字がある場合は何もしない
            if (!unit.Equals(""))
            {
                //設定
                targetObject.Unit = unit;
            }
        }

        /// <summary>
        /// エラーコードを該当クラスを読み込みクラス固有の数値を足した物を渡す
        /// こうしないと6桁区切りだけのエラーコードで、上桁の数値が解らなくなってしまう
        /// </summary>
        /// <param name="errorCode">クラス固有ではないErrorCode</param>
        /// <returns>該当するクラスでのErrorCode</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the fixed offset 402653184 + 10289152 = 412942336 to the class-neutral code.
            // 288 becomes 412942624, 289 becomes 412942625, 290 becomes 412942626, 393 becomes
            // 412942729 and 864 becomes 412943200.
            return errorCode + 402653184 + 10289152;
        }

        /// <summary>
        /// エラーコードの設定
        /// </summary>
        /// <param name="errorCode">クラス固有ではないErrorCode</param>
        private void SetLastError(int errorCode)
        {
            // Only codes raised by this class pass through here. Codes read from vdataMan, from a
            // protocol manager through ILastError, and from MonitorViewLogic3Impl are assigned to
            // lastError directly, so lastError can hold either form.
            lastError = GetLastError(errorCode);
        }
    }
}
