/*
 * Connects configured network shares with stored credentials and disconnects them again when the
 * manager is disposed or finalized. AddConnections passes each settings entry to NetDriveMapping,
 * which decrypts the password, calls WNetAddConnection2 and records the share path only on
 * success. Dispose walks the recorded paths through NetDriveRemove. Connection and disconnection
 * errors are caught, logged and reported through NotificationCenter instead of being thrown. The
 * nested Cryptography class produces the password bytes that Decrypt expects, using the same
 * entropy and scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Text;

namespace RalviRio.Common.IO
{
    public sealed class NetworkShareManager : IDisposable
    {
        #region DLLImports

        /// <summary>
        /// Returns 0 on success or a Win32 error code. The NetResource is marshalled field by field
        /// in declaration order.
        /// </summary>
        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(
            NetResource netResource,
            string password,
            string username,
            int flags);

        /// <summary>
        /// The force argument asks for disconnection even when files on the share are still open.
        /// </summary>
        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        #endregion

        /// <summary>
        /// The possible scopes for network resource enumeration
        /// </summary>
        public enum ResourceScope : int
        {
            /// <summary>
            /// Later members count up from 1, so GlobalNetwork is 2, Remembered 3, Recent 4 and
            /// Context 5.
            /// </summary>
            Connected = 1,
            GlobalNetwork,
            Remembered,
            Recent,
            Context
        };

        /// <summary>
        /// The possible resource types for enumeration
        /// </summary>
        public enum ResourceType : int
        {
            Any = 0,
            Disk = 1,
            Print = 2,
            Reserved = 8,
        }

        /// <summary>
        /// The possible display types of a network resource
        /// </summary>
        public enum ResourceDisplaytype : int
        {
            Generic = 0,
            Domain = 1,
            Server = 2,
            Share = 3,
            File = 4,
            Group = 5,
            Network = 6,
            Root = 7,
            Shareadmin = 8,
            Directory = 9,
            Tree = 10,
            Ndscontainer = 11
        }

        /// <summary>
        /// The network resource object that is used for performing <see cref="NetworkShareManager"/> operations.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public sealed class NetResource
        {
            /// <summary>
            /// Sequential layout means the field order must stay as declared to match the native
            /// resource structure.
            /// </summary>
            public ResourceScope Scope;
            public ResourceType Type;
            public ResourceDisplaytype DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }
        

        /// <summary>
        /// Share paths this instance connected successfully; Dispose disconnects exactly these.
        /// </summary>
        private readonly List<string> _usedConnections;
        private bool alreadyDisposed;


        public NetworkShareManager()
        {
            _usedConnections = new List<string>();
        }

        /// <summary>
        /// Loads network connection information
        /// </summary>
        public void AddConnections(List<AddinSettings.NetworkShareSettings> connections)
        {
            // A null or empty list is a no-op.
            if (connections == null || connections.Count == 0)
                return;

            foreach (var connection in connections)
            {
                // A share is recorded only when the mapping succeeded, so a failed or duplicate
                // connection is never disconnected later.
                if(NetDriveMapping(connection))
                    _usedConnections.Add(connection.SharePath);
            }
        }
        

        /// <summary>
        /// Maps the network connection on the Windows system
        /// </summary>
        private bool NetDriveMapping(AddinSettings.NetworkShareSettings settings)
        {
            try
            {
                // A path already connected by this instance is skipped and returns false, so it is
                // not added to the list twice.
                if (_usedConnections.Any(n => n == settings.SharePath))
                    return false;

                DebugLog.LogDebug("Connecting to " + settings.SharePath + ".");

                // LocalName is null, so the share is connected without a drive letter. A password
                // that cannot be decrypted throws here and ends in the catch below.
                int returnValue = WNetAddConnection2(
                    new NetResource
                    {
                        Scope = ResourceScope.GlobalNetwork,
                        Type = ResourceType.Disk,
                        DisplayType = ResourceDisplaytype.Share,
                        LocalName = null,
                        RemoteName = settings.SharePath,
                        Usage = 0,
                        Comment = null,
                        Provider = null
                    },
                    Cryptography.Decrypt(settings.Password),
                    settings.UserName,
                    0
                );
                /*
                 * NO_ERROR = 0
                 * ERROR_ACCESS_DENIED = 5
                 * ERROR_ALREADY_ASSIGNED = 85
                 * ERROR_BAD_DEVICE = 1200
                 * ERROR_BAD_NET_NAME = 67
                 * ERROR_BAD_PROVIDER = 1204
                 * ERROR_BUSY = 170
                 * ERROR_CANCELED = 1223
                 * ERROR_CANNOT_OPEN_PROFILE = 1205
                 * ERROR_DEVICE_ALREADY_REMEMBERED = 1202
                 * ERROR_EXTENDED_ERROR = 1208
                 * ERROR_INVALID_PASSWORD = 86
                 * ERROR_INVALID_PROFILE = 1206
                 * ERROR_NO_NET_OR_BAD_PATH = 1203
                 * ERROR_NO_NETWORK = 1222
                 */

                if (returnValue != 0)
                {
                    // Win32Exception turns the return code into the system's message text, which
                    // the catch below shows to the user.
                    throw new Win32Exception(returnValue);
                }

                NotificationCenter.Notify.Success("Connection of share '" + settings.SharePath + "' successfull.");
                return true;
            }
            catch (Exception ex)
            {
                // The failure message singles out CryptographicException, which comes from
                // decrypting the password. Any other exception shows its own message, and the
                // method returns false.
                DebugLog.LogException("Network share connection error.", ex, nameof(NetDriveMapping), 90);

                NotificationCenter.Notify.Failure("Connection of share '" + settings.SharePath +
                                                         "' failed: " + (ex is CryptographicException ? "The password can not be decrypted by this user. Please recreate the password." : ex.Message));
                return false;
            }
        }
        /// <summary>
        /// Disconnect the network recourse
        /// </summary>
        private static void NetDriveRemove(string sharePath)
        {
            try
            {
                // Forced disconnect with flags 0. Failures are only logged and reported; the
                // caller is never told.
                int returnValue = WNetCancelConnection2(sharePath, 0, true);
                if(returnValue != 0)
                {
                    throw new Win32Exception(returnValue);
                }

                NotificationCenter.Notify.Success("Disconnection of share '" + sharePath + "' successfull.");
            }
            catch (Exception ex)
            {
                DebugLog.LogException("Network share connection error.", ex, nameof(NetDriveRemove), 109);
                NotificationCenter.Notify.Failure("Removing connection for '" + sharePath + "' failed because of: " + ex.Message + " Please disconnect manually.");
            }
        }

        /// <summary>
        /// Helper class to encrypt and decrypt the password for the network share.
        /// </summary>
        public static class Cryptography
        {
            /// <summary>
            /// The entropy bytes for the encryption. Still not the very best, but better than nothing.
            /// </summary>
            static readonly byte[] entropy = System.Text.Encoding.UTF8.GetBytes(
                // ReSharper disable once PossibleNullReferenceException
                string.Join(string.Empty, Enumerable.Range(0, 16).Select(i => Convert.ToString(15-i, 16)))
            );

            /// <summary>
            /// Decrypt the password.
            /// </summary>
            public static string Decrypt(byte[] bytesToBeDecrypted)
            {
                // The entropy and LocalMachine scope must match those used by Encrypt, otherwise
                // Unprotect throws a CryptographicException. Bytes protected on another machine
                // cannot be decrypted here.
                var decryptedConnection = ProtectedData.Unprotect(bytesToBeDecrypted, entropy, DataProtectionScope.LocalMachine);
                return Encoding.UTF8.GetString(decryptedConnection);
            }

            /// <summary>
            /// Encrypt the password
            /// </summary>
            public static byte[] Encrypt(string inputToEncrypt)
            {
                var bytesToBeEncrypted = Encoding.UTF8.GetBytes(inputToEncrypt);
                return ProtectedData.Protect(bytesToBeEncrypted, entropy, DataProtectionScope.LocalMachine);
            }
        }

        /// <summary>
        /// The finalizer calls the same path as Dispose, so shares are still disconnected if
        /// Dispose was never called.
        /// </summary>
        ~NetworkShareManager()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // The flag ensures shares are disconnected only once, even when both Dispose and the
            // finalizer run. The disposing argument does not change what happens.
            if (!alreadyDisposed)
            {
                // disconnect all opened shares
                if (_usedConnections?.ToArray() != null)
                {
                    // Iterates over a copy, so removing each path from the list during the loop is
                    // allowed.
                    foreach (var connection in _usedConnections.ToArray())
                    {
                        NetDriveRemove(connection);
                        _usedConnections?.Remove(connection);
                    }
                }
                alreadyDisposed = true;
            }
        }
    }
}
