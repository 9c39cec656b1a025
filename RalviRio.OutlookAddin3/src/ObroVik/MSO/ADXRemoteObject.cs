/*
 * Supplies the COM and remoting plumbing an add-in module needs. Fusion.dll helpers add and remove
 * assemblies in the global assembly cache, count their install references and check whether they
 * are installed. A COM connection point stores each subscribed sink, wrapped by a
 * ConnectionFactory, in a tag-keyed list and enumerates them through one shared cursor.
 * ADXRemoteObject reaches an ADXAddinModule's methods and properties by name through reflection
 * and shows a message box on failure instead of throwing. ADXProxy is a RealProxy that runs
 * construction and method-call messages inside its own frozen context and returns the reply
 * message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Reflection;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Management;
using System.Xml.Linq;
using System.Configuration.Install;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Numerics;
using Microsoft.Win32;
using System.DirectoryServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Holds no state; its only member is an empty constructor.
    /// </summary>
    class _Debug
    {
      public _Debug()
      {
      }
    }

  #region COM/GAC helper classes

  /// <summary>
  ///   The class contains helper methods to install/uninstall
  ///   an assembly in the global assembly cache (GAC)
  /// </summary>
  internal class GACInstall
  {
    private static readonly Guid FUSION_REFCOUNT_UNINSTALL_SUBKEY_GUID =
      new Guid("{8cedc215-ac4b-488b-93c0-a50a49cb2fb8}");

    private static readonly Guid FUSION_REFCOUNT_FILEPATH_GUID =
      new Guid("{b02f9d65-fb77-4f7a-afa5-b391309f11c9}");

    private static readonly Guid FUSION_REFCOUNT_OPAQUE_STRING_GUID =
      new Guid("{2ec93463-b0c3-45e1-8364-327e96aea856}");

    private static readonly Guid FUSION_REFCOUNT_MSI_GUID =
      new Guid("{25df0fc1-7f97-4070-add7-4b13bbfd7cb8}");

    /// <summary>
    /// Each Fusion.dll import returns an HRESULT, and every helper below treats only 0 as success.
    /// </summary>
    [DllImport("Fusion.dll", CharSet = CharSet.Auto)]
    internal static extern int CreateAssemblyCache(out IAssemblyCache ppAsmCache,
      uint dwReserved);

    [DllImport("Fusion.dll", CharSet = CharSet.Auto)]
    internal static extern int CreateAssemblyNameObject(
      out IAssemblyName ppAssemblyNameObj,
      [MarshalAs(UnmanagedType.LPWStr)] String szAssemblyName,
      uint dwFlags,
      IntPtr pvReserved);

    [DllImport("Fusion.dll", CharSet = CharSet.Auto)]
    internal static extern int CreateInstallReferenceEnum(
      out IInstallReferenceEnum ppRefEnum,
      [MarshalAs(UnmanagedType.Interface)] IAssemblyName pName,
      uint dwFlags,
      IntPtr pvReserved);

    /// <summary>
    /// Returns the HRESULT of whichever call ran last: the CreateAssemblyCache code when the cache
    /// cannot be opened, otherwise the InstallAssembly code.
    /// </summary>
    internal static int AddAssemblyToCache(string assembly, string productName)
    {
      IAssemblyCache cache = null;

      int hr = GACInstall.CreateAssemblyCache(out cache, 0);
      if (hr == 0)
      {
        // The install reference is keyed by the file-path scheme and productName;
        // RemoveAssemblyFromCache builds the same reference so that the later uninstall matches
        // this one.
        FUSION_INSTALL_REFERENCE FUSION_InstRef = new FUSION_INSTALL_REFERENCE();
        FUSION_InstRef.cbSize = (uint) Marshal.SizeOf(FUSION_InstRef);
        FUSION_InstRef.dwFlags = 0;
        FUSION_InstRef.guidScheme = GACInstall.FUSION_REFCOUNT_FILEPATH_GUID;
        FUSION_InstRef.szIdentifier = productName;
        FUSION_InstRef.szNonCannonicalData = "Add-in Express .NET Based Add-in";

        // The structure is copied into unmanaged memory because InstallAssembly takes a raw
        // pointer to it; cbSize was set first so the block matches the marshalled size.
        IntPtr pInstRef = Marshal.AllocHGlobal((int) FUSION_InstRef.cbSize);
        Marshal.StructureToPtr(FUSION_InstRef, pInstRef, false);

        hr = cache.InstallAssembly(1u, assembly, pInstRef);

        // DestroyStructure releases the memory StructureToPtr allocated for the structure's
        // fields, and FreeHGlobal then releases the block itself; both run only after the native
        // call has finished with the pointer.
        Marshal.DestroyStructure(pInstRef, typeof (FUSION_INSTALL_REFERENCE));
        Marshal.FreeHGlobal(pInstRef);

        Marshal.ReleaseComObject(cache);
      }
      return hr;
    }

    /// <summary>
    /// Mirrors AddAssemblyToCache with an identical reference, so only the reference added under
    /// the same productName is matched; the returned HRESULT reports the outcome, and the
    /// disposition value is read but not returned.
    /// </summary>
    internal static int RemoveAssemblyFromCache(string assembly, string productName)
    {
      IAssemblyCache cache = null;

      int hr = GACInstall.CreateAssemblyCache(out cache, 0);
      if (hr == 0)
      {
        FUSION_INSTALL_REFERENCE FUSION_InstRef = new FUSION_INSTALL_REFERENCE();
        FUSION_InstRef.cbSize = (uint) Marshal.SizeOf(FUSION_InstRef);
        FUSION_InstRef.dwFlags = 0;
        FUSION_InstRef.guidScheme = GACInstall.FUSION_REFCOUNT_FILEPATH_GUID;
        FUSION_InstRef.szIdentifier = productName;
        FUSION_InstRef.szNonCannonicalData = "Add-in Express .NET Based Add-in";

        IntPtr pInstRef = Marshal.AllocHGlobal((int) FUSION_InstRef.cbSize);
        Marshal.StructureToPtr(FUSION_InstRef, pInstRef, false);

        uint dwDisposition;
        hr = cache.UninstallAssembly(0, assembly, pInstRef, out dwDisposition);

        Marshal.DestroyStructure(pInstRef, typeof (FUSION_INSTALL_REFERENCE));
        Marshal.FreeHGlobal(pInstRef);
        Marshal.ReleaseComObject(cache);
      }
      return hr;
    }

    /// <summary>
    /// Opens the cache, parses the assembly name and walks its install-reference enumerator,
    /// counting items until GetNextInstallReferenceItem stops returning 0.
    /// </summary>
    internal static int GetReferenceCount(string assembly)
    {
      int count = 0;

      IAssemblyCache cache = null;
      int hr = GACInstall.CreateAssemblyCache(out cache, 0);
      if (hr == 0)
      {
        IAssemblyName assemblyName = null;
        hr = GACInstall.CreateAssemblyNameObject(out assemblyName, assembly, 1, IntPtr.Zero);
        if (hr == 0)
        {
          IInstallReferenceEnum refEnum = null;
          hr = GACInstall.CreateInstallReferenceEnum(out refEnum, assemblyName, 0, IntPtr.Zero);
          if (hr == 0)
          {
            IInstallReferenceItem refItem = null;
            // Each fetched item is released at once because only the count is needed; with two
            // references the loop runs twice and the method returns 2.
            while (refEnum.GetNextInstallReferenceItem(out refItem, 0, IntPtr.Zero) == 0)
            {
              count++;
              Marshal.ReleaseComObject(refItem);
            }
            Marshal.ReleaseComObject(refEnum);
          }
          Marshal.ReleaseComObject(assemblyName);
        }
        Marshal.ReleaseComObject(cache);
      }
      // Any failing step leaves count at 0, so a failure looks the same as an assembly with no
      // references.
      return count;
    }

    /// <summary>
    /// Returns true only when QueryAssemblyInfo succeeds for the given name; a failed cache open or
    /// query both give false.
    /// </summary>
    internal static bool IsInstalled(string assembly)
    {
      bool installed = false;
      IAssemblyCache cache = null;

      int hr = GACInstall.CreateAssemblyCache(out cache, 0);
      if (hr == 0)
      {
        ASSEMBLY_INFO assemblyInfo = new ASSEMBLY_INFO();
        // cbAssemblyInfo must hold the structure size before the query, since the native side
        // reads it from the marshalled block.
        assemblyInfo.cbAssemblyInfo = (uint) Marshal.SizeOf(typeof (ASSEMBLY_INFO));

        IntPtr ptrAssemblyInfo = Marshal.AllocHGlobal((int) assemblyInfo.cbAssemblyInfo);
        Marshal.StructureToPtr(assemblyInfo, ptrAssemblyInfo, false);

        hr = cache.QueryAssemblyInfo(2u, assembly, ptrAssemblyInfo);
        if (hr == 0)
        {
          installed = true;
        }
        Marshal.FreeHGlobal(ptrAssemblyInfo);
        Marshal.ReleaseComObject(cache);
      }
      return installed;
    }
  }

  #endregion

  #region Tagged objects and connections

  /// <summary>
  ///   Class identifies an object by an upper-case name tag
  /// </summary>
  internal class TaggedObject : IComparable
  {
    /// <summary>
    /// The tag is stored upper-cased, so ids whose text differs only in letter case compare as
    /// equal, e.g. "abc" and "ABC".
    /// </summary>
    private string nameTag = string.Empty;

    public TaggedObject(object id)
    {
      // A null id throws here, because ToString is called on it.
      nameTag = id.ToString().ToUpper();
    }

    public string NameTag
    {
      get { return nameTag; }
    }

    /// <summary>
    /// Equality and hashing use only the tag, never the carried object, which is what lets a bare
    /// TaggedObject act as a search key for list lookups.
    /// </summary>
    public override bool Equals(Object obj)
    {
      bool retval = false;
      TaggedObject item = obj as TaggedObject;
      if (item != null)
      {
        retval = item.NameTag == this.NameTag;
      }
      return retval;
    }

    public override int GetHashCode()
    {
      return NameTag.GetHashCode();
    }

    #region IComparable Members

    /// <summary>
    /// Objects that are not TaggedObject sort before this one (-1); otherwise the upper-cased tags
    /// are compared as strings.
    /// </summary>
    int IComparable.CompareTo(object o)
    {
      TaggedObject to = o as TaggedObject;
      if (to == null)
      {
        return -1;
      }
      return this.NameTag.CompareTo(to.NameTag);
    }

    #endregion
    
    public override string ToString()
    {
      return NameTag;
    }
  }

  /// <summary>
  ///   Class carries an object together with its name tag
  /// </summary>
  internal class TagAndObject : TaggedObject
  {
    private object cargo;

    /// <summary>
    /// With one argument the object serves as its own id, so the tag is its upper-cased ToString
    /// text.
    /// </summary>
    public TagAndObject(object c)
      : base(c)
    {
      cargo = c;
    }

    public TagAndObject(object c, object id)
      : base(id)
    {
      cargo = c;
    }

    /// <summary>
    /// Returns the cargo's text rather than the tag, so ToString and NameTag can differ when a
    /// separate id was given.
    /// </summary>
    public override string ToString()
    {
      return cargo.ToString();
    }

    public object Cargo
    {
      get { return cargo; }
      set { cargo = value; }
    }
  }

  /// <summary>
  ///   Class keeps a list of tagged objects
  /// </summary>
  internal class TaggedObjectList : ArrayList, IEnumerator
  {
    /// <summary>
    /// Cursor for the list's own IEnumerator implementation; -1 means before the first item.
    /// </summary>
    private int enumIndex = -1;

    /// <summary>
    /// Finds an entry whose tag equals o's upper-cased text and returns that entry's cargo, or null
    /// when none matches.
    /// </summary>
    public object FindItem(object o)
    {
      // IndexOf compares through TaggedObject.Equals, so a fresh key with the same text finds the
      // stored TagAndObject whatever its cargo.
      int idx = IndexOf(new TaggedObject(o));
      if (idx >= 0)
      {
        return (this[idx] as TagAndObject).Cargo;
      }
      return null;
    }

    /// <summary>
    /// Returns the list itself, so every enumerator shares enumIndex; callers must Reset before
    /// enumerating, and nested loops over the same list disturb each other.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
      return this as IEnumerator;
    }

    #region IEnumerator Members

    /// <summary>
    /// Read Current only after MoveNext returned true; at the initial index of -1 the indexer is
    /// given -1.
    /// </summary>
    public object Current
    {
      get
      {
        if (enumIndex < Count)
        {
          return (this[enumIndex] as TagAndObject).Cargo;
        }
        return null;
      }
    }

    /// <summary>
    /// Advances only while another item exists; for a list of 3, MoveNext returns true three times,
    /// moving the index to 0, 1 and 2, then false.
    /// </summary>
    public bool MoveNext()
    {
      if (enumIndex < Count - 1)
      {
        ++enumIndex;
        return true;
      }
      return false;
    }

    public void Reset()
    {
      enumIndex = -1;
    }

    #endregion

    /// <summary>
    /// Any value that is not already a TagAndObject is wrapped with itself as id, so the list holds
    /// TagAndObject entries when filled through Add.
    /// </summary>
    public override int Add(object value)
    {
      if (value is TagAndObject)
      {
        return base.Add(value);
      }
      return Add(value, value);
    }

    public int Add(object item, object id)
    {
      return base.Add(new TagAndObject(item, id));
    }
  }

  /// <summary>
  ///   Class encapsulates the COM connection fundamentals
  /// </summary>
  internal partial class Connection : TagAndObject
  {
    /// <summary>
    /// Static counter shared by every Connection instance.
    /// </summary>
    private static int cookieCnt = 0;

    /// <summary>
    /// Holds the sink and cookie pair; Advise hands dwCookie back to the COM caller.
    /// </summary>
    public System.Runtime.InteropServices.ComTypes.CONNECTDATA data;
  }

  #endregion

  #region COM connection point fundamentals

  /// <summary>
  ///   Class is a base for further individual connection point implementations
  /// </summary>
  internal abstract class ConnectionFactory
  {
    /// <summary>
    /// Called once per Advise to wrap the raw sink in the Connection subtype this connection point
    /// uses.
    /// </summary>
    public abstract Connection InitConnection(object sink);
  }

  /// <summary>
  ///   Class implements a connection point
  /// </summary>
  internal class ConnectionPoint : IConnectionPoint, IEnumConnections, System.Collections.IEnumerable
  {
    /// <summary>
    /// The connection point is also its own IEnumConnections, so connections and enumIndex serve
    /// both roles.
    /// </summary>
    private IConnectionPointContainer container;

    private Guid sinkID;

    private ConnectionFactory factory;

    private TaggedObjectList connections = new TaggedObjectList();

    private int enumIndex = -1;

    public ConnectionPoint(IConnectionPointContainer cpcontainer, Guid id, ConnectionFactory fct)
    {
      container = cpcontainer;
      sinkID = id;
      factory = fct;
    }

    /// <summary>
    /// Resets the list's shared cursor first, since the list returns itself as the enumerator.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
      connections.Reset();
      return connections.GetEnumerator();
    }

    public void Advise(object theSink, out int cookie)
    {
      // The factory decides the wrapper type, so one ConnectionPoint class serves both sink kinds.
      Connection conn = factory.InitConnection(theSink);

      // Unadvise later looks entries up by the cookie's decimal text, so an entry is found only
      // when the tag given here has that same text.
      connections.Add(conn, conn.ToString());

      cookie = conn.data.dwCookie;
    }

    /// <summary>
    /// Rewinds and returns this object, so every enumerator handed out shares one cursor.
    /// </summary>
    public void EnumConnections(out IEnumConnections cl)
    {
      enumIndex = -1;
      cl = this;
    }

    public void GetConnectionInterface(out Guid sinkGuid)
    {
      sinkGuid = sinkID;
    }

    public void GetConnectionPointContainer(out IConnectionPointContainer cp)
    {
      cp = container;
    }

    /// <summary>
    /// A cookie with no matching entry is ignored, leaving the list unchanged.
    /// </summary>
    public void Unadvise(int cookie)
    {
      Connection conn = connections.FindItem(cookie.ToString()) as Connection;
      if (conn != null)
      {
        connections.Remove(conn);
      }
    }

    /// <summary>
    /// Returns the same object, so the clone shares its position with the original instead of
    /// copying it.
    /// </summary>
    public void Clone(out IEnumConnections cps)
    {
      cps = this;
    }

    /// <summary>
    /// Copies up to celt CONNECTDATA entries from the cursor onward and keeps the running count in
    /// the caller's pceltFetched memory, using it as the array index too.
    /// </summary>
    public int Next(int celt, System.Runtime.InteropServices.ComTypes.CONNECTDATA[] rgelt, IntPtr pceltFetched)
    {
      // The fetched count starts at 0 in the caller's memory before any entry is copied.
      System.Runtime.InteropServices.Marshal.WriteInt32(pceltFetched, 0);
      {
        // Stops at celt or at the end of the list; with 3 connections, an index of -1 and celt 2,
        // entries 0 and 1 are copied.
        for (int x = 0; x < celt && enumIndex + 1 < connections.Count; ++x)
        {
          ++enumIndex;
          rgelt.SetValue((connections[enumIndex] as Connection).data,
            System.Runtime.InteropServices.Marshal.ReadInt32(pceltFetched));
          System.Runtime.InteropServices.Marshal.WriteInt32(pceltFetched,
            System.Runtime.InteropServices.Marshal.ReadInt32(pceltFetched) + 1);
        }
      }
      // Returns 0 when all celt entries were fetched and 1 when fewer were; continuing the
      // example, a second call with celt 2 fetches only entry 2 and returns 1.
      return System.Runtime.InteropServices.Marshal.ReadInt32(pceltFetched) == celt ? 0 : 1;
    }

    public void Reset()
    {
      enumIndex = -1;
    }

    /// <summary>
    /// Moves only if the target index stays within Count and always returns 0; with 3 connections
    /// and an index of -1, Skip(4) moves to 3 while Skip(5) leaves the cursor unmoved.
    /// </summary>
    public int Skip(int i)
    {
      if (enumIndex + i <= connections.Count)
      {
        enumIndex += i;
      }
      return 0;
    }
  }
  #endregion

  /// <summary>
  /// Holds no state; its only member is an empty constructor.
  /// </summary>
  internal class hResults
  {
    public hResults()
    {
    }
  }

  #region Connection points

  /// <summary>
  /// Wraps a sink of the extensions connection point and raises events on it by method name.
  /// </summary>
  internal class ADXExtensionsSinkClass : Connection
  {
    private object sink;

    public ADXExtensionsSinkClass(object es)
      : base(es)
    {
      sink = es;
    }

    /// <summary>
    /// Finds an instance method of that name, public or not, on the sink's type; a miss falls back
    /// to the direct base type, which reaches private methods declared there that the first lookup
    /// cannot see.
    /// </summary>
    public void DoEvent(string name, object[] args)
    {
      MethodInfo m = sink.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
      if(m == null)
      {
        m = sink.GetType().BaseType.GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
      }
      if(m != null)
      {
        m.Invoke(sink, args);
        return;
      }
      // The exception names this wrapper's type, not the sink's, as the class that lacks the
      // method.
      throw new MissingMethodException(GetType().FullName, name);
    }
  }

  internal class ADXOfficeToolsSinkClass : Connection
  {
    private object sink;

    public ADXOfficeToolsSinkClass(object es)
      : base(es)
    {
      sink = es;
    }

    /// <summary>
    /// Works the same way as the extensions sink: lookup on the sink type, then its direct base
    /// type, then MissingMethodException.
    /// </summary>
    public void DoEvent(string name, object[] args)
    {
      MethodInfo m = sink.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
      if(m == null)
      {
        m = sink.GetType().BaseType.GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
      }
      if (m != null)
      {
        m.Invoke(sink, args);
        return;
      }
      throw new MissingMethodException(GetType().FullName, name);
    }
  }

  /// <summary>
  /// Used by connection points whose sinks are raised through ADXExtensionsSinkClass.
  /// </summary>
  internal class ADXSinkFactory : ConnectionFactory
  {
    public override Connection InitConnection(object sink)
    {
      return new ADXExtensionsSinkClass(sink);
    }
  }

  /// <summary>
  /// Used by connection points whose sinks are raised through ADXOfficeToolsSinkClass.
  /// </summary>
  internal class ADXOfficeToolsFactory : ConnectionFactory
  {
    public override Connection InitConnection(object sink)
    {
      return new ADXOfficeToolsSinkClass(sink);
    }
  }
  #endregion
  
  /// <summary>
  /// Derives from ContextBoundObject, so callers reach it through a transparent proxy instead of a
  /// direct reference.
  /// </summary>
  [ADXProxyAttribute()]
  public class ADXRemoteObject : System.ContextBoundObject
  {
    /// <summary>
    /// Target of every reflective call; when null, each accessor returns null or does nothing.
    /// </summary>
    private ADXAddinModule module;

    public ADXRemoteObject(ADXAddinModule module)
    {
      this.module = module;
    }

    /// <summary>
    /// Looks on the module's own type first, then on its direct base type, which also covers
    /// private methods declared one level up; a name with several overloads makes GetMethod throw,
    /// which the callers catch.
    /// </summary>
    private MethodInfo GetMethodInfo(string name)
    {
      MethodInfo mi = module.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
      if(mi == null)
      {
        mi = module.GetType().BaseType.GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
      }
      return mi;
    }

    /// <summary>
    /// Returns null on a null module, on any failure and for a void method, so null alone does not
    /// show whether the call worked.
    /// </summary>
    public object CallMethod(string name, object[] args)
    {
      if(module == null)
      {
        return null;
      }
      try
      {
        MethodInfo mi = GetMethodInfo(name);
        if (mi == null)
        {
          throw new MissingMethodException(module.GetType().FullName, name);
        }
        // args must match the target's parameter count and types; a mismatch, or an exception
        // thrown inside the method, is caught below.
        return mi.Invoke(module, args);
      }
      catch(Exception x)
      {
        // Failures are reported in a modal error box on the calling thread and swallowed; a fault
        // raised inside the invoked method arrives wrapped, so its own text is not what is shown.
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// Invokes a method that takes no parameters; passing null as the argument array means an empty
    /// argument list.
    /// </summary>
    public object CallMethod0(string name)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        MethodInfo mi = GetMethodInfo(name);
        if (mi == null)
        {
          throw new MissingMethodException(module.GetType().FullName, name);
        }
        return mi.Invoke(module, null);
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// The fixed-arity overloads pack their arguments into an array in order, e.g. CallMethod2("X",
    /// a, b) invokes X(a, b), and otherwise behave like CallMethod.
    /// </summary>
    public object CallMethod1(string name, object arg)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        MethodInfo mi = GetMethodInfo(name);
        if (mi == null)
        {
          throw new MissingMethodException(module.GetType().FullName, name);
        }
        return mi.Invoke(module, new object[] { arg });
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    public object CallMethod2(string name, object arg1, object arg2)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        MethodInfo mi = GetMethodInfo(name);
        if (mi == null)
        {
          throw new MissingMethodException(module.GetType().FullName, name);
        }
        return mi.Invoke(module, new object[] { arg1, arg2 });
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    public object CallMethod3(string name, object arg1, object arg2, object arg3)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        MethodInfo mi = GetMethodInfo(name);
        if (mi == null)
        {
          throw new MissingMethodException(module.GetType().FullName, name);
        }
        return mi.Invoke(module, new object[] { arg1, arg2, arg3 });
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    public object CallMethod4(string name, object arg1, object arg2, object arg3, object arg4)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        MethodInfo mi = GetMethodInfo(name);
        if (mi == null)
        {
          throw new MissingMethodException(module.GetType().FullName, name);
        }
        return mi.Invoke(module, new object[] { arg1, arg2, arg3, arg4 });
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    public object CallMethod5(string name, object arg1, object arg2, object arg3, object arg4, object arg5)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        MethodInfo mi = GetMethodInfo(name);
        if (mi == null)
        {
          throw new MissingMethodException(module.GetType().FullName, name);
        }
        return mi.Invoke(module, new object[] { arg1, arg2, arg3, arg4, arg5 });
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// Reads a non-indexed property found with the same two-level lookup as methods; a missing
    /// property is reported as MissingFieldException in the error box, and null is returned.
    /// </summary>
    public object GetProperty(string name)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        PropertyInfo pi = module.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        if(pi == null)
        {
          pi = module.GetType().BaseType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        }
        if (pi == null)
        {
          throw new MissingFieldException(module.GetType().FullName, name);
        }
        return pi.GetValue(module, null);
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// Same as the non-indexed read, but index supplies the indexer arguments and must match the
    /// property's index parameters.
    /// </summary>
    public object GetProperty(string name, object[] index)
    {
      if (module == null)
      {
        return null;
      }
      try
      {
        PropertyInfo pi = module.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        if (pi == null)
        {
          pi = module.GetType().BaseType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        }
        if (pi == null)
        {
          throw new MissingFieldException(module.GetType().FullName, name);
        }
        return pi.GetValue(module, index);
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// Writes a non-indexed property; a null module, a missing property or a failing setter all end
    /// without an exception, the last two after showing the error box.
    /// </summary>
    public void SetProperty(string name, object value_)
    {
      if (module == null)
      {
        return;
      }
      try
      {
        PropertyInfo pi = module.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        if (pi == null)
        {
          pi = module.GetType().BaseType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        }
        if (pi == null)
        {
          throw new MissingFieldException(module.GetType().FullName, name);
        }
        pi.SetValue(module, value_, null);
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Indexed form of SetProperty, with index holding the indexer arguments.
    /// </summary>
    public void SetProperty(string name, object value_, object[] index)
    {
      if (module == null)
      {
        return;
      }
      try
      {
        PropertyInfo pi = module.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        if (pi == null)
        {
          pi = module.GetType().BaseType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        }
        if (pi == null)
        {
          throw new MissingFieldException(module.GetType().FullName, name);
        }
        pi.SetValue(module, value_, index);
      }
      catch (Exception x)
      {
        System.Windows.Forms.MessageBox.Show(x.Message, x.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
    }
  }

  /// <summary>
  /// RealProxy that runs every message it receives inside one private context and returns the reply
  /// produced there.
  /// </summary>
  internal class ADXProxy: RealProxy
  {
    #region ObjectCall class

    /// <summary>
    /// Carries one message into the context and the reply back out, since a CrossContextDelegate
    /// cannot return a value.
    /// </summary>
    private class ObjectCall
    {
      internal ADXProxy _proxy;
      internal IMessage _callMessage;
      internal IMessage _returnMessage;

      public ObjectCall(ADXProxy proxy, IMessage callMessage)
      {
        _proxy = proxy;
        _callMessage = callMessage;
      }

      public void Initialize()
      {
        // Handles the construction message by initializing the server object behind this proxy and
        // keeping the construction reply.
        _returnMessage = _proxy.InitializeServerObject((IConstructionCallMessage)_callMessage);
      }

      public void Execute()
      {
        // Dispatches an ordinary call message through RemotingServices.ExecuteMessage using the
        // proxy's transparent proxy, storing the reply message.
        _returnMessage = RemotingServices.ExecuteMessage((MarshalByRefObject)_proxy.GetTransparentProxy(),
          (IMethodCallMessage)_callMessage);
      }
    }
    #endregion

    /// <summary>
    /// Created once per proxy, so every call through this proxy runs in the same context.
    /// </summary>
    private Context _innerContext;

    public ADXProxy(Type targetType)
      : base(targetType)
    {
      _innerContext = new Context();
      // Freezing ends setup of the context, so no further context properties can be added before
      // it is used.
      _innerContext.Freeze();
    }

    public override IMessage Invoke(IMessage message)
    {
      // A new ObjectCall for each message keeps the replies of overlapping calls apart.
      ObjectCall objCall = new ObjectCall(this, message);
      if (message is IConstructionCallMessage)
      {
        // Construction calls go to Initialize and all other messages to Execute, both run inside
        // the private context through DoCallBack.
        _innerContext.DoCallBack(new CrossContextDelegate(objCall.Initialize));
      }
      else
      {
        _innerContext.DoCallBack(new CrossContextDelegate(objCall.Execute));
      }
      // DoCallBack has returned by this point, so the reply set inside the context can be handed
      // back to the caller.
      return objCall._returnMessage;
    }
  }
}
