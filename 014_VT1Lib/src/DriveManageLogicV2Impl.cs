/*
 * Sends the drive prohibit and drive permit commands through the protocol manager given at
 * construction, and keeps the protocol version set by its parser. Each call stores the Write
 * result in lastError for the caller to read.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class DriveManageLogicV2Impl : DriveManageLogic, IProtocolVersion, ILastError
	{
        protected string protocolVersion = "";

        public DriveManageLogicV2Impl(IProtocolManager protMan) : base(protMan)
        {
        }

        #region IProtocolVersion メンバ
        public virtual string ProtocolVersion
        {
            get
            {
                return protocolVersion;
            }
            set
            {
                protocolVersion = value;
            }
        }
        #endregion

        public override bool PermissionDrive()
        {
            #region ドライブ許可の処理
            lastError = protMan.Write(DRIVEPERMIT);
            // Any result other than NOERROR returns false with the raw Write code left in
            // lastError.
            if (lastError != (int)VT100LIBRARY.NOERROR)
            {
                return false;
            }
            #endregion

            return true;
        }

        public override bool ProhibitionDrive()
        {
            #region ドライブ禁止の処理
            lastError = protMan.Write(DRIVEPROHIBIT);
            if (lastError != (int)VT100LIBRARY.NOERROR)
            {
                return false;
            }
            #endregion

            return true;
        }

        private int GetLastError(int errorCode)
        {
            // ORs the code with the function and drive-logic category values.
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.ドライブ許可禁止ロジックオブジェクト;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }	// class
}		// namespace
