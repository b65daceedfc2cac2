using System;

namespace MEXE02CommonLib
{
    /// <summary>Error code</summary>
    public enum MEXE02_ERROR
    {
        /// <summary>There is no error</summary>
        COMMON_NOERROR                       = 0x00,
        /// <summary>Undefined</summary>
        COMMON_UNDEFINED                     = 0x01,
        /// <summary>Unknown Error</summary>
        COMMON_UNKNOWN                       = 0x02,
        /// <summary>Data save failure</summary>
        COMMON_DATA_NOSAVE                   = 0x80,
        /// <summary>The ID of the function which "AppMan" added is used</summary>
        COMMON_APP_USEDID                    = 0x81,
        /// <summary>Instance generation failure.  Mass Assignment not continuing</summary>
        COMMON_CREATEINSTANCEFAIL            = 0x100,
        /// <summary>XML analysis of failure.  Mass Assignment not continuing</summary>
        COMMON_XMLFAILANALYSISFAIL           = 0x101,
        /// <summary>Type conversion failure.  Mass Assignment not continuing</summary>
        COMMON_TYPECONVERSIONFAIL            = 0x102,
        /// <summary>XML Loading .  Failure ( fall back to the default value )</summary>
        COMMON_XML_LOADFAIL                  = 0x120,
        /// <summary>Analysis failure of XML tag</summary>
        COMMON_XML_TAG_ANALYSISFAIL          = 0x121,
        /// <summary>Analysis failure of XML attribute</summary>
        COMMON_XML_ATTRIBUTE_ANALYSISFAIL    = 0x122,
        /// <summary>Analysis of XML is failed ( PARSEELEMENT:: This is an exception )</summary>
        COMMON_XML_BADPARSER                 = 0x123,
        /// <summary>XML Save failure</summary>
        COMMON_XML_SAVEFAIL                  = 0x124,
        /// <summary>I couldn't refer to XML definition file that describes the control method IConvert</summary>
        COMMON_XML_CONVERTLOGIC_NOTLOADED    = 0x125,

        /// <summary>Control method of the given IFunctionEx2 is not valid</summary>
        COMMON_XML_IFUNCTIONEX2_NOTSUCCEEDED = 0x126,
        /// <summary>Switch control information acquisition on IFunctionEx2</summary>
        COMMON_XML_ISWAPMESSAGECODE_NOTSUCCEEDED = 0x127,
        /// <summary>Confirmation control message acquisition at the IFunctionEx2</summary>
        COMMON_XML_ICONFIRMINGMESSAGECODE_NOTSUCCEEDED = 0x128,
        /// <summary>Confirmation control message acquisition at the IFunctionEx2  2 </summary>
        COMMON_XML_ICONFIRMINGMESSAGECODE2_NOTSUCCEEDED = 0x129,
        /// <summary>Error control message acquisition at the IFunctionEx2</summary>
        COMMON_XML_IERRORMESSAGECODE_NOTSUCCEEDED = 0x12A,
        /// <summary>Add control method of IFunctionEx2</summary>
        COMMON_XML_IADDLOGIC_NOTSUCCEEDED = 0x12B,
        /// <summary>Check DM IFunctionEx2</summary>
        COMMON_XML_DATAMANAGERBASEIMPL_NOTSUCCEEDED = 0x12C,
        /// <summary>Resource of acquisition at the IFunctionEx2</summary>
        COMMON_XML_IRESOURCEDATA_NOTSUCCEEDED = 0x12D,
        /// <summary>I want to duplicate data within a memory space on the XML</summary>
        COMMON_XML_OBJECT_OVERLAP = 0x12E,
        /// <summary>Check the difference controller IFunctionEx2 of the</summary>
        COMMON_XML_DIFFERENCERESOURCEMANAGER_NOTSUCCEEDED = 0x12F,
        /// <summary>Completion control message acquisition at the IFunctionEx2</summary>
        COMMON_XML_ICOMPLETEMESSAGECODE_NOTSUCCEEDED = 0x130,
        /// <summary>An error code was duplicated</summary>
        COMMON_ERRORCODE_OVERLAP            = 0x140,
        /// <summary>Error range setting error</summary>
        COMMON_ERRORCODE_RANGEREVERSE       = 0x141,
        /// <summary>Error code duplication in the range</summary>
        COMMON_ERRORCODE_RANGEOVERLAP       = 0x142,
        /// <summary>Failed in tabular determination data</summary>
        COMMON_ERRORCODE_LOADTABLEFAIL      = 0x143,
        /// <summary>Not be defined by the series.  Apply the standard error code</summary>
        COMMON_ERRORCODE_SERIESUNDEFINED    = 0x144,
        /// <summary>AddDocument failure in APPMAN</summary>
        COMMON_APP_ADDDOCUMENTFAIL          = 0x160,
        /// <summary>
        /// Codes 0x161 to 0x164 continue the AppMan block started by COMMON_APP_ADDDOCUMENTFAIL at
        /// 0x160. Each value in this enum must stay unique, because a duplicate would make two
        /// names compare equal and a switch on them would not compile.
        /// </summary>
        COMMON_APP_ADDSERIESFAIL            = 0x161,
        /// <summary>
        /// Adding a system failed in AppMan. The value sits inside the 0x160 block, so new AppMan
        /// codes should go after 0x16D to keep the group contiguous.
        /// </summary>
        COMMON_APP_ADDSYSTEMFAIL            = 0x162,
        /// <summary>
        /// Adding a system under a series item failed in AppMan. The code is numbered directly
        /// after COMMON_APP_ADDSYSTEMFAIL, so the pair reads as one step followed by its nested
        /// step.
        /// </summary>
        COMMON_APP_SERIESITEMADDSYSTEMFAIL  = 0x163,
        /// <summary>
        /// Registering a search ID failed in AppMan. Renumbering this or any other value changes
        /// what stored or logged codes mean, so values should be kept as they are.
        /// </summary>
        COMMON_APP_ADDSEARCHIDFAIL          = 0x164,
        /// <summary>RemoveDocument fails on the APPMAN</summary>
        COMMON_APP_REMOVEDOCUMENTFAIL       = 0x165,
        /// <summary>Startup process that has already-executed multi-startup</summary>
        COMMON_APP_MULTIPLE_STARTING_FAIL   = 0x166,
        /// <summary>Service ID conversion error</summary>
        COMMON_APP_ID_CONVERT_FAIL          = 0x167,
        /// <summary>I failed by you to add the parameter tape command</summary>
        COMMON_APP_ADDPARAMETERFAIL         = 0x168,
        /// <summary>Key to be added is being used</summary>
        COMMON_APP_ADDKEYALREADYUSED        = 0x169,
        /// <summary> Valid attribute error occurs when registering</summary>
        COMMON_APP_ADDPROPERTYFAIL          = 0x16A,
        /// <summary> AppMan in addition functions error occurs when</summary>
        COMMON_APP_ADDFUNCTIONFAIL          = 0x16B,
        /// <summary>No Series</summary>
        COMMON_APP_NOSERIES                 = 0x16C,
        /// <summary>Getting a function at the APPMAN that I did not add error occur when you</summary>
        COMMON_APP_GETFUNCTIONFAIL          = 0x16D,

        /// <summary>DocMan in READCMDDATA is failed</summary>
        COMMON_DOC_ADDCMDDATAFAIL           = 0x180,
        /// <summary>DocMan in READDATA is failed</summary>
        COMMON_DOC_ADDDATAFAIL              = 0x181,
        /// <summary>DocMan in READWAVEDATA is failed</summary>
        COMMON_DOC_ADDWAVEDATAFAIL          = 0x182,
        /// <summary>DocMan in ADDVIEW is failed</summary>
        COMMON_DOC_ADDVIEWFAIL              = 0x183,
        /// <summary>DocMan in ADDPROPERTY is failed</summary>
        COMMON_DOC_ADDPROPERTYFAIL          = 0x184,
        /// <summary> Has been addressed outside the range of objects or classes</summary>
        COMMON_DOC_VALUEOUTOFRANGE          = 0x185,
        /// <summary>Has been addressed that is not defined on the object or class</summary>
        COMMON_DOC_DEFAULTOUTOFRANGE        = 0x186,
        /// <summary>Has failed in the other ViewMan</summary>
        COMMON_DOC_ADDVIEWMANAGERFAIL       = 0x187,
        /// <summary>Has failed in the other FuncMan</summary>
        COMMON_DOC_ADDFUNCTIONFAIL          = 0x188,
        /// <summary> Acquire the shared data stored in the error occurs when DocMan</summary>
        COMMON_DOC_GETPROPERTYFAIL          = 0x189,
        /// <summary>Acquisition of functions that were not added to DocMan instances of error ( in step 11 )</summary>
        COMMON_DOC_GETFUNCTIONFAIL          = 0x18A,
        /// <summary>Function of the same ID already been added to the instance of the class that was added to the list AddFuncMan is a failure</summary>
        COMMON_DOC_FUNCTION_OVERLAP         = 0x18B,
        /// <summary>Object index is incorrect (GetObject is failed)</summary>
        COMMON_DOC_GETOBJECTFAIL            = 0x18C,

        /// <summary>Type that View is failure in InitializeZ</summary>
        COMMON_VIEW_INITIALIZEFAIL          = 0x1A0,
        /// <summary>Type that View is failure in UpdateZ</summary>
        COMMON_VIEW_UPDATEFAIL              = 0x1A1,
        /// <summary>A failure in your ViewLogic was added to the ViewMan</summary>
        COMMON_VIEW_ADDLOGICFAIL            = 0x1A2,

        /// <summary>Failure process that </summary>
        COMMON_VIEWMAN_ADDLOGICFAIL         = 0x1C0,

        /// <summary>AddLogic failure process that Issue VDataMan in</summary>
        COMMON_VDATAMAN_ADDLOGICFAIL        = 0x1E0,
        /// <summary>Initialize the process that VDataMan fail process that </summary>
        COMMON_VDATAMAN_INITIALIZEFAIL      = 0x1E1,
        /// <summary>Update the process that VDataMan fail process that </summary>
        COMMON_VDATAMAN_UPDATEFAIL          = 0x1E2,
        /// <summary>AddMode the process failed VDataMan that </summary>
        COMMON_VDATAMAN_ADDMODEFAIL         = 0x1E3,
        /// <summary>Mode processes that would have failed in the ChangeMode VDataMan</summary>
        COMMON_VDATAMAN_CHANGEMODEFAIL      = 0x1E4,
        /// <summary>AddView the process failed VDataMan that </summary>
        COMMON_VDATAMAN_ADDVIEWFAIL         = 0x1E5,
        /// <summary>LoadLogic a process that has failed VDataMan that </summary>
        COMMON_VDATAMAN_LOADLOGICFAIL       = 0x1E6,

        /// <summary>AddResource failure process in ReosurceMan</summary>
        COMMON_RESMAN_ADDRESOURCEFAIL       = 0x200,
        /// <summary>That it has failed AddMode process that ReosurceMan</summary>
        COMMON_RESMAN_ADDMODEFAIL           = 0x201,
        /// <summary>Changing the process that failed Mode ReosurceMan</summary>
        COMMON_RESMAN_CHANGEMODEFAIL        = 0x202,
        
        /// <summary>There were no added something functions to the FA that has failed</summary>
        COMMON_DATAMAN_ADDFUNCTIONFAIL      = 0x220,
        /// <summary>Process that has failed in Data Manager</summary>
        COMMON_DATAMAN_ADDDATAFAIL          = 0x221,
        /// <summary>File that has failed in LoadFunction</summary>
        COMMON_DATAMAN_LOADFUNCTIONFAIL     = 0x222,
        /// <summary>Query method error when data is not found</summary>
        COMMON_DATAMAN_NODATA               = 0x223,
        /// <summary>Sampling can not get data, that there is no data error</summary>
        COMMON_DATAMAN_NOSAMPLINGDATA       = 0x224,
        
        /// <summary>AddNode failure process in TreeEditMan</summary>
        COMMON_TREE_ADDNODEFAIL             = 0x240,
        /// <summary>Process that has failed in TreeEditMan Level change</summary>
        COMMON_TREE_LEVELCHANGEFAIL         = 0x241,

        /// <summary>TreeEditMan in NodeFunction can not be found in List</summary>
        COMMON_TREE_NOTFOUNDNODEFUNCTION    = 0x242,
        /// <summary>TreeEditMan in FunctionNode can not be found in List</summary>
        COMMON_TREE_NOTFOUNDFUNCTIONNODE    = 0x243,
        
        /// <summary>AddNode failure process in MenuMan</summary>
        COMMON_MENU_ADDNODEFAIL             = 0x260,
        /// <summary>Process that has failed in MenuMan Level change</summary>
        COMMON_MENU_LEVELCHANGEFAIL         = 0x261,
        /// <summary>MenuMan Could not get a specified element in</summary>
        COMMON_MENU_ITEMNOTFOUND            = 0x262,
        /// <summary>MenuMan during AddFunction Failure </summary>
        COMMON_MENU_ADDFUNCTIONFAIL         = 0x263,
        /// <summary>Menu command to add to the list was run in the failure process</summary>
        COMMON_MENU_ADDMENUITEMFAIL         = 0x264,
        /// <summary>I could not find the FunctionID specified in GetParameterString</summary>
        COMMON_MENU_FUNCTIONNOTFOUND        = 0x265,
        /// <summary> Language settings information that has failed to acquire in Guren</summary>
        COMMON_MENU_NO_CURRENT_LANGUAGE     = 0x266,

        /// <summary>AddNode failure process in ToohlBarMan</summary>
        COMMON_TOOLBAR_ADDBUTTONFAIL        = 0x280,
        
        /// <summary>In the process CodeMan submit duplicate code</summary>
        COMMON_CODEMAN_ADDCODEOVERLAP       = 0x300,
        /// <summary>During CodeMan You specified the error did not find the code</summary>
        COMMON_CODEMAN_CODENOTFOUND         = 0x301,

        /// <summary>FunctionEx's AddLogic is failure</summary>
        COMMON_FUNC_ADDLOGICFAIL            = 0x320,
        /// <summary>FunctionEx's AddResource is failure</summary>
        COMMON_FUNC_ADDRESOURCEFAIL         = 0x321,
        /// <summary>FunctionEx's AddEditMantbl is failure</summary>
        COMMON_FUNC_ADDEDITMANTBLFAIL       = 0x322,
        /// <summary>FunctionEx's GetLogic is failure</summary>
        COMMON_FUNC_GETLOGICFAIL            = 0x323,
        /// <summary>FunctionEx's GetProperty is failure</summary>
        COMMON_FUNC_GETPROPERTYFAIL         = 0x324,
        /// <summary>FunctionEx's duplicate Error that occurs when settings</summary>
        COMMON_FUNC_CHECKSETLOGICFAIL       = 0x325,
        /// <summary>AddFunition</summary>
        COMMON_FUNC_ADDSUBFUNTOINFAIL        = 0x326,
        /// <summary>AddObject</summary>
        COMMON_FUNC_ADDOBJECTFAIL            = 0x327,
        /// <summary>Error that occurs when you have a double setting object ( setobject property)</summary>
        COMMON_FUNC_CHECKSETOBJECTFAIL       = 0x328,
        
        /// <summary>LogicMan is failed in addition of the Logic</summary>
        COMMON_LOGIC_ADDLOGICFAIL           = 0x340,
        /// <summary>LogicMan is failed in addition of the Resource</summary>
        COMMON_LOGIC_ADDRESOURCEFAIL        = 0x341,
        /// <summary>LogicMan is failed in addition of the CmdKey</summary>
        COMMON_LOGIC_ADDCMDKEYFAIL          = 0x342,
        /// <summary>LogicMan is failed in addition of the EditMantbl</summary>
        COMMON_LOGIC_ADDEDITMANTBLFAIL      = 0x343,
        /// <summary>LogicMan is failed in addition of the duplicated Logic</summary>
        COMMON_LOGIC_CHECKSETLOGICFAIL      = 0x344,

        /// <summary>ParseElement When it failed to parse the element 子 or elmenent</summary>
        PARSER_DATACONVERTFAIL              = 0x360,
        /// <summary>
        /// Setting a parameter failed while parsing. It shares the 0x360 parser block with
        /// PARSER_DATACONVERTFAIL, and the block prefix is PARSER_ rather than COMMON_.
        /// </summary>
        PARSER_SETPARAMETERFAIL             = 0x361,
        
        /// <summary>
        /// Adding a resource to a dialog failed. Dialog codes start their own 0x380 block, so the
        /// next free value in this group is 0x382.
        /// </summary>
        COMMON_DIALOG_ADDRESOURCEFAIL       = 0x380,
        /// <summary>
        /// Setting the resource table of a dialog failed. It is kept next to
        /// COMMON_DIALOG_ADDRESOURCEFAIL so that dialog errors can be told apart by the 0x38x
        /// range.
        /// </summary>
        COMMON_DIALOG_SETRESOURCETABLEFAIL  = 0x381,
        
        /// <summary>CSequenceServerMan of GetAxis Failure </summary>
        COMMON_GETAXISFAIL                  = 0x3A0,
        /// <summary>CSequenceServerMan of the AddDocument Failure </summary>
        COMMON_ADDDOCUMENTFAIL              = 0x3A1,

        /// <summary>CClientWindowMan of failure of AddFunction</summary>
        CLIENTWINDOWMAN_ADDFUNCTION         = 0x3C0,

        /// <summary> ViewDefaultEnable Failure to copy</summary>
        FUNCENABLEMAN_ADDVIEWDEFENABLEFAIL  = 0x3E0,
        /// <summary> FunctionEnable failure loading settings</summary>
        FUNCENABLEMAN_GETFUNCENABLETABLEFAIL= 0x3E1,

        /// <summary> Failed to add MODEMAN mode</summary>
        MODEMAN_ADDMODEFAIL                 = 0x400,
        /// <summary> MODEMAN of failure to get mode</summary>
        MODEMAN_GETMODEFAIL                 = 0x401,

        /// <summary>
        /// Getting a button item from a toolbar button failed. It takes its own 0x420 block, apart
        /// from COMMON_TOOLBAR_ADDBUTTONFAIL at 0x280.
        /// </summary>
        COMMON_TOOLBARBUTTON_GETBUTTONITEMFAIL = 0x420,

        /// <summary> Acquisition of the specified ID in ClientMenu component failed to error</summary>
        COMMON_CLIENTMENU_ITEMNOTFOUND      = 0x440,

        /// <summary>
        /// The requested axis was not found. It has a block of its own at 0x460, separate from
        /// COMMON_GETAXISFAIL at 0x3A0.
        /// </summary>
        COMMON_AXIS_NOTFOUND                = 0x460,

        /// <summary>
        /// The sub-function codes from 0x480 to 0x488 repeat the order of the FunctionEx codes from
        /// 0x320 to 0x328. For example, AddLogic is 0x320 there and 0x480 here, an offset of 0x160,
        /// and the offset holds for every matching pair.
        /// </summary>
        COMMON_SUBFUNC_ADDLOGICFAIL           = 0x480,
        /// <summary>
        /// Matches COMMON_FUNC_ADDRESOURCEFAIL at 0x321 plus 0x160.
        /// </summary>
        COMMON_SUBFUNC_ADDRESOURCEFAIL        = 0x481,
        /// <summary>
        /// Matches COMMON_FUNC_ADDEDITMANTBLFAIL at 0x322 plus 0x160.
        /// </summary>
        COMMON_SUBFUNC_ADDEDITMANTBLFAIL      = 0x482,
        /// <summary>
        /// Matches COMMON_FUNC_GETLOGICFAIL at 0x323 plus 0x160.
        /// </summary>
        COMMON_SUBFUNC_GETLOGICFAIL           = 0x483,
        /// <summary>
        /// Matches COMMON_FUNC_GETPROPERTYFAIL at 0x324 plus 0x160.
        /// </summary>
        COMMON_SUBFUNC_GETPROPERTYFAIL        = 0x484,
        /// <summary>
        /// Matches COMMON_FUNC_CHECKSETLOGICFAIL at 0x325 plus 0x160.
        /// </summary>
        COMMON_SUBFUNC_CHECKSETLOGICFAIL      = 0x485,
        /// <summary>
        /// Matches COMMON_FUNC_ADDSUBFUNTOINFAIL at 0x326 plus 0x160, and keeps the same spelling
        /// in its name.
        /// </summary>
        COMMON_SUBFUNC_ADDSUBFUNTOINFAIL      = 0x486,
        /// <summary>
        /// Matches COMMON_FUNC_ADDOBJECTFAIL at 0x327 plus 0x160.
        /// </summary>
        COMMON_SUBFUNC_ADDOBJECTFAIL          = 0x487,
        /// <summary>
        /// Matches COMMON_FUNC_CHECKSETOBJECTFAIL at 0x328 plus 0x160.
        /// </summary>
        COMMON_SUBFUNC_CHECKSETOBJECTFAIL     = 0x488,
        /// <summary>
        /// This code has no FunctionEx counterpart, because 0x329 is not defined in the 0x320
        /// block, so the offset pattern ends at 0x488.
        /// </summary>
        COMMON_SUBFUNC_INVALIDMETHODCALLED    = 0x489,

        /// <summary>Upload was successful</summary>
        NOCLIENT_UPLOAD_SUCCESS             = 0x800,
        /// <summary>Upload was cancel (that it ended due to input of the Cancel button)</summary>
        NOCLIENT_UPLOAD_WAS_CANCEL          = 0x801,

        /// <summary>About the cancel of open system</summary>
        SYSATEMINFORMATION_CANCEL           = 0x820,

        /// <summary>End of Activation request is not completed. For example, while the automatic operation, but I wanted to start manual operation</summary>
        COMMU_FUNC_START_WARNING            = 0x900,
        /// <summary>
        /// This is the start warning for the IO test, one of the start warnings in the 0x90x range
        /// that follow COMMU_FUNC_START_WARNING.
        /// </summary>
        COMMU_IOTEST_START_WARNING          = 0x901,
        /// <summary>
        /// This is the start warning for the test drive, in the same 0x90x warning group.
        /// </summary>
        COMMU_TESTDRIVE_START_WARNING       = 0x902,
        /// <summary>
        /// This is the start warning for teaching, which is the last one defined in the 0x90x
        /// warning group.
        /// </summary>
        COMMU_TEACHING_START_WARNING        = 0x903,

        /// <summary>That occurred when you specify a file from the CreateFunction but you specify ahead of the command line or when the load fails, or when</summary>
        STARTUP_FUNC_FILEOPENFAIL           = 0xA00,

        /// <summary>When a screen can not be transferred because essential processing is being executed</summary>
        SWITCHING_SCREEN_CANNOT_BE_DONE   = 0xA01,

        /// <summary>Conversion processing of the value ( common error , )</summary>
        COMMON_DATACONVERTFAIL              = 0xA02,

        /// <summary>Serious error and EVE that occurs when you have an exception error that can not be restored interior</summary>
        COMMON_FATALERROR_DETECTED          = 0xA03,

        /// <summary>Applications / exception occurs when an unhandled thread exception of</summary>
        COMMON_APPLICATION_THREADEXCEPTION  = 0xA04,

        /// <summary>Application / unhandled exceptions that occur when an exception occurs</summary>
        COMMON_UNHANDLEDEXCEPTION           = 0xA05,

        /// <summary>CMD file open Failure</summary>
        COMMU_CMDFAILE                      = 0xA20,

        /// <summary> Enable failure function of COMMU</summary>
        COMMU_ENABLE_FAIL                   = 0xA21,
        /// <summary>
        /// Each COMMU function takes four consecutive codes in the order Enable fail, Disabled,
        /// Disable fail and PreStop fail. For the base COMMU function these are 0xA21 to 0xA24.
        /// Inserting a value would shift this pattern, so new functions should be appended after
        /// 0xA4D.
        /// </summary>
        COMMU_DISABLED                      = 0xA22,
        /// <summary> Disable failure function of COMMU</summary>
        COMMU_DISABLE_FAIL                  = 0xA23,
        /// <summary> PreStop failure function of COMMU</summary>
        COMMU_PRESTOP_FAIL                  = 0xA24,

        /// <summary> Enable failure function of IOMonitor COMMU</summary>
        COMMU_IOMONITOR_ENABLE_FAIL         = 0xA25,
        /// <summary>
        /// This is the second code of the IOMonitor quadruple at 0xA25 to 0xA28, and it means the
        /// disabled state.
        /// </summary>
        COMMU_IOMONITOR_DISABLED            = 0xA26,
        /// <summary> Disable failure function of IOMonitor COMMU</summary>
        COMMU_IOMONITOR_DISABLE_FAIL        = 0xA27,
        /// <summary> PreStop failure function of IOMonitor COMMU</summary>
        COMMU_IOMONITOR_PRESTOP_FAIL        = 0xA28,

        /// <summary> Enable failure function of StatusMonitor COMMU</summary>
        COMMU_STATUSMONITOR_ENABLE_FAIL     = 0xA29,
        /// <summary>
        /// This is the second code of the StatusMonitor quadruple at 0xA29 to 0xA2C.
        /// </summary>
        COMMU_STATUSMONITOR_DISABLED        = 0xA2A,
        /// <summary> Disable failure function of StatusMonitor COMMU</summary>
        COMMU_STATUSMONITOR_DISABLE_FAIL    = 0xA2B,
        /// <summary> PreStop failure function of StatusMonitor COMMU</summary>
        COMMU_STATUSMONITOR_PRESTOP_FAIL    = 0xA2C,

        /// <summary> Enable failure function of WaveMonitor COMMU</summary>
        COMMU_WAVEMONITOR_ENABLE_FAIL       = 0xA2D,
        /// <summary>
        /// This is the second code of the WaveMonitor quadruple at 0xA2D to 0xA30.
        /// </summary>
        COMMU_WAVEMONITOR_DISABLED          = 0xA2E,
        /// <summary> Disable failure function of WaveMonitor COMMU</summary>
        COMMU_WAVEMONITOR_DISABLE_FAIL      = 0xA2F,
        /// <summary> PreStop failure function of WaveMonitor COMMU</summary>
        COMMU_WAVEMONITOR_PRESTOP_FAIL      = 0xA30,

        /// <summary> Enable fails function of IoTest COMMU</summary>
        COMMU_IOTEST_ENABLE_FAIL            = 0xA31,
        /// <summary>
        /// This is the second code of the IoTest quadruple at 0xA31 to 0xA34.
        /// </summary>
        COMMU_IOTEST_DISABLED               = 0xA32,
        /// <summary> Disable failure function of IoTest COMMU</summary>
        COMMU_IOTEST_DISABLE_FAIL           = 0xA33,
        /// <summary> PreStop failure function of IoTest COMMU</summary>
        COMMU_IOTEST_PRESTOP_FAIL           = 0xA34,

        /// <summary> Enable failure function of TestDrive COMMU</summary>
        COMMU_TESTDRIVE_ENABLE_FAIL         = 0xA35,
        /// <summary>
        /// This is the second code of the TestDrive quadruple at 0xA35 to 0xA38.
        /// </summary>
        COMMU_TESTDRIVE_DISABLED            = 0xA36,
        /// <summary> Disable failure function of TestDrive COMMU</summary>
        COMMU_TESTDRIVE_DISABLE_FAIL        = 0xA37,
        /// <summary> PreStop failure function of TestDrive COMMU</summary>
        COMMU_TESTDRIVE_PRESTOP_FAIL        = 0xA38,

        /// <summary> Enable failure function of GainTuning COMMU</summary>
        COMMU_GAINTUNING_ENABLE_FAIL        = 0xA39,
        /// <summary>
        /// This is the second code of the GainTuning quadruple at 0xA39 to 0xA3C.
        /// </summary>
        COMMU_GAINTUNING_DISABLED           = 0xA3A,
        /// <summary> Disable failure function of GainTuning COMMU</summary>
        COMMU_GAINTUNING_DISABLE_FAIL       = 0xA3B,
        /// <summary> PreStop failure function of GainTuning COMMU</summary>
        COMMU_GAINTUNING_PRESTOP_FAIL       = 0xA3C,

        /// <summary> Enable failure function of Teaching COMMU</summary>
        COMMU_TEACHING_ENABLE_FAIL          = 0xA3D,
        /// <summary>
        /// This is the second code of the Teaching quadruple at 0xA3D to 0xA40. COMMU_DRIVING_FAIL
        /// at 0xA41 interrupts the stride, so the quadruples after it start on 0xA42 rather than
        /// 0xA41.
        /// </summary>
        COMMU_TEACHING_DISABLED             = 0xA3E,
        /// <summary> Disable failure function of Teaching COMMU</summary>
        COMMU_TEACHING_DISABLE_FAIL         = 0xA3F,
        /// <summary> PreStop failure function of Teaching COMMU</summary>
        COMMU_TEACHING_PRESTOP_FAIL         = 0xA40,

        /// <summary> Failure that you do not displace axis command switching TESTDRIVE drive function of COMMU</summary>
        COMMU_DRIVING_FAIL                  = 0xA41,
        
        /// <summary> Enable failure function of AlmStatMonitor COMMU</summary>
        COMMU_ALMSTATMONITOR_ENABLE_FAIL    = 0xA42,
        /// <summary>
        /// This is the second code of the AlmStatMonitor quadruple at 0xA42 to 0xA45, which is
        /// shifted by one by COMMU_DRIVING_FAIL.
        /// </summary>
        COMMU_ALMSTATMONITOR_DISABLED       = 0xA43,
        /// <summary> Disable failure function of AlmStatMonitor COMMU</summary>
        COMMU_ALMSTATMONITOR_DISABLE_FAIL   = 0xA44,
        /// <summary> PreStop failure function of AlmStatMonitor COMMU</summary>
        COMMU_ALMSTATMONITOR_PRESTOP_FAIL   = 0xA45,
        /// <summary>  Enable failure function of InfStatMonitor COMMU</summary>
        COMMU_INFSTATMONITOR_ENABLE_FAIL    = 0xA46,
        /// <summary>
        /// This is the second code of the InfStatMonitor quadruple at 0xA46 to 0xA49.
        /// </summary>
        COMMU_INFSTATMONITOR_DISABLED       = 0xA47,
        /// <summary> Disable failure function of InfStatMonitor COMMU</summary>
        COMMU_INFSTATMONITOR_DISABLE_FAIL   = 0xA48,
        /// <summary> PreStop failure function of InfStatMonitor COMMU</summary>
        COMMU_INFSTATMONITOR_PRESTOP_FAIL   = 0xA49,
        /// <summary> Enable failure function of RS485Monitor COMMU</summary>
        COMMU_RS485MONITOR_ENABLE_FAIL      = 0xA4A,
        /// <summary>
        /// This is the second code of the RS485Monitor quadruple at 0xA4A to 0xA4D, which is the
        /// last one in the COMMU range.
        /// </summary>
        COMMU_RS485MONITOR_DISABLED         = 0xA4B,
        /// <summary> Disable failure function of RS485Monitor COMMU</summary>
        COMMU_RS485MONITOR_DISABLE_FAIL     = 0xA4C,
        /// <summary> PreStop failure function of RS485Monitor COMMU</summary>
        COMMU_RS485MONITOR_PRESTOP_FAIL     = 0xA4D,
        
        /// <summary>When failed to survey the system</summary>
        SYSTEMINFORMATION_SEARCHFAIL        = 0xA60,
        /// <summary>I was not able to find the logic being pulled system</summary>
        SYSTEMINFORMATION_NOTSEARCHLOGIC    = 0xA61,

        /// <summary> Unsupported drive</summary>
        SYSTEMINFORMATION_ACTIVE            = 0xA62,

        /// <summary>That the investigation carried out did not the cancel from the strike SearchID STOP button at is made</summary>
        SYSTEMSEARCH_CANCEL                 = 0xA63,
        /// <summary>I could not get information from the drive</summary>
        SYSTEMSEARCH_FAIL                   = 0xA64,
        /// <summary> Search processing when is unknown due to the response from the drive is changed</summary>
        SYSTEMSEARCH_UNDEFIND               = 0xA65,
        
        /// <summary>Upload failure</summary>
        NOCLIENT_UPLOAD_FAIL                = 0xA80,
        /// <summary>Series of failure kinds of Series The NoClient to obtain the error which destroys the unknown</summary>
        NOCLIENT_SERIES_UNDEFIND            = 0xA81,
        /// <summary>ID of SearchID is the error notification not found by NoClient</summary>
        NOCLIENT_SYSTEMINFORMATION_NOTFIND  = 0xA82,
        /// <summary>ReadTimeOut NoClient to try to read the property that is not supported in the coresponding systems</summary>
        NOCLIENT_READTIMEOUT                = 0xA83,
        
        /// <summary> Key failure of RegMan</summary>
        REGMAN_APPKEY_NOTFIND               = 0xAA0,
        /// <summary>
        /// Adding data failed in RegMan, in the 0xAA0 RegMan block.
        /// </summary>
        REGMAN_ADDDATA_FAIL                 = 0xAA1,
        /// <summary>
        /// RegMan has no key table, in the same 0xAA0 block.
        /// </summary>
        REGMAN_NOKEYTABLE                   = 0xAA2,
        /// <summary> Load failure of RegMan</summary>
        REGMAN_LOADFAIL                     = 0xAA3,
        /// <summary> SAVE failure of RegMan</summary>
        REGMAN_SAVEFAIL                     = 0xAA4,
        /// <summary>Operation of file on RegMan would be failed</summary>
        REGMAN_UNDEFIND                     = 0xAA5,
        /// <summary>Analysis of the registry information would be failed on RegMan</summary>
        REGMAN_DATAABNOMAL                  = 0xAA6,
        /// <summary> For example, in the middle of changing the character string Write authority error</summary>
        REGMAN_FILE_NOACCESSRIGHT_FAIL      = 0xAA7,
        /// <summary> File is locked</summary>
        REGMAN_FILELOAD_FAIL                = 0xAA8,
        /// <summary> The format of the file to load the file you are saving the proper</summary>
        REGMAN_FILE_BROKEN_FAIL             = 0xAA9,
        /// <summary> For example, there is no access authority</summary>
        REGMAN_FILEWRITE_FAIL               = 0xAAA,
        
        /// <summary> The data to be saved is less likely save area</summary>
        FILE_LESSSAVEAREA                   = 0xAC0,
        /// <summary>
        /// File write failed. The file codes take the 0xAC0 block and are numbered in sequence,
        /// with FILE_NODISK at 0xAC8 after the unlabelled ones.
        /// </summary>
        FILE_WRITEFAIL                      = 0xAC1,
        /// <summary>
        /// Reading the file header failed.
        /// </summary>
        FILE_GETHEADERFAIL                  = 0xAC2,
        /// <summary>
        /// The file extension was not accepted.
        /// </summary>
        FILE_EXTENSIONFAIL                  = 0xAC3,
        /// <summary>
        /// Creating a stream for the file failed.
        /// </summary>
        FILE_STREAMMAKEFAIL                 = 0xAC4,
        /// <summary>
        /// Getting data from the file failed.
        /// </summary>
        FILE_GETDATAFAIL                    = 0xAC5,
        /// <summary>
        /// Loading data from the file failed.
        /// </summary>
        FILE_LOADDATAFAIL                   = 0xAC6,
        /// <summary>
        /// Deleting the file failed.
        /// </summary>
        FILE_FILEDELETEFAIL                 = 0xAC7,
        /// <summary>No Disk</summary>
        FILE_NODISK                         = 0xAC8,
        
        /// <summary>Could not be discovered in NewFile TOOL system information </summary>
        NEWFILE_SYSTEMNOTFOUND              = 0xAE0,
        /// <summary>
        /// Creating a new file failed, in the 0xAE0 NewFile block next to NEWFILE_SYSTEMNOTFOUND.
        /// </summary>
        NEWFILE_CREATEFAIL                  = 0xAE1,

        /// <summary>
        /// An execution failure, in the 0xB00 block.
        /// </summary>
        EXECUTION_FAIL                      = 0xB00,
        /// <summary>
        /// A mutex failure, in the same 0xB00 block. It is separate from
        /// COMMON_APP_MULTIPLE_STARTING_FAIL at 0x166.
        /// </summary>
        MUTEX_FAIL                          = 0xB01,

        /// <summary>Failed to copy was done as part of executing the Copy operation</summary>
        EDIT_COPY_FAIL                      = 0xC00,
        /// <summary>
        /// Getting the data object from the clipboard failed during an edit operation.
        /// </summary>
        EDIT_CLIPBOARD_GETDATAOBJECT_FAIL   = 0xC01,
        /// <summary>
        /// A thread state exception occurred during an edit operation.
        /// </summary>
        EDIT_THREADSTATEEXCEPTION           = 0xC02,
        /// <summary>
        /// Any other exception raised during an edit operation.
        /// </summary>
        EDIT_OTHERSEXCEPTION                = 0xC03,

        /// <summary>The setting file specified in the paste / did not find</summary>
        FAVMAN_NOT_PASTE_NAME_DUPLICATE = 0xD00,
        /// <summary>
        /// There is no data to paste in FavMan, in the 0xD00 block.
        /// </summary>
        FAVMAN_NO_CRIPDATA              = 0xD01,
        /// <summary>The setting file name you want to copy is already present.</summary>
        FAVMAN_NAMEDUPLICATE            = 0xD02,
        /// <summary>The received invalid characters name of the setting file</summary>
        FAVMAN_DISABLE_CHAR_USE         = 0xD03,
        
        /// <summary>External program file opening failure</summary>
        EXTERNAL_FILE_OPEN_FAIL           = 0xE00,
        /// <summary>External program startup file does not exist</summary>
        EXTERNAL_FILE_EXIST               = 0xE01,
        /// <summary>Exception occurred while opening external program file</summary>
        EXTERNAL_FILE_OPEN_EXCEPTION      = 0xE02,
        /// <summary>Exceptions that occur when to open an external program by URL designation</summary>
        EXTERNAL_URL_FILE_OPEN_EXCEPTION  = 0xE03,

        /// <summary>If you do not have the write permissions to the drive "c:\" at first startup of the test support software RRM_tools Perform "OS Temporary folder change of" feature called fails.</summary>
        OPTIONDIALOG_FIRST_CHANGETEMPFOLDER_FAIL       = 0xE20,
        /// <summary>If you do not have the write permissions to the drive "c:\" at first startup of the test support software RRM_tools Perform "OS Temporary folder reset" feature called fails.</summary>
        OPTIONDIALOG_FIRST_RESETTEMPFOLDER_FAIL        = 0xE21,
        /// <summary>OS temporary folder path exceeds the WindowsMax configuration tab "OS Temporary folder settings"</summary>
        OPTIONDIALOG_DETAIL_TEMPFOLDERPATH_OVER_WINMAX = 0xE2A,
        /// <summary>The file you are trying to access can not be accessed at a setting tab "OS Temporary folder settings"</summary>
        OPTIONDIALOG_DETAIL_TEMPFOLDERACCESS_FAIL      = 0xE2B,
        /// <summary>Settings file exists in the temporary folder but into a different type of file setting tab " "OS Temporary folder settings"</summary>
        OPTIONDIALOG_DETAIL_TEMPFOLDER_UNKNOWNERROR1   = 0xE2C,
        /// <summary>Settings file exists in the temporary folder, but despite the temporary folder path did not have to tab "OS Temporary folder settings"</summary>
        OPTIONDIALOG_DETAIL_TEMPFOLDER_UNKNOWNERROR2   = 0xE2D,
        /// <summary>Failure for example, it is due to lack of folder to create the folder creation in OS temporary file folder settings tab " , RRM_tools"</summary>
        OPTIONDIALOG_DETAIL_TEMPFOLDER_MAKECHILDFOLDER_FAIL = 0xE2E,
        /// <summary>Failure example due to lack of write permissions to the folder that is specified in "OS Temporary folder settings" tab " create a setting file in the folder . RRM_tools"</summary>
        OPTIONDIALOG_DETAIL_TEMPFOLDER_CREATEFILE_FAIL      = 0xE2F,
        /// <summary>Unknown error in OS temporary file folder settings tab "</summary>
        OPTIONDIALOG_DETAIL_TEMPFOLDER_UNKNOWNERROR3        = 0xE30,
    }
}
