/*
 * Turns a LogInfo into AsupLogParams and sends it through a sender created by the factory on each
 * call. Preferences are loaded first, and nothing is sent when Asup is turned off. The text comes
 * from the LogInfo or else from a fixed template for the event id, and it always passes through
 * the formatter. Both lookup maps are filled once in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valnenix.BrandSpecificServices.Enumerations;
using Valnenix.BrandSpecificServices.Preferences;
using Valnenix.BrandSpecificServices.Preferences.Asup;
using Valnenix.NaWrapper.Asup;

namespace Valnenix.BrandSpecificServices.Logging.Asup
{
    public class AsupLogger : ILogger
    {
        #region Private Members

        private readonly IPreferencesService<PreferencesInfo> _preferencesService;
        private readonly IAsupSenderFactory _asupSenderFactory;
        private readonly IMessageFormatter _messageFormatter;
        /// <summary>
        /// Holds the AutoSupport flag for each event; only Crash is true.
        /// </summary>
        private readonly Dictionary<Event, bool> _autoSupportMap = new Dictionary<Event, bool>();
        /// <summary>
        /// Keyed by int event id; OpenDataset and Restore have no template, so logging them with
        /// null Text throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, string> _messageMap = new Dictionary<int, string>();

        #endregion Private Members

        #region C'Tors

        public AsupLogger( IPreferencesService<PreferencesInfo> preferencesService, IAsupSenderFactory asupSenderFactory, IMessageFormatter messageFormatter )
        {
            _preferencesService = preferencesService;
            _asupSenderFactory = asupSenderFactory;
            _messageFormatter = messageFormatter;

            _autoSupportMap.Add( Event.ApplicationStart, false );
            _autoSupportMap.Add( Event.OpenDataset, false );
            _autoSupportMap.Add( Event.SystemInformation, false );
            _autoSupportMap.Add( Event.EnvironmentInformation, false );
            _autoSupportMap.Add( Event.Restore, false );
            _autoSupportMap.Add( Event.Crash, true );
            _autoSupportMap.Add( Event.ServiceStart, false );
            _autoSupportMap.Add( Event.ServiceStop, false );
            _autoSupportMap.Add( Event.ServiceRestart, false );

            _messageMap.Add( (int)Event.ApplicationStart, "Application is starting up." );
            _messageMap.Add( (int)Event.SystemInformation, "Windows version: \"{SYSTEM_VERSION}\", IP: \"{LOCAL_IP}\"" );
            _messageMap.Add( (int)Event.EnvironmentInformation, "NetApp Controller IP: \"{FILER_IP}\", Controller Name: \"{FILER_HOSTNAME}\"" );
            _messageMap.Add( (int)Event.Crash, "Application is shuting down." );
            _messageMap.Add( (int)Event.ServiceStart, "Service is starting up." );
            _messageMap.Add( (int)Event.ServiceStop, "Service is shutting down." );
            _messageMap.Add( (int)Event.ServiceRestart, "Service is restarting." );
        }

        #endregion C'Tors

        #region ILogger Members

        public bool Log(LogInfo logInfo)
        {
            // A null preferences object counts as enabled, so the message is still sent.
            var pref = _preferencesService.Load();
            if (pref != null)
                if (!pref.IsAsupEnabled)
                    return false;
            // Explicit text always wins over the template, e.g. Id 1 with null Text gives
            // "Application is starting up.".
            var message = (logInfo.Text != null) ? logInfo.Text : _messageMap[logInfo.Id];
            var asupLogParams = new AsupLogParams
            {
                AppVersion = logInfo.AppVersion,
                AutoSupport = _autoSupportMap[(Event)logInfo.Id],
                Category = "STRING",
                ComputerName = Environment.MachineName,
                EventDescription = _messageFormatter.FormatMessage(message),
                EventId = (uint)logInfo.Id,
                EventSource = logInfo.ApplicationName,
                LogLevel = LogLevel.Info
            };

            // The sender's result is returned directly as the logged flag.
            return _asupSenderFactory.Create().LogMessage(asupLogParams);
        }

        #endregion
    }
}
