namespace Rebex.Net
{
  using System;
  using Rebex.IO;

  /// <summary>
  /// Provides data for events raised for each received list item.
  /// </summary>
  [Serializable, System.Runtime.InteropServices.ComVisible(false)]
  public class ListItemReceivedEventArgs : EventArgs
  {
    #region fields

    readonly string    _rawLine;
    readonly FileSystemItem _item;

    bool aborted;
    bool ignored;

    // hidden userState for internal purposes
    object userState;

    #endregion

    #region public properties

    /// <summary>
    /// Gets the custom user state provided when raising the event.
    /// </summary>
    public object UserState
    {
      get { return userState; }
    }

    /// <summary>
    /// Gets the string representation of the item obtained from the remote server.
    /// </summary>
    public string RawLine
    {
      get { return _rawLine; }
    }

    /// <summary>
    /// Gets information about the current remote item.
    /// </summary>
    public FileSystemItem Item
    {
      get { return _item; }
    }

    /// <summary>
    /// Gets a value which indicates whether the listing operation should ignore
    /// the entry currently processed.
    /// </summary>
    protected bool Ignored
    {
      get { return ignored; }
    }

    /// <summary>
    /// Gets a value which indicates whether the listing operation should be
    /// aborted.
    /// </summary>
    protected bool Aborted
    {
      get { return aborted; }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Ignores the directory entry currently processed.
    /// </summary>
    /// <seealso cref="Abort()"/>
    /// <seealso cref="Ignored"/>
    public void Ignore()
    {
      // The flag only goes from false to true; nothing in this class clears it.
      ignored = true;
    }

    /// <summary>
    /// Aborts further item enumeration.
    /// </summary>
    /// <seealso cref="Ignore()"/>
    /// <seealso cref="Aborted"/>
    public void Abort()
    {
      // Like Ignore, this cannot be undone by the handler.
      aborted = true;
    }

    #endregion

    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="ListItemReceivedEventArgs"/> class.
    /// </summary>
    /// <param name="rawLine">The string representation of the item obtained from 
    /// the remote server.</param>
    /// <param name="item">Information about the item obtained from the 
    /// remote server.</param>
    public ListItemReceivedEventArgs (string rawLine, FileSystemItem item)
    {
      _rawLine = rawLine;
      _item    = item;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ListItemReceivedEventArgs"/> class.
    /// </summary>
    /// <param name="rawLine">The string representation of the item obtained from 
    /// the remote server.</param>
    /// <param name="item">Information about the item obtained from the 
    /// remote server.</param>
    /// <param name="userState">Custom user state.</param>
    internal ListItemReceivedEventArgs(string rawLine, FileSystemItem item, object userState)
    {
      _rawLine = rawLine;
      _item = item;
      // Only the internal constructor sets userState; the public one leaves it null.
      this.userState = userState;
    }

    #endregion
  }

}

namespace Rebex.Security.Cryptography {

using System;
using System.Security.Cryptography;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Certificates;

#region class PseudoRandomDeriveBytes
/// <summary>
/// Implements <see cref="DeriveBytes"/> interface for TLS (version >= 1.0) PRF
/// operation.
/// </summary>
internal class PseudoRandomDeriveBytes : DeriveBytes
{
  SignatureHashAlgorithm _alg;

  HashDeriveBytes _hash;
  HashDeriveBytes _md5;
  HashDeriveBytes _sha1;

  /// <summary>
  /// Resets derived bytes to the beginning of the derived bytes stream.
  /// </summary>
  public override void Reset()
  {
    if (_alg != SignatureHashAlgorithm.MD5SHA1)
    {
      _hash?.Reset();
    }
    else
    {
      _md5.Reset();
      _sha1.Reset();
    }
  }

  /// <summary>
  /// Retrieves a pseudo-random key from the current instance.
  /// </summary>
  /// <param name="cb">The number of pseudo-random key bytes to retrieve.</param>
  /// <returns>An array of bytes filled with pseudo-random key bytes. </returns>
  public override byte[] GetBytes(int cb)
  {
    if (_alg != SignatureHashAlgorithm.MD5SHA1)
    {
      return _hash.GetBytes(cb);
    }

    var md5 = _md5.GetBytes(cb);
    var sha1 = _sha1.GetBytes(cb);
    var b = new byte[cb];
    for (var i = 0; i < cb; i++)
    {
      // The TLS 1.0/1.1 PRF output is the byte-wise XOR of an MD5 stream and a SHA-1 stream of
      // equal length. Both are advanced by cb on every call, so they stay aligned across
      // successive calls.
      b[i] = (byte)(md5[i] ^ sha1[i]);
    }

    return b;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="PseudoRandomDeriveBytes"/> class.
  /// </summary>
  /// <param name="alg">The algorithm used for derivation.</param>
  /// <param name="secret">The secret key for derivation.</param>
  /// <param name="label">The label for derivation.</param>
  /// <param name="seed">The seed value for derivation.</param>
  public PseudoRandomDeriveBytes(SignatureHashAlgorithm alg, byte[] secret, string label, byte[] seed)
  {
    _alg = alg;

    var ascii = EncodingTools.ASCII.GetBytes(label);

    // The PRF seed is the ASCII label followed by the seed bytes, with no separator.
    var a0 = new byte[ascii.Length + seed.Length];

    Array.Copy(ascii, 0, a0, 0, ascii.Length);
    Array.Copy(seed, 0, a0, ascii.Length, seed.Length);

    switch (_alg)
    {
    case SignatureHashAlgorithm.SHA256:
      _hash = new HashDeriveBytes(HashingAlgorithmId.SHA256, secret, a0);
      break;
    case SignatureHashAlgorithm.SHA384:
      _hash = new HashDeriveBytes(HashingAlgorithmId.SHA384, secret, a0);
      break;
    case SignatureHashAlgorithm.SHA512:
      _hash = new HashDeriveBytes(HashingAlgorithmId.SHA512, secret, a0);
      break;
    case SignatureHashAlgorithm.MD5SHA1:
      // Each half is rounded up, so an odd-length secret shares its middle byte. A 48-byte secret
      // gives halves 0..23 and 24..47; a 5-byte secret gives 0..2 and 2..4.
      var half = (secret.Length + 1) / 2;
      var s1 = new byte[half];
      var s2 = new byte[half];
      Array.Copy(secret, 0, s1, 0, half);
      Array.Copy(secret, secret.Length - half, s2, 0, half);
      _md5 = new HashDeriveBytes(HashingAlgorithmId.MD5Tls, s1, a0);
      _sha1 = new HashDeriveBytes(HashingAlgorithmId.SHA1, s2, a0);
      break;
    default:
      throw new TlsException(AlertDescription.InternalError, "Unsupported algorithm.");
    }
  }

  /// <summary>
  /// Clears all cryptographic information. This method should be always called 
  /// when storage of cryptographic information is no longer needed.
  /// </summary>
  public void Clear()
  {
  }
}
#endregion

#region class Ssl3DeriveBytes
/// <summary>
/// Used for SSL 3.0 key calculation specified in SSL-3 RFC.
/// </summary>
internal class Ssl3DeriveBytes : DeriveBytes
{
  private readonly EnhancedMemoryStream2 _buffer = new EnhancedMemoryStream2();
  private readonly byte[] _seed;
  private readonly byte[] _secret;
  private readonly IHashTransform _md5;
  private readonly IHashTransform _sha1;
  private int _n;
  private readonly byte[] _tmp;

  /// <summary>
  /// Initializes a new instance of the <see cref="Ssl3DeriveBytes"/> class.
  /// </summary>
  /// <param name="secret">The secret key for derivation.</param>
  /// <param name="seed">The seed value for derivation.</param>
  public Ssl3DeriveBytes(byte[] secret, byte[] seed)
  {
    _secret = secret;
    _seed = seed;
    _md5 = new HashingAlgorithm(HashingAlgorithmId.MD5).CreateTransform();
    _sha1 = new HashingAlgorithm(HashingAlgorithmId.SHA1).CreateTransform();
    _tmp = new byte[26];
    Reset();
  }

  /// <summary>
  /// Resets derived bytes to the beginning of the derived bytes stream.
  /// </summary>
  public override void Reset()
  {
    _buffer.Clear();
    // _n counts rounds across calls. Together with the cleared buffer, this restarts the stream at
    // round "A".
    _n = 1;
  }

  /// <summary>
  /// Retrieves a pseudo-random key from the current instance.
  /// </summary>
  /// <param name="count">The number of pseudo-random key bytes to retrieve.</param>
  /// <returns>An array of bytes filled with pseudo-random key bytes. </returns>
  public override byte[] GetBytes(int count)
  {
    // Each round adds one 16-byte MD5 block: MD5(secret + SHA1(letters + secret + seed)).
    // GetBytes(20) runs two rounds and keeps 12 of the 32 bytes for the next call.
    while (_buffer.Length < count)
    {
      for (var i = 0; i < _n; i++)
      {
        // Round n hashes n copies of one letter: round 1 uses "A", round 2 "BB", round 3 "CCC".
        // Because _tmp holds 26 bytes, at most 26 rounds (26 * 16 = 416 bytes) can run between
        // resets.
        _tmp[i] = (byte)('A' + _n - 1);
      }

      _sha1.Reset();
      _sha1.Process(_tmp, 0, _n);
      _sha1.Process(_secret, 0, _secret.Length);
      _sha1.Process(_seed, 0, _seed.Length);

      _md5.Reset();
      _md5.Process(_secret, 0, _secret.Length);
      _md5.Process(_sha1.GetHash(), 0, 20);

      _buffer.Write(_md5.GetHash(), 0, 16);
      _n++;
    }

    var result = _buffer.GetBytes(0, count);
    // Dropping the returned bytes and keeping the rest makes consecutive calls read one continuous
    // stream. Without it, later calls would repeat earlier output.
    _buffer.RemoveFirst(count);
    return result;
  }

  /// <summary>
  /// Clears all cryptographic information. This method should be always called 
  /// when storage of cryptographic information is no longer needed.
  /// </summary>
  public void Clear()
  {
  }
}
#endregion

/// <summary>
/// SSL 3.0 MAC calculation.
/// </summary>
internal class Ssl3Mac : IHashTransform, IDisposable
{
  #region fields
  private IHashTransform _hash;
  private readonly HashingAlgorithmId _alg;
  private readonly byte[] _pad1;
  private readonly byte[] _pad2;
  private readonly Ssl3MacType _type;
  private byte[] KeyValue;
  #endregion

  public int HashSize { get; private set; }

  /// <summary>
  /// Initializes a new instance of the <see cref="Ssl3Mac"/> class using the
  /// specified type.
  /// </summary>
  /// <param name="alg">Specifies the hashing algorithm.</param>
  /// <param name="type">Specifies the type of encoding.</param>
  public Ssl3Mac(HashingAlgorithmId alg, Ssl3MacType type)
    : this(alg, null, type)
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="Ssl3Mac"/> class using the
  /// specified type.
  /// </summary>
  /// <param name="alg">Specifies the hashing algorithm.</param>
  /// <param name="rgbKey">The secret key.</param>
  /// <param name="type">Specifies the type of encoding.</param>
  public Ssl3Mac(HashingAlgorithmId alg, byte[] rgbKey, Ssl3MacType type)
  {
    int size;
    switch (alg)
    {
    case HashingAlgorithmId.SHA1:
      // These are the pad lengths for each hash; HashSize is in bits (160 for SHA-1, 128 for MD5).
      size = 40;
      HashSize = 160;
      break;
    
    case HashingAlgorithmId.MD5:
      size = 48;
      HashSize = 128;
      break;
    
    default:
      throw new ArgumentException("Unsupported algorithm.");
    }

    _alg = alg;
    _type = type;

    _pad1 = new byte[size];
    _pad2 = new byte[size];
    for (var i = 0; i < size; i++)
    {
      _pad1[i] = 0x36;
      _pad2[i] = 0x5c;
    }

    if (rgbKey == null)
    {
      // With no key given, a random 64-byte key is used.
      var prng = CryptoHelper.CreateRandomNumberGenerator();
      KeyValue = new byte[64];
      prng.GetBytes(KeyValue);
    }
    else
    {
      // The key is copied, so later changes to the caller's array do not alter the MAC.
      KeyValue = (byte[])rgbKey.Clone();
    }
  }

  // IHashTransform interface calls

  /// <summary>
  /// Resets transform.
  /// </summary>
  public void Reset()
  {
    // The next Process call creates a fresh transform and, for Read, feeds key and pad1 again.
    _hash = null;
  }

  /// <summary>
  /// Process data block.
  /// </summary>
  /// <param name="array">Input data.</param>
  /// <param name="ibStart">Offset within the array.</param>
  /// <param name="cbSize">Data size.</param>
  public void Process(byte[] array, int ibStart, int cbSize)
  {
    if (_hash == null)
    {
      _hash = new HashingAlgorithm(_alg).CreateTransform();
      // For Read, key and pad1 go into the inner hash before the first data block. Other types add
      // them in CalculateHash instead.
      if (_type == Ssl3MacType.Read)
      {
        _hash.Process(KeyValue, 0, KeyValue.Length);
        _hash.Process(_pad1, 0, _pad1.Length);
      }
    }

    _hash.Process(array, ibStart, cbSize);
  }

  /// <summary>
  /// Gets final result.
  /// </summary>
  public byte[] GetHash()
  {
    return CalculateHash(_hash);
  }


  /// <summary>
  /// Calculates the final MAC from the specified inner hash transform.
  /// </summary>
  public byte[] CalculateHash(IHashTransform inner)
  {
    // The same prefix is not fed twice: for Read, Process already did it when the transform was
    // created.
    if (_type != Ssl3MacType.Read)
    {
      inner.Process(KeyValue, 0, KeyValue.Length);
      inner.Process(_pad1, 0, _pad1.Length);
    }

    // The MAC is hash(key + pad2 + inner hash). The outer transform is local and disposed here,
    // while the inner one is left to its owner.
    var outer = new HashingAlgorithm(_alg).CreateTransform();
    outer.Process(KeyValue, 0, KeyValue.Length);
    outer.Process(_pad2, 0, _pad2.Length);

    var hash = inner.GetHash();
    outer.Process(hash, 0, hash.Length);
    hash = outer.GetHash();

    outer.Dispose();

    return hash;
  }

  // IDisposable interface calls

  /// <summary>
  /// Releases all resources.
  /// </summary>
  public void Dispose()
  {
    if (_hash != null)
    {
      _hash.Dispose();
    }
  }
}
}

namespace Rebex.IO
{
    using System;
    using System.IO;

    /// <summary>
    /// Memory stream with additional methods for reading and removing buffered data.
    /// </summary>
    internal class EnhancedMemoryStream2 : MemoryStream
    {
        #region construction
        /// <summary>
        /// Initializes a new instance of the <see cref="EnhancedMemoryStream2"/> class with an expandable capacity initialized to zero.
        /// </summary>
        public EnhancedMemoryStream2()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnhancedMemoryStream2"/> class with an expandable capacity initialized as specified.
        /// </summary>
        public EnhancedMemoryStream2(int capacity) : base(capacity)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets the byte at the specific offset.
        /// </summary>
        /// <param name="n">Offset to retrieve data from.</param>
        /// <returns>Data at the specified location.</returns>
        public byte this[int n] { get { return GetBuffer()[n]; }}
        #endregion

        #region methods
        /// <summary>
        /// Deletes the specified number of bytes at the beginning of the stream.
        /// </summary>
        /// <param name="n">Number of bytes to remove.</param>
        public void RemoveFirst(int n)
        {
            if (n < 0) throw new ArgumentException();
            if (n > this.Length) throw new ArgumentException();
            int remaining = (int) this.Length - n;
            // Nothing is left to shift, so only the length is reset.
            if (remaining == 0)
            {
                this.SetLength(0);
                return;
            }
            // GetBuffer works because both constructors here create an expandable stream whose
            // buffer is exposed. The buffer may be longer than Length; only the first Length bytes
            // are data.
            byte[] b = this.GetBuffer();
            // The source and destination ranges overlap; Array.Copy still moves them correctly.
            // With length 10 and n = 4, bytes 4..9 move to 0..5 and the length becomes 6.
            Array.Copy(b, n, b, 0, remaining);
            this.SetLength(remaining);
        }

        /// <summary>
        /// Gets the bytes at the specified position of the given length.
        /// </summary>
        /// <param name="offset">Position in stream to get bytes from.</param>
        /// <param name="count">Number of bytes to get.</param>
        /// <returns>Requested bytes.</returns>
        public byte[] GetBytes(int offset, int count)
        {
            // Only data within the current length can be read, not spare capacity of the buffer.
            if (offset + count > this.Length) throw new ArgumentException();
            byte[] from = this.GetBuffer();
            byte[] to = new byte[count];
            Array.Copy(from, offset, to, 0, count);
            return to;
        }

        /// <summary>
        /// Clears all data from the stream.
        /// </summary>
        public void Clear()
        {
            // The allocated capacity is kept for reuse.
            this.SetLength(0);
        }
        #endregion
    }
}
