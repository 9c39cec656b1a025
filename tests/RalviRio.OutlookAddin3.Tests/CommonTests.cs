/*
 * Checks shared building blocks one at a time: a block-based memory stream, and binary and JSON
 * serialization of version, report, property and user records. It also covers the operation
 * context's cancellation, outcome and password texts, transfer codecs, server login answers, a
 * temp file cache, exception texts, a container file and a library flags value. Each test builds
 * input, round-trips or converts it, and compares the result. Many also feed in malformed or
 * missing input to check the failure. Random data comes from fixed seeds, so every run repeats the
 * same data.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using RalviRio.Common.Interfaces;
using RalviRio.Common.WorkerFramework;
using RalviRio.Core;
using Xunit;

namespace RalviRio.OutlookAddin3.Tests
{
	public class CommonTests
	{
		[Fact]
		public void MemoryStreamKeepsContentsAcrossBlocksAndSeeks()
		{
			// Two full blocks plus 123 bytes, so the data ends partway into a third block.
			var data = new byte[MSBuffer.BlockSize * 2 + 123];
			new Random(7).NextBytes(data);
			using (var stream = new MSMemoryStream())
			{
				// Splitting the write at 10 makes the second write start mid-block and cross both
				// block boundaries.
				stream.Write(data, 0, 10);
				stream.Write(data, 10, data.Length - 10);
				Assert.Equal(data.Length, stream.Length);
				Assert.Equal(data, stream.ToArray());

				// Starting 2 bytes before the first boundary, the 4-byte read takes two bytes from
				// each block.
				stream.Seek(MSBuffer.BlockSize - 2, SeekOrigin.Begin);
				var piece = new byte[4];
				Assert.Equal(4, stream.Read(piece, 0, 4));
				Assert.Equal(new[] { data[MSBuffer.BlockSize - 2], data[MSBuffer.BlockSize - 1], data[MSBuffer.BlockSize], data[MSBuffer.BlockSize + 1] }, piece);

				stream.Seek(0, SeekOrigin.End);
				Assert.Equal(-1, stream.ReadByte());
				// The position was at the end, after the seek. Shrinking the length below it moves
				// Position down to the new length, 5.
				stream.SetLength(5);
				Assert.Equal(5, stream.Position);
			}
		}

		[Fact]
		public void VersionInfoRoundTripsAndRejectsAnotherRecord()
		{
			// A UTC date and a null Hash check that both the date kind and the null survive the
			// binary form.
			var info = new VersionInfo { Version = "3.1", BuildDate = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc), Hash = null };
			var buffer = new MemoryStream();
			// leaveOpen true keeps buffer usable after the writer is disposed.
			using (var writer = new BinaryWriter(buffer, Encoding.UTF8, true))
				info.Serialize(writer);

			buffer.Position = 0;
			var read = VersionInfo.Deserialize(new BinaryReader(buffer, Encoding.UTF8));
			Assert.Equal("3.1", read.Version);
			Assert.Equal(info.BuildDate, read.BuildDate);
			Assert.Equal(DateTimeKind.Utc, read.BuildDate.Kind);
			Assert.Null(read.Hash);

			var other = new MemoryStream();
			using (var writer = new BinaryWriter(other, Encoding.UTF8, true))
				BinaryStreamHelper.WriteSignature(writer, "WCVI2");
			other.Position = 0;
			Assert.Throws<Exception>(() => VersionInfo.Deserialize(new BinaryReader(other, Encoding.UTF8)));
		}

		[Fact]
		public void BinaryStringKeepsItsBytesAndRefusesTooLongInput()
		{
			var id = new MSBinaryString(new byte[] { 1, 2, 250 });
			// The text form and parsing it back must give the same bytes.
			Assert.Equal("AQL6", id.ToString());
			Assert.Equal(id.ToArray(), new MSBinaryString("AQL6").ToArray());

			var buffer = new MemoryStream();
			using (var writer = new BinaryWriter(buffer, Encoding.UTF8, true))
				BinaryWriteHelper.MSWriteBinaryString(writer, id);
			buffer.Position = 0;
			// The second argument is the largest accepted length. The stored 3 bytes pass with 3
			// and throw InvalidDataException with 2.
			Assert.Equal(id.ToArray(), BinaryReadHelper.MSReadBinaryString(new BinaryReader(buffer), 3).ToArray());
			buffer.Position = 0;
			Assert.Throws<InvalidDataException>(() => BinaryReadHelper.MSReadBinaryString(new BinaryReader(buffer), 2));
		}
	

		[Fact]
		public void WorkerReportKeepsTaggedEnumsThroughStorageAndJson()
		{
			var report = new WorkerReport
			{
				ProfileName = "Nightly",
				ResultType = WorkerResultStatus.CompletedWithWarnings,
				Messages = new List<ReportMessage> { new ReportMessage(new MessageItem(MessageSeverity.Warning, "2 items skipped", true)) }
			};

			// JSON writes enum values as camel-case names, such as "completedWithWarnings" and
			// "warning".
			string json = JsonConvert.SerializeObject(report);
			Assert.Contains("\"resultType\":\"completedWithWarnings\"", json);
			Assert.Contains("\"type\":\"warning\"", json);

			var read = WorkerReport.StorageDeserialize(report.StorageSerialize());
			Assert.Equal("Nightly", read.ProfileName);
			Assert.Equal(WorkerResultStatus.CompletedWithWarnings, read.ResultType);
			Assert.Equal(MessageSeverity.Warning, read.Messages[0].Type);
			Assert.True(read.Messages[0].IsSubItem);
			// A one-byte buffer is not a stored report. An unknown enum name fails JSON binding
			// instead of becoming a default value.
			Assert.Throws<Exception>(() => WorkerReport.StorageDeserialize(new byte[] { 1 }));
			Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<WorkerReport>("{\"resultType\":\"nonsense\"}"));
		}

		[Fact]
		public void PropertyBagReadsBackTypedValuesAndDropsNulls()
		{
			var inner = new PropertyBag();
			inner["host"] = "mail.example.org";
			var bag = new PropertyBag();
			bag.Write("useTls", (bool?)true);
			// 5000000000 is above Int32.MaxValue, so the value must keep all 64 bits.
			bag.Write("size", (long?)5000000000L);
			bag.Write("since", (DateTime?)new DateTime(2021, 2, 3, 4, 5, 6, DateTimeKind.Utc));
			// The password mixes a non-ASCII letter, a colon, a space and a line break, all of
			// which must survive Serialize.
			bag.WritePassword("secret", "p\u00e4ss: word\nline");
			bag.Write("custom", inner);

			var read = PropertyBag.Deserialize(bag.Serialize());
			Assert.True(read.ReadBoolean("useTls"));
			Assert.Equal(5000000000L, read.ReadInt64("size"));
			Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 6, DateTimeKind.Utc), read.ReadDateTime("since"));
			Assert.Equal("p\u00e4ss: word\nline", read.ReadPassword("secret"));
			Assert.Equal("mail.example.org", read.ReadPropertySet("custom")["host"]);
			// Keys that were never written read as null from the typed readers.
			Assert.Null(read.ReadInt32("missing"));
			Assert.Null(read.ReadBoolean("missing"));

			// Writing a null removes the value, so the indexer then gives null. A later false is
			// stored as a real value.
			read.Write("useTls", (bool?)null);
			Assert.Null(read["useTls"]);
			read.Write("useTls", (bool?)false);
			Assert.False(read.ReadBoolean("useTls"));
		}

		[Fact]
		public void UserListRoundTripsAndMapsExternalNamesToEveryUser()
		{
			var alice = new RalviRio.Common.Types.UserInfo { UserName = "Alice", IsAdmin = true, Rights = UserRights.Login };
			alice.Mappings["smtp"] = new[] { "a@example.org", "team@example.org" };
			var bob = new RalviRio.Common.Types.UserInfo { UserName = "Bob" };
			bob.Mappings["smtp"] = new[] { "team@example.org" };
			var list = new UserInfoList { alice, bob };

			var buffer = new MemoryStream();
			using (var writer = new BinaryWriter(buffer, Encoding.UTF8, true))
				list.Serialize(writer);
			buffer.Position = 0;
			var read = UserInfoList.Deserialize(new BinaryReader(buffer, Encoding.UTF8));

			// Name lookup ignores case, and an unknown name gives null.
			Assert.True(read.FindByUserName("ALICE").IsAdmin);
			Assert.Equal(UserRights.Login, read.FindByUserName("alice").Rights);
			Assert.Null(read.FindByUserName("carol"));
			var map = read.BuildMappingDictionary("smtp");
			// Users for a shared address come in list order. A mapping kind that no user has
			// yields an empty dictionary.
			Assert.Equal(new[] { "Alice", "Bob" }, Array.ConvertAll(map["team@example.org"], u => u.UserName));
			Assert.Single(map["a@example.org"]);
			Assert.Empty(read.BuildMappingDictionary("ldap"));
		}

		private sealed class CancelledTask : IBackgroundTask
		{
			/// <summary>
			/// Throws on every call, as a cancelled task would.
			/// </summary>
			public void SafeToCancel()
			{
				throw new OperationCanceledException();
			}
		}

		[Fact]
		public void OperationContextCancelsOnlyWhileTheTaskIsAttached()
		{
			// With no task attached, nothing throws. Inside the outer Attach the call throws.
			// Attaching null hides the task until that inner scope ends, after which the call
			// throws again. After the outer scope ends, nothing throws.
			OperationContext.SafeToCancel();
			using (OperationContext.Attach(new CancelledTask()))
			{
				Assert.Throws<OperationCanceledException>(() => OperationContext.SafeToCancel());
				using (OperationContext.Attach(null))
					OperationContext.SafeToCancel();
				Assert.Throws<OperationCanceledException>(() => OperationContext.SafeToCancel());
			}
			OperationContext.SafeToCancel();
		}
	

		[Fact]
		public void WorkerOutcomeTextsComeFromTheCommonResources()
		{
			Assert.Equal("The operation failed.", OutcomeText.Format(WorkerResultStatus.Failed));
			Assert.Equal("Completed with warnings", OutcomeText.FormatShort(WorkerResultStatus.CompletedWithWarnings));
			// None has no long text, which is why a WorkerOutcome built with None starts with a
			// null Message.
			Assert.Null(OutcomeText.Format(WorkerResultStatus.None));
			// "Ab1!xY" has six characters and is expected to fail only on length, so the message
			// names PasswordPolicy.MinimumLength.
			Assert.Equal("The new password must be at least " + PasswordPolicy.MinimumLength + " characters long.",
				PasswordPolicy.GetTextForCheckPasswordError(PasswordPolicy.CheckPassword("Ab1!xY", "user")));
		}

		[Fact]
		public void TransferCodecsRoundTripAndCountEncodedLength()
		{
			var data = new byte[1000];
			new Random(3).NextBytes(data);
			TransferEncoding2 base64 = new Base64Encoder();
			var encoded = new MemoryStream();
			base64.Encode(new MemoryStream(data), encoded);
			string text = Encoding.ASCII.GetString(encoded.ToArray());
			// The output is split on CRLF, and each line must stay within 76 characters.
			Assert.All(text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries), line => Assert.True(line.Length <= 76));
			Assert.Equal(data, base64.Decode(encoded.ToArray(), true));
			// GetEncodedLength must predict the exact byte count that Encode wrote.
			Assert.Equal(encoded.Length, base64.GetEncodedLength(new MemoryStream(data)));
			// Strict decoding treats the stray '*' as a FormatException, while lenient decoding
			// skips it and returns the asserted bytes.
			Assert.Throws<FormatException>(() => base64.Decode(Encoding.ASCII.GetBytes("QUJD*RA=="), true));
			Assert.Equal(Encoding.ASCII.GetBytes("ABCD"), base64.Decode(Encoding.ASCII.GetBytes("QUJD*RA=="), false));

			TransferEncoding2 quoted = new QuotedPrintableCodec();
			// Non-ASCII letters, '=' and '%' all need quoting, and the trailing CRLF checks how
			// line ends are handled.
			var plain = Encoding.UTF8.GetBytes("Gr\u00fc\u00dfe = 100%\r\n");
			var qp = new MemoryStream();
			quoted.Encode(new MemoryStream(plain), qp);
			Assert.Equal(qp.Length, quoted.GetEncodedLength(new MemoryStream(plain)));
			Assert.Equal(plain, quoted.Decode(qp.ToArray(), true));
		}

		[Fact]
		public void LoginAnswersBindFromServerJson()
		{
			var session = JsonConvert.DeserializeObject<MfaSessionInfo>("{\"SessionID\":\"s-1\",\"MfaCodeRequired\":true,\"MFASecret\":\"12345678901234567890\"}");
			Assert.Equal("s-1", session.SessionID);
			Assert.True(session.MfaCodeRequired);
			// MFASecret binds from the JSON, and its display form is compared with a fixed
			// expected text.
			Assert.Equal("GEZDGNBVGY3TQOJQGEZDGNBVGY3TQOJQ", MfaQrCodeGenerator.ToDisplayString(session.MFASecret));

			// A null token in the JSON binds as null, alongside Success false.
			var device = JsonConvert.DeserializeObject<TrustedDeviceResult>("{\"Success\":false,\"TrustedDeviceToken\":null}");
			Assert.False(device.Success);
			Assert.Null(device.TrustedDeviceToken);
		}

		[Fact]
		public void TempFileCacheReservesFreeNamesAndDeletesThem()
		{
			var cache = new TempFileCache();
			string name = "cache-test-" + Guid.NewGuid().ToString("N") + ".msg";
			string first = cache.CreateFile(name);
			// The first file already exists, so the second request for the same name gets " (1)"
			// before the extension.
			string second = cache.CreateFile(name);
			Assert.Equal(Path.GetFileNameWithoutExtension(name) + " (1).msg", Path.GetFileName(second));
			Assert.True(File.Exists(first) && File.Exists(second));

			// DeleteAll removes both files the cache created, and a null name is rejected.
			cache.DeleteAll();
			Assert.False(File.Exists(first) || File.Exists(second));
			Assert.Throws<ArgumentNullException>(() => cache.CreateFile(null));
		}

		[Fact]
		public void ExceptionFormatterGivesUserTextsForKnownFailures()
		{
			// The TargetInvocationException is looked through, so the inner timeout decides the
			// text.
			Assert.Equal("The server did not answer in time.",
				ExceptionFormatter.Format(new System.Reflection.TargetInvocationException(new ServerTimeoutException("late"))));
			Assert.Equal("The server certificate is not trusted.",
				ExceptionFormatter.Format(new System.Net.WebException("x", System.Net.WebExceptionStatus.TrustFailure)));

			string text;
			bool possiblyBug;
			// An exception type without a user text keeps its own message and is flagged as
			// possibly a bug.
			ExceptionFormatter.Analyze(new InvalidOperationException("odd"), out text, out possiblyBug);
			Assert.Equal("odd", text);
			Assert.True(possiblyBug);
		}

		[Fact]
		public void ContainerFileKeepsEntriesApartAcrossReopen()
		{
			string path = Path.Combine(Path.GetTempPath(), "container-" + Guid.NewGuid().ToString("N") + ".bin");
			// The container starts from an existing empty file.
			File.WriteAllBytes(path, new byte[0]);
			try
			{
				using (var container = new ContainerFile(path, true))
				{
					// WriteEntry returns the new entry's index, counting from 0.
					Assert.Equal(0, container.WriteEntry(s => s.Write(new byte[] { 1, 2, 3 }, 0, 3)));
					Assert.Equal(1, container.WriteEntry(s => s.Write(new byte[] { 9, 8 }, 0, 2)));
				}
				// Opened again with false, a fresh instance must find both entries from the file
				// alone.
				using (var container = new ContainerFile(path, false))
				{
					Assert.Equal(3, container.GetLength(0));
					// An index past the last entry gives -1 from GetLength but an
					// ArgumentOutOfRangeException from ReadEntry.
					Assert.Equal(-1, container.GetLength(2));
					byte[] read = null;
					container.ReadEntry(0, s => { var all = new MemoryStream(); s.CopyTo(all); read = all.ToArray(); });
					Assert.Equal(new byte[] { 1, 2, 3 }, read);
					container.ReadEntry(1, s => { var all = new MemoryStream(); s.CopyTo(all); read = all.ToArray(); });
					Assert.Equal(new byte[] { 9, 8 }, read);
					Assert.Throws<ArgumentOutOfRangeException>(() => container.ReadEntry(2, s => { }));
				}
			}
			finally
			{
				// In finally, so the temp file is removed even when an assertion fails.
				File.Delete(path);
			}
		}

		[Fact]
		public void ItemInfoFieldsAllHoldsEveryField()
		{
			// Fails if the library's ItemInfoFields.All ever has a value other than 127.
			Assert.Equal((Rebex.IO.ItemInfoFields)127, Rebex.IO.ItemInfoFields.All);
		}
	}
}
