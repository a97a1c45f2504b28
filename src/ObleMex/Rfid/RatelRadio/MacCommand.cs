/*
 * MAC command codes; members without explicit values count up from the previous one.
 */
namespace ObleMex.Rfid.RatelRadio
{
    internal enum MacCommand
    {
        CMD_NONE = 0,
        /// <summary>
        /// CMD_NONE through CMD_MBPWRREG take the values 0 to 6 in order.
        /// </summary>
        CMD_NV_MEM_UPDATE,
        CMD_WROEM,
        CMD_RDOEM,
        CMD_ENGTEST,
        CMD_MBPRDREG,
        CMD_MBPWRREG,
        /// <summary>
        /// Codes 7 to 11 are unused, so the GPIO commands start at 12 and CMD_CLRERR lands on 21.
        /// </summary>
        CMD_RDGPIO = 12,
        CMD_WRGPIO,
        CMD_CFGGPIO,
        CMD_18K6CINV,
        CMD_18K6CREAD,
        CMD_18K6CWRITE,
        CMD_18K6CLOCK,
        CMD_18K6CKILL,
        CMD_SETPWRMGMTCFG,
        CMD_CLRERR,
        /// <summary>
        /// 22 is skipped, and later 26.
        /// </summary>
        CMD_CWON = 23,
        CMD_CWOFF,
        CMD_UPDATELINKPROFILE,
        /// <summary>
        /// Renumbering from 27 puts CMD_INJECT_RANDOM_TX at 45.
        /// </summary>
        CMD_CALIBRATE_GG = 27,
        CMD_LPROF_RDXCVRREG,
        CMD_LPROF_WRXCVRREG,
        CMD_18K6CBLOCKERASE,
        CMD_18K6CBLOCKWRITE,
        CMD_POP_SPURWATABLE,
        CMD_UPDATESENSORCOEFF,
        CMD_TX_RANDOM_DATA,
        CMD_18K6CQT,
        CMD_CALIBRATE_DC_OFFSET,
        CMD_OEM_STRING_READ,
        CMD_OEM_STRING_WRITE,
        CMD_SET_FREQUENCY,
        CMD_FLUSH_OEM,
        CMD_KEY_GEN,
        CMD_FORMAT_OEM,
        CMD_CALIBRATE_LBT_RSSI,
        CMD_CALIBRATE_PA_BIAS,
        CMD_INJECT_RANDOM_TX
    }
}
