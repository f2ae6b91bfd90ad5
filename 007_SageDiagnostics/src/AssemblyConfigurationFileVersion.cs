using System;
using System.Diagnostics;
using System.Reflection;

namespace Sage.Diagnostics
{
    /// <summary>
    /// The version that names the product's configuration folders ("Version M.m"): the file version of this assembly,
    /// which every part of the product is built with.
    /// </summary>
    public static class AssemblyConfigurationFileVersion
    {
        public static Version GetVersion()
        {
            return new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
        }
    }
}
