/*
 * Parses an AWS-style configuration file into named profiles whose keys are renamed to connection
 * property names. The constructor stores the path and loads at once, so a file that fails the
 * StringUtil.z check makes construction throw. Each non-empty section becomes a Profile. Keys
 * found in the static keyMap are renamed, credential_source set to Ec2InstanceMetadata becomes
 * UseEC2Roles=true, and any other key is dropped. GetProfiles returns the field itself, so callers
 * share the loaded map.
 */
using System;
using System.IO;
using RSSBus;

namespace SharePointConnector
{
    internal class AwsConfigReader
    {
        /// <summary>
        /// Keyed by section name; filled only by Load.
        /// </summary>
        private readonly StringMap<string, AwsConfigReader.Profile> profiles = new StringMap<string, AwsConfigReader.Profile>();
        private static StringMap<string, string> keyMap;
        /// <summary>
        /// Set from StringUtil.r on the path during Load. An IOException leaves it at 0, since Load
        /// runs only from the constructor.
        /// </summary>
        private long lastModified;
        private readonly string configPath;

        public AwsConfigReader(string _configPath)
        {
            configPath = _configPath;
            Load();
        }

        static AwsConfigReader()
        {
            // Built once per type. For example, aws_secret_access_key is stored under SecretKey
            // and role_arn under RoleARN.
            AwsConfigReader.keyMap = new StringMap<string, string>();
            AwsConfigReader.keyMap.Wu("aws_access_key_id", "AccessKey");
            AwsConfigReader.keyMap.Wu("aws_secret_access_key", "SecretKey");
            AwsConfigReader.keyMap.Wu("aws_session_token", "SecurityToken");
            AwsConfigReader.keyMap.Wu("role_arn", "RoleARN");
            AwsConfigReader.keyMap.Wu("mfa_serial", "MfaSerialNumber");
        }

        private void Load()
        {
            // When StringUtil.z returns false for the path, an RSBException naming the path is
            // thrown before the file is read.
            if (!StringUtil.z(configPath))
            {
                throw new RSBException("AWSConfigurationReader", "Can't find configuration file in " + configPath);
            }
            ConfigFile configFile = ConfigFile.c(configPath);
            try
            {
                lastModified = StringUtil.r(configPath);
            }
            catch (IOException)
            {
            }
            foreach (string section in configFile.xj())
            {
                // Sections with an empty name are skipped entirely.
                if (!StringUtil.IsNullOrEmpty(section))
                {
                    AwsConfigReader.Profile profile = new AwsConfigReader.Profile();
                    foreach (string key in configFile.r(section))
                    {
                        if (keyMap.ContainsKey(key))
                        {
                            profile.SetValue(keyMap.X(key), configFile.a(section, key));
                        }
                        else if ("credential_source".Equals(key) && StringUtil.EqualsIgnoreCase("Ec2InstanceMetadata", configFile.a(section, key)))
                        {
                            profile.SetValue("UseEC2Roles", "true");
                        }
                    }
                    profiles.Wu(section, profile);
                }
            }
        }

        public StringMap<string, AwsConfigReader.Profile> GetProfiles()
        {
            return profiles;
        }

        /// <summary>
        /// A string map of the renamed settings for one section; GetValue looks a key up with X.
        /// </summary>
        public sealed class Profile
        {
            private readonly StringMap<string, string> values = new StringMap<string, string>();

            public void SetValue(string key, string value)
            {
                values.Wu(key, value);
            }

            public string GetValue(string key)
            {
                return values.X(key);
            }
        }
    }
}
