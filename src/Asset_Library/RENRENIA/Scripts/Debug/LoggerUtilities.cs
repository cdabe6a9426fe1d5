using UnityEngine;

/// <summary>
/// Severity of a log message, from the most talkative to the most serious.
/// </summary>
public enum LogLevel
{
    /// <summary>
    /// Values rise with severity; log_msg filters with "&lt;", so this order must be kept.
    /// </summary>
    LogVerbose,
    LogDebug,
    LogWarning,
    LogError
}

/// <summary>
/// Writes log messages through Unity's Debug log, leaving out those below the current log level.
/// </summary>
public static class LoggerUtilities
{
    private static LogLevel s_log_level = LogLevel.LogError;

    public static void set_log_level(LogLevel level)
    {
        s_log_level = level;
    }

    public static void log_msg(LogLevel level, string message, Object context)
    {
        // For example, at level LogWarning, verbose and debug messages are dropped and warnings
        // and errors pass.
        if (level < s_log_level)
        {
            return;
        }
        switch (level)
        {
            case LogLevel.LogError:
                Debug.LogError(message);
                break;
            case LogLevel.LogWarning:
                Debug.LogWarning(message);
                break;
            // Verbose and debug messages both go to Debug.Log.
            default:
                Debug.Log(message);
                break;
        }
    }
}
