/*
 * Writes a service's log lines through Debug, each prefixed with the service's name in brackets.
 * Messages and warnings are written only while IsEnabled is true; errors and exceptions always.
 */
using System;
using UnityEngine;

namespace BMG
{
    public class ServiceLogger : IServiceLogger
    {
        string name_;

        public bool IsEnabled { get; set; }

        public ServiceLogger(string name)
        {
            name_ = name;
            IsEnabled = true;
        }

        public void Log(object message)
        {
            if (IsEnabled)
                Debug.Log(Prefix(message));
        }

        public void LogFormat(string format, params object[] args)
        {
            if (IsEnabled)
                Debug.Log(Prefix(string.Format(format, args)));
        }

        public void LogWarning(object message)
        {
            if (IsEnabled)
                Debug.LogWarning(Prefix(message));
        }

        public void LogWarningFormat(string format, params object[] args)
        {
            if (IsEnabled)
                Debug.LogWarning(Prefix(string.Format(format, args)));
        }

        public void LogError(object message)
        {
            Debug.LogError(Prefix(message));
        }

        public void LogException(Exception exception)
        {
            Debug.LogError(Prefix(exception));
        }

        string Prefix(object message)
        {
            return string.Format("[{0}] {1}", name_, message);
        }
    }
}
