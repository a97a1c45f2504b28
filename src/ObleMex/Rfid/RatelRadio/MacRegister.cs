/*
 * MAC register addresses for host commands and the OEM address/data pair.
 */
namespace ObleMex.Rfid.RatelRadio
{
    static class MacRegister
    {
        public const int HostCommand = 0xF000;
        public const int HostOemAddress = 0x0500;
        public const int HostOemData = 0x0501;
    }
}
