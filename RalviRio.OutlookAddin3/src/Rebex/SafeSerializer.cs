/*
 * Persists an ISafeSerializable object as a stream of key/value pairs written with
 * BinaryFormatter. The serializer keeps that stream in one of two storages. When the runtime
 * serializes the storage, its hook calls Serialize, which makes the object write its pairs through
 * AddValue. After the runtime deserializes, the owner must call Deserialize, which loads the pairs
 * so the object can read them back through GetValue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;

namespace Rebex
{
	/// <summary>
	/// Implements serialization for classes that supports <see cref="System.Runtime.Serialization.SerializationInfo"/>
	/// and <see cref="System.Runtime.Serialization.StreamingContext"/> and also for classes without these types implemented.
	/// </summary>
	[Serializable]
	internal class SafeSerializer
	{
		/// <summary>
		/// Lets the serializer use either storage the same way: SetParent reattaches the serializer
		/// after deserialization, and Data is the stream that holds the pairs.
		/// </summary>
		interface IStorage
		{
			void SetParent(SafeSerializer parent);
			MemoryStream Data { get; }
		}

		[Serializable]
		private class SimpleStorage : IStorage, ISerializable
		{
			private MemoryStream _data;
			[NonSerialized]
			private SafeSerializer _parent;

			public SimpleStorage(SafeSerializer parent)
			{
				_parent = parent;
				_data = new MemoryStream();
			}

			void IStorage.SetParent(SafeSerializer parent)
			{
				_parent = parent;
			}

			MemoryStream IStorage.Data
			{
				get { return _data; }
			}

			protected SimpleStorage(SerializationInfo info, StreamingContext context)
			{
				byte[] state = (byte[])info.GetValue("data", typeof(byte[]));
				_data = new MemoryStream(state);
			}

			[SecurityCritical]
			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				// Fills _data with fresh pairs just before its bytes are copied out.
				_parent.Serialize();

				byte[] state = _data.ToArray();

				// Swaps in an empty stream so a later serialization doesn't add pairs after the
				// old ones.
				_data = new MemoryStream();
				info.AddValue("data", state);
			}
		}
		
		[Serializable]
		private class PseudoExceptionStorage : Exception, IStorage
		{
			[Serializable]
			private class SerializationData : ISafeSerializationData
			{
				public MemoryStream _stream;

				public SerializationData()
				{
					_stream = new MemoryStream();
				}

				/// <summary>
				/// Runs after the exception is rebuilt and restores the stream, because _data is
				/// marked NonSerialized.
				/// </summary>
				void ISafeSerializationData.CompleteDeserialization(object deserialized)
				{
					((PseudoExceptionStorage)deserialized)._data = this;
				}
			}

			[NonSerialized]
			private SerializationData _data;
			[NonSerialized]
			private SafeSerializer _parent;

			public PseudoExceptionStorage(SafeSerializer parent)
				: base("")
			{
				_parent = parent;
				_data = new SerializationData();

				// Hooks the Exception safe-serialization event, which adds _data as the serialized
				// state.
				SerializeObjectState += SerializeObjectStateHandler;
			}

			private void SerializeObjectStateHandler(object sender, SafeSerializationEventArgs e)
			{
				_parent.Serialize();

				e.AddSerializedState(_data);
				_data = new SerializationData();
			}

			public void SetParent(SafeSerializer parent)
			{
				_parent = parent;
			}

			public MemoryStream Data
			{
				get { return _data._stream; }
			}
		}

		[Serializable]
		private class NullObject
		{
			public NullObject()
			{
			}
		}

		/// <summary>
		/// Static, so after one PlatformNotSupportedException every later instance goes straight to
		/// SimpleStorage.
		/// </summary>
		private static bool _safeSerializationDataNotSupported;

		private IStorage _storage;
		[NonSerialized]
		private ISafeSerializable _obj;
		[NonSerialized]
		private MemoryStream _data;
		[NonSerialized]
		private Dictionary<string, object> _values;
		[NonSerialized]
		private BinaryFormatter _formatter;

		private IStorage GetSimpleStorage()
		{
			return new SimpleStorage(this);
		}

		public SafeSerializer(ISafeSerializable obj)
		{
			_obj = obj;

			// don't use SafeSerializationData under Mono - they change type of InvalidOperationException to SerializationException
			// https://bugzilla.xamarin.com/show_bug.cgi?id=57905
			if (!Common.IsMono && !_safeSerializationDataNotSupported)
			{
				try
				{
					_storage = new PseudoExceptionStorage(this);

				}
				catch (PlatformNotSupportedException)
				{
					_safeSerializationDataNotSupported = true;
				}
			}

			if (_storage == null)
				_storage = GetSimpleStorage();

			Init();
		}

		private void Serialize()
		{
			// AddValue writes into the storage's stream through _data, so it is set only while the
			// object serializes.
			_data = _storage.Data;
			Clear();

			_obj.Serialize(this);

			_data = null;
		}

		public SafeSerializer Deserialize(ISafeSerializable obj)
		{
			_storage.SetParent(this);
			_obj = obj;
			Init();
			// Pairs are read from the start, and the stream is truncated afterwards so it can't be
			// read a second time.
			MemoryStream lastStream = _storage.Data;
			lastStream.Position = 0;
			LoadValues(lastStream);
			_obj.Deserialize(this);
			lastStream.SetLength(0);

			Clear();

			// The caller gets a fresh serializer with its own storage and doesn't reuse this one.
			return new SafeSerializer(obj);
		}

		private void Init()
		{
			_values = new Dictionary<string, object>();
			_formatter = new BinaryFormatter();
		}

		private void Clear()
		{
			_values.Clear();
		}

		private void LoadValues(Stream data)
		{
			// Reads alternating key and value objects until the stream ends, and a duplicate key
			// throws in Add.
			while (data.Position < data.Length)
			{
				string key = (string)_formatter.Deserialize(data);
				object value = _formatter.Deserialize(data);
				_values.Add(key, value);
			}
		}

		public void AddValue(string key, object value)
		{
			if (_values.ContainsKey(key))
				throw new InvalidOperationException("Key already exists.");

			// Writes null as a NullObject marker, because null entries in _values stand for keys
			// written in this pass.
			if (value == null)
				value = new NullObject();

			// register given key first to prevent further data sharing in object graph after Serialize call (e. g. Task object)
			_values.Add(key, null);

			_formatter.Serialize(_data, key);
			_formatter.Serialize(_data, value);
		}

		public T GetValue<T>(string key)
		{
			return (T)GetValue(key, typeof(T));
		}

		public object GetValue(string key, Type type)
		{
			// A missing key throws KeyNotFoundException, and a key that was only written, not
			// loaded, holds null and throws below.
			object value = _values[key];

			if (value == null)
				throw new InvalidOperationException("Unexpected serialized data.");

			if (value is NullObject)
			{
				value = null;

				// A stored null passes for reference types and Nullable, so GetValue<int?> returns
				// null while GetValue<int> throws.
				if (type.IsValueType &&
					(!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(Nullable<>)))
				{
					throw new InvalidOperationException(string.Format("Value type {0} is unexpected for actual null value.", type.FullName));
				}
			}
			else if (!type.IsAssignableFrom(value.GetType()))
			{
				throw new InvalidOperationException(string.Format("Unexpected type {0}.", type.FullName));
			}

			return value;
		}
	}
}
