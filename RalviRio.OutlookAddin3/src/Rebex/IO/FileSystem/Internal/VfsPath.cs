/*
 * VfsPath wraps a protocol-prefixed path string and represents it as an immutable, validated
 * value. The constructor checks the string, derives NormalizedPath, the relative path and the root
 * flag, and finally builds a NodePath from the finished instance. Equality and hashing compare
 * NormalizedPath ordinally ignoring case. Derived paths (parent, root, sub-paths, extension
 * changes, combining) are built as strings with RPathExtensions and converted back through the
 * implicit operator, so each result passes the constructor's validation again.
 * VfsProviderCapabilities is a separate immutable holder for one flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Rebex.IO;
using Rebex.IO.FileSystem;
using Rebex.IO.Internal;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.IO.FileSystem.Internal
{
  /// <summary>
  /// Enumerating an instance yields its path parts, and the indexer reads the same memoized
  /// sequence.
  /// </summary>
  internal sealed class VfsPath : IEquatable<VfsPath>, IEnumerable<string>
  {
    public static readonly char[] INVALID_CHARS_IN_NAME = RPathExtensions.INVALID_CHARS_IN_NAME;

    /// <summary>
    /// Holds a memoized wrapper around getPathParts, so the parts are computed once on first use.
    /// getPathParts reads IsEmpty and NormalizedPath, which are assigned later in the constructor;
    /// this works only because evaluation is deferred.
    /// </summary>
    private readonly Func<IEnumerable<string>> _getPathPartsFunc;

    private readonly bool _isRootPath;

    private readonly string _originalPath;

    private readonly string _relativePath;

    private static readonly IEqualityComparer<VfsPath> VfsPathComparerInstance = new StringPathEqualityComparer();

    /// <summary>
    /// This is the only value that is empty. Its _originalPath and _nodePath stay null, so
    /// AbsolutePath, ToString and ToRPath return null for it.
    /// </summary>
    public static VfsPath Empty = new VfsPath(String.Empty);

    private readonly NodePath _nodePath;

    public VfsPath(string stringPath)
    {
      if (stringPath == null)
      {
        throw new ArgumentNullException("stringPath");
      }

      _getPathPartsFunc = getPathParts;
      _getPathPartsFunc = FuncUtils.Memoize(_getPathPartsFunc);

      // An empty string skips validation, and the root flag stays false.
      if (stringPath.Equals(string.Empty))
      {
        IsEmpty = true;
        NormalizedPath = string.Empty;
        _relativePath = string.Empty;
      }
      else
      {
        string normalizedPath = RPathExtensions.EnsurePathEndSeparatorPresent(stringPath);

        // Validation runs on the form with the end separator appended, not on the caller's raw
        // string.
        if (!RPathExtensions.IsValidAbsolutePath(normalizedPath))
        {
          throw new NodePathException(string.Format("{0}{1}.", "Invalid Path - ", stringPath));
        }

        _originalPath = stringPath;
        _isRootPath = RPathExtensions.IsProtocolOnlyPath(normalizedPath);
        NormalizedPath = normalizedPath;
        _relativePath = RemoveProtocol();
        // RelativePath keeps a trailing separator only when the caller's string ended with one or
        // the path is a root. Otherwise the separator is removed, so RelativePath can differ from
        // NormalizedPath at the end.
        _relativePath = RPathExtensions.IsLastCharDirectorySeparator(_originalPath) || _isRootPath ? RPathExtensions.EnsurePathEndSeparatorPresent(_relativePath) : RPathExtensions.EnsurePathEndSeparatorDeleted(_relativePath);

        if (_isRootPath)
        {
          // For a root, AbsolutePath reports the normalized form rather than the caller's
          // spelling.
          _originalPath = normalizedPath;
        }

        // This runs last, so NodePath receives an instance whose fields are all set.
        _nodePath = new NodePath(this);
      }
    }
    

    public string FileName
    {
      get
      {
        if (IsEmpty)
        {
          return string.Empty;
        }

        if (IsRootPath)
        {
          return "/";
        }

        var fileName = RPathExtensions.GetLastPathPart(NormalizedPath);
        // A last part equal to this marker string, ignoring case, is reported as having no name.
        return fileName.Equals("*______EOF______*", StringComparison.OrdinalIgnoreCase) ? string.Empty : fileName;
      }       
    }

    public string FileNameWithoutExtension
    {
      get
      {
        if (IsEmpty)
        {
          return string.Empty;
        }

        if (IsRootPath)
        {
          return "/";
        }

        var fileName = RPathExtensions.GetLastPathPartWithoutExtension(NormalizedPath);
        return fileName.Equals("*______EOF______*", StringComparison.OrdinalIgnoreCase) ? string.Empty : fileName;
      }
    }

    public VfsPath Root
    {
      get
      {
        if (IsEmpty)
        {
          return Empty;
        }

        // For protocol "p", the string "p:" gets an end separator and is parsed through the
        // constructor again.
        return (VfsPath)RPathExtensions.EnsurePathEndSeparatorPresent(Protocol + ":");
      }
    }

    public bool HasExtension
    {
      get
      {
        return !string.IsNullOrEmpty(Extension);
      }
    }
    
    public IEnumerable<string> PathParts
    {
      get
      {
        return _getPathPartsFunc();
      }
    }

    public VfsPath ParentPath
    {
      get
      {
        // The parent of a protocol-only path is Empty, not the root itself.
        if (IsEmpty || RPathExtensions.IsProtocolOnlyPath(NormalizedPath))
        {
          return Empty;
        }

        return (VfsPath)RPathExtensions.RemoveLastPathPart(NormalizedPath);
      }       
    }

    public string Extension
    {
      get
      {
        // Should not return null string
        return !IsEmpty ? RPathExtensions.GetExtension(NormalizedPath) : string.Empty;
      }
    }

    public static IEqualityComparer<VfsPath> VfsPathComparer
    {
      get
      {
        return VfsPathComparerInstance;
      }
    }

    public bool IsEmpty { get; private set; }

    private string NormalizedPath { get; set; }

    public string Protocol
    {
      get
      {
        // Should not return null string
        return !IsEmpty ? RPathExtensions.GetProtocol(NormalizedPath) : string.Empty;
      }  
    }

    public bool IsRootPath
    {
      get { return _isRootPath; }
    }

    public string RelativePath
    {
      get
      {
        return _relativePath;
      }   
    }

    public string AbsolutePath
    {
      get
      {
        return _originalPath;
      }
    }

    public string this[int index]
    {
      get
      {
        // ElementAt walks the memoized sequence from the start on every call. An index outside the
        // parts throws ArgumentOutOfRangeException.
        return PathParts.ElementAt(index);
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public IEnumerator<string> GetEnumerator()
    {
      return PathParts.GetEnumerator();
    }

    private IEnumerable<string> getPathParts()
    {
      if (IsEmpty)
      {
        yield break;
      }

      // The array avoids enumerating the helper twice, once for Any and once for Concat.
      var parentDirectories = RPathExtensions.EnumerateParentDirectories(NormalizedPath).ToArray();
      if (!parentDirectories.Any())
      {
        // With no parent entries, the whole normalized path is the single part.
        yield return NormalizedPath;
        yield break;
      }

      // Parent directories followed by the last part of the path
      foreach (var path in parentDirectories.Concat(new[] { RPathExtensions.GetLastPathPart(NormalizedPath) }))
      {
        yield return path;
      }
    }
    
    public bool Equals(VfsPath other)
    {
      // This compares NormalizedPath, not AbsolutePath, so inputs that differ only in case or in
      // how normalization rewrites them are equal.
      return other != null && other.NormalizedPath.Equals(NormalizedPath, StringComparison.OrdinalIgnoreCase);
    }

    public int GetPathPartsCount()
    {
      return IsEmpty ? 0 : PathParts.Count();
    }

    public VfsPath GetSubPath(int subPathIndex)
    {
      // The empty path accepts only index 0. Any other index makes stringPartsLength equal to -1
      // and throws below.
      if (IsEmpty && subPathIndex == 0) {
        return this;
      }

      int stringPartsLength = GetPathPartsCount() - 1;
      if (subPathIndex < 0 || subPathIndex > stringPartsLength)
      {
        throw new ArgumentOutOfRangeException("subPathIndex");
      }

      // we try to find the path for last index, so return this
      if (subPathIndex == stringPartsLength)
      {
        return this;
      }

      // Worked example with three parts: index 1 takes the first two parts and combines them, and
      // index 2 returns this.
      int relativeIndex = subPathIndex + 1;
      var subPath = PathParts.Take(relativeIndex).ToArray(); 
      return (VfsPath)RPathExtensions.Combine(subPath);
    }

    public override bool Equals(object obj)
    {
      if (obj == null) 
      {
        return false;
      }

      if (ReferenceEquals(this, obj)) 
      {
        return true;
      }

      // This requires the exact same runtime type, matching the nested comparer.
      return obj.GetType() == GetType() && Equals((VfsPath)obj);
    }

    public override int GetHashCode()
    {
      // The hash uses the same key and case rule as Equals, so equal paths hash alike.
      return StringComparer.OrdinalIgnoreCase.GetHashCode(NormalizedPath);
    }

    public VfsPath AddPathPart(string pathPart)
    {
      // The empty path is returned unchanged before pathPart is checked, so even a null part does
      // not throw here.
      if (IsEmpty)
      {
        return this;
      }

      if (string.IsNullOrEmpty(pathPart))
      {
        throw new ArgumentException("pathPart");
      }

      return (VfsPath)RPathExtensions.Combine(NormalizedPath, pathPart);
    }

    public VfsPath AddExtension(string extension)
    {
      if (IsEmpty)
      {
        return this;
      }

      if (_isRootPath)
      {
        throw new NodePathException("Could not add extension to the root path.");
      }

      if (string.IsNullOrEmpty(extension))
      {
        throw new ArgumentException("extension");
      }

      var newExtension = extension;

      // The leading dot is optional, so "txt" and ".txt" both give ".txt".
      if (newExtension[0] != '.')
      {
        newExtension = "." + newExtension;
      }

      var normalizedPath = RPathExtensions.EnsurePathEndSeparatorDeleted(NormalizedPath);
      // A name ending in a dot loses it first, so "a." plus "txt" gives "a.txt" rather than
      // "a..txt".
      if (normalizedPath.Last() == '.')
      {
        normalizedPath = normalizedPath.Substring(0, normalizedPath.Length - 1);
      }

      return (VfsPath)(normalizedPath + newExtension);
    }
    
    public VfsPath ChangeExtension(string extension)
    {
      // On a root, RemoveExtension returns the root unchanged and AddExtension then throws
      // NodePathException. On Empty, both calls return Empty.
      return RemoveExtension().AddExtension(extension);
    }

    public VfsPath RemoveExtension()
    {
      // Paths without an extension and protocol-only paths come back as the same instance.
      if (!HasExtension || RPathExtensions.IsProtocolOnlyPath(NormalizedPath))
      {
        return this;
      }

      // This rebuilds the path as the parent with its end separator, followed by the last part
      // without its extension.
      return (VfsPath)RPathExtensions.Combine(RPathExtensions.EnsurePathEndSeparatorPresent(RPathExtensions.RemoveLastPathPart(NormalizedPath)) + RPathExtensions.GetLastPathPartWithoutExtension(NormalizedPath));
    }

    public string RemoveProtocol()
    {
      if (IsEmpty)
      {
        return string.Empty;
      }

      // This works from the caller's original string, not NormalizedPath, and prefixes "/" to
      // whatever remains after the protocol is removed.
      return "/" + RPathExtensions.RemoveProtocol(_originalPath);
    }    

    public bool StartsWith(VfsPath otherPath)
    {
      if (otherPath == null)
      {
        throw new ArgumentNullException("otherPath");
      }

      if (otherPath.IsEmpty)
      {
        // An empty prefix matches only an empty path.
        return IsEmpty;
      }
      
      // This is a plain case-insensitive string prefix test on the normalized forms.
      return !IsEmpty && NormalizedPath.StartsWith(otherPath.NormalizedPath, StringComparison.OrdinalIgnoreCase);
    }

    public static bool operator ==(VfsPath left, VfsPath right)
    {
      // The static object.Equals handles null on either side before calling the Equals override.
      return Equals(left, right);
    }

    public static bool operator !=(VfsPath left, VfsPath right)
    {
      return !Equals(left, right);
    }

    public override string ToString()
    {
      return AbsolutePath;
    }

    public static explicit operator string(VfsPath path)
    {
      // A null path throws NullReferenceException, and Empty converts to null.
      return path.AbsolutePath;
    }

    public static implicit operator VfsPath(string path)
    {
      // Every string-to-VfsPath conversion runs full validation. It can throw
      // ArgumentNullException for null or NodePathException for an invalid path.
      return new VfsPath(path);
    }

    public static VfsPath Combine(params string[] pathParts)
    {
      return (VfsPath)RPathExtensions.Combine(pathParts);
    }
    
    public static VfsPath Combine(VfsPath pathStart, params string[] pathParts)
    {
      // The start path's AbsolutePath becomes the first element before the remaining parts are
      // combined.
      return (VfsPath)RPathExtensions.Combine(pathParts.Prepend(pathStart.AbsolutePath).ToArray());
    }

    public static VfsPath Create(string protocol, params string[] pathParts)
    {
      // The protocol is passed as the first element ahead of the parts.
      return (VfsPath)RPathExtensions.BuildAbsolutePath(pathParts.Prepend(protocol).ToArray());
    }
         
    public NodePath ToRPath()
    {
        return _nodePath;
    }

    public static bool IsNullOrEmpty(VfsPath path)
    {
      return path == null || path.IsEmpty;
    }
    
    /// <summary>
    /// Class to compare 2 <see cref="VfsPath"/> instances.
    /// </summary>
    private sealed class StringPathEqualityComparer : IEqualityComparer<VfsPath>
    {
      public bool Equals(VfsPath firstPath, VfsPath secondPath)
      {
        if (ReferenceEquals(firstPath, secondPath))
        {
          return true;
        }

        if (ReferenceEquals(firstPath, null))
        {
          return false;
        }

        if (ReferenceEquals(secondPath, null))
        {
          return false;
        }

        // Like VfsPath.Equals(object), instances of different runtime types never compare equal.
        if (firstPath.GetType() != secondPath.GetType())
        {
          return false;
        }

        return string.Equals(firstPath.NormalizedPath, secondPath.NormalizedPath, StringComparison.OrdinalIgnoreCase);
      }

      public int GetHashCode(VfsPath obj)
      {
        // A null NormalizedPath hashes to 0 instead of reaching the string comparer.
        return obj.NormalizedPath == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.NormalizedPath);
      }
    }
  }

  /// <summary>
  /// Holds one flag and is never changed after construction.
  /// </summary>
  internal class VfsProviderCapabilities
  {
    public VfsProviderCapabilities(bool supportsMountCommand)
    {
      SupportsMountCommand = supportsMountCommand;
    }

    public bool SupportsMountCommand { get; private set; }

    public VfsProviderCapabilities SetSupportMountCommand(bool supportsMountCommand)
    {
      // A new instance is created only when the value actually changes; otherwise the same
      // instance is returned.
      if (SupportsMountCommand != supportsMountCommand)
      {
        return new VfsProviderCapabilities(supportsMountCommand);
      }

      return this;
    }
  }  
}
