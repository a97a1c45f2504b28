/*
 * Builds the text commands for a few device operations and sends each through an IAsciiExecute,
 * turning the reply into a typed result. The date and time helpers throw unless the reply ends in
 * OK. They then parse the DA or TM line, so a set call returns the value the device reports back
 * rather than the one that was sent.
 */
using System;
using System.Globalization;

namespace ObleMex.AsciiProtocolLite
{
    /// <summary>
    /// Useful ASCII command extensions
    /// </summary>
    public static class CommandExtensions
    {
        /// <summary>
        /// Enable or disable bluetooth on the device
        /// </summary>
        /// <param name="commander">Command issuer</param>
        /// <param name="mode">Mode of bluetooth</param>
        /// <returns>Response information</returns>
        public static AsciiResponse ExecuteBluetoothReset(this IAsciiExecute commander, BluetoothResetMode mode)
        {
            string modeSwitch;

            // Each known mode picks its command text, and any other enum value throws
            // ArgumentException before anything is sent.
            switch (mode)
            {
                case BluetoothResetMode.Hid:
                    modeSwitch = ".bt -m hid -x";
                    break;
                case BluetoothResetMode.Hii:
                    modeSwitch = ".bt -m hii -x";
                    break;
                case BluetoothResetMode.Spp:
                    modeSwitch = ".bt -m spp -x";
                    break;
                case BluetoothResetMode.None:
                    modeSwitch = ".bt -x";
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Bluetooth mode '{0}' not recgnised", mode));
            }

            // This reset passes an explicit timeout of 20000, while the other helpers call the
            // overload without a timeout.
            return commander.Execute(modeSwitch, 20000);
        }

        public static DateTime ExecuteGetDate(this IAsciiExecute commander)
        {
            // <LF>.da<CR> 
            AsciiResponse response = commander.Execute(".da");
            if (!response.IsOk)
            {
                throw new Exception("failed to get date");
            }

            // A missing DA line yields an empty string here, which ParseExact rejects with a
            // FormatException.
            return DateTime.ParseExact(response.LineValue("DA"), @"yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static TimeSpan ExecuteGetTime(this IAsciiExecute commander)
        {
            // <LF>.tm<CR> 
            AsciiResponse response = commander.Execute(".tm");
            if (!response.IsOk)
            {
                throw new Exception("failed to get time");
            }

            return DateTime.ParseExact(response.LineValue("TM"), @"HH:mm:ss", CultureInfo.InvariantCulture).TimeOfDay;
        }

        public static DateTime ExecuteSetDate(this IAsciiExecute commander, DateTime value)
        {
            // The date is sent as two-digit year, month and day with no separators. The reply is
            // read back in the four-digit yyyy-MM-dd form.
            AsciiResponse response = commander.Execute(string.Format(".da -s{0:yyMMdd}", value));
            if (!response.IsOk)
            {
                throw new Exception("failed to set date");
            }

            return DateTime.ParseExact(response.LineValue("DA"), @"yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static TimeSpan ExecuteSetTime(this IAsciiExecute commander, TimeSpan value)
        {
            // Only the hour, minute and second parts are sent, each zero-padded to two digits. A
            // TimeSpan of 1.02:03:04 becomes ".tm -s020304", so the day part is dropped.
            AsciiResponse response = commander.Execute(string.Format(".tm -s{0:D2}{1:D2}{2:D2}", value.Hours, value.Minutes, value.Seconds));
            if (!response.IsOk)
            {
                throw new Exception("failed to set time");
            }

            return DateTime.ParseExact(response.LineValue("TM"), @"HH:mm:ss", CultureInfo.InvariantCulture).TimeOfDay;
        }

        public static VersionResponse ExecuteVersion(this IAsciiExecute commander)
        {
            // Sends .vr and wraps whatever reply comes back, without checking IsOk first.
            return new VersionResponse(commander.Execute(".vr"));
        }
    }
}
