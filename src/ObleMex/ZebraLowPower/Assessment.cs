/*
 * Outcome of a low-power update check; None is the zero default.
 */
namespace ObleMex.ZebraLowPower
{
    public enum Assessment
    {
        None,
        NoChangeRequired,
        AlreadyModified,
        Modified,
        Failed,
        BatteryLow
    }
}
