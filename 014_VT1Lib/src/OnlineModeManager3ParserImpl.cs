/*
 * Builds an OnlineModeManager3Impl from an XML element and fills it with mode list items, message
 * swap codes and sub-functions read from child elements. Parse first resolves a
 * ClientWindowManager from the document through the clientwinmanname attribute. It then creates
 * the manager, links the two objects, registers the manager under keyname and hands the element to
 * base.Parse; the constructor keys the child handlers by element name. The modeListItem field is
 * state shared between handlers: each modelistitem or modelistitem2 handler replaces it, and the
 * messageswaptable and swap message handlers write into whichever item was created last. Errors
 * are stored in lastError as a code plus the VT1_PARSER and ONLINE_MODE_MANAGER3 offsets.
 */
using System;
using System.Xml;

using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// OnlineModeManagerパーサー実装クラス．<br/>
	/// </summary>
	public class OnlineModeManager3ParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// Holds the item most recently built by ParseModeListItem or ParseModeListItem2.
		/// ParseMessageSwapTable and ParseSwapMessage add their tables and codes to this instance,
		/// so a mode item has to be parsed before any swap element that belongs to it.
		/// </summary>
		private ModeListItem modeListItem;
		/// <summary>
		/// コンストラクタ．<br/>
		/// パーサーの実装を行う．<br/>
		/// </summary>		
		public OnlineModeManager3ParserImpl()
		{                    
			//モード用アイテム
			this.parseElementTable.Add("modelistitem", new ParseElement(this.ParseModeListItem));
            // modelistitem2 builds a ModeListItem2 that also carries an axis bank manager. Both
            // kinds of item end up in the same modeListItem field and go through the same
            // AddModeListItem call.
            this.parseElementTable.Add("modelistitem2", new ParseElement(this.ParseModeListItem2));
			//メッセージスワップテーブル
			this.parseElementTable.Add("messageswaptable", new ParseElement(this.ParseMessageSwapTable));
            //サブファンクション
            this.parseElementTable.Add("loadsubfunc", new ParseElement(this.ParseLoadSubFunc));
		}

		/// <summary>
		/// Elementを解析し，設定する．<br/>
        /// Doument登録済みであること．<br/>
		/// </summary>
		/// <param name="element">添加対象XmlElement</param>
		/// <returns>解析結果(正常：true)</returns>
		public override bool Parse(XmlElement element)
		{				
			// Cleared first so that a successful parse reports 0 even if this parser instance
			// failed on an earlier call.
			this.lastError = 0;
							
			// 属性(操作キー定義キー名・クライアントウインドウマネージャ定義キー名)
			string operKeyDefine = element.GetAttribute("keyname");
			string clientWinMan = element.GetAttribute("clientwinmanname");
			// Both attributes are required. GetAttribute returns an empty string rather than null
			// for an absent attribute, so this check covers both missing and blank values.
			if(operKeyDefine.Equals("") || clientWinMan.Equals(""))
			{
				this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
				return false;
			}
			// 登録済みクライアントウインドウマネージャを取り出す．
			ClientWindowManager clientWinMann =
				(ClientWindowManager)this.gm.GetProperty(clientWinMan);
			// The explicit cast above throws InvalidCastException if the property holds another
			// type; only a null result is turned into INVALID_PARAMETER here.
			if (clientWinMann == null)
			{
				this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
				return false;
			}
			// The manager is created and handed back to the window manager before any child
			// element is parsed. This lets the child handlers cast synthesisObject to
			// IOnlineModeManager or OnlineModeManager3Impl.
			this.synthesisObject = new OnlineModeManager3Impl(this.gm, clientWinMann);
            clientWinMann.SetOnlineModeManager((IOnlineModeManager)this.synthesisObject);
			// 操作キー定義登録.
			bool ret = this.gm.SetProperty(operKeyDefine, this.synthesisObject);
			// A failed registration takes its code straight from the document's LastError, so no
			// offset from this parser is added to it.
			if (ret == false)
			{
				this.lastError = ((ILastError)this.gm).LastError;
				return ret;
			}

			// The utility object is created before base.Parse so that the handlers reached through
			// it can use the utility.
			this.util = new VT1ParserUtil(this.gm);
			ret = base.Parse(element);
			if (ret == true)
			{
				// Only after every child has parsed is the manager asked whether its required
				// logic is present. A false result copies the manager's own LastError.
				ret = ((IAddLogic)this.synthesisObject).CheckSetLogic();						
				if (ret == false)
				{
					this.lastError = ((ILastError)this.synthesisObject).LastError;						
				}
			}
			return ret;
		}

		/// <summary>
		/// 解析済みの構成オブジェクトを返す．<br/>
		/// </summary>
		/// <returns>構成オブジェクト</returns>
		public override Object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		/// <summary>
		/// モードリスト項目の解析(modelistitem)．<br/>
		/// </summary>
		/// <param name="element">添加対象XmlElement</param>
		/// <returns>解析結果(正常：true)</returns>
		protected virtual bool ParseModeListItem(XmlElement element)
		{
            Boolean retValue;
			try
			{
                IProtocolManager protocolManager;
                
				//ネーム・オン時コマンドキー・オフ時コマンドキー・モードチェックコマンドキー
				//オン時モードNo・オフ時モードNo・拡張判定ロジック名・優先度
                String name = element.GetAttribute("name");
                String enableCmdKey = element.GetAttribute("enablecmdkey");
                String disableCmdKey = element.GetAttribute("disablecmdkey");
                String modeCheckCmdKey = element.GetAttribute("modecheckcmdkey");
                String onModeNumber = element.GetAttribute("enablemodeno");
                String offModeNumber = element.GetAttribute("disablemodeno");
                String extensionAttributeName = element.GetAttribute("extensionlgcname");
                String priority = element.GetAttribute("priority");

                //必須属性をチェック
                if (name.Equals("") || priority.Equals(""))
                {
                    this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
                    return false;
                }

				// Mode numbers are optional and default to 0: enablemodeno "" gives 0 and "12"
				// gives 12. Text such as "x" or "1.5" makes Convert.ToInt32 throw FormatException,
				// and the catch turns that into INVALID_PARAMETER.
				int onModeNo = 0;
                if (!onModeNumber.Equals(""))
                {
                    onModeNo = Convert.ToInt32(onModeNumber);
                }
				int offModeNo = 0;
                if (!offModeNumber.Equals(""))
                {
                    offModeNo = Convert.ToInt32(offModeNumber);
                }

                // priority was already checked to be non-empty, so this conversion fails only on
                // non-numeric or out-of-range text. For example, "3000000000" throws
                // OverflowException and ends in the same catch.
                int priorityInt = Convert.ToInt32(priority);

                // The protocol manager is fetched under a fixed property name. Casting a null
                // result yields null, and that null is passed on to the item as is.
                protocolManager = (IProtocolManager)gm.GetProperty("ProtocolManager");
			//アイテムのインスタンスを生成する．
                modeListItem = new ModeListItem(protocolManager,
                                            name,
                                            enableCmdKey,
                                            disableCmdKey,
                                            modeCheckCmdKey,
                                            onModeNo,
                                            offModeNo,
                                            extensionAttributeName,
                                            priorityInt);

				// modeListItem is assigned before AddModeListItem runs, so the field points at the
				// new item even when the manager refuses it.
				retValue =
					((IOnlineModeManager)this.synthesisObject).AddModeListItem(name, modeListItem);
				if(retValue == false)
				{
					this.lastError = ((ILastError)this.synthesisObject).LastError;
				}
				else
				{
					// base.Parse runs on the item's own element only after the item has been
					// added. Any children handled through that call therefore see modeListItem set
					// to this item.
					retValue = base.Parse(element);
				}
				return retValue;
			}
			catch
			{
				// The bare catch maps every exception to INVALID_PARAMETER. That includes
				// exceptions from conversion, construction, registration and from nested handlers
				// run by base.Parse.
				this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
				return false;
			}			
		}


        /// <summary>
        /// モードリスト項目の解析(modelistitem2)．<br/>
        /// </summary>
        /// <param name="element">添加対象XmlElement</param>
        /// <returns>解析結果(正常：true)</returns>
        protected virtual bool ParseModeListItem2(XmlElement element)
        {
            Boolean retValue;
            try
            {
                IProtocolManager protocolManager;

                //ネーム・オン時コマンドキー・オフ時コマンドキー・モードチェックコマンドキー
                //オン時モードNo・オフ時モードNo・拡張判定ロジック名・優先度
                String name = element.GetAttribute("name");
                String enableCmdKey = element.GetAttribute("enablecmdkey");
                String disableCmdKey = element.GetAttribute("disablecmdkey");
                String modeCheckCmdKey = element.GetAttribute("modecheckcmdkey");
                String onModeNumber = element.GetAttribute("enablemodeno");
                String offModeNumber = element.GetAttribute("disablemodeno");
                String extensionAttributeName = element.GetAttribute("extensionlgcname");
                String priority = element.GetAttribute("priority");

                // The axisbankman attribute is not checked for emptiness; whatever GetProperty
                // returns for it is used.
                String axisBankManName = element.GetAttribute("axisbankman");
                AxisBankInfoManagerImpl axisBankMan;

                //必須属性をチェック
                if (name.Equals("") || priority.Equals(""))
                {
                    this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
                    return false;
                }

                int onModeNo = 0;
                if (!onModeNumber.Equals(""))
                {
                    onModeNo = Convert.ToInt32(onModeNumber);
                }
                int offModeNo = 0;
                if (!offModeNumber.Equals(""))
                {
                    offModeNo = Convert.ToInt32(offModeNumber);
                }

                int priorityInt = Convert.ToInt32(priority);

                protocolManager = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // A property of another type makes this cast throw, and the catch reports that as
                // INVALID_PARAMETER. A null result is passed to ModeListItem2 unchanged.
                axisBankMan = (AxisBankInfoManagerImpl)gm.GetProperty(axisBankManName);

                //アイテムのインスタンスを生成する．
                modeListItem = new ModeListItem2(protocolManager,
                                            name,
                                            enableCmdKey,
                                            disableCmdKey,
                                            modeCheckCmdKey,
                                            onModeNo,
                                            offModeNo,
                                            extensionAttributeName,
                                            priorityInt,
                                            axisBankMan);

                retValue =
                    ((IOnlineModeManager)this.synthesisObject).AddModeListItem(name, modeListItem);
                if (retValue == false)
                {
                    this.lastError = ((ILastError)this.synthesisObject).LastError;
                }
                else
                {
                    // As with modelistitem, children are parsed only after the item is registered,
                    // while modeListItem refers to it.
                    retValue = base.Parse(element);
                }
                return retValue;
            }
            catch
            {
                this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
                return false;
            }
        }

		/// <summary>
		/// メッセージスワップテーブル解析(messageswaptable)．<br/>
		/// </summary>
		/// <returns>解析結果(正常：true)</returns>
		/// <param name="element">添加対象XmlElement</param>
		protected virtual bool ParseMessageSwapTable(XmlElement element)
		{
            // 属性(コマンドキー)
            String commandKey = element.GetAttribute("commandky");
            // The attribute name commandky is read as spelled, and only its presence is required.
            // The key is added to modeListItem, which is the item from the latest mode list
            // handler.
            if (commandKey.Equals(""))
            {
                this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
                return false;
            }

			// 親モードリストの解析にて登録されたオブジェクトを取り出し，登録を行う．

			this.modeListItem.AddSwapMessageTable(commandKey);
			
			// 下位パーサに委譲．
			return base.Parse(element);
		}

		/// <summary>
		/// スワップメッセージの解析．<br/>
		/// </summary>
		/// <param name="element">添加対象XmlElement</param>
		/// <returns>解析結果(正常：true)</returns>
		protected override bool ParseSwapMessage(XmlElement element)
		{
			// Any exception thrown during conversion or adding ends as CONVERT_FAILED.
			try
			{
				// 属性(元コード・新コード)
				string orgCode = element.GetAttribute("orgcode");
				string newCode = element.GetAttribute("newcode");
				if (orgCode.Equals("") || newCode.Equals(""))
				{
					this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
					return false;
				}

				// 元コードの変換．
				IConvertLogic orgLogic = this.orgCodeConvertLogic;
				// When no logic specific to original codes is set, the common logic is used. The
				// new code applies the same fallback on its own, so one side can use a dedicated
				// logic while the other uses the common one.
				if (orgLogic == null)
				{
					orgLogic = this.commonConvertLogic;
				}
				int orgCodeValue = this.ConvertCodeData(orgLogic, orgCode);
				// A result of -1 from ConvertCodeData counts as a failed conversion, and the
				// method returns false immediately.
				if (orgCodeValue == -1)
				{
					return false;
				}

				// 新コードの変換．
				IConvertLogic newLogic = this.newCodeConvertLogic;
				if (newLogic == null)
				{
					newLogic = this.commonConvertLogic;
				}
				int newCodeValue = this.ConvertCodeData(newLogic, newCode);
				if (newCodeValue == -1)
				{
					return false;
				}

				// The code pair goes into the item from the latest mode list element, so swap
				// codes belong to the last mode item parsed before them.
				bool ret = this.modeListItem.AddSwapMessageCode(orgCodeValue, newCodeValue);
				if (ret == false)
				{
					this.lastError = ((ILastError)this.synthesisObject).LastError;
				}
				return ret;
			}
			catch
			{
				this.SetLastError((int)Parser2Impl.ErrorKind.CONVERT_FAILED);
				return false;
			}
		}
	
		/// <summary>
		/// サブファンクションの解析(loadsubfunc)．<br/>
		/// </summary>
		/// <param name="element">添加対象XmlElement</param>
		/// <returns>解析結果(正常：true)</returns>
		public virtual bool ParseLoadSubFunc(XmlElement element)
		{
			// アセンブリ名・クラス名
			string assemblyName = element.GetAttribute("subfuncassembly");
			string className = element.GetAttribute("subfuncclass");
			// The assembly and class names are both required, because the sub-function is created
			// from them by name.
			if (assemblyName.Equals("") || className.Equals(""))
			{
				this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
				return false;
			}

			// サブファンクションの生成．
			Object sfObj = 
				AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
			// A null instance from AssemblyManager is reported as CREATEINSTANCE_FAILED.
			if (sfObj == null)
			{
				this.SetLastError((int)Parser2Impl.ErrorKind.CREATEINSTANCE_FAILED);
				return false;
			}

			Object sf = null;
			try
			{
				// The document is injected before Parse is called, because sub-function parsers
				// such as ParentUploadSubFunctionParserImpl build their object from the stored
				// document inside Parse.
				if (sfObj is IDocumentSetter)
				{
					((IDocumentSetter)sfObj).SetDocument(this.gm);
				}
				
				//サブファンクションのパース
				if (!((IParser)sfObj).Parse(element))
				{
					// The sub-parser's own LastError is copied unchanged, without this parser's
					// offsets.
					this.lastError = ((IParser)sfObj).LastError;
					return false;
				}
				sf = ((IParser)sfObj).GetParseSynsesisObject();
			}
			catch
			{
				// Exceptions inside the try are reported as PARSE_FAILED. These include the
				// InvalidCastException raised when the created object is not an IParser.
				this.SetLastError((int)Parser2Impl.ErrorKind.PARSE_FAILED);
				return false;
			}
			
            // An empty value counts as false. Text that is neither "true" nor "false" is reported
            // as INVALID_PARAMETER.
            string breakOperationString = element.GetAttribute("breakoperation");
            if (sf != null)
            {
                if (breakOperationString.Equals(""))
                {
                    breakOperationString = "false";
                }
                bool breakOperation;
                // Boolean.TryParse ignores case and surrounding white space, so "True" and " false
                // " are accepted. "1" and "yes" are rejected.
                if (!Boolean.TryParse(breakOperationString, out breakOperation))
                {
                    this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
                    return false;
                }
                ((ISubFunction)sf).BreakOperation = breakOperation;
            }
            else
            {
                this.lastError = this.util.LastError;
                return false;
            }

            // 属性(キー名)
            string key = element.GetAttribute("keyname");
            // This keyname belongs to the loadsubfunc element itself and is separate from the root
            // element's keyname. It is checked only after the sub-function has been created and
            // parsed.
            if (key.Equals(""))
            {
                this.SetLastError((int)Parser2Impl.ErrorKind.INVALID_PARAMETER);
                return false;
            }
            // The manager is cast to OnlineModeManager3Impl to reach AddSubFunc. When the key is
            // refused, the manager's LastError is copied.
            if (((OnlineModeManager3Impl)this.synthesisObject).AddSubFunc(key, (ISubFunction)sf) == false)
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return false;
            }

			return true;
		}

        /// <summary>
        /// ラストエラーの実際の値を求める．<br/> 
		/// </summary>
		/// <param name="errorCode">エラーコード</param> 
        private int GetLastError(int errorCode)
        {
            // Builds the final code as a sum of the handler-level code and the VT1_PARSER and
            // ONLINE_MODE_MANAGER3 values, so one int carries both the failure kind and its
            // source. For example, INVALID_PARAMETER with value n becomes n plus both offsets.
            return errorCode + (int)VT1Lib.ErrorKind.VT1_PARSER + (int)VT1Lib.ErrorKind.ONLINE_MODE_MANAGER3; 
        }
        /// <summary>
        /// エラーコードをラストエラーにセットする．<br/>
        /// </summary>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
	}
}
