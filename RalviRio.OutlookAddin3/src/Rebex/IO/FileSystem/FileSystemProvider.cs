using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Rebex.Utils;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// <para>Provides a common interface for all file system implementations.</para>
	/// <para>An implementation is responsible for creating related nodes (<see cref="T:Rebex.IO.FileSystem.FileSystemNode"/>, <see cref="T:Rebex.IO.FileSystem.FileSystemNodeDirectory"/>,
	/// <see cref="T:Rebex.IO.FileSystem.FileSystemNodeFile"/>) for receiving common informations about node and performing common operations.</para>
	/// <para>Different possible implementation is:</para>
	/// <para>- Memory based file system - implementation of common API for accessing content of memory based file system.</para>
	/// <para>- Secure FTP file system - common API for accessing content and file operations of directories on remote FTP server.</para>
	/// </summary>
	[ComVisible(false)]
	public abstract class FileSystemProvider : IExtensionInterface, IDisposable
	{
		/// <inheritdoc/>
		TInterface IExtensionInterface.GetInterface<TInterface>()
		{
			// The provider itself is checked first, so an extension object can never shadow an
			// interface the provider implements directly.
			var result = this as TInterface;
			return result ?? tryGetInterface<TInterface>();
		}

		/// <inheritdoc/>
		internal virtual IEnumerable<IExtensionInterface> GetExtensionInterfaceImplementors()
		{
			// Default has no extension objects, so lookups fall back to null and disposal does
			// nothing; overrides supply the implementors.
			return new IExtensionInterface[0];
		}

		/// <inheritdoc/>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.disposeInterfaces();
			}
		}

		/// <summary>
		/// <para>Creates new <see cref="T:Rebex.IO.FileSystem.FileSystemProvider"/> of the same type and options as the current file system. </para>
		/// <para>New file system represents child file system in the current file system.</para>
		/// </summary>
		/// <param name="directoryPath">Absolute path to new child root file system. Following condition must be met - directoryPath != RFilePath.Empty.</param>
		/// <returns>Child file system if directory denoted by path exists, otherwise 'null'.</returns>
		public abstract FileSystemProvider CreateChildFileSystem(NodePath directoryPath);
		
		/// <summary>
		/// Implementors are asked in enumeration order and the first non-null answer wins.
		/// </summary>
		private TInterface tryGetInterface<TInterface>() where TInterface : class
		{
			foreach (var interfaceImplementor in GetExtensionInterfaceImplementors())
			{
				var result = interfaceImplementor.GetInterface<TInterface>();
				if (result != null)
				{
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Each implementor is asked for IDisposable rather than cast, so it can hand back a
		/// separate disposable object.
		/// </summary>
		private void disposeInterfaces()
		{
			foreach (var interfaceImplementor in GetExtensionInterfaceImplementors())
			{
				var disposableInterface = interfaceImplementor.GetInterface<IDisposable>();
				if (disposableInterface != null)
				{
					disposableInterface.Dispose();
				}
			}
		}

		private bool _isDisposed;

		protected FileSystemProvider()
		{
			_isDisposed = false;
		}

		/// <inheritdoc/>
		public void Dispose()
		{
			// Repeated Dispose calls return early, so the extension interfaces are disposed at
			// most once through this method.
			if (_isDisposed)
				return;
			Dispose(true);
			GC.SuppressFinalize(this);
			// The flag is set only after Dispose(true) returns, so if an override throws, a later
			// call tries the whole disposal again.
			_isDisposed = true;
		}
	}
}
