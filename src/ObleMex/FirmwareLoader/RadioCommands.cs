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
            // Writing 21 to register 0xF000 starts CMD_CLRERR; the begin packet and then a
            // successful end packet must follow.
            this.radioConnection.WriteRegister(0xF000, 21);
            this.radioConnection.ReceiveCommandPacket().AsCommandBeginFor(MacCommand.CMD_CLRERR);
            this.radioConnection.ReceiveCommandPacket().AsCommandEndSuccess();
        }
    }
}
