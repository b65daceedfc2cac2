using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Forbids driving the motor (before data is written to the driver) and permits it again, by
    /// writing the DriveProhibit / DrivePermit commands.
    /// </summary>
    public class DriveManageLogic : IDriveManageLogic, ILastError
    {
        protected const string DRIVEPERMIT = "DrivePermit";
        protected const string DRIVEPROHIBIT = "DriveProhibit";

        protected IProtocolManager protMan;
        protected int lastError = 0;

        public DriveManageLogic(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        public virtual bool PermissionDrive()
        {
            lastError = protMan.Write(DRIVEPERMIT);
            return lastError == 0;
        }

        public virtual bool ProhibitionDrive()
        {
            lastError = protMan.Write(DRIVEPROHIBIT);
            return lastError == 0;
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
