/*
 * Signal kinds as integer values: Digital is 0x10000000 and Analog is zero.
 */
namespace Streaming {
    public enum SignalType {
        Digital = 0x10000000,
        Analog = 0x00000000
    }
}
