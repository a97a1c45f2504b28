// Stand-in reader: a plain replacement for a handheld RFID reader on a serial port, so that
// FirmwareLoader can be tried and tested where no reader is attached. It is not a reader's firmware:
// it answers the host's requests from a small state of its own. It reads the host's bytes on
// standard input and answers on standard output; stubs/reader-standin.sh runs it behind socat on a
// pseudo-terminal. What it receives and answers goes to standard error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace ReaderStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ReaderStandIn.exe SERIAL IMAGE-FILE [MODE...] (default: hid hii spp)");
                return 2;
            }

            // With no modes after the image file, the reader accepts only the Bluetooth modes hid,
            // hii and spp.
            var reader = new Reader(args[0], args[1], args.Length > 2 ? args.Skip(2) : new[] { "hid", "hii", "spp" });
            reader.Run(new BufferedStream(Console.OpenStandardInput()), Console.OpenStandardOutput());
            return 0;
        }
    }

    /// <summary>
    /// Frames what arrives by its first byte: ASCII 2 command lines, radio register requests (0x00
    /// read, 0x01 write), the serial-number request (0x80) and, in the bootloader, Cynenia packets
    /// (0x02).
    /// </summary>
    internal class Reader
    {
        private const ushort HostCommandRegister = 0xF000;
        private const ushort OemAddressRegister = 0x0500;
        private const ushort OemDataRegister = 0x0501;
        private const ushort BootloaderVersionRegister = 0x0FF0;
        private const ushort FirmwareVersionRegister = 0x0FF1;
        private const ushort SerialNumberRegister = 0x0FF8;
        private const ushort EnterBootloaderRegister = 0x0FFF;
        private const uint EnterBootloaderValue = 0x54534C00;

        private readonly string serialNumber;
        private readonly string imageFile;
        private readonly HashSet<string> bluetoothModes;
        private readonly Dictionary<ushort, uint> registers = new Dictionary<ushort, uint>();
        private readonly Dictionary<uint, uint> oem = new Dictionary<uint, uint>();

        private Stream input;
        private Stream output;
        private string cyneniaSerialNumber;
        /// <summary>
        /// Versions, firmware name and clock start from these fixed values rather than from any
        /// real device. The clock starts offset from the host's time.
        /// </summary>
        private Version bootloaderVersion = new Version(1, 4, 0, 2);
        private Version firmwareVersion = new Version(1, 0, 0, 0);
        private string firmwareName = "1.0.0.0";
        private TimeSpan clockOffset = new TimeSpan(-2, -3, -25, -10);
        private bool inBootloader;
        private bool erased;
        private MemoryStream image;
        private uint commandCounter;

        public Reader(string serialNumber, string imageFile, IEnumerable<string> bluetoothModes)
        {
            this.serialNumber = serialNumber;
            this.cyneniaSerialNumber = serialNumber;
            this.imageFile = imageFile;
            this.bluetoothModes = new HashSet<string>(bluetoothModes, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A 1097 is older and answers no ASCII.
        /// </summary>
        private bool AnswersAscii
        {
            get { return !this.serialNumber.StartsWith("1097", StringComparison.OrdinalIgnoreCase); }
        }

        private string RadioSerialNumber
        {
            // The radio serial number is made from the unit serial, not read from a radio: "R"
            // plus its last eight characters, or all of them if shorter.
            get { return "R" + this.serialNumber.Substring(Math.Max(0, this.serialNumber.Length - 8)); }
        }

        private DateTime Clock
        {
            // The clock is the host's clock plus an offset. The .da and .tm commands only move
            // that offset, so a set date or time keeps running from the host clock.
            get { return DateTime.Now.Add(this.clockOffset); }
        }

        public void Run(Stream input, Stream output)
        {
            this.input = input;
            this.output = output;
            Log("reader {0} ready", this.serialNumber);

            int first;
            while ((first = input.ReadByte()) >= 0)
            {
                if (this.inBootloader)
                {
                    if (first == 0x02)
                    {
                        this.BootloaderPacket(this.ReadCyneniaPacket());
                        continue;
                    }

                    if (this.image == null)
                    {
                        Log("> {0:X2} ignored in the bootloader", first);
                        continue;
                    }

                    // The first request of another kind after a write: the new firmware has started.
                    this.StartNewFirmware();
                }

                if (first == 0x02)
                {
                    Log("> Cynenia packet ignored outside the bootloader: {0}", Hex(this.ReadCyneniaPacket()));
                }
                else if (first == 0x00 || first == 0x01)
                {
                    this.RegisterRequest((byte)first, this.Read(7));
                }
                else if (first == 0x80)
                {
                    Log("> serial number request {0}", Hex(this.Read(7)));
                    byte[] text = Encoding.Unicode.GetBytes(this.RadioSerialNumber);
                    this.Send(new[] { (byte)(text.Length + 2), (byte)3 }.Concat(text).ToArray());
                }
                else
                {
                    this.AsciiLine(this.ReadLine((byte)first));
                }
            }

            Log("input closed");
        }

        private static void Log(string format, params object[] args)
        {
            Console.Error.WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        private static string Hex(byte[] data)
        {
            return data.Length > 32 ? BitConverter.ToString(data, 0, 32) + string.Format("... ({0} bytes)", data.Length) : BitConverter.ToString(data);
        }

        private static uint Pack(Version version)
        {
            return (uint)((version.Major << 24) | (version.Minor << 16) | (version.Build << 8) | version.Revision);
        }

        private byte[] Read(int count)
        {
            byte[] data = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read = this.input.Read(data, offset, count - offset);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                offset += read;
            }

            return data;
        }

        private void Send(byte[] data)
        {
            this.output.Write(data, 0, data.Length);
            this.output.Flush();
            Log("< {0}", Hex(data));
        }

        private string ReadLine(byte first)
        {
            var line = new List<byte> { first };
            while (line.Count < 2 || line[line.Count - 2] != '\r' || line[line.Count - 1] != '\n')
            {
                int next = this.input.ReadByte();
                if (next < 0)
                {
                    break;
                }

                line.Add((byte)next);
            }

            return Encoding.ASCII.GetString(line.ToArray()).Trim();
        }

        private void AsciiLine(string line)
        {
            Log("> {0}", line);
            if (!this.AnswersAscii)
            {
                Log("  (no ASCII on this model)");
                return;
            }

            var reply = new List<string>();
            string error = null;
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string setting = words.Skip(1).FirstOrDefault(w => w.StartsWith("-s", StringComparison.Ordinal));
            switch (words.FirstOrDefault())
            {
                case ".vr":
                    reply.Add("US: " + this.serialNumber);
                    reply.Add("UF: " + this.firmwareName);
                    reply.Add("UB: " + this.bootloaderVersion);
                    reply.Add("RS: " + this.RadioSerialNumber);
                    break;
                case ".en":
                    if (line.EndsWith("-gb yes", StringComparison.Ordinal))
                    {
                        this.EnterBootloader();
                    }
                    else
                    {
                        error = "002";
                    }

                    break;
                case ".bt":
                    int modeIndex = Array.IndexOf(words, "-m");
                    string mode = modeIndex > 0 && modeIndex + 1 < words.Length ? words[modeIndex + 1] : null;
                    if (mode != null && !this.bluetoothModes.Contains(mode))
                    {
                        error = "005";
                    }
                    else
                    {
                        // The Bluetooth address is derived from the serial rather than held by a
                        // radio. For serial "1234567" the last six characters give
                        // 00:1C:97:23:45:67, and serial "123" is padded to give 00:1C:97:00:01:23.
                        string tail = this.serialNumber.PadLeft(6, '0').Substring(Math.Max(0, this.serialNumber.Length - 6));
                        reply.Add("BA: 00:1C:97:" + tail.Substring(0, 2) + ":" + tail.Substring(2, 2) + ":" + tail.Substring(4, 2));
                        reply.Add("FN: Reader " + this.serialNumber + (mode == null ? string.Empty : " " + mode.ToUpperInvariant()));
                    }

                    break;
                case ".da":
                    if (setting != null)
                    {
                        DateTime date = DateTime.ParseExact(setting.Substring(2), "yyMMdd", CultureInfo.InvariantCulture);
                        this.clockOffset += date - this.Clock.Date;
                    }

                    reply.Add("DA: " + this.Clock.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case ".tm":
                    if (setting != null)
                    {
                        TimeSpan time = DateTime.ParseExact(setting.Substring(2), "HHmmss", CultureInfo.InvariantCulture).TimeOfDay;
                        this.clockOffset += time - this.Clock.TimeOfDay;
                    }

                    reply.Add("TM: " + this.Clock.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
                    break;
                default:
                    error = "001";
                    break;
            }

            reply.Add(error == null ? "OK:" : "ER: " + error);
            reply.Add(string.Empty);
            byte[] data = Encoding.ASCII.GetBytes(string.Join("\r\n", reply) + "\r\n");
            this.output.Write(data, 0, data.Length);
            this.output.Flush();
            Log("< {0}", string.Join(" | ", reply));
        }

        private void EnterBootloader()
        {
            Log("  entering the bootloader");
            this.inBootloader = true;
            this.erased = false;
            this.image = null;
        }

        private void StartNewFirmware()
        {
            byte[] data = this.image.ToArray();
            // The flashed image is only saved to the image file and never parsed. The new version
            // comes from its size and byte sum instead. For example, 4320 bytes summing to 0x1234
            // give version 2.20.18.52.
            File.WriteAllBytes(this.imageFile, data);
            int sum = (int)(data.Sum(b => (long)b) & 0xFFFF);
            this.firmwareVersion = new Version(2, (data.Length / 216) & 0xFF, sum >> 8, sum & 0xFF);
            this.firmwareName = string.Format(CultureInfo.InvariantCulture, "{0} ({1} bytes, sum {2:X4})", this.firmwareVersion, data.Length, sum);
            this.inBootloader = false;
            this.image = null;
            if (!this.AnswersAscii)
            {
                // A freshly flashed 1097 has lost its serial number until the host writes it back.
                this.cyneniaSerialNumber = string.Empty;
            }

            Log("  new firmware {0} started, image saved to {1}", this.firmwareName, this.imageFile);
        }

        private byte[] ReadCyneniaPacket()
        {
            byte[] header = new byte[] { 0x02 }.Concat(this.Read(6)).ToArray();
            int length = header[5] + (header[6] << 8);
            return header.Concat(this.Read(length + 2)).ToArray();
        }

        private void BootloaderPacket(byte[] packet)
        {
            byte command = packet[3];
            byte[] parameters = packet.Skip(7).Take(packet.Length - 9).ToArray();
            Log("> Cynenia command {0:X2}, {1} parameter bytes", command, parameters.Length);

            int sum = packet.Take(packet.Length - 2).Sum(b => b);
            if (packet[packet.Length - 2] != (byte)sum || packet[packet.Length - 1] != (byte)(sum >> 8))
            {
                this.SendCyneniaReply(packet, 0x01, 0x10);
                return;
            }

            switch (command)
            {
                case 0x01:
                    // Echo: three parameter bytes, the bootloader version.
                    this.SendCyneniaReply(packet, 0x00, (byte)this.bootloaderVersion.Major, (byte)this.bootloaderVersion.Minor, (byte)this.bootloaderVersion.Build);
                    break;
                case 0xF4:
                    if (parameters.SequenceEqual(new byte[] { 0x5E, 0xC3 }))
                    {
                        this.erased = true;
                        this.image = null;
                        this.SendCyneniaReply(packet, 0x00);
                    }
                    else
                    {
                        this.SendCyneniaReply(packet, 0x01, 0x01);
                    }

                    break;
                case 0xF2:
                    if (!this.erased)
                    {
                        this.SendCyneniaReply(packet, 0x01, 0x02);
                        break;
                    }

                    if (this.image == null)
                    {
                        this.image = new MemoryStream();
                    }

                    this.image.Write(parameters, 0, parameters.Length);
                    this.SendCyneniaReply(packet, 0x00);
                    break;
                default:
                    this.SendCyneniaReply(packet, 0x01, 0xFF);
                    break;
            }
        }

        private void SendCyneniaReply(byte[] request, byte options, params byte[] parameters)
        {
            byte[] reply = new byte[9 + parameters.Length];
            reply[0] = 0x02;
            reply[2] = request[2];
            reply[3] = request[3];
            reply[4] = options;
            reply[5] = (byte)parameters.Length;
            reply[6] = (byte)(parameters.Length >> 8);
            Buffer.BlockCopy(parameters, 0, reply, 7, parameters.Length);
            int sum = reply.Take(reply.Length - 2).Sum(b => b);
            reply[reply.Length - 2] = (byte)sum;
            reply[reply.Length - 1] = (byte)(sum >> 8);
            this.Send(reply);
        }

        private void RegisterRequest(byte access, byte[] rest)
        {
            ushort address = (ushort)(rest[1] | (rest[2] << 8));
            uint value = BitConverter.ToUInt32(rest, 3);
            if (access == 0x00)
            {
                value = this.ReadRegister(address);
                Log("> read register {0:X4} = {1:X8}", address, value);
                byte[] reply = new byte[8];
                reply[2] = (byte)address;
                reply[3] = (byte)(address >> 8);
                BitConverter.GetBytes(value).CopyTo(reply, 4);
                this.Send(reply);
                return;
            }

            Log("> write register {0:X4} = {1:X8}", address, value);
            if (address >= SerialNumberRegister && address < SerialNumberRegister + 4)
            {
                byte[] text = Encoding.ASCII.GetBytes(this.cyneniaSerialNumber.PadRight(16, '\0'));
                BitConverter.GetBytes(value).CopyTo(text, (address - SerialNumberRegister) * 4);
                this.cyneniaSerialNumber = Encoding.ASCII.GetString(text).TrimEnd('\0');
            }
            else if (address == EnterBootloaderRegister && value == EnterBootloaderValue)
            {
                this.EnterBootloader();
            }
            else if (address == HostCommandRegister)
            {
                this.HostCommand(value);
            }
            else
            {
                this.registers[address] = value;
            }
        }

        private uint ReadRegister(ushort address)
        {
            if (address == BootloaderVersionRegister)
            {
                return Pack(this.bootloaderVersion);
            }

            if (address == FirmwareVersionRegister)
            {
                return Pack(this.firmwareVersion);
            }

            if (address >= SerialNumberRegister && address < SerialNumberRegister + 4)
            {
                byte[] text = Encoding.ASCII.GetBytes(this.cyneniaSerialNumber.PadRight(16, '\0'));
                return BitConverter.ToUInt32(text, (address - SerialNumberRegister) * 4);
            }

            // Only the version and serial-number registers have fixed meanings here. Any other
            // register simply returns what was last written to it, or 0 if nothing was.
            return this.registers.TryGetValue(address, out uint value) ? value : 0;
        }

        /// <summary>
        /// Commands 2 (write OEM), 3 (read OEM) and 21 (clear error): a begin packet, the data
        /// packet for a read, then an end packet.
        /// </summary>
        private void HostCommand(uint command)
        {
            uint counter = ++this.commandCounter;
            uint address = this.ReadRegister(OemAddressRegister);
            this.SendRadioPacket(0x0000, command, counter);
            uint status = 0;
            switch (command)
            {
                case 2:
                    this.oem[address] = this.ReadRegister(OemDataRegister);
                    Log("  OEM {0:X} = {1:X8}", address, this.oem[address]);
                    break;
                case 3:
                    this.SendRadioPacket(0x3007, address, this.oem.TryGetValue(address, out uint data) ? data : 0);
                    break;
                case 21:
                    break;
                default:
                    status = 1;
                    break;
            }

            this.SendRadioPacket(0x0001, counter, status);
        }

        private void SendRadioPacket(ushort type, params uint[] payload)
        {
            byte[] packet = new byte[8 + (payload.Length * 4)];
            packet[0] = 0x01;
            packet[2] = (byte)type;
            packet[3] = (byte)(type >> 8);
            packet[4] = (byte)payload.Length;
            for (int i = 0; i < payload.Length; i++)
            {
                BitConverter.GetBytes(payload[i]).CopyTo(packet, 8 + (i * 4));
            }

            this.Send(packet);
        }
    }
}
