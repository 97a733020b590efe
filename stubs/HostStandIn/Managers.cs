// Stand-in for the noticeboard host that loads the engine: its logger, configuration and
// app-settings interfaces, with the plain implementations that the host would hand in.
using System;
using System.Xml.Linq;

namespace Wizdom365.BLL.Managers
{
    public interface ILogger
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IConfigurationManager
    {
        /// <summary>
        /// The noticeboard configuration XML; the engine reads it with XPath from its root.
        /// </summary>
        XDocument GetWizdomConfiguration();
    }

    public interface IAppSettingsManager
    {
        string GetAppSetting(string key);
    }

    public class ConsoleLogger : ILogger
    {
        public void Info(string message) => Console.WriteLine("INFO  " + message);
        public void Warn(string message) => Console.WriteLine("WARN  " + message);
        public void Error(string message) => Console.WriteLine("ERROR " + message);
        public void Error(string message, Exception exception) => Error(message + ": " + exception);
    }

    /// <summary>
    /// Loads the configuration XML file anew on each call, as the host reads its stored configuration.
    /// </summary>
    public class XmlFileConfigurationManager : IConfigurationManager
    {
        private readonly string _path;

        public XmlFileConfigurationManager(string path)
        {
            _path = path;
        }

        public XDocument GetWizdomConfiguration() => XDocument.Load(_path);
    }

    /// <summary>
    /// Takes each setting from the environment variable of the same name.
    /// </summary>
    public class EnvironmentAppSettingsManager : IAppSettingsManager
    {
        public string GetAppSetting(string key) => Environment.GetEnvironmentVariable(key);
    }
}
