using System;
using System.Runtime.InteropServices;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// Holds information about node creation, last access and last write times.
	/// </summary>
	[ComVisible(false)]
	public class NodeTimeInfo : IEquatable<NodeTimeInfo>
	{
		static NodeTimeInfo()
		{
			// The static constructor builds Empty; MinValue has Unspecified kind, so ToUtc
			// reinterprets it as UTC with the same value.
			Empty = new NodeTimeInfo(DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
		}

		/// <summary>
		/// Initializes new instance of NodeTimeInfo object.
		/// DateTimeKinds: none/local -> universal, universal -> universal
		/// </summary>
		public NodeTimeInfo(DateTime? createTime = null, DateTime? lastAccessTime = null, DateTime? lastWriteTime = null)
		{
			// A missing time defaults to the current UTC time, so new NodeTimeInfo() stamps all
			// three with nearly the same moment.
			CreationTime = ToUtc(createTime ?? DateTime.UtcNow);
			LastAccessTime = ToUtc(lastAccessTime ?? DateTime.UtcNow);
			LastWriteTime = ToUtc(lastWriteTime ?? DateTime.UtcNow);
		}

		/// <summary>
		/// Empty timestamp. All timestamps are set to MinValue.
		/// </summary>
		public static NodeTimeInfo Empty { get; private set; }

		/// <summary>
		/// Node creation time.
		/// </summary>
		public DateTime CreationTime { get; private set; }

		/// <summary>
		/// Node last access time.
		/// </summary>
		public DateTime LastAccessTime { get; private set; }

		/// <summary>
		/// Node last write time - time of last change.
		/// </summary>
		public DateTime LastWriteTime { get; private set; }

		/// <summary>
		/// Compares equality of another NodeTimeInfo with current timeInfo object
		/// Two timestamps are considered equal when they have same creation, access and write timestamps.
		/// </summary>
		public bool Equals(NodeTimeInfo other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return CreationTime.Equals(other.CreationTime) && LastAccessTime.Equals(other.LastAccessTime) && LastWriteTime.Equals(other.LastWriteTime);
		}

		private DateTime ToUtc(DateTime originalTime)
		{
			// Unspecified times are taken to be UTC already, not converted; the full tick value
			// is kept, so 10:15:30.750 stays 10:15:30.750.
			if (originalTime.Kind == DateTimeKind.Unspecified)
				return DateTime.SpecifyKind(originalTime, DateTimeKind.Utc);
			else if (originalTime.Kind == DateTimeKind.Local)
				return originalTime.ToUniversalTime();
			else
				return originalTime;
		}

		/// <summary>
		/// Creates a copy of current NodeTimeInfo object and changes create time.
		/// </summary>
		public NodeTimeInfo WithCreateTime(DateTime createTime)
		{
			return new NodeTimeInfo(createTime, LastAccessTime, LastWriteTime);
		}

		/// <summary>
		/// Creates a copy of current NodeTimeInfo object and changes last access time.
		/// </summary>
		public NodeTimeInfo WithLastAccessTime(DateTime lastAccessTime)
		{
			return new NodeTimeInfo(CreationTime, lastAccessTime, LastWriteTime);
		}

		/// <summary>
		/// Creates a copy of current NodeTimeInfo object and changes last write time.
		/// </summary>
		public NodeTimeInfo WithLastWriteTime(DateTime lastWriteTime)
		{
			return new NodeTimeInfo(CreationTime, LastAccessTime, lastWriteTime);
		}

		/// <summary>
		/// Returns true if timeInfo is null or Empty times.
		/// </summary>
		public static bool IsNullOrEmpty(NodeTimeInfo timeInfo)
		{
			if (timeInfo == null)
				return true;

			// Empty holds MinValue for all three times, so only a value with all three at MinValue
			// counts as empty.
			return Equals(timeInfo, Empty);
		}

		/// <summary>
		/// Tests object equality.
		/// </summary>
		public static bool operator ==(NodeTimeInfo left, NodeTimeInfo right)
		{
			return Equals(left, right);
		}

		/// <summary>
		/// Tests object inequality.
		/// </summary>
		public static bool operator !=(NodeTimeInfo left, NodeTimeInfo right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// Compares current NodeTimeInfo with provided object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			return obj.GetType() == GetType() && Equals((NodeTimeInfo)obj);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = CreationTime.GetHashCode();
				// Combines the three hashes with the multiplier 397; unchecked lets the product
				// overflow and wrap instead of throwing.
				hashCode = (hashCode * 397) ^ LastAccessTime.GetHashCode();
				hashCode = (hashCode * 397) ^ LastWriteTime.GetHashCode();
				return hashCode;
			}
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return string.Format("CreateTime: {0}, LastAccessTime: {1}, LastWriteTime: {2}", CreationTime, LastAccessTime, LastWriteTime);
		}
	}
}
