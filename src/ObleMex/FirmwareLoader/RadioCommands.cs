using ObleMex.Rfid.RatelRadio;

namespace ObleMex.FirmwareLoader
{
    internal class RadioCommands : IRadioCommands
    {
        private IRadioConnection radioConnection;

        public RadioCommands(IRadioConnection radioConnection)
        {
            this.radioConnection = radioConnection;
        }

        public void ClearMacError()
        {
            // Writing CMD_CLRERR to the host command register starts it; the begin packet and then
            // a successful end packet must follow.
            this.radioConnection.WriteRegister(MacRegister.HostCommand, (uint)MacCommand.CMD_CLRERR);
            this.radioConnection.ReceiveCommandPacket().AsCommandBeginFor(MacCommand.CMD_CLRERR);
            this.radioConnection.ReceiveCommandPacket().AsCommandEndSuccess();
        }
    }
}
