/*
 * Reads paths and the default namespace of the active project from the Visual Studio automation
 * object of the current process. GetDTE looks that object up in the COM running object table under
 * the display name !VisualStudio.DTE.<version>:<process id>. It tries versions 17.0 down to 10.0
 * and keeps the first hit. The public methods then walk from the active document through
 * ProjectItem, ContainingProject and Properties using MSDynamic member access.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics;
using RalviRio.Core;

internal static class SolutionLocator {

    [System.Runtime.InteropServices.DllImport("ole32.dll")]
    private static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);

    [System.Runtime.InteropServices.DllImport("ole32.dll")]
    private static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);

    public static string GetActiveProjectDefaultNamespace() {
        return MSDynamic.Get(MSDynamic.Invoke(MSDynamic.Get(MSDynamic.Get(MSDynamic.Get(MSDynamic.Get(GetDTE(), "ActiveDocument"), "ProjectItem"), "ContainingProject"), "Properties"), "Item", "DefaultNamespace"), "Value").ToString();
    }

    public static string GetActiveProjectFullPath() {
        return MSDynamic.Get(MSDynamic.Invoke(MSDynamic.Get(MSDynamic.Get(MSDynamic.Get(MSDynamic.Get(GetDTE(), "ActiveDocument"), "ProjectItem"), "ContainingProject"), "Properties"), "Item", "FullPath"), "Value").ToString();
    }

    /// <summary>
    /// Same walk, but reads FullPath from the active document's project item instead of from its
    /// project.
    /// </summary>
    public static string GetActiveProjectItemFullPath() {
        return MSDynamic.Get(MSDynamic.Invoke(MSDynamic.Get(MSDynamic.Get(MSDynamic.Get(GetDTE(), "ActiveDocument"), "ProjectItem"), "Properties"), "Item", "FullPath"), "Value").ToString();
    }

    /// <summary>
    /// Returns the folder that holds the solution file, not the file itself.
    /// </summary>
    public static string GetSolutionFullPath() {
        return System.IO.Path.GetDirectoryName(MSDynamic.Get(MSDynamic.Get(GetDTE(), "Solution"), "FullName") as string);
    }

    private static object GetDTE() {

        // Matching on this process id picks the instance hosting this code rather than any other
        // running instance.
        object JDTE = GetMSDEVFromGIT("!VisualStudio.DTE.17.0:" + Process.GetCurrentProcess().Id.ToString());

        if (JDTE == null) {
            JDTE = GetMSDEVFromGIT("!VisualStudio.DTE.16.0:" + Process.GetCurrentProcess().Id.ToString());
        }

        if (JDTE == null) {
            JDTE = GetMSDEVFromGIT("!VisualStudio.DTE.15.0:" + Process.GetCurrentProcess().Id.ToString());
        }

        if (JDTE == null) {
            JDTE = GetMSDEVFromGIT("!VisualStudio.DTE.14.0:" + Process.GetCurrentProcess().Id.ToString());
        }

        if (JDTE == null) {
            JDTE = GetMSDEVFromGIT("!VisualStudio.DTE.12.0:" + Process.GetCurrentProcess().Id.ToString());
        }

        if (JDTE == null) {
            JDTE = GetMSDEVFromGIT("!VisualStudio.DTE.11.0:" + Process.GetCurrentProcess().Id.ToString());
        }

        if (JDTE == null) {
            JDTE = GetMSDEVFromGIT("!VisualStudio.DTE.10.0:" + Process.GetCurrentProcess().Id.ToString());
        }

        return JDTE;

    }

    private static object GetMSDEVFromGIT(string strProgID) {

        IRunningObjectTable ROT = null;
        GetRunningObjectTable(0, out ROT);

        IEnumMoniker enumMoniker = null;
        ROT.EnumRunning(out enumMoniker);

        enumMoniker.Reset();

        IntPtr pNumFetched = new IntPtr();
        IMoniker[] monikers = new IMoniker[1];

        // Next returns 0 while it fetches a moniker and nonzero once the table is exhausted, which
        // ends the loop and returns null.
        while (enumMoniker.Next(1, monikers, pNumFetched) == 0) {
            IBindCtx bindCtx = null;
            CreateBindCtx(0, out bindCtx);

            string runningObjectName;
            monikers[0].GetDisplayName(bindCtx, null, out runningObjectName);

            // The display name must match exactly, including the version and the process id.
            if (runningObjectName == strProgID) {
                object returnObject;
                ROT.GetObject(monikers[0], out returnObject);
                return returnObject;
            }
        }

        return null;

    }
}
