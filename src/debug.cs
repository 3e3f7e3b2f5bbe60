using System;

// Replaces UnityEngine.Debug so that log calls are discarded in every build.
 public static class Debug {
     /// <summary>
     /// Always true, whatever the real build type. Unqualified Debug calls in scripts that import
     /// UnityEngine bind to this class, because types in the global namespace take precedence over
     /// imported ones. Arguments are still evaluated at the call site.
     /// </summary>
     public static bool isDebugBuild = true;

     // Discards a Log message
     public static void Log(object message) {
     }
     
     // Discards a Log message with a context object
     public static void Log(object message, UnityEngine.Object context) {
     }

     // Discards an Error message
     public static void LogError(object message) {
     }
     
     // Discards an Error message with a context object
     public static void LogError(object message, UnityEngine.Object context) {
     }

     // Discards a Warning message
     public static void LogWarning(object message) {
     }
     
     // Discards a Warning message with a context object
     public static void LogWarning(object message, UnityEngine.Object context) {
     }
}
