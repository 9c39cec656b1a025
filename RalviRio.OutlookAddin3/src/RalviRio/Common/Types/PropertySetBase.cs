using System;
using System.Globalization;
using RalviRio.Common.Security;

namespace RalviRio.Common.Types
{
    /// <summary>
    /// A simple collection of key-value pairs. Multiple values associated with a certain key are not supported.
    /// </summary>
    public abstract partial class PropertySetBase : IPropertySetReader, IPropertySetWriter
    {
    	/// <summary>
    	/// String constant for "on".
    	/// </summary>
    	public static readonly string BooleanFormatTrue = @"on";
    	/// <summary>
    	/// String constant for "off".
    	/// </summary>
    	public static readonly string BooleanFormatFalse = @"off";
    	
    	/// <summary>
    	/// Gets or sets the value associated with a key.
    	/// </summary>
    	/// <param name="key">The key that identifies the property.</param>
    	/// <returns>The value associated with the key.</returns>
		public abstract string this[string key] { get; set; }
		
		/// <summary>
		/// Gets a boolean.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The boolean or null if the property does not exist.</returns>
    	public bool? GetBoolean(string key)
    	{
    		// Booleans are stored as "on" and "off"; any other stored text, including "true" or
    		// "1", reads back as null rather than throwing.
    		string value = this[key];
    		if (value == BooleanFormatTrue) {
    			return true;
    		} else if (value == BooleanFormatFalse) {
    			return false;
    		} else {
    			return null;
    		}
    	}
    	
    	/// <summary>
    	/// Gets a string.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The string or null if the property does not exist.</returns>
    	public string GetString(string key)
    	{
    		return this[key];
    	}
    	
    	/// <summary>
    	/// Gets a date/time value.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The date/time value or null of the property does not exist.</returns>
    	public DateTime? GetDateTime(string key)
    	{
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else {
    			// Only a missing key yields null; a stored value in the wrong format goes to the
    			// parser, which decides what happens.
    			return DateTimeFormatConversionUtilities.ParseInvariantDateTime(value);
    		}
    	}
    	
    	/// <summary>
    	/// Gets a time span value.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The time span or null if the property does not exist.</returns>
    	public TimeSpan? GetTimeSpan(string key)
    	{
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else {
    			// "c" is the constant format that SetTimeSpan writes, such as "1.02:03:04", so
    			// only values written that way parse; anything else throws FormatException.
    			return TimeSpan.ParseExact(value, "c", CultureInfo.InvariantCulture);
    		}
    	}
    	
    	/// <summary>
    	/// Gets a signed 32-bit integer.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The number or null if the property does not exist.</returns>
    	public int? GetInt32(string key)
    	{
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else {
    			// Parsing is invariant to match SetInt64, which is also where Int32 values are
    			// written; a stored value outside the Int32 range throws OverflowException instead
    			// of being truncated.
    			return Int32.Parse(value, CultureInfo.InvariantCulture);
    		}
    	}
    	
    	/// <summary>
    	/// Gets a signed 64-bit integer.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The number or null if the property does not exist.</returns>
    	public long? GetInt64(string key)
    	{
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else {
    			return Int64.Parse(value, CultureInfo.InvariantCulture);
    		}
    	}
    	
    	/// <summary>
    	/// Gets a protected string.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The string after decryption or null if the property does not exist or if decryption failed.</returns>
    	public string GetProtectedString(string key)
    	{
    		// Three cases: the current prefix means an encrypted value, the old prefix means a
    		// value protected the legacy way, and anything else is returned as stored plain text.
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else if (value.StartsWith(ProtectedStringPrefix, StringComparison.Ordinal)) {
    			try {
    				// The salt includes the key, so a ciphertext copied to another key fails to
    				// decrypt here and the method returns null rather than throwing.
    				return StringSecurity.Decrypt(value.Substring(ProtectedStringPrefix.Length), GetCommonProtectedStringSalt(key));
    			} catch {
    				return null;
    			}
    		} else if (value.StartsWith(OldProtectedStringPrefix, StringComparison.Ordinal)) {
    			try {
    				// Legacy values are bound to the scope plus the key, so they only unprotect
    				// under the key they were written with.
    				string protectedValue = StringSecurity.UnprotectData(value.Substring(OldProtectedStringPrefix.Length), OldProtectedStringScope + key);
    				// The magic prefix is checked to confirm that unprotecting produced real data;
    				// without it the result is treated as a failure and null is returned.
    				if (!protectedValue.StartsWith(OldProtectedStringMagic, StringComparison.Ordinal)) {
    					return null;
    				}
    				return protectedValue.Substring(OldProtectedStringMagic.Length);
    			} catch {
    				return null;
    			}
    		} else {
    			return value;
    		}
    	}
    	
    	/// <summary>
    	/// Gets a nested property set.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The property set or null if the property does not exist.</returns>
    	public PropertySet GetPropertySet(string key)
    	{
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else {
    			return PropertySet.Parse(value);
    		}
    	}
    	
    	/// <summary>
    	/// Gets a byte array.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The byte array after decoding the base64-encoded value stored in this property set. Null if the property does not exist.</returns>
    	public byte[] GetByteArray(string key)
    	{
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else {
    			// Invalid base64 throws FormatException; only a missing key returns null.
    			return Convert.FromBase64String(value);
    		}
    	}
    	
    	/// <summary>
    	/// Gets a string array.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <returns>The string array or null if the property does not exist.</returns>
    	public string[] GetStringArray(string key)
    	{
    		string value = this[key];
    		if (value == null) {
    			return null;
    		} else {
    			// This is the read side of SetStringArray and must use the same ',' separator.
    			return ValueFormatConversionUtilities.DecodeStringArray(value, ',');
    		}
    	}
    	
    	/// <summary>
    	/// Sets a string.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <param name="stringValue">The string.</param>
		public void SetString(string key, string stringValue)
		{
			this[key] = stringValue;
		}
		
		/// <summary>
		/// Sets a boolean.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="booleanValue">The boolean.</param>
    	public void SetBoolean(string key, bool? booleanValue)
    	{
    		// In every setter, a null value writes null, which removes the key in PropertySet, so
    		// reading it back gives null.
    		if (booleanValue != null) {
    			if (booleanValue.Value) {
    				this[key] = BooleanFormatTrue;
    			} else {
    				this[key] = BooleanFormatFalse;
    			}
    		} else {
    			this[key] = null;
    		}
    	}
    	
    	/// <summary>
    	/// Sets a 32-bit or 64-bit signed integer. Use this method to set (e.g.) UInt64 values by casting them to Int64.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <param name="int64Value">The integer.</param>
		public void SetInt64(string key, long? int64Value)
    	{
    		if (int64Value != null) {
    			// Unsigned values cast to Int64 are stored as negative numbers; the caller must
    			// cast back to get the original value.
    			this[key] = int64Value.Value.ToString(CultureInfo.InvariantCulture);
    		} else {
    			this[key] = null;
    		}
    	}
    	
    	/// <summary>
    	/// Sets a date/time value.
    	/// </summary>
    	/// <param name="key">The key.</param>
    	/// <param name="dateTimeValue">The date/time value.</param>
		public void SetDateTime(string key, DateTime? dateTimeValue)
		{
			if (dateTimeValue != null) {
				this[key] = DateTimeFormatConversionUtilities.FormatInvariantDateTime(dateTimeValue.Value);
			} else {
				this[key] = null;
			}
		}
		
		/// <summary>
		/// Sets a time span value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="timeSpanValue">The time span.</param>
		public void SetTimeSpan(string key, TimeSpan? timeSpanValue)
		{
			if (timeSpanValue != null) {
				this[key] = timeSpanValue.Value.ToString("c", CultureInfo.InvariantCulture);
			} else {
				this[key] = null;
			}
		}
		
		/// <summary>
		/// Sets a nested property set.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="propertySet">The property set.</param>
		public void SetPropertySet(string key, PropertySet propertySet)
		{
			if (propertySet != null) {
				// The nested set is stored as its text form, so it becomes a multi-line value that
				// Parse splits with indentation.
				this[key] = propertySet.Serialize();
			} else {
				this[key] = null;
			}
		}
		
		/// <summary>
		/// Sets a byte array.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="byteArray">The byte array.</param>
		public void SetByteArray(string key, byte[] byteArray)
		{
			if (byteArray != null) {
				SetString(key, Convert.ToBase64String(byteArray));
			} else {
				this[key] = null;
			}
		}
		
		/// <summary>
		/// Sets a string array.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="stringArray">The string array.</param>
		public void SetStringArray(string key, string[] stringArray)
		{
			if (stringArray != null) {
				SetString(key, ValueFormatConversionUtilities.EncodeStringArray(stringArray, ',', true));
			} else {
				this[key] = null;
			}
		}
		
		/// <summary>
		/// Sets a protected string.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="stringValue">The string.</param>
		public void SetProtectedString(string key, string stringValue)
		{
			if (stringValue != null) {
				// Writes always use the current prefix and salt, so a legacy value is upgraded to
				// the new format the next time it is set.
				this[key] = ProtectedStringPrefix + StringSecurity.Encrypt(stringValue, GetCommonProtectedStringSalt(key));
			} else {
				this[key] = null;
			}
		}
    	
		private static string GetCommonProtectedStringSalt(string key)
		{
			// The salt depends on the key, which ties each ciphertext to its key; renaming a key
			// makes its existing value unreadable.
			return ProtectedStringEntropy.Prefix() + key + Convert.ToBase64String(KeyManagement.ProtectedStringSaltRawData);
		}
    }
}
