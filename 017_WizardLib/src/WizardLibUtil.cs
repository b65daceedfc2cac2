/*
 * Drives a step-by-step wizard and the values its pages share. Scenario keeps an ordered list of
 * Scene objects and a cursor that moves over them. Each Scene wraps a Control that must also
 * implement IScene. WizardManager keeps each shared variable in two dictionaries: a working copy
 * that the scenes edit and a committed copy. It loads values from the data manager, by GID and
 * scale factor, or from document object properties by reflection, and later writes them back.
 * WizardManagerParser builds the manager from XML and registers it in the document, and
 * WizardBaseParser adds shared variables to it from variable elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using MEXE02CommonLib;
using VTCommonLib;
using WizardLib.View;

namespace WizardLib
{
    #region WizardLib.Utilityクラス

    /// <summary>
    /// Attaches a display label to an enum member, which GetLabel reads back through reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public class LabeledEnumAttribute : Attribute
    {
        #region 属性

        private string label;

        #endregion

        #region メソッド

        public LabeledEnumAttribute(string label)
        {
            this.label = label;
        }

        /// <summary>
        /// Finds the member name with Enum.GetName, then returns the label of the first
        /// LabeledEnumAttribute on the field with that name. The value must be a defined member
        /// that carries the attribute. Otherwise the name is null and GetField throws, or the empty
        /// attribute array makes the [0] index throw.
        /// </summary>
        public static string GetLabel(Enum value)
        {
            Type	t = value.GetType();
            string	n = Enum.GetName(t, value);
            return ((LabeledEnumAttribute[])
                t.GetField(n).GetCustomAttributes(typeof(LabeledEnumAttribute), false))[0].label;
        }

        #endregion
    }
    #endregion

    #region WizardLib.Scenarioクラス

    /// <summary>
    /// Ordered set of wizard pages with a cursor in NowSceneIndex. Every method that moves the
    /// cursor also refreshes IsFirstScene and IsLastScene.
    /// </summary>
    public class Scenario : ILastError
    {
        #region 属性

        /// <summary>
        /// The constructor keeps the caller's list reference, so later changes to that list change
        /// what is navigated. An empty list makes GetNowScene and the navigation methods throw,
        /// because index 0 does not exist.
        /// </summary>
        private readonly List<Scene>	Scenes;

        public readonly string			Name;

        public int	NowSceneIndex { get; private set; }

        public bool	IsFirstScene { get; private set; }

        public bool	IsLastScene { get; private set; }

        public int LastError { get; protected set; }

        #endregion

        #region メソッド

        public Scenario(string name, List<Scene> scenes)
        {
            LastError = 0;

            Name			= name;
            Scenes			= scenes;
            NowSceneIndex	= 0;
            // Sets the first/last flags before any navigation. With one scene both are true. With
            // an empty list IsFirstScene is true and IsLastScene is false, since 0 is not equal to
            // -1.
            UpdateSceneStatus();
        }

        public Scenario(List<Scene> scenes)
            : this("", scenes)
        {
            return;
        }

        /// <summary>
        /// Each class builds its error code by adding its own offset to a common base: 0x10000 for
        /// the manager parser, 0x20000 for Scenario, 0x30000 for Scene, 393216 (0x60000) for the
        /// base parser, and none for WizardManager.
        /// </summary>
        private static int GetLastError(int errorCode)
        {
            return errorCode + 1207959552 + 0x20000;
        }

        private void SetLastError(int errorCode)
        {
            this.LastError = Scenario.GetLastError(errorCode);
        }

        /// <summary>
        /// Calls SceneInitialize on every scene's control. A control that does not implement IScene
        /// causes an InvalidCastException. The method itself returns true in all cases.
        /// </summary>
        public bool Initialize()
        {
            foreach (Scene scene in Scenes)
            {
                ((IScene)scene.Control).SceneInitialize();
            }
            return true;
        }

        public bool DecisionScene()
        {
            // Validates only the current scene, passing reverse as false.
            return ((IScene)GetNowScene().Control).SceneDecision(false);
        }

        /// <summary>
        /// Validates every scene. The scene whose name matches the current one gets reverse = false
        /// and all others get true. The result lists the scenes whose SceneDecision returned false.
        /// Example: scenes A, B, C with B current, and B rejecting, give [B]. Scenes are matched by
        /// Name, so scenes with the same name as the current one are all treated as current.
        /// </summary>
        public List<Scene> DecisionAllScene()
        {
            var ret		= new List<Scene>();
            foreach (Scene scene in Scenes)
            {
                bool reverse	= (GetNowScene().Name == scene.Name) ? false : true;
                if (!((IScene)scene.Control).SceneDecision(reverse))
                {
                    ret.Add(scene);
                }
            }
            return ret;
        }

        /// <summary>
        /// Resets the cursor to the first scene before returning it.
        /// </summary>
        public Scene GetFirstScene()
        {
            NowSceneIndex = 0;
            UpdateSceneStatus();
            return GetNowScene();
        }

        public Scene GetNowScene()
        {
            return Scenes[NowSceneIndex];
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0..Count-1. The cursor moves
        /// only when Update is true, so callers can peek at a scene without changing navigation
        /// state.
        /// </summary>
        public Scene GetScene(int index, bool Update)
        {
            if (index < 0 || index >= Scenes.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (Update == true)
            {
                NowSceneIndex = index;
                UpdateSceneStatus();
            }
            return Scenes[index];
        }
            
        /// <summary>
        /// Returns the first scene with the given name, moving the cursor only when Update is true.
        /// Throws ArgumentOutOfRangeException when no scene has that name.
        /// </summary>
        public Scene GetScene(string scenename, bool Update)
        {
            for (int index = 0; index < Scenes.Count; index++)
            {
                if (Scenes[index].Name == scenename)
                {
                    if (Update == true)
                    {
                        NowSceneIndex = index;
                        UpdateSceneStatus();
                    }
                    return Scenes[index];
                }
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Stops at the last scene: with 3 scenes at index 2, the cursor stays at 2 and the last
        /// scene is returned again. Check IsLastScene to detect the end.
        /// </summary>
        public Scene GetNextScene()
        {
            if (Scenes.Count > NowSceneIndex + 1)
            {
                NowSceneIndex++;
            }

            UpdateSceneStatus();
            return Scenes[NowSceneIndex];
        }

        /// <summary>
        /// Stops at index 0 and then returns the first scene again. Check IsFirstScene to detect
        /// the start.
        /// </summary>
        public Scene GetPreviousScene()
        {
            if ((NowSceneIndex - 1) >= 0)
            {
                NowSceneIndex--;
            }

            UpdateSceneStatus();
            return Scenes[NowSceneIndex];
        }

        /// <summary>
        /// Must run after every change to NowSceneIndex, or the flags show the old position.
        /// </summary>
        private void UpdateSceneStatus()
        {
            IsFirstScene = NowSceneIndex == 0;
            IsLastScene	 = NowSceneIndex == Scenes.Count - 1;
        }

        /// <summary>
        /// Lets foreach walk the scenes in list order. The enumerator is non-generic, so items
        /// arrive typed as object.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (Scene scene in Scenes)
            {
                yield return scene;
            }
        }

        #endregion
    }
    #endregion

    #region WizardLib.Sceneクラス

    /// <summary>
    /// Named page that pairs a Control, which must implement IScene, with a group index.
    /// </summary>
    public class Scene : ILastError
    {
        #region 属性

        public readonly string		Name;

        public readonly Control		Control;
        
        public readonly bool		IsDefault;
        
        public readonly int			grpIndex;

        /// <summary>
        /// Read from the control on every access, unlike IsDefault, which is captured once in the
        /// constructor from IsDefaultVisible.
        /// </summary>
        public bool					IsDefaultEnable{ get { return ((IScene)Control).IsDefaultEnable; } }

        public int LastError { get; protected set; }

        #endregion

        #region メソッド

        public Scene(string name, Control scene, int groupIndex)
        {
            LastError = 0;

            Name		= name;
            Control		= scene;
            IsDefault	= ((IScene)scene).IsDefaultVisible;
            grpIndex	= groupIndex;
        }

        private static int GetLastError(int errorCode)
        {
            return errorCode + 1207959552 + 0x30000;
        }

        private void SetLastError(int errorCode)
        {
            LastError = Scene.GetLastError(errorCode);
        }

        #endregion
    }
    #endregion

    #region WizardLib.GidDecimalInformation クラス

    /// <summary>
    /// Pairs a GID with the power-of-ten factor used to convert between a decimal value and the
    /// integer stored for that GID.
    /// </summary>
    public class GidDecimalInformation
    {
        public readonly int GID;            //!< gid
        public readonly decimal Diameter;   //!< 値に乗算する係数(10のx乗で決定する)

        /// <summary> GID小数情報</summary>
        /// <param name="gid">gid</param>
        /// <param name="decml">小数点第何位まで扱うか</param>
        public GidDecimalInformation(int gid, int decml)
        {
            GID = gid;
            // Example: decml 2 gives 100 and decml 0 gives 1. The value passes through double via
            // Math.Pow before the cast to decimal.
            Diameter = (decimal)Math.Pow(10, decml);
        }
    }

    #endregion

    /// <summary>
    /// Links a shared variable name to a property of an object that the document exposes under
    /// ClassName. The manager reads and writes that property by reflection.
    /// </summary>
    public class ManagerInfo
    {
        public readonly string ClassName;
        public readonly string PropertyName;
        public readonly string PublicVariName;

        public ManagerInfo(string className, string propertyName, string publicVariName)
        {
            ClassName = className;
            PropertyName = propertyName;
            PublicVariName = publicVariName;
        }
    }

    #region WizardLib.WizardManagerクラス

    public class WizardManager : ILastError, IMemoryRelease
    {

        #region 属性

        private IDocument doc;
        /// <summary>
        /// Working copy that scenes read and write through GetPublicValue and SetPublicValue.
        /// LoadTemporaryVariable refreshes it and SaveTemporaryVariable commits it.
        /// </summary>
        private Dictionary<string, object> tmpPubicVar = new Dictionary<string, object>();
        /// <summary>
        /// Committed values, used to restore unmapped variables on load. GID-mapped and
        /// reflection-mapped variables are never written here after AddVariable.
        /// </summary>
        private Dictionary<string, object> pubicVar = new Dictionary<string, object>();
        protected IDataManager dataMan;

        /// <summary>
        /// Maps a variable name to its GID and scale. SetResultDataList must be called before
        /// GetResultDataList, GetSetValueData, LoadTemporaryVariable or SaveTemporaryVariable, all
        /// of which use it directly.
        /// </summary>
        private Dictionary<string, GidDecimalInformation> resultDataList;

        private List<ManagerInfo> AnyManInfo;

        public int LastError { get; protected set; }

        #endregion

        #region メソッド

        public WizardManager(IDocument doc, List<ManagerInfo> otherClassInfo)
        {
            LastError = 0;

            this.doc = doc;
            // The document must already expose a "DataManager" property when the manager is
            // constructed.
            this.dataMan = (IDataManager)this.doc.GetProperty("DataManager");
            this.AnyManInfo = otherClassInfo;

            return;
        }
        //! 結果格納リストの登録
        public void SetResultDataList(Dictionary<string, GidDecimalInformation> resLst)
        {
            resultDataList = resLst;
        }
        //! GIDと係数をディクショナリより取得
        public GidDecimalInformation GetResultDataList(string key) {

            //指定したKeyが無ければnullを返却
            if (!resultDataList.ContainsKey(key)) {
                return null;
            }

            return resultDataList[key];
        }
        /// <summary> 配列にGIDと値を格納して返却</summary>
        /// <returns>GIDと値が格納された配列</returns>
        public ArrayList GetSetValueData() {
            decimal val;
            ArrayList aryList = new ArrayList(resultDataList.Count);

            foreach (string key in resultDataList.Keys) {
                if (decimal.TryParse(tmpPubicVar[key].ToString(), out val))
                {
                    aryList.Add(new DataItem(){ 
                                Gid = resultDataList[key].GID, 
                                Val = (int)(val * resultDataList[key].Diameter) 
                                });
                }
            }
            
            return aryList;
        }

        private ManagerInfo GetManagerInfo(string varName)
        {
            foreach (ManagerInfo info in AnyManInfo)
            {
                if (info.PublicVariName == varName)
                {
                    return info;
                }
            }

            return null;
        }
        //! 一時変数にテータの読み込み
        public void LoadTemporaryVariable()
        {
            // Iterates a snapshot of the keys because the loop assigns into the same dictionary,
            // and changing it while enumerating its live Keys collection can throw.
            foreach (string key in tmpPubicVar.Keys.ToList())
            {
                // Order of sources: a GID mapping wins, then a reflection mapping, then the
                // committed value. GID values are the stored integer divided by the factor, for
                // example CmdData 1234 with factor 100 gives 12.34, the inverse of
                // GetSetValueData.
                if (resultDataList.ContainsKey(key))
                {     
                    //データクラスより値を取得
                    tmpPubicVar[key] = (decimal)dataMan.GetData(resultDataList[key].GID).CmdData / resultDataList[key].Diameter;
                }
                else if (GetManagerInfo(key) != null)
                {
                    // The document object and the named property must exist. A missing property
                    // makes GetProperty return null, and the call through it then fails.
                    ManagerInfo info = GetManagerInfo(key);
                    object clsObj = doc.GetProperty(info.ClassName);
                    PropertyInfo pro = clsObj.GetType().GetProperty(info.PropertyName);

                    tmpPubicVar[key] = pro.GetValue(clsObj, null);
                }
                else
                {
                    // Unmapped variables are reset to their last committed value, which discards
                    // unsaved edits.
                    tmpPubicVar[key] = pubicVar[key];
                }
                
            }
        }
        //! 一時変数のデータを保存
        public void SaveTemporaryVariable()
        {
            // Reflection-mapped variables are written back to their property. Other variables not
            // mapped to a GID are committed to pubicVar. GID-mapped ones are sent in one batch to
            // the data manager afterwards.
            foreach (string key in tmpPubicVar.Keys.ToList())
            {
                if (GetManagerInfo(key) != null)
                {
                    ManagerInfo info = GetManagerInfo(key);

                    object clsObj   = doc.GetProperty(info.ClassName);
                    Type cls        = clsObj.GetType();

                    // The stored value is passed through unchanged to the property setter, so its
                    // type must suit the property, or SetValue throws.
                    cls.GetProperty(info.PropertyName).SetValue(clsObj, GetPublicValue<object>(info.PublicVariName), null);
                }
                else if (!resultDataList.ContainsKey(key))
                {
                    pubicVar[key] = tmpPubicVar[key];
                }
            }

            // Uses the current working values. The string "WizardManager" is passed as the second
            // argument of SetValue.
            ArrayList gidSet = GetSetValueData();
            //! dataManager経由でセッティングを行う
            dataMan.SetValue(gidSet, "WizardManager");
        }

        //! 共用変数を追加する
        public bool AddVariable(string keyName, object val)
        {
            // Rejects null or empty names and names already registered, returning false rather
            // than overwriting.
            if (string.IsNullOrEmpty(keyName) || tmpPubicVar.ContainsKey(keyName))
            {
                return false;
            }

            // Both copies start with the same value, so loading before any save restores this
            // initial value.
            tmpPubicVar[keyName] = val;
            pubicVar[keyName] = val;

            return true;
        }
        //! 共用変数が登録されているか確認する
        public bool IsVariable(string keyName)
        {
            return tmpPubicVar.ContainsKey(keyName);
        }
        //! 共用値を取得
        public T GetPublicValue<T>(string keyName)
        {
            // An unknown name yields default(T), such as null or 0, rather than an error.
            if (!tmpPubicVar.ContainsKey(keyName))
            {
                return default(T);
            }

            if (typeof(T).IsEnum)
            {
                // Enums are parsed from the stored value's string form, so a member name such as
                // "Fast" or a numeric string works. Any other text makes Enum.Parse throw
                // ArgumentException.
                return (T)Enum.Parse(typeof(T), tmpPubicVar[keyName].ToString());
            }

            // Example: stored string "5" with T = int gives 5. Text that cannot convert throws a
            // FormatException.
            return (T)Convert.ChangeType(tmpPubicVar[keyName], typeof(T)); 
        }
        //! 共用値の設定
        public bool SetPublicValue<T>(string keyName, T val)
        {
            // Only updates names already added, and only the working copy. SaveTemporaryVariable
            // commits the change.
            if (!tmpPubicVar.ContainsKey(keyName))
            {
                return false;
            }

            tmpPubicVar[keyName] = val;
            return true;
        }
        //! 小数点以下の桁数を指定して丸める
        public decimal RoundDecimalValue(decimal val, int decim)
        {
            // Cuts off extra digits rather than rounding. It splits the current-culture text at
            // the decimal separator and keeps the first decim fraction digits. Example: 3.14159
            // with decim 2 gives 3.14, and 2.999 gives 2.99. Values without a fraction part are
            // returned unchanged.
            decimal retVal = val;
            string sVal = val.ToString();
            string nf = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            string[] svals = sVal.Split(new string[] { nf }, StringSplitOptions.RemoveEmptyEntries);

            if (svals.Length == 2)
            {
                string rval = decim < svals[1].Length ? svals[1].Remove(decim) : svals[1];

                if (decimal.TryParse(svals[0] + nf + rval, out val))
                {
                    retVal = val;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns a new grayscale bitmap and leaves the source image untouched. The caller owns
        /// the result and should dispose it.
        /// </summary>
        public static System.Drawing.Image CreateGrayscaleImage(System.Drawing.Image img)
        {
            Bitmap bmp = new Bitmap(img.Width, img.Height);
            Graphics g = Graphics.FromImage(bmp);

            // Each row holds one input channel's weights for the R, G and B outputs, so each
            // output is 0.299R + 0.587G + 0.114B. Pure red 255 becomes gray 76. Alpha passes
            // through unchanged.
            ColorMatrix cm = new ColorMatrix(new float[][]{
                new float[] {0.299f, 0.299f, 0.299f, 0, 0},
                new float[] {0.587f, 0.587f, 0.587f, 0, 0},
                new float[] {0.114f, 0.114f, 0.114f, 0, 0},
                new float[] {      0,       0,       0, 1, 0},
                new float[] {      0,       0,       0, 0, 1}
            });
            ImageAttributes ia = new ImageAttributes();
            ia.SetColorMatrix(cm);
            g.DrawImage(
                img,
                new Rectangle(0, 0, img.Width, img.Height),
                0, 0, img.Width, img.Height,
                GraphicsUnit.Pixel,
                ia);
            g.Dispose();

            return bmp;
        }

        #endregion

        #region <<エラー処理>>

        /// <summary>
        /// Base error code for the manager, with no class offset added.
        /// </summary>
        private static int GetLastError(int errorCode)
        {
            return errorCode + 1207959552;
        }

        private void SetLastError(int errorCode)
        {
            this.LastError = WizardManager.GetLastError(errorCode);
        }
        #endregion

        #region 他回路のメモリリリース
        public virtual void MemoryRelease()
        {
            // Passes this instance to the MemoryRelease helper.
            new MemoryRelease().MemRelease(this);
        }
        #endregion
    }
    #endregion

    #region WizardLib.WizardManagerParserクラス

    /// <summary>
    /// Parses the manager's XML element. It creates the WizardManager, registers it in the document
    /// and collects the GID and reflection mappings from its child elements.
    /// </summary>
    public class WizardManagerParser : Parser3Impl, IDocumentSetter
    {
        #region 属性

        protected IDocument doc;
        protected Dictionary<string,GidDecimalInformation> resIds;
        List<ManagerInfo> ClassNameInformation;

        #endregion

        #region メソッド

        /// <summary>
        /// パーサーを構築する
        /// </summary>
        public WizardManagerParser()
        {
            //ParseElementTableに要素を追加

            this.parseElementTable.Add("resreflect", new ParseElement(ParseResReflect)); 
            // Maps the child element names to their handlers, which base.Parse dispatches to.
            this.parseElementTable.Add("resreflectcls", new ParseElement(ParseResReflectCls));
        }

        /// <summary>
        /// Reads varname, gid and an optional decimal attribute. A missing decimal counts as 0,
        /// giving factor 1. The entry is rejected with a message when varname is not already a
        /// registered shared variable.
        /// </summary>
        protected virtual bool ParseResReflect(XmlElement element)
        {
            string TAG = element.Name;
            var xmlStr = new Dictionary<string, string>() { { "varname", "" } };
            var xmlVal = new Dictionary<string, int?>() { { "gid", 0 }, { "decimal", null } };
            if (!XmlTagAnalysis(TAG, element, true, xmlVal, xmlStr,
                (sb) =>
                {
                    //Wizardシーンで使用されている変数かを確認する
                    if (!((WizardManager)synthesisObject).IsVariable(xmlStr["varname"]))
                    {
                        sb.AppendLine("[" + TAG + "]で記述されている属性[varname]の値が不正です。");
                        return false;
                    }
                    int dec = xmlVal["decimal"].HasValue ? xmlVal["decimal"].Value : 0;

                    // Dictionary.Add throws ArgumentException if the same varname appears twice.
                    resIds.Add(xmlStr["varname"], new GidDecimalInformation(xmlVal["gid"].Value, dec));

                    return true;
                }))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends to ClassNameInformation, the same list instance given to the WizardManager in
        /// Parse. New entries become visible to the manager without any further call.
        /// </summary>
        protected virtual bool ParseResReflectCls(XmlElement element)
        {
            string TAG = element.Name;

            var xmlStr = new Dictionary<string, string>() { { "clsname", "" }, { "property", "" }, { "variable", "" } };
            if (!XmlTagAnalysis(TAG, element, true, null, xmlStr,
                (sb) =>
                {
                    ClassNameInformation.Add(new ManagerInfo(xmlStr["clsname"], xmlStr["property"], xmlStr["variable"]));
                    return true;
                }))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Must be called before Parse, which uses doc to build and register the manager.
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            this.doc	= doc;
            xmlRootPath = doc.XmlRootPath;
        }
        //! パース
        public override bool Parse(XmlElement element)
        {
            // The keyname attribute is required. Without it the error code is set from 0x122 and
            // parsing stops before any manager is created.
            bool returnValue	= false;
            string itemName		= element.GetAttribute("keyname");
            if (string.IsNullOrEmpty(itemName))
            {
                SetLastError(0x122);
                return false;
            }

            // The mapping list, manager and result dictionary are created anew on each Parse, so
            // the child handlers fill this manager's collections.
            ClassNameInformation = new List<ManagerInfo>();
            synthesisObject = new WizardManager(doc, ClassNameInformation);

            returnValue			= doc.SetProperty(itemName, synthesisObject);

            resIds				= new Dictionary<string, GidDecimalInformation>();
            util				= new ParserUtil(doc);

            // The result list is handed to the manager only after child parsing succeeds. If
            // parsing fails, the manager stays registered in the document without one.
            returnValue			= base.Parse(element);
            if (!returnValue)
            {
                return false;
            }

            ((WizardManager)synthesisObject).SetResultDataList(resIds);
            
            return returnValue;
        }
        #endregion

        #region エラー処理

        private static int GetLastError(int errorCode)
        {
            return errorCode + 1207959552 + 0x10000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = WizardManagerParser.GetLastError(errorCode);
        }
        #endregion
    }
    #endregion
}

namespace WizardLib.View
{
    #region WizardLib.WizardBaseParserクラス

    /// <summary>
    /// Base parser for wizard views. It handles variable elements by adding shared variables to the
    /// document's WizardManager.
    /// </summary>
    public class WizardBaseParser : Parser3Impl, IDocumentSetter
    {
        #region 属性

        protected IDocument doc;
        protected WizardManager wizMngr;

        #endregion

        #region メソッド

        /// <summary>
        /// パーサーを構築する
        /// </summary>
        public WizardBaseParser()
        {
            //ParseElementTableに変数の登録要素を追加
            this.parseElementTable.Add("variable", new ParseElement(ParseVariable));
            
        }

        /// <summary>
        /// Each variable element adds its name with its val text as a string value. Typed reads
        /// later go through GetPublicValue conversions.
        /// </summary>
        protected virtual bool ParseVariable(XmlElement element)
        {
            string TAG = element.Name;
            var xmlStr = new Dictionary<string, string>() { { "name", "" }, { "val", "" } };

            //XMLのタグ解析
            if (!XmlTagAnalysis(TAG, element, false, null, xmlStr,
                (sb) =>
                {
                    //nameに指定された名前で、valで指定されたデータを共用変数としてセット
                    bool ret = wizMngr.AddVariable(xmlStr["name"],xmlStr["val"]);
                    // AddVariable fails for an empty name or a name added earlier, which ends the
                    // element with an error message.
                    if (!ret)
                    {
                        sb.AppendLine("共用変数の追加時にエラーが発生しました。");
                    }

                    return ret;
                }))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Document情報をセットする
        /// </summary>
        /// <param name="doc">Documentクラス</param>
        public void SetDocument(IDocument doc)
        {
            this.doc	= doc;
            xmlRootPath = doc.XmlRootPath;

            // Fetches the manager registered under "WizardManager". It must already be in the
            // document, and this call must come before any variable element is parsed, since
            // ParseVariable uses wizMngr.
            wizMngr = (WizardManager)this.doc.GetProperty("WizardManager");
        }
        #endregion

        #region エラー処理

        private static int GetLastError(int errorCode)
        {
            // Offset 393216 equals 0x60000, added to the common base.
            return errorCode + 1207959552 + 393216;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = WizardBaseParser.GetLastError(errorCode);
        }
        #endregion
    }
    #endregion
}
