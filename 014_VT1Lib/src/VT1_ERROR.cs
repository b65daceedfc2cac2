namespace VT1Lib
{
    /// <summary>
    /// Message codes of VT1Lib functions by name, for the codedata / confirmingmessage /
    /// completemessage / swapmessage elements (ConvertVt1ErrorCodeLogic); the values are the codes
    /// the functions use.
    /// </summary>
    public enum VT1_ERROR
    {
        /// <summary>Download finished.</summary>
        INFO_DOWNLOAD_COMPLETE = 5440,
        /// <summary>Download cancelled.</summary>
        INFO_DOWNLOAD_CANCEL = 5441,
        /// <summary>Difference download needs data in step with the driver.</summary>
        DIFF_DOWNLOAD_NOT_SYNCHRO = 5444,
        /// <summary>Restart the driver to apply the data.</summary>
        INFO_REBOOT_REQUEST = 5445,
        /// <summary>Driver is being restarted.</summary>
        INFO_REBOOT_WAIT = 5451,
        /// <summary>Backup finished.</summary>
        INFO_BACKUP_COMPLETE = 5452,
        /// <summary>Backup cancelled.</summary>
        INFO_BACKUP_CANCEL = 5453,
        /// <summary>Communicating (download).</summary>
        COMMUNICATION_DOWNLOAD = 5457,
        /// <summary>Communicating (backup).</summary>
        COMMUNICATION_BACKUP = 5467,
        /// <summary>Configuration finished.</summary>
        INFO_CONFIGURATION_COMPLETE = 5472,
        /// <summary>Configuration cancelled.</summary>
        INFO_CONFIGURATION_CANCEL = 5473,
        /// <summary>Communicating (configuration).</summary>
        COMMUNICATION_CONFIGURATION = 5474,
        /// <summary>Go online?</summary>
        CONFIRM_ONLINE = 5475,
        /// <summary>PID differs: download anyway?</summary>
        CONFIRM_DIFFERENT_PID = 5550,
        /// <summary>SID differs: download anyway?</summary>
        CONFIRM_DIFFERENT_SID = 5551,
        /// <summary>Back up the driver?</summary>
        CONFIRM_BACKUP = 5600,
        /// <summary>Configure the driver?</summary>
        CONFIRM_CONFIGURATION = 5603,
        /// <summary>Run the configuration now?</summary>
        CONFIRM_CONFIGURATION_NOW = 5604,
        /// <summary>Driver belongs to another series.</summary>
        DIFFERENT_SERIES = 5648,
        /// <summary>Driver is another system.</summary>
        DIFFERENT_SYSTEM = 5649,
        /// <summary>Backup failed.</summary>
        BACKUP_FAIL = 5650,
        /// <summary>Configuration failed.</summary>
        CONFIGURATION_FAIL = 5653,
        /// <summary>Writing the command failed.</summary>
        CMDWRITE_FAIL = 5654,
        /// <summary>Key must be digits.</summary>
        KEY_NOT_NUMERIC = 5655,
        /// <summary>Key out of range.</summary>
        KEY_OUT_OF_RANGE = 5656,
        /// <summary>Driver does not fit this mechanism.</summary>
        DIFFERENT_MECHA = 5657,
        /// <summary>The port is in use.</summary>
        PORT_IN_USE = 5800,
    }
}
