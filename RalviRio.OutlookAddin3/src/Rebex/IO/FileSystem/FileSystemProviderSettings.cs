using System;
using System.Runtime.InteropServices;
using Rebex.Utils;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// Provides options and global settings for FileSystem matching and enumeration methods.
	/// </summary>
	[ComVisible(false)]
	public sealed class FileSystemProviderSettings
	{
		/// <summary>
		/// Every holder starts with all switches off, no log writer and unlocked.
		/// </summary>
		private static readonly AtomicReference<FileSystemProviderSettings> _default = new AtomicReference<FileSystemProviderSettings>(new FileSystemProviderSettings());

		private class SettingsHolder
		{
			/// <summary>
			/// A copy is always unlocked, so changeProperty can edit it even when built from a
			/// locked holder's values.
			/// </summary>
			public SettingsHolder(SettingsHolder originalSettings) 
				: this(originalSettings.EnableStrictChecks, originalSettings.EnableGetLengthMethodForDirectories, originalSettings.EnableGetContentMethodForDirectories,
						originalSettings.EnableSaveContentMethodForDirectories, originalSettings.EnableLogging, originalSettings.LogWriter, false)
			{
			}

			public SettingsHolder(bool enableStrictChecks, bool enableGetLengthMethodForDirectories, bool enableGetContentMethodForDirectories,
							bool enableSaveContentMethodForDirectories, bool enableLogging, ILogWriter logWriter, bool locked)
			{
				EnableStrictChecks = enableStrictChecks;
				EnableGetLengthMethodForDirectories = enableGetLengthMethodForDirectories;
				EnableGetContentMethodForDirectories = enableGetContentMethodForDirectories;
				EnableSaveContentMethodForDirectories = enableSaveContentMethodForDirectories;
				EnableLogging = enableLogging;
				LogWriter = logWriter;
				Locked = locked;
			}

			public bool EnableStrictChecks
			{
				get
				{
					return _enableStrictChecks;
				}

				set
				{
					ThrowIfLocked();
					_enableStrictChecks = value;
				}
			}

			public bool EnableGetLengthMethodForDirectories
			{
				get
				{
					return _enableGetLengthMethodForDirectories;
				}

				set
				{
					ThrowIfLocked();
					_enableGetLengthMethodForDirectories = value;
				}
			}

			public bool EnableGetContentMethodForDirectories
			{
				get
				{
					return _enableGetContentMethodForDirectories;
				}

				set
				{
					ThrowIfLocked();
					_enableGetContentMethodForDirectories = value;
				}
			}

			public bool EnableSaveContentMethodForDirectories
			{
				get
				{
					return _enableSaveContentMethodForDirectories;
				}

				set
				{
					ThrowIfLocked();
					_enableSaveContentMethodForDirectories = value;
				}
			}

			public bool EnableLogging
			{
				get
				{
					return _enableLogging;
				}

				set
				{
					ThrowIfLocked();
					_enableLogging = value;
				}
			}

			public ILogWriter LogWriter
			{
				get
				{
					return _logWriter;
				}

				set
				{
					ThrowIfLocked();
					_logWriter = value;
				}
			}

			/// <summary>
			/// Locked can only be given in the constructor; once true, every setter below throws.
			/// </summary>
			public bool Locked
			{
				get;
				private set;
			}

			public void ThrowIfLocked()
			{
				if (Locked)
					throw new FileSystemException("FileSystemSettings are locked.");
			}

			private bool _enableLogging;
			private bool _enableGetContentMethodForDirectories;
			private bool _enableGetLengthMethodForDirectories;
			private bool _enableSaveContentMethodForDirectories;
			private bool _enableStrictChecks;
			private ILogWriter _logWriter;
		}
		/// <summary>
		/// The public class never edits a holder in place: each change builds a new holder and
		/// swaps the reference.
		/// </summary>
		private readonly AtomicReference<SettingsHolder> _innerSettings = new AtomicReference<SettingsHolder>();

		/// <summary>
		/// Initializes new instance of this options class with all options set to default.
		/// </summary>
		public FileSystemProviderSettings()
		{
			ILogWriter assignment = null;
			_innerSettings.SetValue(new SettingsHolder(false, false, false, false, false, assignment, false));
		}

		private FileSystemProviderSettings(SettingsHolder settingsHolder, bool locked)
		{
			// The holder is copied, not shared, so locking this copy leaves the source settings
			// editable.
			var innerSetting = new SettingsHolder(settingsHolder.EnableStrictChecks, settingsHolder.EnableGetLengthMethodForDirectories,
													settingsHolder.EnableGetContentMethodForDirectories, settingsHolder.EnableSaveContentMethodForDirectories,
													settingsHolder.EnableLogging, settingsHolder.LogWriter, locked);
			_innerSettings.SetValue(innerSetting);
		}

		/// <summary>
		/// ENABLE/DISABLE - Enable the getting of directory length via GetLength method, otherwise sum of all files inside the directory is returned.
		/// </summary>
		public bool EnableGetLengthMethodForDirectories
		{
			get
			{
				return InnerSettings.EnableGetLengthMethodForDirectories;
			}

			set
			{
				changeProperty(currentSettings =>
				{
					currentSettings.EnableGetLengthMethodForDirectories = value;
					return currentSettings;
				});
			}
		}

		/// <summary>
		/// ENABLE/DISABLE - Enable the checking of number of logged in users to prevent server deletion or adding new directories or files.
		/// </summary>
		public bool EnableStrictChecks
		{
			get
			{
				return InnerSettings.EnableStrictChecks;
			}

			set
			{
				changeProperty(currentSettings =>
				{
					currentSettings.EnableStrictChecks = value;
					return currentSettings;
				});
			}
		}


		/// <summary>
		/// ENABLE/DISABLE - Enable the getting of directory content via FileContent method, otherwise InvalidOperationException is throwed.
		/// </summary>
		public bool EnableGetContentMethodForDirectories
		{
			get
			{
				return InnerSettings.EnableGetContentMethodForDirectories;
			}

			set
			{
				changeProperty(currentSettings =>
				{
					currentSettings.EnableGetContentMethodForDirectories = value;
					return currentSettings;
				});
			}
		}

		/// <summary>
		/// ENABLE/DISABLE - Enable the setting of directory content via SetFileContent method, otherwise InvalidOperationException is throwed.
		/// </summary>
		public bool EnableSaveContentMethodForDirectories
		{
			get
			{
				return InnerSettings.EnableSaveContentMethodForDirectories;
			}

			set
			{
				changeProperty(currentSettings =>
				{
					currentSettings.EnableSaveContentMethodForDirectories = value;
					return currentSettings;
				});
			}
		}

		/// <summary>
		/// ENABLE/DISABLE - Enable the usage of logging via specified ILogWriter interface.
		/// </summary>
		internal bool EnableLogging
		{
			get
			{
				return InnerSettings.EnableLogging;
			}

			set
			{
				changeProperty(currentSettings =>
				{
					currentSettings.EnableLogging = value;
					return currentSettings;
				});
			}
		}

		/// <summary>
		/// <para> Customizes logging behavior of file system. </para>
		/// <para> Should be used with EnableLogging options set to true. </para>
		/// </summary>
		public ILogWriter LogWriter
		{
			get
			{
				return InnerSettings.LogWriter;
			}

			set
			{
				changeProperty(currentSettings =>
				{
					currentSettings.LogWriter = value;
					// Setting a writer also switches logging on, and setting null switches it off;
					// writing EnableLogging alone leaves the writer as it is.
					currentSettings.EnableLogging = (value != null);
					return currentSettings;
				});
			}
		}

		/// <summary>
		/// Global settings for all FileSystem methods. Can be overridden by specific settings for method.
		/// </summary>
		public static FileSystemProviderSettings Default
		{
			get
			{
				return _default.Value;
			}

			set
			{
				// A null assignment is ignored, so Default never becomes null.
				if (value == null)
				{
					return;
				}
				_default.SetValue(value);
			}
		}

		private SettingsHolder InnerSettings { get { return _innerSettings.Value; } }

		/// <summary>
		/// Returns a locked snapshot; a settings object that is already locked is returned as is,
		/// because no caller can change it.
		/// </summary>
		internal FileSystemProviderSettings Lock()
		{
			if (_innerSettings.Value.Locked)
				return this;
			return new FileSystemProviderSettings(_innerSettings.Value, true);
		}

		/// <summary>
		/// Works copy-on-write: copy the current holder, apply the change to the copy, then swap it
		/// in only if the holder is still the one read first.
		/// </summary>
		private void changeProperty(Func<SettingsHolder, SettingsHolder> transformFunc)
		{
			var currentSettings = InnerSettings;
			// A locked object throws here before any copy is made.
			currentSettings.ThrowIfLocked();

			var newSettings = new SettingsHolder(currentSettings);
			newSettings = transformFunc(newSettings);

			// If another thread swapped the holder in between, this change is dropped rather than
			// retried.
			_innerSettings.TrySetValue(newSettings, (oldSettings, _) => ReferenceEquals(oldSettings, currentSettings));
		}
	}
}
