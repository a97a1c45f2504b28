using System.Collections.Generic;

namespace ObleMex.AsciiProtocolLite
{
    /// <summary>
    /// Gives named access to the fields of a version reply. Each property looks up its two-letter
    /// header through LineValue on every read, so an absent field reads as an empty string.
    /// </summary>
    public class VersionResponse : AsciiResponse
    {
        /// <summary>
        /// Only the lines are taken over from the source. Command, CommandTimeout, StartTime and
        /// the response times keep their defaults.
        /// </summary>
        public VersionResponse(IEnumerable<IAsciiLine> lines)
            : base(lines)
        {
        }

        public string Manufacturer
        {
            get { return this.LineValue("MF"); }
        }

        public string UnitSerialNumber
        {
            get { return this.LineValue("US"); }
        }

        public string AcsiiProtocolVersion
        {
            get { return this.LineValue("PV"); }
        }

        public string UnitFirmware
        {
            get { return this.LineValue("UF"); }
        }

        public string UnitBootloader
        {
            get { return this.LineValue("UB"); }
        }

        public string RadioSerialNumber
        {
            get { return this.LineValue("RS"); }
        }

        public string RadioFirmware
        {
            get { return this.LineValue("RF"); }
        }

        public string RadioBootloader
        {
            get { return this.LineValue("RB"); }
        }

        public string AntennaSerialNumber
        {
            get { return this.LineValue("AS"); }
        }

        public string BluetoothAddress
        {
            get { return this.LineValue("BA"); }
        }
    }
}
