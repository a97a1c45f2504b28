using System.Globalization;
using System.IO;
using ObleMex.Rfid.RatelRadio;

namespace ObleMex.ZebraLowPower
{
    /// <summary>
    /// Enables low-power operation by setting one word of the radio's OEM configuration.
    /// </summary>
    internal static class DarterConfiguration
    {
        /// <summary>
        /// OEM address of the low-power configuration word.
        /// </summary>
        public const uint LowPowerOemAddress = 0x000001F0;

        /// <summary>
        /// The value of that word once low-power operation is enabled.
        /// </summary>
        public const uint LowPowerOemValue = 0x00000001;

        /// <summary>
        /// Writes the unit details it reads to the log. Radio errors propagate to the caller.
        /// </summary>
        public static Assessment UpdateForLowPower(TextWriter log, IRadioContext radio)
        {
            log.WriteLine("Radio serial number: {0}", radio.SerialNumber);

            uint before = radio.MacAndOem.MacReadOemRegister(LowPowerOemAddress);
            log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Low power OEM word before: 0x{0:X8}", before));
            if (before == LowPowerOemValue)
            {
                return Assessment.AlreadyModified;
            }

            radio.MacAndOem.MacWriteOemRegister(LowPowerOemAddress, LowPowerOemValue);
            uint after = radio.MacAndOem.MacReadOemRegister(LowPowerOemAddress);
            log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Low power OEM word after: 0x{0:X8}", after));

            return after == LowPowerOemValue ? Assessment.Modified : Assessment.Failed;
        }
    }
}
