/*
 * Builds a MechaSpecManager from an msmanager XML element and stores it as a document property
 * under the element's keyname. The constructor maps each tag name to a handler. Section handlers
 * (msunit, calcassociategid, msparamcmd, hookitems, wizmechtype) put a new collection into a field
 * and parse their children, and the matching item handlers add one entry each to that collection.
 * The msroot handler parses its content first and only then passes all these fields to the
 * MechaSpecManager constructor. A section missing from the XML leaves its field as it was, which
 * is null on a new parser. Item handlers check attributes with XmlTagAnalysis and write failure
 * text into the callback's StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// メカ仕様管理(MechaSpecManager)のパースを実装するクラスです。
    /// </summary>
    public class MechaSpecManagerParser : Parser3Impl, IDocumentSetter
    {
        /// <summary>
        /// Set through SetDocument, which must run before Parse, because ParserUtil, the calc
        /// lookups and the final SetProperty all use it.
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// Built from the mstype element; stays null if that element is absent.
        /// </summary>
        protected MechaSpecResolutionInfo resolInfo;
        protected MechaSpecUnitInfoManager unitInfoMan;
        protected MechaSpecGidCalcAssosiateManager gidAssosiateMan;
        protected MechaSpecParameterItemManager paramItmMan;
        /// <summary>
        /// Collected from hookitem elements; duplicates are kept, since List.Add does not check
        /// them.
        /// </summary>
        protected List<int> HookGids;
        /// <summary>
        /// Maps a wizard type number to a MEC_TYPE; filled by wizmech elements and keyed by
        /// wizardtype, so each wizard type may appear once.
        /// </summary>
        protected Dictionary<int, MEC_TYPE> ConvertWizardTypeList;

        /// <summary>
        /// Keys here are the XML tag names that each handler accepts; an item tag is only usable
        /// inside its section tag, because the section handler creates the collection that the item
        /// handler fills.
        /// </summary>
        public MechaSpecManagerParser()
        {
            parseElementTable.Add("msroot", new ParseElement(ParseMsMngrRoot));
            parseElementTable.Add("mstype", new ParseElement(ParseMechaType));
            parseElementTable.Add("msunit", new ParseElement(ParseMechaUnit));
            parseElementTable.Add("msunititem", new ParseElement(ParseMechaUnitItem));
            parseElementTable.Add("calcassociategid", new ParseElement(ParseCalcValType));
            parseElementTable.Add("gidcalc", new ParseElement(ParseCvalTypItm));
            parseElementTable.Add("msparamcmd", new ParseElement(ParseMsParamCmd));
            parseElementTable.Add("mscmditem", new ParseElement(ParseMsCmdItem));
            parseElementTable.Add("hookitems", new ParseElement(ParseHookItems));
            parseElementTable.Add("hookitem", new ParseElement(ParseHookItem));
            parseElementTable.Add("wizmechtype", new ParseElement(ParseWizMechType));
            parseElementTable.Add("wizmech", new ParseElement(ParseWizMech));
        }

        /// <summary>
        /// 外部からのドキュメントの設定
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element) {
            ClearError();

            // An element with another name is rejected without setting an error code.
            if (element.Name != "msmanager") return false;

            string key = element.GetAttribute("keyname");
            // The keyname is the property key for the finished manager; an empty one fails with
            // 290 + 0x18000000 + 0x2AB0000 = 0x1AAB0122.
            if (key.Equals("")) {
                SetLastError(290);
                return false;
            }

            util = new ParserUtil(doc);

            // Child handlers run inside this call; on failure the base parser's code is copied so
            // that the caller sees the underlying cause.
            bool bRet = base.Parse(element);
            if (!bRet) {
                lastError = base.LastError;
                return bRet;
            }

            // synthesisObject is assigned by ParseMsMngrRoot. Other code can then fetch the
            // finished manager from the document under this key.
            bRet = doc.SetProperty(key, synthesisObject);
            if (!bRet) {
                lastError = doc.LastError;
                return bRet;
            }

            return bRet;
        }

        /// <summary>
        /// メカ仕様管理ルートのパーサー
        /// </summary>
        protected virtual bool ParseMsMngrRoot(System.Xml.XmlElement element)
        {
            // 中身を解析
            bool ret = base.Parse(element);
            // The manager is constructed only after every section inside msroot has filled its
            // field, so this order must not be swapped.
            if (!ret) return false;

            //　解析完了したので動作オブジェクトインスタンス化
            try{
                // Any exception from the MechaSpecManager constructor becomes error 257
                // (0x1AAB0101) and a false result, instead of propagating.
                synthesisObject = new MechaSpecManager(doc, resolInfo, unitInfoMan, gidAssosiateMan, paramItmMan, HookGids, ConvertWizardTypeList);
            } catch {
                SetLastError(257);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// メカ仕様タイプのパース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseMechaType(System.Xml.XmlElement element)
        {
            string TAG = element.Name;
            // All three values are required integers: the basic resolution and its lower and upper
            // limits.
            Dictionary<string, Parser3Param<int>> xmlVal = new Dictionary<string, Parser3Param<int>> {
                {"basicres", new Parser3Param<int>(true)},
                {"limmin", new Parser3Param<int>(true)},
                {"limmax", new Parser3Param<int>(true)},
            };
            if (!XmlTagAnalysis(TAG, element, true, xmlVal, null, (sb) =>
            {
                try {
                    // The constructor throws ArgumentException unless limmin ≤ basicres ≤ limmax;
                    // for example basicres 5 with limits 10 and 20 fails here, and the message is
                    // added to sb.
                    resolInfo = new MechaSpecResolutionInfo(
                        xmlVal["basicres"].Value, 
                        xmlVal["limmin"].Value, 
                        xmlVal["limmax"].Value);
                    
                }
                catch (Exception ex) {
                    sb.AppendLine("[" + TAG + "]で記述されている属性が解析でしませんでした。");
                    sb.AppendLine(ex.Message);
                    return false;
                }
                return true;
            })) return false;
            return true;
        }

        /// <summary>
        /// メカ毎の仕様のパース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseMechaUnit(System.Xml.XmlElement element)
        {
            // A new manager is created for each msunit element, so a second msunit discards the
            // units added under the first one.
            unitInfoMan = new MechaSpecUnitInfoManager();
            var ret = base.Parse(element);
            // Code 288 (0x1AAB0120) is set only here; for the other section handlers a failure
            // keeps the base parser's code.
            if (!ret) SetLastError(288);
            return ret;
        }
        /// <summary>
        /// メカ毎の仕様のパース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseMechaUnitItem(System.Xml.XmlElement element)
        {
            string TAG = element.Name;
            Dictionary<string, Parser3Param<string>> xmlStr = new Dictionary<string, Parser3Param<string>> {
                {"text", new Parser3Param<string>(true)},
                {"calc", new Parser3Param<string>(false)},
            };
            Dictionary<string, Parser3Param<int>> xmlVal = new Dictionary<string, Parser3Param<int>> {
                {"mtype", new Parser3Param<int>(true)},
                {"ctype", new Parser3Param<int>(true)},
                {"acctype", new Parser3Param<int>(false)},                      // 加速度を指定するのは必須ではない
                {"digit", new Parser3Param<int>(true)},                         // Unit情報の最大桁数
                {"decimalplaces", new Parser3Param<int>(true)},                 // Unit情報の有効小数点未満桁数
            };

            if (!XmlTagAnalysis(TAG, element, true, xmlVal, xmlStr, (sb) => {
                try{
                    // Enum.IsDefined accepts only values that are declared in MEC_TYPE, so an
                    // undeclared number is rejected before the cast below.
                    if (!Enum.IsDefined(typeof(MEC_TYPE), xmlVal["mtype"].Value)) 
                        throw new Exception("属性[mtype]の値[" + xmlVal["mtype"].Value + "]が不正です。");

                    if (!Enum.IsDefined(typeof(MEC_CALC), xmlVal["ctype"].Value))
                        throw new Exception("属性[ctype]の値[" + xmlVal["ctype"].Value + "]が不正です。");

                    var name = xmlStr["text"].Value;
                    // With a calc attribute, the formula engine is a document property of that
                    // name that must implement IMechaSpecCalc; without one, MechaSpecCalcNonCalc
                    // is used. A name that is missing or of the wrong type yields null and fails
                    // below.
                    var calc = xmlStr["calc"].HasValue ? doc.GetProperty(xmlStr["calc"].Value) as IMechaSpecCalc : new MechaSpecCalcNonCalc();
                    if(calc == null) 
                        throw new Exception("属性[calc]の値[" + xmlStr["calc"] + "]が不正です。");
                    
                    // The error message names ctype 2 as acceleration, and such units must say
                    // which acceleration unit they use. MechaSpecUnitInfo drops acctype for any
                    // other calc type.
                    if(xmlVal["ctype"].Value == 2 && xmlVal["acctype"].HasValue == false) {
                        throw new Exception("属性[ctype]の値が2(加速度)の時は[acctype]を指定して下さい");
                    }

                    // If unitInfoMan rejects the unit, the rejection is turned into an exception
                    // so that it reaches sb through the same catch as the validation errors.
                    if (!unitInfoMan.Add(new MechaSpecUnitInfo(name,
                        (MEC_TYPE)xmlVal["mtype"].Value, 
                        (MEC_CALC)xmlVal["ctype"].Value, 
                        xmlVal["acctype"].Value, 
                        calc, 
                        xmlVal["digit"].Value,                                  // Unit情報の最大桁数
                        xmlVal["decimalplaces"].Value)))                        // Unit情報の有効小数点未満桁数
                    {
                        throw new Exception("本タグの解析は正常に完了しましたが、登録に失敗しました。");                        
                    }

                }
                catch(Exception ex) {
                    sb.AppendLine("[" + TAG + "]で記述されている属性が解析でしませんでした。");
                    sb.AppendLine(ex.Message);
                    return false;
                }
                return true;
            })) return false;
            return true;
        }

        /// <summary>
        /// コマンド計算関連GIDの仕様のパース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseCalcValType(System.Xml.XmlElement element)
        {
            // Replaced for each calcassociategid element, like the other section collections.
            gidAssosiateMan = new MechaSpecGidCalcAssosiateManager();
            return base.Parse(element);
        }
        /// <summary>
        /// コマンド計算関連GIDの仕様のパース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseCvalTypItm(System.Xml.XmlElement element)
        {
            string TAG = element.Name;
            Dictionary<string, Parser3Param<int>> xmlVal = new Dictionary<string, Parser3Param<int>> {
                {"ctype", new Parser3Param<int>(true)},
                {"gid", new Parser3Param<int>(true)},
                {"num", new Parser3Param<int>(true)},
                {"step", new Parser3Param<int>(true)}
            };
            if (!XmlTagAnalysis(TAG, element, true, xmlVal, null, (sb) => {
                try{
                    // The ctype must be a declared MEC_CALC value before it is cast for the
                    // association.
                    if (!Enum.IsDefined(typeof(MEC_CALC), xmlVal["ctype"].Value)) 
                        throw new Exception("属性[ctype]の値[" + xmlVal["ctype"].Value + "]が不正です。");

                    gidAssosiateMan.Add((MEC_CALC)xmlVal["ctype"].Value, 
                            xmlVal["gid"].Value, 
                            xmlVal["num"].Value, 
                            xmlVal["step"].Value);
                }
                catch(Exception ex) {
                    sb.AppendLine("[" + TAG + "]で記述されている属性が解析でしませんでした。");
                    sb.AppendLine(ex.Message);
                    return false;
                }
                return true;
            })) return false;
            return true;
        }
        /// <summary>
        /// コマンド計算関連GIDの仕様のパース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseMsParamCmd(System.Xml.XmlElement element)
        {
            // Replaced for each msparamcmd element; the mscmditem children add to it.
            paramItmMan = new MechaSpecParameterItemManager();
            return base.Parse(element);
        }
        /// <summary>
        /// コマンド計算関連GIDの仕様のパース
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseMsCmdItem(System.Xml.XmlElement element)
        {
            string Tag = element.Name;
            Dictionary<string, Parser3Param<int>> xmlVal = new Dictionary<string, Parser3Param<int>> {
                {"gid", new Parser3Param<int>(true)},
                {"decimal", new Parser3Param<int>(true)},
            };
            Dictionary<string, Parser3Param<string>> xmlStr = new Dictionary<string, Parser3Param<string>> {
                {"keyname", new Parser3Param<string>(true)},
                {"rcommandky", new Parser3Param<string>(false)},
                {"wcommandky", new Parser3Param<string>(false)},
                {"modify", new Parser3Param<string>(false)},    // このフラグが立っているGIDはループ中にメカ仕様が変更されていてもループを中断しない
            };

            if (!XmlTagAnalysis(Tag, element, true, xmlVal, xmlStr, (sb) => 
            {
                bool b = false;
                // The modify flag defaults to false; text that bool.TryParse cannot read, such as
                // "yes", also leaves it false, while "True" or "true" sets it.
                if (xmlStr["modify"].HasValue) { bool.TryParse(xmlStr["modify"].Value, out b); }
                // Add throws InvalidOperationException on a duplicate keyname or gid; the catch
                // below turns it into a parse error, and the message below covers a plain false.
                try {
                if(!paramItmMan.Add(
                    xmlStr["keyname"].Value,
                    xmlVal["gid"].Value, 
                    xmlVal["decimal"].Value,
                    xmlStr["rcommandky"].Value,
                    xmlStr["wcommandky"].Value,
                    b))
                {
                    sb.AppendLine("[" + Tag + "]で記述されている属性が解析に失敗しました。");
                    sb.AppendLine("gid = " + xmlVal["gid"].Value + @", keyname = " + xmlStr["keyname"].Value + " は既に登録されている可能性があります。");
                    return false;
                }
                } catch(Exception ex) {
                    sb.AppendLine("[" + Tag + "]で記述されている属性が解析に失敗しました。");
                    sb.AppendLine(ex.Message);
                    return false;
                }
                return true;
            })) return false;
            return true;            
        }
        /// <summary>
        /// フックされたGIDで、実行数登録を行わないGIDのリスト
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseHookItems(System.Xml.XmlElement element)
        {
            // Replaced for each hookitems element; hookitem elements outside it find no list to
            // add to.
            HookGids = new List<int>();
            return base.Parse(element);
        }

        /// <summary>
        /// フックされたGIDで、実行数登録を行わないGIDのリスト
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseHookItem(System.Xml.XmlElement element)
        {
            string TAG = element.Name;
            Dictionary<string, Parser3Param<int>> xmlVal = new Dictionary<string, Parser3Param<int>> {
                {"gid", new Parser3Param<int>(true)},
            };
            if (!XmlTagAnalysis(TAG, element, true, xmlVal, null, (sb) => 
            {
                // This callback has no try block, unlike the other item handlers.
                HookGids.Add(xmlVal["gid"].Value);
                                
                return true;
            })) return false;
            return true;            
        }

        /// <summary>
        /// ウィザードタイプからメカ仕様タイプに変換する時の対応表
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseWizMechType(System.Xml.XmlElement element)
        {
            // Replaced for each wizmechtype element; the wizmech children add to it.
            ConvertWizardTypeList = new Dictionary<int, MEC_TYPE>();
            return base.Parse(element);
        }
        /// <summary>
        /// ウィザードタイプからメカ仕様タイプに変換する時の対応表
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseWizMech(System.Xml.XmlElement element)
        {
            string Tag = element.Name;
            Dictionary<string, Parser3Param<int>> xmlVal = new Dictionary<string, Parser3Param<int>> {
                {"wizardtype", new Parser3Param<int>(true)},
                {"mechatype", new Parser3Param<int>(true)}
            };
            if (!XmlTagAnalysis(Tag, element, true, xmlVal, null, (sb) => {
                try{
                    if (!Enum.IsDefined(typeof(MEC_TYPE), xmlVal["mechatype"].Value)) 
                        throw new Exception("属性[mechatype]の値[" + xmlVal["mechatype"].Value + "]が不正です。");

                    // A repeated wizardtype makes Dictionary.Add throw ArgumentException, which
                    // the catch turns into a parse error.
                    ConvertWizardTypeList.Add(xmlVal["wizardtype"].Value, (MEC_TYPE)xmlVal["mechatype"].Value);
                }
                catch(Exception ex) {
                    sb.AppendLine("[" + Tag + "]で記述されている属性が解析でしませんでした。");
                    sb.AppendLine(ex.Message);
                    return false;
                }
                return true;
            })) return false;
            return true;
        }



        public virtual void ClearError()
        {
            lastError = 0;
        }

        private int GetLastError(int errorCode)
        {
            // Uses the 0x2AB0000 block; for example 288 gives 0x120 + 0x18000000 + 0x2AB0000 =
            // 0x1AAB0120.
            return errorCode + 0x18000000 + 0x2AB0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
