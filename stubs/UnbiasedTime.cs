// Replacement for the UnbiasedTime plug-in: Now() is the device's current local time.
using System;

public class UnbiasedTime {
    static UnbiasedTime _instance;
    public static UnbiasedTime Instance { get { if (_instance == null) _instance = new UnbiasedTime(); return _instance; } }
    public DateTime Now() { return DateTime.Now; }
}
