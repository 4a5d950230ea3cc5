/*
 * Holds plug-in settings, loaded lazily into one cached instance through
 * PlugInSettings.AutoPopulate. When plug-in settings change, a broadcast event with a fixed id is
 * raised. Its handler clears the cache, so the next Instance read reloads the values.
 */
using System;
using System.Web.UI.WebControls;
using EPiServer.Events;
using EPiServer.Events.Clients;
using EPiServer.PlugIn;

namespace Dorvatix.Mobile.MobileChannel.Util
{
    [GuiPlugIn(Area = PlugInArea.None, DisplayName = "Application Settings")]
    public class ModuleSettings
    {
        private static ModuleSettings _instance;
        private static readonly object _lock = new object();

        /// <summary>
        /// Raiser and listener both find the same event through Event.Get with this id.
        /// </summary>
        internal static Guid BroadcastSettingsChangedEventId = new Guid("041e847d-e44f-475b-96a2-4310fc75a49d");
        /// <summary>
        /// Number of days the preference cookie lasts, entered in a text box; 0 makes the channel
        /// write session cookies.
        /// </summary>
        [PlugInProperty(Description="PreferredContentCookieExpiration", AdminControl = typeof(TextBox), AdminControlValue = "Text")]
        public int PreferredContentCookieExpiration { get; set; }

        public ModuleSettings()
        {
            // Listen for general changes in plugin settings. Raise event to notify all clients
            PlugInSettings.SettingsChanged -= PlugInSettings_SettingsChanged;
            PlugInSettings.SettingsChanged += PlugInSettings_SettingsChanged;

            // Listen for notifications that plugin settings have updated, so we can reset our cached instance as well
            var broadcastSettingsChangedEvent = Event.Get(BroadcastSettingsChangedEventId);
            // Each instance that Instance creates subscribes again, so the static handlers are
            // removed first and each stays hooked once.
            broadcastSettingsChangedEvent.Raised -= BroadcastSettingsChangedEvent_Raised;
            broadcastSettingsChangedEvent.Raised += BroadcastSettingsChangedEvent_Raised;
        }

        private static void PlugInSettings_SettingsChanged(object sender, EventArgs e)
        {
            var broadcastSettingsChangedEvent = Event.Get(BroadcastSettingsChangedEventId);
            broadcastSettingsChangedEvent.Raise(BroadcastSettingsChangedEventId, null);
        }

        private static void BroadcastSettingsChangedEvent_Raised(object sender, EventNotificationEventArgs e)
        {
            // Reset cached instance
            lock (_lock)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Get a (cached) instance of ModuleSettings.class
        /// </summary>
        public static ModuleSettings Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // A null cache, at start or after a broadcast reset, builds a fresh object and
                        // fills its properties from stored settings.
                        _instance = new ModuleSettings();
                        PlugInSettings.AutoPopulate(_instance);
                    }
                    return _instance;
                }
            }
        }
    }
}
