namespace ObleMex.Rfid.RatelRadio
{
    /// <summary>
    /// A minimal byte transport for the radio protocol.
    /// </summary>
    public interface IRadioTransport
    {
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
    }
}
