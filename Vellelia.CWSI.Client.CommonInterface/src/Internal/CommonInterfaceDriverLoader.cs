/*
 * Loads calibrator drivers from assembly files by creating the type named after the file plus
 * ".Driver". Paths whose load failed on a missing file or native library are kept in a
 * per-instance list and skipped from then on. LoadFromDirectory feeds matching files through
 * LoadFromPath.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using BxCommonInterface;
using Vellelia.CWSI.Domain.CommonApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Logging;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class CommonInterfaceDriverLoader : ICommonInterfaceDriverLoader
    {
        private readonly ICWSILogger _logger;
        /// <summary>
        /// This holds full paths that failed on missing dependencies; it is checked before every
        /// load and never cleared.
        /// </summary>
        private readonly List<string> _invalidDriverPaths;

        public CommonInterfaceDriverLoader()
        {
            _logger = LoggerFactory.GetLogger(typeof(CommonInterfaceDriverLoader));
            _invalidDriverPaths = new List<string>();
        }
        public IDriver LoadFromPath(string path)
        {
            if( ! File.Exists(path))
                return null;

            // Normalizing to a full path lets relative and absolute spellings of one file match
            // the same blacklist entry.
            var fullPathToDriver = Path.GetFullPath(path);

            if(_invalidDriverPaths.Contains( fullPathToDriver))
                return null;

            var filename = Path.GetFileNameWithoutExtension(fullPathToDriver);
            // For example, "drivers/BxDriverAbc.dll" gives the type name "BxDriverAbc.Driver".
            var fullClassPath = filename + ".Driver";

            try
            {
                // Loads from the given path, so files outside the probing paths are found; a
                // file that cannot be found there throws
                // FileNotFoundException and gets blacklisted.
                var assembly = Assembly.LoadFrom(fullPathToDriver);
                // A missing type, or one that is not an IDriver, returns null here without being
                // blacklisted, so it is retried on later calls.
                var driver = assembly.CreateInstance(fullClassPath) as IDriver;

                return driver;
            }
            catch (TargetInvocationException loaderException)
            {
                // Exceptions thrown by the driver's constructor arrive wrapped, so the inner
                // exception decides. Missing files or libraries blacklist the path; anything else
                // is only logged.
                if (loaderException.InnerException is System.DllNotFoundException ||
                    loaderException.InnerException is FileNotFoundException)
                {
                    LogAndBlacklist(fullPathToDriver,loaderException.InnerException.Message);
                }
                else
                {
                    _logger.Error(loaderException);
                }

            }
            catch (System.DllNotFoundException dllException)
            {
                LogAndBlacklist(fullPathToDriver, (dllException.InnerException ?? dllException).Message);
            }
            catch (FileNotFoundException fileException)
            {
                LogAndBlacklist(fullPathToDriver, (fileException.InnerException ?? fileException).Message);
            }
            catch(System.Exception e)
            {
                _logger.Error(e);
            }

            return null;
        }

        private void LogAndBlacklist(string driverPath, string message)
        {
            _logger.Error( $"Could not load driver from path: {driverPath}, one or more dependency failed to load with message: {message}. Driver will not be attempted to load until restart of the application.");
            _invalidDriverPaths.Add(driverPath);
        }

        /// <summary>
        /// Iteration is lazy: nothing is loaded until enumerated, and drivers that fail to load are
        /// skipped.
        /// </summary>
        public IEnumerable<IDriver> LoadFromDirectory(string directory)
        {
            if(! Directory.Exists(directory))
                yield break;

            // The extension test is exact and case-sensitive, so a file ending in ".DLL" is left
            // out.
            var paths = Directory.GetFiles(directory, "BxDriver*").Where(f => Path.GetExtension(f) == ".dll");

            foreach (var path in paths)
            {
                var instance = LoadFromPath(path);
                if (instance != null)
                    yield return instance;
            }
        }
    }
}
