namespace ObleMex.Rfid.RatelRadio
{
    /// <summary>
    /// MAC register access together with the OEM configuration area reached through host commands.
    /// </summary>
    internal interface IRadioMacAndOem : IRadioMacRegisterAccess, IRadioMacOemRegisterAccess
    {
        void ClearMacError();
        uint MacReadOemRegister(uint address);
        void MacWriteOemRegister(uint address, uint data);
    }

    /// <summary>
    /// Command status identifier.
    /// </summary>
    public enum CommandStatusIdentifier
    {
        /// <summary>
        /// Command execution has begun.
        /// </summary>
        CommandBegin = 0,

        /// <summary>
        /// Command execution has completed.
        /// </summary>
        CommandEnd,

        /// <summary>
        /// A new antenna cycle has begun.
        /// </summary>
        AntennaCycleBegin,

        /// <summary>
        /// The current antenna has begun.
        /// </summary>
        AntennaBegin,

        /// <summary>
        /// Start of inventory round.
        /// </summary>
        InventoryRoundBegin,

        /// <summary>
        /// A tag has responded.
        /// </summary>
        InventoryResponse,

        /// <summary>
        /// A tag has responded with result from Read, Write or Lock command.
        /// </summary>
        TagAccessPacket,

        /// <summary>
        /// The current antenna cycle has ended.
        /// </summary>
        AntennaCycleEnd,

        /// <summary>
        /// The current antenna has ended.
        /// </summary>
        AntennaEnd,

        /// <summary>
        /// End of inventory round.
        /// </summary>
        InventoryRoundEnd,

        /// <summary>
        /// A new inventory cycle has begun.
        /// </summary>
        InventoryCycleBegin,

        /// <summary>
        /// Completed last inventory cycle.
        /// </summary>
        InventoryCycleEnd,

        /// <summary>
        /// Next Gen2 Carrier Information command response.
        /// </summary>
        CarrierInfo,

        /// <summary>
        /// Command is active.
        /// </summary>
        CommandActive = 14,

        /// <summary>
        /// Command status is invalid.
        /// </summary>
        Invalid = -2,

        /// <summary>
        /// Command status is unknown.
        /// </summary>
        Unknown = -1,
    }

    internal enum MacErrorCode
    {
        Success = 0
    }

    /// <summary>
    /// Values follow the radio protocol, so they must not be renumbered.
    /// </summary>
    internal enum HostCommandPacketType
    {
        CommandBegin = 0x0,
        CommandEnd,

        /// <summary>
        /// Set explicitly because it lies far outside the implicit sequence.
        /// </summary>
        OemConfigurationRead = 0x3007,

        Unknown = -1
    }
}
