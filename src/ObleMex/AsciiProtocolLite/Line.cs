/*
 * Declares the ASCII command contracts: a reset-mode enum with explicit values, a command executor
 * with an optional timeout, and the parts of a parsed line.
 */
namespace ObleMex.AsciiProtocolLite
{
    public enum BluetoothResetMode
    {
        None = 0,
        Hid = 1,
        Hii = 2,
        Spp = 3
    }

    public interface IAsciiExecute
    {
        AsciiResponse Execute(string command);
        AsciiResponse Execute(string command, int timeoutMilliseconds);
    }

    public interface IAsciiLine
    {
        string FullLine { get; }
        string Header { get; }
        string Value { get; }
    }
}
