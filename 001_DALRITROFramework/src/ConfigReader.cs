/*
 * Reads typed configuration settings from an IEnvironment and caches them for the life of the
 * process. The public reader keeps one generic reader per setting type in a static map. Each
 * generic reader keeps its own static map from setting name to converted value. As a result, each
 * name and type is read and converted once, unless concurrent first calls race.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;

namespace DALRITRO.Framework
{
    public class ConfigReader : IReadConfig
    {
        /// <summary>
        /// Shared by all instances, so the first instance to ask for a type supplies the
        /// environment that type's reader keeps.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, object> TypedCollection = new ConcurrentDictionary<Type, object>();

        public ConfigReader(IEnvironment environment)
        {
            this._environment = environment;
        }

        private readonly IEnvironment _environment;

        public TSetting ReadConfigSetting<TSetting>(string settingName, TSetting defaultValue)
        {
            return this
                .CreateTypedConfigReader<TSetting>()
                .GetConfigSetting(settingName, defaultValue);
        }

        private ConfigReader<TSetting> CreateTypedConfigReader<TSetting>()
        {
            return (ConfigReader<TSetting>)TypedCollection.GetOrAdd(
                typeof(TSetting),
                (type) => new ConfigReader<TSetting>(this._environment));
        }
    }

    internal class ConfigReader<TSetting>
    {
        private static readonly ConcurrentDictionary<string, TSetting> InMemorySettings =
            new ConcurrentDictionary<string, TSetting>();

        public ConfigReader(IEnvironment environment)
        {
            this._environment = environment;
        }

        private readonly IEnvironment _environment;

        public TSetting GetConfigSetting(string settingName, TSetting defaultValue)
        {
            // Keyed by name only: the default from the first call is cached, and later calls with
            // another default get the cached value.
            return InMemorySettings
                .GetOrAdd(settingName, (sn) => this.ReadAndConvertSetting(sn, defaultValue));
        }

        private TSetting ReadAndConvertSetting(string settingName, TSetting defaultValue)
        {
            string value = this._environment.ReadConfigSetting(settingName);

            // Null or empty text yields the default; otherwise the type's invariant-culture
            // converter parses it, e.g. "5" becomes 5 for int. If conversion throws, nothing is
            // cached.
            return string.IsNullOrEmpty(value) ?
                defaultValue :
                (TSetting)TypeDescriptor.GetConverter(typeof(TSetting)).ConvertFromInvariantString(value);
        }
    }
}
