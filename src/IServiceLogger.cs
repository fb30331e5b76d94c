/*
 * A named log that a service writes to; IsEnabled silences its messages and warnings.
 */
using System;

namespace BMG
{
    public interface IServiceLogger
    {
        bool IsEnabled { get; set; }

        void Log(object message);
        void LogFormat(string format, params object[] args);
        void LogWarning(object message);
        void LogWarningFormat(string format, params object[] args);
        void LogError(object message);
        void LogException(Exception exception);
    }
}
