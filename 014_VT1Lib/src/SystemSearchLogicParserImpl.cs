/*
 * Abstract parser that registers a handler for "unconnectionerrorcode" elements and gathers search
 * command keys and unconnection error codes into the SystemSearchLogicImpl held in
 * synthesisObject. A general command element needs a non-empty commandky attribute. That key is
 * recorded first, and then VT1ParserUtil parses the rest of the element with protMan. A code
 * element needs a non-empty code attribute, which is converted through convertLogic. Failures set
 * lastError with this class's own offsets.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{

	/// <summary>
	/// SystemSearchLogicParserImpl の概要の説明です。
	/// </summary>
	public abstract class SystemSearchLogicParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// Handed to VT1ParserUtil.ParseGeneralCommand. Nothing in this class assigns it, so it
		/// must be set before general commands are parsed.
		/// </summary>
		protected IProtocolManager		protMan;
		public SystemSearchLogicParserImpl():base()
		{
			// Maps the element name to ParseUnConnectionErrorCode, which hands the element back to
			// the base Parse so its child code elements are dispatched in turn.
			parseElementTable.Add("unconnectionerrorcode",new ParseElement(ParseUnConnectionErrorCode));
		}
		protected override bool ParseGeneralCommand(XmlElement element)
		{
			try
			{
				String	key = element.GetAttribute("commandky");
				if(key.Equals(""))
				{
					SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
					return false;
				}
				((SystemSearchLogicImpl)synthesisObject).AddSearchCommandKey(key);

				// The key has already been added at this point, so it stays recorded even if this
				// command parse fails.
				bool	ret = ((VT1ParserUtil)util).ParseGeneralCommand(element, protMan);
				if(!ret)
					this.lastError = util.LastError;
				return ret;
			}
			catch
			{
				// Any exception, including a synthesisObject that is not a SystemSearchLogicImpl,
				// is reported as this same parse error.
				SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
				return false;
			}
			
		}

		virtual protected bool ParseUnConnectionErrorCode(XmlElement element)
		{
			return base.Parse(element);
		}

		protected override bool ParseCodeData(XmlElement element)
		{
			string	value = element.GetAttribute("code");
			if(value.Equals(""))
			{
				SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
				return false;
			}
			// A result of -1 means the conversion failed; lastError is not set here in that case.
			int	code = ConvertCodeData(convertLogic, value);
			if(code == -1)
				return false;
			((SystemSearchLogicImpl)synthesisObject).AddUnConnectionErrorCode(code);
			return true;
		}

		/// <summary>
		/// Adds two fixed offsets to a table code. The second offset differs from class to class in
		/// this code, so equal table codes from different classes give different lastError values.
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	8519680;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


	}
}
