/*
 * Command codes and return status values for OAD exchanges with the dongle.
 */
namespace SelneVio.Platform.OAD
{
    #region OAD Definitions

    public enum OADExtendedControlCommand
    {
        // Remote ----> Dongle commands
        GetOADBlockSize = 0x0001,
        
        /// <summary>
        /// Command and response share the value 2, as do the pairs at 3 and 4, so those members
        /// compare equal and ToString may return either name.
        /// </summary>
        SetImageCountCommand = 0x0002,
        SetImageCountResponse = 0x0002,

        StartOADProcessCommand = 3,
        StartOADProcessResponse = 3,

        CancelOADCommand = 5,
        EnableOADImageCommand = 4,
        EnableOADImageResponse = 4,

        ImageBlockWriteCharResponse = 18
    }

    public enum OADReturnValue
    {
        OAD_SUCCESS = 0,
        /// <summary>
        /// The implicit values continue in order from OAD_CRC_ERR at 1 to OAD_EXT_NOT_SUPPORTED at
        /// 13, so the explicit values 14 to 16 follow with no gap.
        /// </summary>
        OAD_CRC_ERR,
        OAD_FLASH_ERR,
        OAD_BUFFER_OFL,
        OAD_ALREADY_STARTED,
        OAD_NOT_STARTED,
        OAD_DL_NOT_COMPLETE,
        OAD_NO_RESOURCES,
        OAD_IMAGE_TOO_BIG,
        OAD_INCOMPATIBLE_IMAGE,
        OAD_INVALID_FILE,
        OAD_INCOMPATIBLE_FILE,
        OAD_AUTH_FAIL,
        OAD_EXT_NOT_SUPPORTED,
        OAD_DL_COMPLETE = 14,
        OAD_CCCD_NOT_ENABLED = 15,
        OAD_IMG_ID_TIMEOUT = 16
    }
    #endregion
}
