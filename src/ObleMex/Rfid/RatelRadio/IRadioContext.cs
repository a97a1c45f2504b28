/*
 * Radio entry point: cached serial number, command and MAC/OEM access, and connection lifecycle.
 */
namespace ObleMex.Rfid.RatelRadio
{
    internal interface IRadioContext
    {
        string SerialNumber { get; }
        IRadioCommands Commands { get; }
        IRadioMacAndOem MacAndOem { get; }
        void Connect();
        void Disconnect();
    }
}
