/*
 * Couples a handshake message with an optional key schedule result and records whether this pair
 * must dispose that key schedule. When created as owner, the schedule is passed through
 * EnableDispose. A consumer that takes the schedule over calls NotifyKeyScheduleAdopted, after
 * which Dispose leaves the schedule alone.
 */
using System;

using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils.Functional;

using JetBrains.Annotations;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
   internal sealed class HandshakeMessageKeyScheduleResultPair : IDisposable
   {
      #region Fields

      private readonly HandshakeMessageBase _handshakeMessage;
      private readonly Optional<KeyScheduleResultBase> _keySchedule;
      private bool _disposed;

      #endregion

      #region Initialization

      /// <summary>
      /// Defaults to not owning the key schedule, so Dispose of this pair never releases it.
      /// </summary>
      public HandshakeMessageKeyScheduleResultPair([NotNull] HandshakeMessageBase handshakeMessage, [NotNull] Optional<KeyScheduleResultBase> keySchedule)
         : this(handshakeMessage, keySchedule, false)
      {
      }

      public HandshakeMessageKeyScheduleResultPair([NotNull] HandshakeMessageBase handshakeMessage, [NotNull] Optional<KeyScheduleResultBase> keySchedule,
                                                   bool ownKeySchedule)
      {
         if (handshakeMessage == null)
         {
            throw new ArgumentNullException(nameof(handshakeMessage));
         }
         if (keySchedule == null)
         {
            throw new ArgumentNullException(nameof(keySchedule));
         }

         OwnKeySchedule = ownKeySchedule;
         _handshakeMessage = handshakeMessage;
         // Select maps only a present value, so None stays None; EnableDispose is called only when
         // the pair owns the schedule.
         _keySchedule = keySchedule.Select((schedule) => ownKeySchedule
                                                            ? schedule.EnableDispose()
                                                            : schedule);
         _disposed = false;
      }

      #endregion

      #region Properties

      public bool OwnKeySchedule { get; private set; }

      public HandshakeMessageBase HandshakeMessage
      {
         get
         {
            throwIfDisposed();
            return _handshakeMessage;
         }
      }

      public Optional<KeyScheduleResultBase> KeySchedule
      {
         get
         {
            throwIfDisposed();
            return _keySchedule;
         }
      }

      #endregion

      #region Methods

      /// <summary>
      /// Hands disposal of the key schedule to the caller, so this pair's Dispose no longer
      /// releases it.
      /// </summary>
      public void NotifyKeyScheduleAdopted()
      {
         throwIfDisposed();
         OwnKeySchedule = false;
      }

      #endregion

      #region IDisposable implementation

      /// <summary>
      /// Disposes the schedule only while still owning it and only if one is present; later calls
      /// return at once. Afterwards HandshakeMessage, KeySchedule and NotifyKeyScheduleAdopted
      /// throw, while OwnKeySchedule stays readable.
      /// </summary>
      public void Dispose()
      {
         if (_disposed)
         {
            return;
         }

         if (OwnKeySchedule)
         {
            _keySchedule.Match((schedule) => schedule.Dispose(),
                               () => {});
         }

         _disposed = true;
      }

      #endregion

      #region Helpers

      private void throwIfDisposed()
      {
         if (_disposed)
         {
            Tls13Tools.ThrowDisposedException(GetType());
         }
      }

      #endregion
   }
}
