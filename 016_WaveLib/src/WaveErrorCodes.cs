namespace WaveLib
{
	/// <summary>
	/// Local error numbers of ExWaveViewDataManager (the class offset is added by SetLastError).
	/// </summary>
	public enum ExWaveViewDataManagerError
	{
		ERR_ALREADY_REGISTERED_EVENTNAME = 302,
		ERR_INVALID_INPUT_FUNCTION = 480,
		ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER = 481,
		ERR_INVALID_ADD_INPUT_OBJECT = 485,
		ERR_TRIGGERCH_INVISIBLE = 4768
	}

	/// <summary>
	/// Local error numbers of ExWaveViewDataManagerParserImpl.
	/// </summary>
	public enum ExWaveViewDataManagerParserImplError
	{
		ERR_INVALID_ELEMENT_PARSE = 289,
		ERR_INVALID_ELEMENT_ATTRIBUTE = 290,
		ERR_READ_XMLFILE = 291
	}

	/// <summary>
	/// Local error numbers of the control logic parsers.
	/// </summary>
	public enum CTRLVIEWLOGICPARSERIMPL_ERROR
	{
		INDEXCTRLVIEWLOGIC_XMLATTRIBUTE_DEFNOTFOUND = 290
	}

	/// <summary>
	/// Local error numbers of the favorites parsers and managers.
	/// </summary>
	public enum ErrorCode
	{
		XmlDefine = 289,
		XmlAttribute = 290,
		NoObject = 300,
		WaveFavoriteCombineOverlap = 302,
		NoExist = 393,
		NoInitializeLogic = 486,
		XmlAttriValue = 864
	}

	/// <summary>
	/// Favorites messages (WAVE_ERROR numbers).
	/// </summary>
	public enum ErrorCodeFavorite
	{
		OverlapData = 4722,
		AddData = 4800,
		Rename = 4813
	}

	/// <summary>
	/// Favorites function errors (WAVE_ERROR numbers).
	/// </summary>
	public enum ErrorCodeFunction
	{
		InvalidName = 4801,
		ReadOnly = 4824
	}

	/// <summary>
	/// Local error numbers of the gain tuning monitor classes.
	/// </summary>
	public static class ErrorCodes
	{
		public const int ERROR_NOT_FIND_NODE = 289;
		public const int ERROR_PARSE_FAIL = 290;
		public const int ERROR_OBJECT_ISNOT_EXIST = 393;
		public const int ERROR_LOGIC_IS_NOTFOUND = 486;
		public const int ERROR_PARSE_EVENTTOVIEW = 302;
	}

	/// <summary>
	/// Library part of a WaveLib error code (LibraryCode.WAVELIB_DLL).
	/// </summary>
	public static class LibraryBaseErrorCode
	{
		public const int BASE = 268435456;
	}

	/// <summary>
	/// Class part of a WaveLib error code (the ClassCode values).
	/// </summary>
	public static class WaveLibraryErrorCodeBase
	{
		public const int GainTuningMonitorViewDataManager = 15466496;
		public const int GainTuningMonitorViewDataManagerParserImpl = 15532032;
	}

	/// <summary>
	/// A logic that can tell whether it knows a key (used by the signal name debug check).
	/// </summary>
	public interface IDebugResourceCheck
	{
		bool HasKeyName(string keyName);
	}
}
