using System;
using System.Text;
using ObleMex.Rfid.RatelRadio;

namespace ObleMex.FirmwareLoader
{
    /// <summary>
    /// The reader's serial number and the Cynenia bootloader and firmware versions, held in MAC
    /// registers beside the bootloader register 0x0FFF.
    /// </summary>
    internal class RatelCyneniaExtensions
    {
        private const ushort BootloaderVersionRegister = 0x0FF0;
        private const ushort FirmwareVersionRegister = 0x0FF1;
        private const ushort SerialNumberRegister = 0x0FF8;
        private const int SerialNumberRegisterCount = 4;

        private readonly IRadioMacRegisterAccess reader;

        public RatelCyneniaExtensions(IRadioMacRegisterAccess reader)
        {
            this.reader = reader ?? throw new ArgumentNullException(nameof(reader));
        }

        public Version CyneniaBootloaderVersion
        {
            get { return this.ReadVersion(BootloaderVersionRegister); }
        }

        public Version CyneniaFirmwareVersion
        {
            get { return this.ReadVersion(FirmwareVersionRegister); }
        }

        /// <summary>
        /// 16 ASCII characters, four per register with the first in the low byte; trailing NULs
        /// are dropped.
        /// </summary>
        public string CyneniaSerialNumber()
        {
            byte[] text = new byte[SerialNumberRegisterCount * 4];
            for (int i = 0; i < SerialNumberRegisterCount; i++)
            {
                HostToMac.WriteUInt32(text, i * 4, this.reader.MacReadRegister((ushort)(SerialNumberRegister + i)));
            }

            return Encoding.ASCII.GetString(text).TrimEnd('\0');
        }

        public void WriteSerialNumber(string serialNumber)
        {
            byte[] text = new byte[SerialNumberRegisterCount * 4];
            if (serialNumber == null || serialNumber.Length > text.Length)
            {
                throw new ArgumentException("Serial number must be at most 16 characters", nameof(serialNumber));
            }

            Encoding.ASCII.GetBytes(serialNumber, 0, serialNumber.Length, text, 0);
            for (int i = 0; i < SerialNumberRegisterCount; i++)
            {
                this.reader.MacWriteRegister((ushort)(SerialNumberRegister + i), HostToMac.ReadUInt32(text, i * 4));
            }
        }

        /// <summary>
        /// One byte each for major, minor, build and revision, major in the top byte.
        /// </summary>
        private Version ReadVersion(ushort address)
        {
            uint value = this.reader.MacReadRegister(address);
            return new Version((int)(value >> 24), (int)((value >> 16) & 0xFF), (int)((value >> 8) & 0xFF), (int)(value & 0xFF));
        }
    }
}
