using System;
using System.Configuration;
using System.Collections.Specialized;

namespace SigmaJoFotraWS
{
    public class ConfigirationManager
    {
       public static double StartTimeInterval = 1000;

        private static string StartTimeIntervalString = "StartTimeInterval";


        /// <summary>
        /// path to messages folder
        /// </summary>
        public static string MessagePath = string.Empty;

        private static string messagePathString = "MessagesPath";

        /// <summary>
        /// List of Url address to sent data
        /// </summary>
        public static NameValueCollection OrchestrationList = new NameValueCollection();

        private static string orchName = "Orchestration_";


        /// <summary>
        /// Read Config String ,and return the default if the config is failed
        /// </summary>
        /// <param name="configIndex"> the location in the <apsetting/> , starting 0</param>
        /// <param name="defaultVal"> the defualt value </param>
        /// <returns></returns>
        private static string ReadStringConfig(int configIndex, string defaultVal)
        {
            try
            {
                return ConfigurationManager.AppSettings[configIndex];
            }
            catch (Exception)
            {
                return defaultVal;
            }
        }

        /// <summary>
        /// Read Config Int ,and return the default if the config is failed
        /// </summary>
        /// <param name="configIndex"> the location in the <apsetting/> , starting 0</param>
        /// <param name="defaultVal"> the defualt value </param>
        /// <returns></returns>
        private static int ReadIntConfig(int configIndex, int defaultVal)
        {
            try
            {
                return Convert.ToInt32(ConfigurationManager.AppSettings[configIndex]);
            }
            catch (Exception)
            {
                return defaultVal;
            }
        }


        /// <summary>
        ///  Read Config String ,and return the default if the config is failed
        /// </summary>
        /// <param name="key">          the config keys in the <appsetting/> </param>
        /// <param name="defaultVal">   the default value </param>
        /// <returns></returns>
        private static string ReadStringConfig(string key, string defaultVal)
        {
            try
            {
                return ConfigurationManager.AppSettings[key] ?? defaultVal;
            }
            catch (Exception)
            {
                return defaultVal;
            }
        }

        /// <summary>
        /// Read Config Int ,and return the default if the config is failed
        /// </summary>
        /// <param name="key">          the config keys in the <appsetting/> </param>
        /// <param name="defaultVal">   the default value </param>
        /// <returns></returns>

        private static int ReadIntConfig(string key, int defaultVal)
        {
            try
            {
                return Convert.ToInt32(ReadStringConfig(key, defaultVal.ToString()));
            }
            catch (Exception)
            {
                return defaultVal;
            }
        }

        static ConfigirationManager()
        {
            // A missing key or non-numeric text falls back to 5000 ms.
            StartTimeInterval = ReadIntConfig(StartTimeIntervalString, 5000);

            MessagePath = ReadStringConfig(messagePathString, string.Empty);
            // A missing key returns the default string.Empty, so it fails the start as an empty value does.
            if (MessagePath == string.Empty)
            {

                // Thrown from the static constructor, so the first access to any member fails with
                // TypeInitializationException for the rest of the process.
                throw new Exception("message path not supplied");    // thrwo exception
            }

            int configSettingsCount = ConfigurationManager.AppSettings.Count;

            for (int i = 0; i < configSettingsCount; i++)
            {
                string key = ConfigurationManager.AppSettings.GetKey(i);
                // Every appSettings key starting with "Orchestration_" becomes one scheduled
                // entry, keyed by its full name.
                if (key.StartsWith(orchName))
                {
                    string value = ReadStringConfig(i, string.Empty);
                    // Empty values are skipped so no scheduler is created for a blank entry.
                    if (value != string.Empty)
                    {
                        OrchestrationList.Add(key, value);
                    }
                }
            }

        }
    }
}
