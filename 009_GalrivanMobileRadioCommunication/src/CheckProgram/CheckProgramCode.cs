/*
 * Assigns each check program outcome a fixed integer, so callers can compare results by number.
 * Most members take the previous value plus one. Explicit assignments restart the count at the
 * start of each block: 0, 100, 0x80, 0x9B, 0xC8, 0x12C, 0x136, 0x190 and 0x195, with EX_UNKNOWN
 * pinned at 0xFFFF. Inside a block, values depend on position, so inserting, removing or
 * reordering a member changes every later value up to the next explicit assignment. The gaps
 * between blocks match no member; 91 to 99 is one example.
 */
namespace Galrivan.Mobile.Radio.Communication.SRead.CheckProgram
{
    /// <summary>
    /// Error codes - Check Program version of radio API error codes.
    /// Any changes to these codes should also be made to RADIO_API:API_ERROR_CODE and
    /// in CKPGM:GetErrorString.
    /// </summary>
    public enum CheckProgramCode
    {
        /// <summary>
        /// OK is 0, so default(CheckProgramCode) and an uninitialised field both read as OK.
        /// </summary>
        OK, //Anyone using this to initialize an error code should use 'OK'.
        /// <summary>
        /// EX_OK is an alias with the same value 0, so comparing either name gives the same result,
        /// and Enum.ToString or GetName on 0 may return either name.
        /// </summary>
        EX_OK = OK,
        /// <summary>
        /// Counting resumes from the alias: EX_NO_MEMORY is EX_OK + 1 = 1, and each following line
        /// adds one.
        /// </summary>
        EX_NO_MEMORY,
        EX_ALREADY_ATTACHED,
        EX_INIT_FAILURE,
        EX_NOT_ATTACHED,
        EX_INVALID_HANDLE,
        EX_ITEM_NOT_FOUND,
        EX_NOT_INITIALIZED,
        EX_ALREADY_REGISTERED,
        EX_INVALID_CLIENT_FUNCTION,
        EX_NOT_REGISTERED,
        EX_RADIO_NOT_ON,
        EX_UNKNOWN_OPERATION,
        EX_NOT_VALID_FOR_EP_TYPE,
        EX_INVALID_EP_TYPE,
        EX_INVALID_COMMAND,
        EX_EP_NOT_FOUND,
        EX_EP_PROGRAM_FAILURE,
        EX_UNIMPLEMENTED,
        EX_INVALID_OPTION_TYPE,
        EX_COMM_NOT_INITIALIZED,
        EX_RCV_TIMEOUT,
        EX_INVALID_RESPONSE,
        EX_CANNOT_CREATE_MUTEX,
        EX_CANNOT_CREATE_THREAD,
        EX_BUFFER_EMPTY,
        EX_BUFFER_FULL,
        EX_BUFFER_LOCKED,
        EX_BUFFER_NOT_LOCKED,
        EX_BUFFER_CORRUPTED,
        EX_BUFFER_FIRST_RECORD_NOT_SET,
        EX_BUFFER_LAST_RECORD,
        EX_CANNOT_SAVE_BUFFER,
        EX_CANNOT_RESTORE_BUFFER,
        EX_BUFFER_SAVED,
        EX_BUFFER_RESTORED,
        EX_STATE_ON,
        EX_STATE_OFF,
        EX_LOW_BATTERY,
        EX_EP_HARD_LOCK,
        EX_EP_SOFT_LOCK,
        EX_EP_CRC_ERROR,
        EX_EP_COMMAND_ERROR,
        EX_EP_PARAMETER_ERROR,
        EX_EP_UTIL_ID_MISMATCH,
        EX_EP_TYPE_MISMATCH,
        EX_DUPLICATE_MODE_NAME_FOUND,
        EX_TOO_MANY_MODES_DEFINED,
        EX_INVALID_PARAMETER_STEP,
        EX_TOO_FEW_PARAMETERS,
        EX_TOO_MANY_PARAMETERS,
        EX_TOO_MANY_PARAMETER_STEPS,
        EX_INVALID_TOKEN,
        EX_MODE_NAME_MISSING,
        EX_INI_FILE_NOT_FOUND,
        EX_INVALID_PARAMETER,
        EX_MODE_NAME_NOT_FOUND,
        EX_INVALID_MODE_NUMBER,
        EX_MODE_NUMBER_NOT_FOUND,
        EX_NO_MODES_AVAILABLE,
        EX_SCM_RECEIVED,
        EX_COMM,
        EX_FILE_NOT_FOUND,
        EX_FILE_ACCESS,
        EX_FILE_TRANSFER,
        EX_INCOMPATIBLE_RADIO,
        EX_OPERATION_CANCELED,
        EX_MISMATCH_ERT_ID,
        EX_DEVICE_NOT_FOUND,
        EX_BUSY,
        EX_ENDPOINT_RECEIVE_TIMEOUT,
        EX_ENDPOINT_TRANSMIT_TIMEOUT,
        EX_NAK_RECEIVED,
        EX_FAILED_TO_LOAD_RADIO_BUFFER, //OEAPI_ERROR = FAILED_TO_LOAD_RADIO_BUFFER so this is different
        EX_RADIO_INIT_FAILED,
        EX_OEAPI_ERROR,
        EX_METER_CONNECT_FAILED,
        EX_METER_IDENTIFY_FAILED,
        EX_METER_LOGON_FAILED,
        EX_METER_SECURITY_FAILED,
        EX_METER_NOT_CONNECTED,
        EX_EXCEPTION,
        EX_SET_POLICY_FAILED,
        EX_SET_CONFIG_FAILED,
        EX_DRIVER_INSTALL_FAILED,
        EX_DRIVER_FILE_NOT_FOUND,
        EX_DRIVER_NUMBER_TOO_LOW,
        EX_NON_LDS_DRIVER_REQUIRED_EP,
        EX_NON_LDS_DRIVER_REQUIRED_REG,
        EX_LDS_DRIVER_REQUIRED_REGISTER,
        /// <summary>
        /// This is the last member of the first block: counting one per line from EX_NO_MEMORY = 1
        /// gives 90 here, so values 91 to 99 are unassigned.
        /// </summary>
        EX_FAILED_TO_CREATE_PORT,
        /// <summary>
        /// The explicit 100 starts the next block no matter how many members come before it; the
        /// block ends at EX_MISSED_DL = 120.
        /// </summary>
        EX_NO_SUITABLE_EPCLASS_FOUND = 100,
        EX_OPERATION_NOT_SUPPORTED,
        EX_INVALID_OR_NOT_SUPPORTED_MSG,
        EX_FUNCTION_NOT_INITIALIZED,
        EX_NOT_SUPPORTED_EPCLASS,
        EX_DATA_LOG_ERROR,
        EX_BAD_CERTIFICATE_ISSUER,
        EX_FAILED_START_NWK,
        EX_FAILED_JOIN_NWK,
        EX_FAILED_START_PROCESSOR,
        EX_PROCESSOR_NOT_RUNNING,
        EX_COMMAND_LIST_FULL,
        EX_INCOMPATIBLE_VERSION,
        EX_INVALID_CERTIFICATE,
        EX_NO_ENHANCED_SECURITY_KEY,
        EX_SIGNED_AUTH_DISABLED,
        EX_LOGON_REQUIRED,
        EX_TRANSACTION_LIST_NOT_FOUND,
        EX_FIRST_LIST_NOT_SET,
        EX_LAST_LIST,
        EX_MISSED_DL,
        /// <summary>
        /// 0x80 is 128, which leaves 121 to 127 unassigned after EX_MISSED_DL; this block runs to
        /// EX_INVALID_XML_RESPONSE = 150 (0x96).
        /// </summary>
        COMMe_INVALID_DEVICE = 0x80,
        COMMe_DEVICE_IN_USE,
        COMMe_DEVICE_NOT_IN_USE,
        COMMe_RECEIVE_EMPTY,
        COMMe_RECEIVE_FULL,
        COMMe_TRANSMIT_EMPTY,
        COMMe_TRANSMIT_FULL,
        COMMe_INVALID_BAUDRATE,
        COMMe_UNSUPPORTED_BAUDRATE,
        COMMe_INVALID_USER_OPTION,
        COMMe_UNSUPPORTED_USER_OPTION,
        COMMe_RING_BUFFER_CREATE,
        COMMe_API_MISMATCH,
        COMMe_NO_HANDLES_LEFT,
        EX_FAILED_TO_OPEN_PORT,
        COMMe_NOT_ALL_BYTES_XMITTED,
        COMMe_RECEIVE_FAILED,
        COMMe_NOT_INITIALIZED,
        EX_FREQUENCY_NOT_SET,
        EX_READ_NOT_ACTIVE,
        EX_INVALID_XML,
        EX_INVALID_XML_REQUEST,
        EX_INVALID_XML_RESPONSE,
        /// <summary>
        /// 0x9B is 155, skipping 151 to 154.
        /// </summary>
        EX_INVALID_COMMAND_RESPONSE = 0x9B,
        /// <summary>
        /// 0x9C is the value implicit counting would give anyway; writing it out keeps it at 156
        /// even if members are inserted above.
        /// </summary>
        EX_MESSAGE_NOT_SUPPORTED = 0x9C,
        /// <summary>
        /// 0xC8 is 200 and starts the longest block; EX_VALVE_10PERCENT lands on 251 and
        /// EX_DECOMMISSIONED_STATE on 292.
        /// </summary>
        EX_FLASH_WRITE = 0xC8,
        EX_INTERVAL_CORRUPT,
        EX_INTERVAL_UNAVAILABLE,
        EX_INVALID_TIME_FORMAT,
        EX_CLOSURE_COMPLETE,
        EX_OPEN_COMPLETE,
        EX_ALREADY_CLOSED,
        EX_ALREADY_OPEN,
        EX_FAILED_VALVE_REQ_BATTERY,
        EX_FAILED_CLOSURE_VALVE_STUCK,
        EX_FAILED_OPEN_VALVE_STUCK,
        EX_FAILED_CLOSURE_GAS_FLOW,
        EX_FAILED_VALVE_REQ_TEMPERATURE,
        EX_VALVE_DISABLED,
        EX_HARDWARE_FAULT,
        EX_WINSOCK_DLL,
        EX_FAILED_PPP_CONNECTION,
        EX_FAILED_SOCKET_SET_OPTIONS,
        EX_FAILED_SOCKET_CONNECT,
        EX_FAILED_SOCKET_SEND,
        EX_COMM_INTERNAL_BUFFER_OVERFLOW,
        EX_FAILED_RASDIAL,
        EX_DATA_STRUCTURE_SIZE,
        EX_DEMAND_RESET_FAILED,
        EX_DEMAND_RESET_NOT_SUPPORTED,
        EX_NO_DEMAND_RESET_DATA_AVAILABLE,
        EX_KEY_MISMATCH,
        EX_TIME_WINDOW,
        EX_MULTI_TIME,
        EX_TIME_OFFSET_TOO_MUCH,
        EX_INVALID_TIME_SETTING,
        EX_SECURITY_ERROR,
        EX_KEY_CHANGE_MISMATCH,
        EX_EXPIRED_TIME_TO_LIVE,
        EX_SECURITY_REPLAY,
        EX_SWITCH_ARMED,
        EX_SECURITY_REPLAY_OK,
        EX_CMD_CRC_ERROR,
        EX_CMD_LENGTH,
        EX_PARAM_OUT_OF_RANGE,
        EX_CHANNEL_MASK,
        EX_MSG_POWER_LEVEL,
        EX_FRAGM_SEQUENCE,
        EX_FRAGM_BAD_REASSEMBLY,
        EX_FRAGM_UNSUPPORTED_TYPE,
        EX_SERVICE_ALREADY_ARMED,
        EX_REGISTER_BUSY,
        EX_CONNECT_FAIL_VOLTS_PRESENT,
        EX_DEMAND_RESET_OK_NODATA,
        EX_DEMAND_RESET_PEND_NODATA,
        EX_ARM_FAIL_VOLTS_PRESENT,
        /// <summary>
        /// EX_VALVE_10PERCENT is 251 and EX_VALVE_90PERCENT is 259; removing any of them would
        /// shift EX_SERVICE_SWITCH_DISABLED and every later member of this block down by one.
        /// </summary>
        EX_VALVE_10PERCENT, //10%-90% are not used at this time.
        EX_VALVE_20PERCENT,
        EX_VALVE_30PERCENT,
        EX_VALVE_40PERCENT,
        EX_VALVE_50PERCENT,
        EX_VALVE_60PERCENT,
        EX_VALVE_70PERCENT,
        EX_VALVE_80PERCENT,
        EX_VALVE_90PERCENT,
        EX_SERVICE_SWITCH_DISABLED,
        EX_REGISTER_SECURITY,
        EX_REGISTER_PROCEDURE,
        EX_POINT_MESSAGE,
        EX_METROLOGY_NOT_READY,
        EX_SERVICE_LIMIT_OVERRIDE,
        EX_UNCHARGED_CAPACITOR,
        EX_CONNECT_FAIL_NO_VOLTS,
        EX_DISCONN_FAIL_VOLTS_PRESENT,
        EX_DISCONN_OK_ALREADY_OPEN,
        EX_LOAD_VOLTAGE_BYPASSING,
        EX_SWITCH_DEFECT,
        EX_GEOMODE_NOT_ALLOWED,
        EX_ALREADY_IN_GEOMODE,
        EX_DATA_TOO_LARGE,
        EX_MUST_SECURE_REQUEST,
        EX_KEY_MISMATCH_EP,
        EX_VALVE_STATE_UNKNOWN,
        EX_PERIPHERAL_BUSY,
        EX_ENDPOINT_BUSY,
        EX_PERIPHERAL_TIMEOUT,
        EX_ARM_FAIL_LOADSIDE_VOLTS_PRESENT,
        EX_VALVE_SHUTOFF_HI_TEMPERATURE,
        EX_VALVE_SHUTOFF_AIR_IN_PIPE,
        EX_VALVE_FAILURE_PREV_OVERRIDE,
        EX_CONNECT_OVERRIDE_SUCCESS,
        EX_DISCONNECT_OVERRIDE_SUCCESS,
        EX_ARM_OVERRIDE_SUCCESS,
        EX_LEGALLY_RELEVANT_LOG_FULL,
        EX_VALVE_STATE_UNKNOWN_OVERRIDE,
        EX_VALVE_SHUTOFF_HI_PRESSURE,
        EX_VALVE_SHUTOFF_LOW_PRESSURE,
        EX_DECOMMISSIONED_STATE,
        /// <summary>
        /// 0x12C is 300, leaving 293 to 299 unassigned; this block covers 300 to 304.
        /// </summary>
        EX_TWOWAY_WARN_EMPTY_CSV_FILE = 0x12C,
        EX_TWOWAY_SEQNUM_ERR,
        EX_TWOWAY_FORMAT_ERR,
        EX_TWOWAY_ERR_BAD_DNLK_CMD,
        EX_TWOWAY_ERR_BTREE_CORRUPT,
        /// <summary>
        /// 0x136 is 310, so 305 to 309 are unassigned; the block covers 310 to 312.
        /// </summary>
        EX_FMWDNLD_BAD_FILEVERS = 0x136,
        EX_FMWDNLD_BAD_FILENAME,
        EX_FMWDNLD_NOT_SUPPORTED,
        /// <summary>
        /// 0x190 is 400; the block covers 400 to 403.
        /// </summary>
        EX_APP_NOT_FOUND = 0x190,
        EX_DECRYPTION_FAILED,
        EX_COSEM_EXCEPTION,
        EX_CONFIRMED_SERVICE_ERROR,
        /// <summary>
        /// 0x195 is 405, leaving 404 unassigned between EX_CONFIRMED_SERVICE_ERROR and this member.
        /// </summary>
        EX_INVALID_RSP_APDU = 0x195, //This name is used on handheld and CBRIDGE, UIQ and OEAPI use _INVALID_RESPONSE_APDU
        EX_APDU_TOO_BIG,
        EX_INVALID_COSEM_DATA,
        EX_INVALID_RSP_COSEM_DATA,
        EX_INCORRECT_TX_BLOCK_NUM,
        EX_INCORRECT_RX_BLOCK_NUM,
        EX_UNCONFIRMED_OK,
        EX_INVOKE_ID_MISMATCH,
        /// <summary>
        /// Counting on from 405 gives 413 here, the largest value below EX_UNKNOWN.
        /// </summary>
        EX_LAST_EXCEPTION,
        /// <summary>
        /// 0xFFFF is 65535, well above EX_LAST_EXCEPTION = 413, so it cannot collide with any
        /// counted member. The enum's underlying type is int, so any other integer cast to this
        /// type is also accepted without error.
        /// </summary>
        EX_UNKNOWN = 0xFFFF
    }
}
