/*
 * Static logging front end: the log methods append the calling class and method to the message,
 * fire OnLogEvent and forward to LoggerUtilities. Calls to them are dropped entirely unless the
 * calling code is built with DEBUG or UNITY_EDITOR defined. The log level is kept here and pushed
 * to LoggerUtilities on every set; it starts at LogError and is raised to LogVerbose by the static
 * constructor in debug builds. Checks for the build type and for developer devices are exposed as
 * properties.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Debug manager helper functions to make logging make less annoying
/// </summary>
public class DebugManager 
{
    // Managing logging display
    private static readonly List<string> DEVELOPER_DEVICES = new List<string>(){ "00000000-0000-0000-0000-000000000000"};
    private static LogLevel s_log_level = LogLevel.LogError;

    /// <summary>
    /// Event that is fired whenever a piece of valid log text comes through.
    /// </summary>
    public static event System.Action<LogLevel, string> OnLogEvent {
        add {
            s_on_log_event += value;
        }
        remove {
            s_on_log_event -= value;
        }
    }

	static DebugManager() 
	{
        if (Debug.isDebugBuild)
        {
            // Goes through the property setter rather than the field so LoggerUtilities also
            // receives the verbose level.
            LogLevel = LogLevel.LogVerbose;
        }
    }

    private static System.Action<LogLevel, string> s_on_log_event = null;

    public static LogLevel LogLevel {
        get {
            return s_log_level;
        }
        set {
            s_log_level = value;
            LoggerUtilities.set_log_level(s_log_level);
        }
    }

    public static bool IsDeveloperDevice {
        get {
            // True for every debug build; in a release build only when the device's advertiser ID
            // is listed in DEVELOPER_DEVICES.
            return IsDebugBuild || DEVELOPER_DEVICES.Contains(DeviceUtilities.AdvertiserID);
        }
    }

    /// <summary>
    /// Returns whether or not the program is running a debug build
    /// </summary>
    public static bool IsDebugBuild { 
        get {
            return Debug.isDebugBuild;
        }
    }

    /// <summary>
    /// Returns whether the app is running a release build if the app is not running a debug build
    /// </summary>
    public static bool IsReleaseBuild { 
        get {
            return !IsDebugBuild;
        }
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void log(LogLevel level, object message, Object context = null)
    {
        // The caller chooses the level here; no filtering against LogLevel happens in this class,
        // the level is just passed on.
        internal_log(level, message, context);
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    private static void internal_log(LogLevel level, object message, Object context = null, int stack_unwinds = 2)
    {
        string msg = message.ToString();
        msg += "\n" + get_qualified_function_name(stack_unwinds);
        if (s_on_log_event != null) {
            // Listeners receive the message with the caller suffix already attached, before
            // LoggerUtilities writes it.
            s_on_log_event(level, msg);
        }
        LoggerUtilities.log_msg(level, msg, context);
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void log_verbose(object message, Object context = null)
    {
        internal_log(LogLevel.LogVerbose, message, context);
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void log_debug(object message, Object context = null)
    {
        internal_log(LogLevel.LogDebug, message, context);
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void log_warning(object message, Object context = null)
    {
        internal_log(LogLevel.LogWarning, message, context);
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void log_error(object message, Object context = null)
    {
        internal_log(LogLevel.LogError, message, context);
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void assert(bool test_value, object error_message = null, Object context_object = null)
    {
        if (!test_value)
        {
            string message = null;
            if (error_message != null)
            {
                message = error_message.ToString();
            }
            // Covers both a null error_message and one whose ToString is empty.
            if (string.IsNullOrEmpty(message))
            {
                message = "Debug Assertion Failed!";
            }
            DeviceUtilities.fatal_assert(message);
        }
    }

    /// <summary>
    /// Returns only the method name, or an empty string when the requested frame does not exist.
    /// </summary>
    private static string get_function_name(int num_stack_rewinds = 0) 
    {
        string call_str = string.Empty;
        System.Reflection.MethodBase method_base = get_method_base(num_stack_rewinds);
        if (method_base != null) {
            call_str = method_base.Name;
        }
        return call_str;
    }

    private static string get_qualified_function_name(int num_stack_rewinds = 0) 
    {
        string call_str = string.Empty;
        System.Reflection.MethodBase method_base = get_method_base(num_stack_rewinds);
        if (method_base != null) {
            // Produces text such as "DownloadRequest::send".
            call_str = method_base.DeclaringType.Name + "::" + method_base.Name;
        }
        return call_str;
    }

    private static System.Reflection.MethodBase get_method_base(int num_stack_rewinds) 
    {
        // We need to unwind one more time to account for being in get_method_base()
        System.Diagnostics.StackFrame stack_frame = new StackTrace().GetFrame(2 + num_stack_rewinds);
        if (stack_frame != null) {
            return stack_frame.GetMethod();
        }
        return null;
    }
}
