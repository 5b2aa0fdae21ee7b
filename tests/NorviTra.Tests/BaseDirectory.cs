using System;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace NorviTra.Tests
{
    /// <summary>
    /// The program joins its folders as AppDomain.BaseDirectory + "Running\" and so on, which needs the
    /// trailing separator a started program has. Mono gives xunit's test domain a base folder without one,
    /// so it is added here before any test runs.
    /// </summary>
    internal static class BaseDirectory
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void AddTrailingSeparator()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            if (domain.BaseDirectory.EndsWith("/") || domain.BaseDirectory.EndsWith("\\"))
            {
                return;
            }
            object setup = typeof(AppDomain).GetMethod("get_SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(domain, null);
            setup.GetType().GetField("application_base", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(setup, domain.BaseDirectory + "/");
        }
    }
}
