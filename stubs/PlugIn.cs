/*
 * Stands in for the CMS host's plug-in settings: the attributes that mark a plug-in and its admin
 * properties, and a store of property values per plug-in type that fills instances on request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace EPiServer.PlugIn
{
    public enum PlugInArea
    {
        None
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class GuiPlugInAttribute : Attribute
    {
        public PlugInArea Area { get; set; }

        public string DisplayName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PlugInPropertyAttribute : Attribute
    {
        public string Description { get; set; }

        /// <summary>
        /// The control type the admin page edits the property with.
        /// </summary>
        public Type AdminControl { get; set; }

        /// <summary>
        /// The property of AdminControl that holds the value.
        /// </summary>
        public string AdminControlValue { get; set; }
    }

    public static class PlugInSettings
    {
        private static readonly ConcurrentDictionary<Type, IDictionary<string, object>> Store =
            new ConcurrentDictionary<Type, IDictionary<string, object>>();

        public static event EventHandler SettingsChanged;

        /// <summary>
        /// Fills the plug-in's [PlugInProperty] properties from the stored values, converted to each
        /// property's type; properties without a stored value keep theirs.
        /// </summary>
        public static void AutoPopulate(object plugIn)
        {
            IDictionary<string, object> values;
            if (!Store.TryGetValue(plugIn.GetType(), out values))
                return;

            foreach (var property in plugIn.GetType().GetProperties())
            {
                object value;
                if (property.IsDefined(typeof(PlugInPropertyAttribute), false) && values.TryGetValue(property.Name, out value))
                    property.SetValue(plugIn, Convert.ChangeType(value, property.PropertyType));
            }
        }

        /// <summary>
        /// Stores the plug-in's property values by property name, then raises SettingsChanged.
        /// </summary>
        public static void Save(Type plugInType, IDictionary<string, object> values)
        {
            Store[plugInType] = values;
            var settingsChanged = SettingsChanged;
            if (settingsChanged != null)
                settingsChanged(null, EventArgs.Empty);
        }
    }
}
