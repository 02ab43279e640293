// Stand-in for SRDebugger and SRF (SRDebug, SRDebugger.Settings, console and system-information services, SRServiceManager): no debug panel, real log capture and system facts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SRDebugger.Services;
using UnityEngine;

public static class SRDebug
{
    public static void Init()
    {
        ConsoleService console = SRF.Service.SRServiceManager.GetService<IConsoleService>() as ConsoleService;
        if (console != null)
        {
            console.Subscribe();
        }
    }
}

namespace SRDebugger
{
    public interface IReadOnlyList<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }

    public class Settings
    {
        static readonly Settings instance = new Settings();

        public static Settings Instance
        {
            get { return instance; }
        }

        public bool IsEnabled { get; set; } = true;
        public bool AutoLoad { get; set; } = true;
    }
}

namespace SRDebugger.Internal
{
    public static class Service
    {
        public static IConsoleService Console
        {
            get { return SRF.Service.SRServiceManager.GetService<IConsoleService>(); }
        }
    }
}

namespace SRDebugger.Services
{
    public class ConsoleEntry
    {
        public string Message;
        public string StackTrace;
    }

    public interface IConsoleService
    {
        SRDebugger.IReadOnlyList<ConsoleEntry> Entries { get; }
    }

    public interface ISystemInformationService
    {
        Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false);
    }

    internal sealed class ConsoleService : IConsoleService, SRDebugger.IReadOnlyList<ConsoleEntry>
    {
        readonly List<ConsoleEntry> entries = new List<ConsoleEntry>();

        public SRDebugger.IReadOnlyList<ConsoleEntry> Entries
        {
            get { return this; }
        }

        public int Count
        {
            get { return entries.Count; }
        }

        public ConsoleEntry this[int index]
        {
            get { return entries[index]; }
        }

        // Unsubscribing first keeps one subscription however often this runs (and restores it after an engine reset).
        internal void Subscribe()
        {
            Application.logMessageReceived -= OnLog;
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            entries.Add(new ConsoleEntry { Message = condition, StackTrace = stackTrace });
        }

        public IEnumerator<ConsoleEntry> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal sealed class SystemInformationService : ISystemInformationService
    {
        public Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false)
        {
            Dictionary<string, object> system = new Dictionary<string, object>
            {
                { "Operating System", RuntimeInformation.OSDescription },
                { "Architecture", RuntimeInformation.OSArchitecture.ToString() },
                { "Processor Count", Environment.ProcessorCount },
                { "Runtime", RuntimeInformation.FrameworkDescription },
                { "Device Model", SystemInfo.deviceModel }
            };
            Dictionary<string, object> app = new Dictionary<string, object>
            {
                { "Is Editor", Application.isEditor },
                { "Debug Build", Debug.isDebugBuild },
                { "Time Since Startup", Time.realtimeSinceStartup }
            };
            return new Dictionary<string, Dictionary<string, object>>
            {
                { "System", system },
                { "Application", app }
            };
        }
    }
}

namespace SRDebugger.UI.Controls
{
    // Placeholder: the game imports this namespace but uses nothing from it.
    internal static class Placeholder
    {
    }
}

namespace SRDebugger.UI.Controls.Data
{
    // Placeholder: the game imports this namespace but uses nothing from it.
    internal static class Placeholder
    {
    }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static T GetService<T>() where T : class
        {
            object service;
            if (!services.TryGetValue(typeof(T), out service))
            {
                if (typeof(T) == typeof(IConsoleService))
                {
                    ConsoleService console = new ConsoleService();
                    console.Subscribe();
                    service = console;
                }
                else if (typeof(T) == typeof(ISystemInformationService))
                {
                    service = new SystemInformationService();
                }
                services[typeof(T)] = service;
            }
            return service as T;
        }
    }
}
