/*
 * Models client-side TLS 1.3 session resumption with pre-shared keys. A received NewSessionTicket
 * is captured as a snapshot. PskSessionTicketService derives the resumption PSK from the key
 * schedule's resumption secret and the ticket nonce, then wraps snapshot, PSK and original session
 * data in a PskSessionTicket that tracks its own age, expiry and whether it was used.
 * GenerateEarlySecretsForPskTickets later turns stored tickets into early-data key schedules, and
 * PskBinderEntryService computes binder values with the same HMAC routine used for Finished
 * messages. TlsOriginalSessionData identifies the connection a ticket came from and fixes the
 * hashing algorithm that the later steps reuse.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Utils;
using Rebex.Net.Tls13.Utils;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.CryptoServices.Utils;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Security.Cryptography;
using Rebex;
using Rebex.AsyncHelpers;
using Rebex.Security.Certificates;
using System.Collections.Generic;
/*----- NewSessionTicketSnapshot.cs -------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
	/// <summary>
	/// Immutable copy of a ticket's fields. Only the ticket bytes must be non-empty; the nonce may
	/// be empty, and lifetime and age-add are stored as given.
	/// </summary>
	internal class NewSessionTicketSnapshot
	{
		public NewSessionTicketSnapshot(uint ticketLifeTime, uint ticketAgeAdd, ArrayView<byte> ticketNonce, ArrayView<byte> ticket)
		{
			if (ticket.IsEmpty)
			{
				throw new ArgumentException("ticket");
			}
			this.TicketLifeTime = ticketLifeTime;
			this.TicketAgeAdd = ticketAgeAdd;
			this.TicketNonce = ticketNonce;
			this.Ticket = ticket;
		}

		public uint TicketLifeTime { get; private set; }

		public uint TicketAgeAdd { get; private set; }

		public ArrayView<byte> TicketNonce { get; private set; }

		public ArrayView<byte> Ticket { get; private set; }
	}
}
/*----- Tls13Psk.cs -----------------------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
	/// <summary>
	/// A default Psk has IsValid false; only the constructor with a non-empty value sets it true.
	/// Both implicit conversions throw on an invalid instance, so a default Psk cannot silently
	/// become an empty Secret or keying material.
	/// </summary>
	internal struct Psk
	{
		public Psk(ArrayView<byte> pskValue)
			: this()
		{
			if (pskValue.IsEmpty)
			{
				throw new ArgumentException("pskValue");
			}
			this.PskValue = pskValue;
			this.IsValid = true;
		}

		public bool IsValid
		{
			get
			{
				return this._isValid;
			}
			// The public setter lets a holder clear validity after construction, and the
			// conversions below then refuse the value.
			set
			{
				this._isValid = value;
			}
		}

		public ArrayView<byte> PskValue
		{
			get
			{
				return this._pskValue;
			}
			private set
			{
				this._pskValue = value;
			}
		}

		public static implicit operator Secret(Psk psk)
		{
			if (!psk.IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<Psk>();
			}
			return new Secret(psk.PskValue);
		}

		public static implicit operator InputKeyingMaterial(Psk psk)
		{
			if (!psk.IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<Psk>();
			}
			return new InputKeyingMaterial(psk.PskValue);
		}

		[ReadOnlyField]
		private ArrayView<byte> _pskValue;

		[ReadOnlyField]
		private bool _isValid;
	}
}
/*----- Tls13PskBinderEntryService.cs -----------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
	internal class PskBinderEntryService : IPskBinderEntryService, IDisposable
	{
		public PskBinderEntryService(IHashServiceProvider hashServiceProvider, IKeyScheduleDeriver deriver)
		{
			if (hashServiceProvider == null)
			{
				throw new ArgumentNullException("hashServiceProvider");
			}
			if (deriver == null)
			{
				throw new ArgumentNullException("deriver");
			}
			this._hashServiceProvider = hashServiceProvider;
			this._deriver = deriver;
			this._disposed = false;
		}

		/// <summary>
		/// Unlike the Finished service, this takes raw transcript bytes and hashes them itself with
		/// the requested algorithm before running the shared finished-key HMAC over that hash.
		/// </summary>
		public PskBinderEntry CreatePskBinderEntry(Secret baseKey, ArrayView<byte> transcriptRawData, HashingAlgorithmId hashingAlgorithmId)
		{
			this.throwIfDisposed();
			if (!baseKey.IsValid)
			{
				throw new ArgumentException("baseKey");
			}
			if (transcriptRawData.IsEmpty)
			{
				throw new ArgumentException("transcriptRawData");
			}
			using (IHashService hashService = this._hashServiceProvider.CreateHashService(hashingAlgorithmId))
			{
				// The hash is taken and used inside the using block, so the hash service is
				// disposed only after the binder bytes exist.
				MessagesHash transcriptHash = hashService.HashData(transcriptRawData);
				return new PskBinderEntry(CommonFinishedPskBinderEntryCalculations.CalculateVerifyData(this._hashServiceProvider, this._deriver, baseKey, transcriptHash, hashingAlgorithmId));
			}
		}

		public void Dispose()
		{
			this._disposed = true;
		}

		private void throwIfDisposed()
		{
			if (this._disposed)
			{
				Tls13Tools.ThrowDisposedException(base.GetType());
			}
		}

		private readonly IHashServiceProvider _hashServiceProvider;

		private readonly IKeyScheduleDeriver _deriver;

		private bool _disposed;
	}
}
/*----- PskSessionTicket.cs ---------------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
	internal class PskSessionTicket
	{
		public PskSessionTicket(NewSessionTicketSnapshot newSessionTicket, TlsOriginalSessionData tlsOriginalSessionData, Psk psk, Func<DateTime> getCurrentUtcDateTimeFunc)
		{
			if (newSessionTicket == null)
			{
				throw new ArgumentNullException("newSessionTicket");
			}
			if (tlsOriginalSessionData == null)
			{
				throw new ArgumentNullException("tlsOriginalSessionData");
			}
			if (getCurrentUtcDateTimeFunc == null)
			{
				throw new ArgumentNullException("getCurrentUtcDateTimeFunc");
			}
			if (!psk.IsValid)
			{
				throw new ArgumentException("psk");
			}
			// Id joins the session id with the base64 of the ticket bytes, for example "##TLS
			// 1.3-42##" followed by the encoded ticket, so tickets from one connection still get
			// distinct ids.
			this.Id = tlsOriginalSessionData.SessionId + Convert.ToBase64String(newSessionTicket.Ticket.AsArray());
			this.NewSessionTicket = newSessionTicket;
			this._psk = psk;
			this._getCurrentUtcDateTimeFunc = getCurrentUtcDateTimeFunc;
			this.TlsOriginalSessionData = tlsOriginalSessionData;
			// The clock is read once here. All later age and expiry checks call the same function
			// again and measure against this instant.
			this.CreationDate = getCurrentUtcDateTimeFunc();
			DateTime dateTime = this.CreationDate.AddSeconds((double)newSessionTicket.TicketLifeTime);
			DateTime dateTime2 = this.CreationDate.AddDays(7.0);
			// ValidTo is the earlier of the ticket lifetime and seven days. A lifetime of 3600
			// gives creation plus one hour; a lifetime of 1000000 seconds (about 11.6 days) is
			// capped at creation plus 7 days.
			this.ValidTo = ((dateTime < dateTime2) ? dateTime : dateTime2);
			this._wasTicketUsed = new OnOffSwitch();
		}

		public string Id { get; private set; }

		public NewSessionTicketSnapshot NewSessionTicket { get; private set; }

		public TlsOriginalSessionData TlsOriginalSessionData { get; private set; }

		public ClientServerCertificatePair CertificatePair
		{
			get
			{
				return this.TlsOriginalSessionData.CertificatePair;
			}
		}

		public Psk Psk
		{
			get
			{
				return this._psk;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return this._creationDate;
			}
			private set
			{
				this._creationDate = value;
			}
		}

		public DateTime ValidTo
		{
			get
			{
				return this._validTo;
			}
			private set
			{
				this._validTo = value;
			}
		}

		public TimeSpan TicketAge
		{
			get
			{
				// Recomputed on each read from the injected clock, so the value grows over time
				// and is negative if the clock moved backwards.
				return this._getCurrentUtcDateTimeFunc() - this._creationDate;
			}
		}

		public uint ObfuscatedTicketAge
		{
			get
			{
				// Whole milliseconds of age plus TicketAgeAdd, wrapped to 32 bits. Example: age
				// 5000 ms and age-add 4294967000 give 4294972000, which reduced modulo 4294967296
				// becomes 4704.
				return (uint)(((ulong)this.TicketAge.TotalMilliseconds + (ulong)this.NewSessionTicket.TicketAgeAdd) % 4294967296UL);
			}
		}

		public bool IsValid
		{
			get
			{
				// Strict comparison, so a ticket is already expired at the exact ValidTo instant.
				// IsExpired is just the negation.
				return this._validTo > this._getCurrentUtcDateTimeFunc();
			}
		}

		public bool IsExpired
		{
			get
			{
				return !this.IsValid;
			}
		}

		public bool WasUsed
		{
			get
			{
				return this._wasTicketUsed.IsOn;
			}
		}

		public bool MarkTicketAsUsed()
		{
			// Turns the switch on and returns what the switch reports for that call; WasUsed reads
			// the same switch.
			return this._wasTicketUsed.On();
		}

		public override string ToString()
		{
			return StringUtil.Format("Id: {0}, CreationDate: {1}, ValidTo: {2}", new object[] { this.Id, this.CreationDate, this.ValidTo });
		}

		[ReadOnlyField]
		private Psk _psk;

		private readonly Func<DateTime> _getCurrentUtcDateTimeFunc;

		[ReadOnlyField]
		private DateTime _creationDate;

		[ReadOnlyField]
		private DateTime _validTo;

		private readonly OnOffSwitch _wasTicketUsed;
	}
}
/*----- Tls13PskSessionTicketService.cs ---------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
	internal class PskSessionTicketService : IPskSessionTicketService, IDisposable
	{
		public PskSessionTicketService(IKeyScheduleDeriver scheduleDeriver, IHashServiceProvider hashServiceProvider, IKeyScheduleService keyScheduleService)
		{
			if (scheduleDeriver == null)
			{
				throw new ArgumentNullException("scheduleDeriver");
			}
			if (hashServiceProvider == null)
			{
				throw new ArgumentNullException("hashServiceProvider");
			}
			if (keyScheduleService == null)
			{
				throw new ArgumentNullException("keyScheduleService");
			}
			if (scheduleDeriver == null)
			{
				throw new ArgumentNullException("scheduleDeriver");
			}
			this._scheduleDeriver = scheduleDeriver;
			this._hashServiceProvider = hashServiceProvider;
			this._keyScheduleService = keyScheduleService;
			this._disposed = false;
		}

		public PskSessionTicket CreatePskSessionTicket(NewSessionTicketSnapshot newSessionTicket, KeyScheduleResultBase keySchedule, TlsOriginalSessionData originalSessionData)
		{
			this.throwIfDisposed();
			if (newSessionTicket == null)
			{
				throw new ArgumentNullException("newSessionTicket");
			}
			if (keySchedule == null)
			{
				throw new ArgumentNullException("keySchedule");
			}
			if (originalSessionData == null)
			{
				throw new ArgumentNullException("originalSessionData");
			}
			KeyScheduleSecrets secrets = keySchedule.Secrets;
			PskSessionTicket result;
			using (HashingAlgorithm hashingAlgorithm = new HashingAlgorithm(keySchedule.HashingAlgorithmId))
			{
				// The PSK is expanded from the resumption secret with the resumption label, with
				// the ticket nonce as context and the hash size as length, so each ticket from one
				// connection yields a different key.
				Secret secret = this._scheduleDeriver.ExpandLabel(new KeyScheduleDeriverParameters(secrets.ResumptionSecret, HandshakeConstants.ResumptionLabel, new Context(newSessionTicket.TicketNonce), (int)hashingAlgorithm.GetHashSizeInBytes(), hashingAlgorithm));
				// DateTimeTools.UtcNowFunc() is passed as the ticket's clock; the ticket reads it
				// for its creation date and for every later age and validity check.
				result = new PskSessionTicket(newSessionTicket, originalSessionData, new Psk(secret.Value), DateTimeTools.UtcNowFunc());
			}
			return result;
		}

		public IEnumerable<PskTicketWithKeySchedule> GenerateEarlySecretsForPskTickets(IEnumerable<PskSessionTicket> pskSessionTickets, ArrayView<byte> transcriptRawData)
		{
			this.throwIfDisposed();
			// ToArray runs every lambda now, while the disposed check above still holds. Each hash
			// service is then disposed before returning, and the key schedules are built once
			// rather than on every enumeration.
			return pskSessionTickets.Select((PskSessionTicket ticket) =>
			{
				// Each ticket uses the hashing algorithm of the session it came from, so tickets
				// from different cipher suites get schedules with their own hash.
				HashingAlgorithmId hashingAlgorithmId = ticket.TlsOriginalSessionData.HashingAlgorithmId;
				using (IHashService hashService = this._hashServiceProvider.CreateHashService(hashingAlgorithmId))
				{
					hashService.HashData(transcriptRawData);
					// The early traffic schedule is seeded with the ticket's PSK through its
					// implicit conversion, which throws if the PSK is invalid.
					KeyScheduleResultBase keyScheduleResult = this._keyScheduleService.GenerateClientEarlyTrafficSecret(EndPointRole.Client, ticket.Psk, hashService);
					return new PskTicketWithKeySchedule(ticket, keyScheduleResult);
				}
			}).ToArray();
		}

		public void Dispose()
		{
			this._disposed = true;
		}

		private void throwIfDisposed()
		{
			if (this._disposed)
			{
				Tls13Tools.ThrowDisposedException(base.GetType());
			}
		}

		private readonly IKeyScheduleDeriver _scheduleDeriver;

		private readonly IHashServiceProvider _hashServiceProvider;

		private readonly IKeyScheduleService _keyScheduleService;

		private bool _disposed;
	}
}
/*----- PskTicketWithKeySchedule.cs -------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
	internal sealed class PskTicketWithKeySchedule
	{
		public PskTicketWithKeySchedule(PskSessionTicket sessionTicket, KeyScheduleResultBase keyScheduleResult)
		{
			if (sessionTicket == null)
			{
				throw new ArgumentNullException("sessionTicket");
			}
			if (keyScheduleResult == null)
			{
				throw new ArgumentNullException("keyScheduleResult");
			}
			// Only early-data key schedules are accepted, because this pairing exists to carry a
			// ticket's early secrets.
			if (keyScheduleResult.Type != KeyScheduleType.EarlyData)
			{
				throw new ArgumentException("keyScheduleResult");
			}
			this.SessionTicket = sessionTicket;
			this.KeyScheduleResult = keyScheduleResult;
		}

		public PskSessionTicket SessionTicket { get; private set; }

		public HashingAlgorithmId RequiredHashAlgorithmId
		{
			get
			{
				return this.SessionTicket.TlsOriginalSessionData.HashingAlgorithmId;
			}
		}

		public KeyScheduleResultBase KeyScheduleResult { get; private set; }

		public void DestroySecrets()
		{
			// Disposes the key schedule result through EnableDispose; the pair should not be used
			// for key material afterwards.
			this.KeyScheduleResult.EnableDispose().Dispose();
		}

		public override string ToString()
		{
			return StringUtil.Format("PskTicketWithKeySchedule: RequiredHashAlgorithmId: {0}, SessionTicket: {1}", new object[] { this.RequiredHashAlgorithmId, this.SessionTicket });
		}
	}
}
/*----- TlsOriginalSessionData.cs ---------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
	internal class TlsOriginalSessionData : IEquatable<TlsOriginalSessionData>
	{
		public TlsOriginalSessionData(long connectionId, ClientServerCertificatePair certificatePair, ArrayView<ServerName> serverNames, HashingAlgorithmId hashingAlgorithmId)
		{
			if (certificatePair == null)
			{
				throw new ArgumentNullException("certificatePair");
			}
			if (serverNames.Any((ServerName name) => !name.IsValid))
			{
				throw new ArgumentException("originalSessionServerNames");
			}
			if (certificatePair.ServerCertificate.IsNone)
			{
				throw new ArgumentException("certificatePair");
			}
			this.TlsConnectionId = connectionId;
			// SessionId is built from the connection id, for example connection 42 gives "##TLS
			// 1.3-42##", and it is the only field used for equality and hashing.
			this.SessionId = StringUtil.Format("##{0}-{1}##", new object[] { "TLS 1.3", this.TlsConnectionId });
			this.CertificatePair = certificatePair;
			this.ServerNames = serverNames;
			this.HashingAlgorithmId = hashingAlgorithmId;
		}

		public string SessionId { get; set; }

		public long TlsConnectionId { get; private set; }

		public ClientServerCertificatePair CertificatePair { get; private set; }

		public ArrayView<ServerName> ServerNames { get; private set; }

		public HashingAlgorithmId HashingAlgorithmId { get; private set; }

		public bool Equals(TlsOriginalSessionData other)
		{
			// Two instances with the same SessionId are equal even if their certificates, server
			// names or algorithms differ.
			return other != null && (this == other || string.Equals(this.SessionId, other.SessionId));
		}

		public override bool Equals(object obj)
		{
			// Requires the exact same runtime type, so a derived instance never equals a base
			// instance through this overload.
			return obj != null && (this == obj || (obj.GetType() == base.GetType() && this.Equals((TlsOriginalSessionData)obj)));
		}

		public override int GetHashCode()
		{
			return this.SessionId.GetHashCode();
		}

		public override string ToString()
		{
			return StringUtil.Format("SessionId: {0}", new object[] { this.SessionId });
		}
	}
}
