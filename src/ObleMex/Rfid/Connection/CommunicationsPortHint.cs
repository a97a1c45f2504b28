namespace ObleMex.Rfid.Connection
{
    /// <summary>
    /// Device connection
    /// </summary>
    public enum CommunicationsPortHint
    {
        // None
        None = 0,

        // Bluetooth
        Bluetooth,

        // USB
        USB
    }
}
