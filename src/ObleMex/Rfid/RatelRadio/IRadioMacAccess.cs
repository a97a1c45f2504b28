/*
 * Register contracts: OEM data as int arrays at an address, and 32-bit MAC registers at 16-bit
 * addresses.
 */
namespace ObleMex.Rfid.RatelRadio
{
    internal interface IRadioMacOemRegisterAccess
    {
        int[] MacReadOemData(int address, int count);
        void MacWriteOemData(int address, int[] data);
    }

    internal interface IRadioMacRegisterAccess
    {
        uint MacReadRegister(ushort address);
        void MacWriteRegister(ushort address, uint value);
    }
}
