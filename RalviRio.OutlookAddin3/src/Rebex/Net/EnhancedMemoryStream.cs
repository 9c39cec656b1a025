#region Using directives

using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Security.Cryptography;

#endregion

namespace Rebex.Net
{
	/// <summary>
	/// Enhances MemoryStream with encoding.
	/// </summary>
	/// <remarks>
	/// <para>
	///     <b>EnhancedMemoryStream</b> inherits from <b>MemoryStream</b>.
	/// </para>
	///
	/// </remarks>
	[SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose", Justification="Async stream implementations cannot call base stream implementation for proper implementation.")]
	internal class EnhancedMemoryStream : MemoryStream
	{
		/// <summary>
		/// The encoding is only carried alongside the bytes; nothing in this class uses it to
		/// encode or decode. The constructor and setter accept null and store it as is.
		/// </summary>
		private Encoding _encoding;

		/// <summary>
		/// Creates EnhancedMemoryStream instance.
		/// </summary>
		public EnhancedMemoryStream(Encoding encoding)
		{
			_encoding = encoding;
		}

		/// <summary>
		/// Gets or sets the Encoding property.
		/// </summary>
		/// <value> Encoding associated with the stream.</value>
		public Encoding Encoding
		{
			get { return _encoding; }
			set { _encoding = value; }
		}
	}
}
