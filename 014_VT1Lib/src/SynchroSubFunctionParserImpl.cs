/*
 * Builds a SynchroSubFunctionImpl from an XML element. Parse reads the axisbankman attribute,
 * looks that name up in the document and creates the aggregate. The base parser then walks the
 * element, and each loadsubfunc child goes to ParseLoadSubFunc, which loads a sub-function parser
 * from a named assembly and class, parses the child with it and adds the result under a key name
 * and range. SetDocument must be called before Parse, since both the lookup and the ParserUtil use
 * doc.
 */
using System;
using System.Windows.Forms;
using System.Xml ;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// SynchroSubFunctionImpl を定義するパーサクラス.
	/// </summary>
	/// <seealso cref="SynchroSubFunctionImpl"/>
	public class SynchroSubFunctionParserImpl : Parser2Impl,IDocumentSetter 
	{
		#region 内部フィールド
		protected IDocument doc;
		#endregion

		
		#region 構築
		public SynchroSubFunctionParserImpl() 
		{
			// Registers ParseLoadSubFunc in parseElementTable under the key loadsubfunc.
			parseElementTable.Add("loadsubfunc",new ParseElement(ParseLoadSubFunc));
		}
		#endregion

		#region IParser メンバ
		public override object GetParseSynsesisObject() 
		{
			return (object)synthesisObject;
		}
		#endregion

		#region IDocumentSetter 
		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string strAxisBankMan = element.GetAttribute("axisbankman");
			if(strAxisBankMan.Equals(""))
			{
				SetLastError(393);
				return false;
			}
			
			// The as cast yields null when the property is not an AxisBankInfoManagerImpl, and
			// that null is passed to the aggregate as is.
			AxisBankInfoManagerImpl accessBankMan
				= doc.GetProperty(strAxisBankMan) as AxisBankInfoManagerImpl;
			
			synthesisObject = new SynchroSubFunctionImpl(doc,accessBankMan);

			util = new ParserUtil(doc);

			if(!base.Parse(element))
			{
				return false;
			}

			//ロジックの確認
			if(!((SynchroSubFunctionImpl)synthesisObject).CheckSetLogic())
			{
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}
			
			return true;
		}
		public virtual bool ParseLoadSubFunc(XmlElement element)
		{
			//サブ機能アセンブリとクラス取得
			string strSubFuncAssemblyPath = element.GetAttribute("subfuncassembly");
			string strSubFuncClass = element.GetAttribute("subfuncclass");

			if(strSubFuncAssemblyPath.Equals("") ||
				strSubFuncClass.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			object o = AssemblyManager.GetInstance().CreateInstance(strSubFuncAssemblyPath,strSubFuncClass);
			if(o == null)
			{
				SetLastError(256);
				return false;
			}

			object syn = null;

			// Any exception in this block becomes error 291, including an InvalidCastException
			// when the created object is not an IParser.
			try
			{
				if(o is IDocumentSetter)
				{
					((IDocumentSetter)o).SetDocument(doc);
				}

				// The sub-parser receives the same loadsubfunc element, so its own attributes sit
				// beside subfuncassembly and subfuncclass.
				if(!((IParser)o).Parse(element))
				{
					lastError = ((ILastError)o).LastError;
					return false;
				}

				syn = ((IParser)o).GetParseSynsesisObject();
			}
			catch
			{
				SetLastError(291);
				return false;
			}

			//ブレイク指定があるかどうか取得.
			string strBreakOperation = element.GetAttribute("breakoperation");
			if(syn != null)
			{
				
				// A missing breakoperation attribute counts as false. Any other value must be
				// "true" or "false" in any case, or error 290 is reported.
				if(strBreakOperation.Equals(""))
				{
					strBreakOperation = "false";
				}
				bool breakOperation;
				if(!Boolean.TryParse(strBreakOperation, out breakOperation))
				{
					SetLastError(290);
					return false;
				}
				((IFunction)(ISubFunction)syn).BreakOperation = breakOperation;
				
			}
			else
			{
				lastError = util.LastError;
				return false;
			}

			string keyName = element.GetAttribute("keyname"); 
			string range = element.GetAttribute("range");
			int irange;
			// range must parse as Int32: "3" gives 3, while "" or "x" give error 290.
			if(keyName.Equals("") ||
			   !Int32.TryParse(range,out irange) )
			{
				SetLastError(290);
				return false;
			}

			if(!((SynchroSubFunctionImpl)synthesisObject).AddSubFunction(keyName,irange,(ISubFunction)syn))
			{
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}

			return true;
		}
		

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		/// <summary>
		/// Adds the same two constants to every local code, so 290 becomes 464781602.
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 62128128;
		}
	}
}
