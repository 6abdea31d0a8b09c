using System;

public static class Utilities {
    /// <summary>
    /// Seconds since the Unix epoch, in UTC.
    /// </summary>
    public static int currentTimestamp {
        get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }
}
