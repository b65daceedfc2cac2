/*
 * Builds a WaveFavoriteImportExportDialogManagerImpl from a view XML element and registers it with
 * the application. SetApplication must come first, because Parse creates a ParserUtil from the
 * application and ParseCreateViewMan looks up the three managers there. Parse checks for a view
 * element with a non-empty keyname and then hands the element to the base parser.
 * GetParseSynsesisObject returns the built manager, or null until ParseCreateViewMan succeeds.
 */
using System;
using System.Xml;
using MEXE02CommonLib;


namespace WaveLib
{
	public class WaveFavoriteImportExportDialogManagerParserImpl : Parser2Impl, IApplicationSetter
	{
    protected IApplication app = null;
    protected WaveFavoriteImportExportDialogManagerImpl viewMan = null;
    protected string viewManName = "";

    public WaveFavoriteImportExportDialogManagerParserImpl() {
		// Registers ParseCreateViewMan as the handler for the createviewman key in the inherited
		// parseElementTable.
		parseElementTable.Add("createviewman", new ParseElement(ParseCreateViewMan));
    }

    public void SetApplication(IApplication appMan) {
		app = appMan;
		xmlRootPath = app.XmlRootPath;
    }

    public override bool Parse(XmlElement element) {
	if (element.Name != "view") {
		// A wrong element name and a missing keyname share error 0x121, which is stored as
		// lastError 0x10C30121.
		SetLastError(0x121);
		return false;
	}
	viewManName = element.GetAttribute("keyname");
	if (viewManName.Equals("")) {
		SetLastError(0x121);
		return false;
	}
	util = new ParserUtil(app);
	return base.Parse(element);
    }

    public override object GetParseSynsesisObject() {
	return viewMan;
    }

    protected virtual bool ParseCreateViewMan(XmlElement element) {
        ResourceManager resMan = null;
        WaveFavoriteImportExportDialogDataManager vdataMan = null;
        WaveFavoriteImportExportDataManager dataMan = null;

		string sResMan = element.GetAttribute("resman");
		string sVdataMan = element.GetAttribute("vdataman");
		string sDataMan = element.GetAttribute("dataman");
		// All three attribute names must be present; any empty one fails with 0x122 before any
		// lookup is made.
		if (sResMan.Equals("")
	    || sVdataMan.Equals("")
	    || sDataMan.Equals("")) {
                SetLastError(0x122);
                return false;
            }
		resMan = (ResourceManager)app.GetProperty(sResMan);
		vdataMan = (WaveFavoriteImportExportDialogDataManager)app.GetProperty(sVdataMan);
		dataMan = (WaveFavoriteImportExportDataManager)app.GetProperty(sDataMan);
		// A lookup that returns null fails with the same 0x122; a property of another type would
		// instead make the cast throw.
		if ((resMan == null)
	    || (vdataMan == null)
	    || (dataMan == null)) {
                SetLastError(0x122);
                return false;
            }
		viewMan = new WaveFavoriteImportExportDialogManagerImpl(viewManName, resMan, vdataMan, dataMan);
	// The manager is stored under the keyname; if SetProperty refuses, viewMan stays set but 0x16a
	// is reported.
	bool b = app.SetProperty(viewManName, viewMan);
	if (b == false) {
		SetLastError(0x16a);
		return false;
	    }
	return true;
    }

    private int GetLastError(int errorCode) {
	return errorCode +
               0x10000000 +
	       0xC30000;
    }

    private void SetLastError(int errorCode) {
	lastError = GetLastError(errorCode);
    }
	}
}
