using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Security.Permissions;
using RalviRio.Common.Types;

internal static class PerfomanceCountersHelper
{
    public static readonly string FirebirdCategory = "RalviRio Firebird Databases";
    public static readonly string XLockCategory = "RalviRio XLock";
    public static readonly string FirebirdConnectionsCategory = "RalviRio Firebird Connections";
    public static readonly int MaximumInstanceNameLength = 127;
    public static readonly string[] Categories = new[] { FirebirdCategory, XLockCategory };

    /// <summary>
    /// Initializes or retrieves the given performance counter category
    /// </summary>
    /// <param name="category">Category to initialize or to retrieve</param>
    /// <param name="creationData">PerformanceCounters to create if the category does not already exist</param>
    /// <param name="instance">If comitted, performance counter category type multi instance is forced - Instance name for this category</param>
    /// <returns>PerformanceCounter with the given category</returns>
    public static PerformanceCounterCategory InitializeCategory(string category, CounterCreationData[] creationData, string instance = "")
    {
        // Exists and Create are separate calls, so another process may create the category in
        // between, and Create then throws.
        if (!ExistsCategory(category))
        {
            // The category type is fixed when the category is first created. A category created
            // here without an instance cannot later hold named instances.
            if (!string.IsNullOrWhiteSpace(instance))
            {
                return PerformanceCounterCategory.Create(category, category, PerformanceCounterCategoryType.MultiInstance, new CounterCreationDataCollection(creationData));
            }
            return PerformanceCounterCategory.Create(category, category, PerformanceCounterCategoryType.SingleInstance, new CounterCreationDataCollection(creationData));
        }
        return new PerformanceCounterCategory(category);
    }

    /// <summary>
    /// Creates a new PerformanceCounter with the given name in the given category
    /// Prereq: Category has to be already created
    /// </summary>
    /// <param name="categoryName">Name of the category</param>
    /// <param name="counterName">Name of the performance counter</param>
    /// <param name="instanceName">If committed a multi instance performance counter is created</param>
    /// <returns></returns>
    public static PerformanceCounter InitializeCounter(string categoryName, string counterName, string instanceName = "")
    {
        PerformanceCounter counter = null;

        // Multi instance
        if (!string.IsNullOrWhiteSpace(instanceName))
        {
            // The last argument false opens the counter writable, which Increment and RawValue
            // need.
            counter = new PerformanceCounter(categoryName, counterName, instanceName, false);
        }
        else
        {
            counter = new PerformanceCounter(categoryName, counterName, false);
        }

        if (counter != null)
        {
            // RawValue is set inside BeginInit/EndInit, so every newly opened instance starts from
            // 0 and drops any value left in that instance.
            counter.BeginInit();
            counter.RawValue = 0;
            counter.EndInit();
        }

        return counter;
    }

    public static void DeleteCategory(string category)
    {
        if (ExistsCategory(category))
        {
            PerformanceCounterCategory.Delete(category);
        }
    }

    public static void DeleteCategories()
    {
        // Each category is deleted on its own, and failures such as a missing category or denied
        // access are ignored, so one failure does not stop the rest. FirebirdConnectionsCategory
        // is not in Categories and is never deleted here.
        foreach (var cat in Categories) try { DeleteCategory(cat); } catch (Exception) { }
    }

    public static bool DoPerformanceCounting()
    {
        // Home products never count. For all others counting is on only when the 32-bit registry
        // value is exactly "1".
        if(AppInfo.ProductType == RalviRio.Common.Types.ProductType.Home)
        {
            return false;
        }

        return RegistryHelper.GetStringValue(Microsoft.Win32.RegistryHive.LocalMachine, "Software\\zaldatix\\RalviRio", "Performance Monitoring", Microsoft.Win32.RegistryView.Registry32) == "1";
    }

    private static bool IsCategoryMultiInstance(string category)
    {
        if (ExistsCategory(category))
        {
            var cat = new PerformanceCounterCategory(category);
            return cat.CategoryType == PerformanceCounterCategoryType.MultiInstance;
        }
        return false;
    }

    private static bool ExistsCategory(string category)
    {
        return PerformanceCounterCategory.Exists(category);
    }
}
