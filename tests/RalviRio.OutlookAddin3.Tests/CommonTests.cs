using System;
using System.IO;
using System.Text;
using RalviRio.Core;
using Xunit;

namespace RalviRio.OutlookAddin3.Tests
{
	public class CommonTests
	{
		[Fact]
		public void MemoryStreamKeepsContentsAcrossBlocksAndSeeks()
		{
			var data = new byte[MSBuffer.BlockSize * 2 + 123];
			new Random(7).NextBytes(data);
			using (var stream = new MSMemoryStream())
			{
				stream.Write(data, 0, 10);
				stream.Write(data, 10, data.Length - 10);
				Assert.Equal(data.Length, stream.Length);
				Assert.Equal(data, stream.ToArray());

				stream.Seek(MSBuffer.BlockSize - 2, SeekOrigin.Begin);
				var piece = new byte[4];
				Assert.Equal(4, stream.Read(piece, 0, 4));
				Assert.Equal(new[] { data[MSBuffer.BlockSize - 2], data[MSBuffer.BlockSize - 1], data[MSBuffer.BlockSize], data[MSBuffer.BlockSize + 1] }, piece);

				stream.Seek(0, SeekOrigin.End);
				Assert.Equal(-1, stream.ReadByte());
				stream.SetLength(5);
				Assert.Equal(5, stream.Position);
			}
		}

		[Fact]
		public void VersionInfoRoundTripsAndRejectsAnotherRecord()
		{
			var info = new VersionInfo { Version = "3.1", BuildDate = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc), Hash = null };
			var buffer = new MemoryStream();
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
			Assert.Equal("AQL6", id.ToString());
			Assert.Equal(id.ToArray(), new MSBinaryString("AQL6").ToArray());

			var buffer = new MemoryStream();
			using (var writer = new BinaryWriter(buffer, Encoding.UTF8, true))
				BinaryWriteHelper.MSWriteBinaryString(writer, id);
			buffer.Position = 0;
			Assert.Equal(id.ToArray(), BinaryReadHelper.MSReadBinaryString(new BinaryReader(buffer), 3).ToArray());
			buffer.Position = 0;
			Assert.Throws<InvalidDataException>(() => BinaryReadHelper.MSReadBinaryString(new BinaryReader(buffer), 2));
		}
	}
}
