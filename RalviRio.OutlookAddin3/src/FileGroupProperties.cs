/*
 * Holds a file group's settings as entries in one PropertyBag, and each typed property reads or
 * writes its own key from FileGroupPropertyKeys. The factory methods build the two file-system
 * types, FileSystemInternal and FileSystemFlat, and can derive the content and index paths from a
 * single base path through FileGroupPaths. Settings round-trip through the bag, either as a string
 * or as binary data after an "FGP1" signature, and Clone is such a round trip. SerializeRelativeTo
 * and DeserializeAbsolute are a pair: use the same basePath with both so stored relative paths
 * resolve back. The derived properties classify the type, check completeness, and decide whether
 * the three paths are laid out separately.
 */
using RalviRio.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class FileGroupProperties
{
	public class InvalidPathException : Exception
	{
		public InvalidPathException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Same text as the default databaseName of the factory methods below.
	/// </summary>
	public const string StandardFirebirdDatabaseName = "RalviRioFileGroup";

	/// <summary>
	/// Every setting lives in this one bag, and both Deserialize methods replace it with the bag
	/// they read.
	/// </summary>
	private PropertyBag _properties = new PropertyBag();

	public string Type
	{
		get
		{
			return _properties[FileGroupPropertyKeys.FileGroupType];
		}
		set
		{
			_properties[FileGroupPropertyKeys.FileGroupType] = value;
		}
	}

	public string ServerName
	{
		get
		{
			return _properties[FileGroupPropertyKeys.ServerName];
		}
		set
		{
			_properties[FileGroupPropertyKeys.ServerName] = value;
		}
	}

	public string DatabaseName
	{
		get
		{
			return _properties[FileGroupPropertyKeys.DatabaseName];
		}
		set
		{
			_properties[FileGroupPropertyKeys.DatabaseName] = value;
		}
	}

	public string DatabasePath
	{
		get
		{
			return _properties[FileGroupPropertyKeys.DatabasePath];
		}
		set
		{
			_properties[FileGroupPropertyKeys.DatabasePath] = value;
		}
	}

	public string UserName
	{
		get
		{
			return _properties[FileGroupPropertyKeys.UserName];
		}
		set
		{
			_properties[FileGroupPropertyKeys.UserName] = value;
		}
	}

	public string Password
	{
		get
		{
			// The password is the only string setting that uses ReadPassword and WritePassword
			// instead of the plain indexer.
			return _properties.ReadPassword(FileGroupPropertyKeys.Password);
		}
		set
		{
			_properties.WritePassword(FileGroupPropertyKeys.Password, value);
		}
	}

	public string ContentPath
	{
		get
		{
			return _properties[FileGroupPropertyKeys.ContentPath];
		}
		set
		{
			_properties[FileGroupPropertyKeys.ContentPath] = value;
		}
	}

	public string IndexPath
	{
		get
		{
			return _properties[FileGroupPropertyKeys.IndexPath];
		}
		set
		{
			_properties[FileGroupPropertyKeys.IndexPath] = value;
		}
	}

	public bool? DatabaseUseTls
	{
		get
		{
			// The nullable type means callers must handle a null result as well as true and false.
			return _properties.ReadBoolean(FileGroupPropertyKeys.DatabaseUseTls);
		}
		set
		{
			_properties.Write(FileGroupPropertyKeys.DatabaseUseTls, value);
		}
	}

	public bool? DatabaseIgnoreTlsWarnings
	{
		get
		{
			return _properties.ReadBoolean(FileGroupPropertyKeys.DatabaseIgnoreTlsWarning);
		}
		set
		{
			_properties.Write(FileGroupPropertyKeys.DatabaseIgnoreTlsWarning, value);
		}
	}

	public PropertyBag CustomProperties
	{
		get
		{
			// The nested bag is stored under the literal key "CustomProperties", which is not one
			// of the FileGroupPropertyKeys.
			return _properties.ReadPropertySet("CustomProperties");
		}
		set
		{
			_properties.Write("CustomProperties", value);
		}
	}

	public string DatabaseFilePath
	{
		get
		{
			// Only the two file-system types have a local database file, so every other type gets
			// null.
			if (!IsInternalFileGroup)
			{
				return null;
			}
			// For example, path C:\Store with name RalviRioFileGroup gives
			// C:\Store\RalviRioFileGroup.fdb.
			return Path.Combine(DatabasePath, DatabaseName + ".fdb");
		}
	}

	public bool UseSeparatePaths
	{
		get
		{
			// If any path is empty and both DatabasePath and ContentPath are empty, the result is
			// true only when IndexPath is set. Otherwise any empty path gives true. For example,
			// DatabasePath "D:\Store" with empty content and index paths gives true, and three
			// empty paths give false.
			if (string.IsNullOrEmpty(DatabasePath) || string.IsNullOrEmpty(ContentPath) || string.IsNullOrEmpty(IndexPath))
			{
				if (string.IsNullOrEmpty(DatabasePath) && string.IsNullOrEmpty(ContentPath))
				{
					return !string.IsNullOrEmpty(IndexPath);
				}
				return true;
			}
			// When all three paths are set, the result is false only when both content and index
			// sit at the canonical location for this type under DatabasePath.
			if (FileGroupPaths.IsCanonicalContentPath(Type, ContentPath, DatabasePath))
			{
				return !FileGroupPaths.IsCanonicalIndexPath(Type, IndexPath, DatabasePath);
			}
			return true;
		}
	}

	public FileGroupProperties Clone()
	{
		// Deep copy by a round trip through the string form, so edits to the copy do not reach
		// this instance.
		return Deserialize(Serialize());
	}

	public FileGroupProperties CloneWithResolvedPathesTo(string basePath)
	{
		FileGroupProperties fileGroupProperties = Clone();
		// Works on a clone, so this instance keeps its paths, and empty paths are left empty.
		if (!string.IsNullOrEmpty(fileGroupProperties.DatabasePath))
		{
			fileGroupProperties.DatabasePath = PathHelper.GetAbsolutePathMS(basePath, fileGroupProperties.DatabasePath);
		}
		if (!string.IsNullOrEmpty(fileGroupProperties.IndexPath))
		{
			fileGroupProperties.IndexPath = PathHelper.GetAbsolutePathMS(basePath, fileGroupProperties.IndexPath);
		}
		if (!string.IsNullOrEmpty(fileGroupProperties.ContentPath))
		{
			fileGroupProperties.ContentPath = PathHelper.GetAbsolutePathMS(basePath, fileGroupProperties.ContentPath);
		}
		return fileGroupProperties;
	}

	/// <summary>
	/// Counterpart of CloneWithResolvedPathesTo. It also works on a clone and skips empty paths.
	/// </summary>
	internal FileGroupProperties InternalCloneWithRelativePathesTo(string basePath)
	{
		FileGroupProperties fileGroupProperties = Clone();
		if (!string.IsNullOrEmpty(fileGroupProperties.DatabasePath))
		{
			fileGroupProperties.DatabasePath = PathHelper.GetRelativePathMS(basePath, fileGroupProperties.DatabasePath, false);
		}
		if (!string.IsNullOrEmpty(fileGroupProperties.IndexPath))
		{
			fileGroupProperties.IndexPath = PathHelper.GetRelativePathMS(basePath, fileGroupProperties.IndexPath, false);
		}
		if (!string.IsNullOrEmpty(fileGroupProperties.ContentPath))
		{
			fileGroupProperties.ContentPath = PathHelper.GetRelativePathMS(basePath, fileGroupProperties.ContentPath, false);
		}
		return fileGroupProperties;
	}

	private static FileGroupProperties InternalCreateFirebirdProperties(string type, string path, string databaseName = "RalviRioFileGroup")
	{
		// The database, content and index locations all come from the one path, and FileGroupPaths
		// places content and index relative to it according to the type.
		return new FileGroupProperties
		{
			Type = type,
			DatabasePath = path,
			DatabaseName = databaseName,
			ContentPath = FileGroupPaths.ContentPathFromBasePath(type, path),
			IndexPath = FileGroupPaths.IndexPathFromBasePath(type, path)
		};
	}

	public static FileGroupProperties CreateFirebirdFlatProperties(string path, string databaseName = "RalviRioFileGroup")
	{
		return InternalCreateFirebirdProperties("FileSystemFlat", path, databaseName);
	}

	public static FileGroupProperties CreateFirebirdInternalProperties(string path, string databaseName = "RalviRioFileGroup")
	{
		return InternalCreateFirebirdProperties("FileSystemInternal", path, databaseName);
	}

	public static FileGroupProperties CreateFirebirdInternalProperties(string databasePath, string contentPath, string indexPath, string databaseName = "RalviRioFileGroup")
	{
		// Always FileSystemInternal, and the three paths are stored exactly as given, with no
		// derivation.
		return new FileGroupProperties
		{
			Type = "FileSystemInternal",
			DatabasePath = databasePath,
			DatabaseName = databaseName,
			ContentPath = contentPath,
			IndexPath = indexPath
		};
	}

	public string Serialize()
	{
		return _properties.Serialize();
	}

	public static FileGroupProperties Deserialize(string str)
	{
		return new FileGroupProperties
		{
			_properties = PropertyBag.Deserialize(str)
		};
	}

	public void Serialize(BinaryWriter writer)
	{
		// Deserialize(BinaryReader) requires the same signature before the bag, so both methods
		// must keep this order.
		BinaryStreamHelper.WriteSignature(writer, "FGP1");
		_properties.Serialize(writer);
	}

	public static FileGroupProperties Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, "FGP1");
		return new FileGroupProperties
		{
			_properties = PropertyBag.Deserialize(reader)
		};
	}

	public string SerializeRelativeTo(string basePath)
	{
		// Makes the paths relative and then strips trailing separators, all on a clone, so this
		// instance is not changed.
		FileGroupProperties fileGroupProperties = InternalCloneWithRelativePathesTo(basePath);
		fileGroupProperties.DatabasePath = PathHelper.RemoveTrailingSeparator(fileGroupProperties.DatabasePath);
		fileGroupProperties.ContentPath = PathHelper.RemoveTrailingSeparator(fileGroupProperties.ContentPath);
		fileGroupProperties.IndexPath = PathHelper.RemoveTrailingSeparator(fileGroupProperties.IndexPath);
		return fileGroupProperties.Serialize();
	}

	public static FileGroupProperties DeserializeAbsolute(string str, string basePath)
	{
		// Inverse of SerializeRelativeTo when given the same basePath.
		return Deserialize(str).CloneWithResolvedPathesTo(basePath);
	}

	public bool IsExternalFileGroup
	{
		get
		{
			// Only PostgreSQL and SQLServer count as external, so a null or unknown Type makes
			// this and IsInternalFileGroup both false.
			if (Type != "PostgreSQL")
			{
				return Type == "SQLServer";
			}
			return true;
		}
	}

	public bool IsInternalFileGroup
	{
		get
		{
			if (!(Type == "FileSystemInternal"))
			{
				return Type == "FileSystemFlat";
			}
			return true;
		}
	}

	public bool IsComplete
	{
		get
		{
			// Type and DatabaseName are always required. The two server types also need
			// ServerName, UserName and Password, and every other type needs only DatabasePath.
			if (string.IsNullOrEmpty(Type) || string.IsNullOrEmpty(DatabaseName))
			{
				return false;
			}
			if (Type == "PostgreSQL" || Type == "SQLServer")
			{
				if (!string.IsNullOrEmpty(ServerName) && !string.IsNullOrEmpty(UserName))
				{
					return !string.IsNullOrEmpty(Password);
				}
				return false;
			}
			return !string.IsNullOrEmpty(DatabasePath);
		}
	}

	public void MaybeFixStandardStore()
	{
		// Applies only to an internal group using one base path whose index directory is missing
		// while the database directory exists. If that directory holds index files, IndexPath is
		// pointed at it.
		if (IsInternalFileGroup && !UseSeparatePaths && !Directory.Exists(IndexPath) && Directory.Exists(DatabasePath))
		{
			// The wildcard "Index*.dat" also matches names such as "IndexOld.dat", so the regex
			// keeps only "Index" followed by digits, for example "Index12.dat".
			Regex rx = new Regex("^Index(?<id>\\d+)\\.dat$");
			if (DirectoryUtil.GetFiles(DatabasePath, "Index*.dat").Any((FileEntry x) => rx.Match(x.Name).Success))
			{
				IndexPath = DatabasePath;
			}
		}
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (obj == (object)this)
		{
			return true;
		}
		if (obj is FileGroupProperties)
		{
			FileGroupProperties fileGroupProperties = (FileGroupProperties)obj;
			// Stored settings are compared first, with Password read through ReadPassword, then
			// the TLS flags and derived properties.
			if (fileGroupProperties.Type == Type && fileGroupProperties.ContentPath == ContentPath && fileGroupProperties.DatabasePath == DatabasePath && fileGroupProperties.IndexPath == IndexPath && fileGroupProperties.UserName == UserName && fileGroupProperties.Password == Password && fileGroupProperties.ServerName == ServerName && fileGroupProperties.DatabaseName == DatabaseName)
			{
				if (fileGroupProperties.DatabaseUseTls == DatabaseUseTls && fileGroupProperties.DatabaseIgnoreTlsWarnings == DatabaseIgnoreTlsWarnings && fileGroupProperties.IsExternalFileGroup == IsExternalFileGroup && fileGroupProperties.IsInternalFileGroup == IsInternalFileGroup && fileGroupProperties.DatabaseFilePath == DatabaseFilePath && fileGroupProperties.UseSeparatePaths == UseSeparatePaths && fileGroupProperties.IsComplete == IsComplete)
				{
					// Custom properties are compared by their serialized text, so null on both
					// sides counts as equal.
					return fileGroupProperties.CustomProperties?.Serialize() == CustomProperties?.Serialize();
				}
			}
			return false;
		}
		return false;
	}

	public override string ToString()
	{
		return Serialize();
	}

	public void ValidateSettings()
	{
		// DatabasePath is checked only for internal groups. The first invalid path throws, and its
		// message gives the full path.
		if (IsInternalFileGroup && !string.IsNullOrEmpty(DatabasePath) && !PathHelper.IsValidPathInput(DatabasePath, true))
		{
			throw new InvalidPathException(SR.FileGroupPropertiesInvalidDatabasePath(Path.GetFullPath(DatabasePath)));
		}
		if (!string.IsNullOrEmpty(ContentPath) && !PathHelper.IsValidPathInput(ContentPath, true))
		{
			throw new InvalidPathException(SR.FileGroupPropertiesInvalidContentPath(Path.GetFullPath(ContentPath)));
		}
		if (!string.IsNullOrEmpty(IndexPath) && !PathHelper.IsValidPathInput(IndexPath, true))
		{
			throw new InvalidPathException(SR.FileGroupPropertiesInvalidIndexPath(Path.GetFullPath(IndexPath)));
		}
	}

	public string EventLogDetails()
	{
		List<string> list = new List<string>();
		// An internal group on one base path logs just BasePath, and one with separate paths logs
		// all three locations. Every other type logs server, database and index, plus either
		// ContentPath or a note when ContentPath is empty.
		if (IsInternalFileGroup)
		{
			if (!UseSeparatePaths)
			{
				list.Add("BasePath=" + DatabasePath);
			}
			else
			{
				list.Add("DatabaseFilePath=" + DatabaseFilePath);
				list.Add("IndexPath=" + IndexPath);
				list.Add("ContentPath=" + ContentPath);
			}
		}
		else
		{
			list.Add("ServerName=" + ServerName);
			list.Add("DatabaseName=" + DatabaseName);
			list.Add("IndexPath=" + IndexPath);
			if (string.IsNullOrEmpty(ContentPath))
			{
				list.Add("[Content stored in SQL database]");
			}
			else
			{
				list.Add("ContentPath=" + ContentPath);
			}
		}
		return string.Join(", ", list.ToArray());
	}
}
