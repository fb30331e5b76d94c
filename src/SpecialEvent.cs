/*
 * Holds one special event as a type number, a data string, and integer start and end times.
 */
using Client;

public struct SpecialEvent {
    public int    Type;
    public string Data;
    public int StartTime, EndTime;

    public SpecialEvent(int type, string data, int startTime, int endTime) {
        Type      = type;
        Data      = data;
        StartTime = startTime;
        EndTime   = endTime;
    }
}
