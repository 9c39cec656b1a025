/*
 * Declares a dispatch-only COM interface for driving a solution build, whose members are called by
 * DispId through IDispatch. Read-only properties return related COM objects as interface pointers,
 * a build state and an int, StartupProjects can be both read and written, and the methods start
 * build, debug, deploy, clean, run and single-project build actions.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
   [ComImport]
   [Guid("A3C1C40C-9218-4D4C-9DAA-075F64F6922C")]
   [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
   public interface IVSSolutionBuild {
      [DispId(1)]
      object DTE { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

      [DispId(2)]
      object Parent { [DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] get; }

      [DispId(3)]
      IVSSolutionConfiguration ActiveConfiguration { [DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; }

      [DispId(4)]
      object BuildDependencies { [DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }

      [DispId(5)]
      vsBuildState BuildState { [DispId(5)] get; }

      [DispId(6)]
      int LastBuildInfo { [DispId(6)] get; }

      /// <summary>
      /// Struct marshaling carries this value as a VARIANT in both the getter and the setter, not
      /// as an interface pointer like the other object properties.
      /// </summary>
      [DispId(7)]
      object StartupProjects { [DispId(7)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(7)] [param: MarshalAs(UnmanagedType.Struct)] [param: In] set; }

      /// <summary>
      /// [Optional] lets C# callers omit the wait flag; Deploy, Clean and BuildProject declare
      /// theirs the same way.
      /// </summary>
      [DispId(8)]
      void Build([In] [Optional] bool WaitForBuildToFinish);

      [DispId(9)]
      void Debug();

      [DispId(10)]
      void Deploy([In] [Optional] bool WaitForDeployToFinish);

      [DispId(11)]
      void Clean([In] [Optional] bool WaitForCleanToFinish);

      [DispId(12)]
      void Run();

      [DispId(13)]
      object SolutionConfigurations { [DispId(13)] [return: MarshalAs(UnmanagedType.Interface)] get; }

      [DispId(14)]
      void BuildProject([MarshalAs(UnmanagedType.BStr)] string SolutionConfiguration, [MarshalAs(UnmanagedType.BStr)] string ProjectUniqueName, [Optional] bool WaitForBuildToFinish);
   }
}
