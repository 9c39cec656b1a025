/*
 * Keeps the recipients of an MsgMessage as property collections and builds them from a recipient
 * type, an address and a display name. The collection's Add overloads number each new recipient by
 * its position. The entity's constructor stores fixed recipient properties, then SetValues fills
 * the address-dependent ones, including a binary entry id made by GetEntryId. ParseEntryId reads
 * such an id back into its three strings. On the read side, SmtpAddress and DisplayName fall back
 * across several stored properties, and GetDisplayName joins the display names of one recipient
 * type.
 */
using System;
using System.Text;

namespace Rebex.OutlookMessages
{
	internal class RecipientEntityCollection : EntityCollection<RecipientEntity>
	{
		internal RecipientEntityCollection(MsgMessage owner) : base(owner)
		{
		}

		public RecipientEntity Add(RecipientType recipientType, string emailAddress, string displayName)
		{
			// Defaults the address type to "SMTP", which also makes SetValues fill
			// PrimarySmtpAddress.
			return Add(recipientType, emailAddress, displayName, "SMTP");
		}

		public RecipientEntity Add(RecipientType recipientType, string emailAddress, string displayName, string addressType)
		{
			// Items.Count is the zero-based position the new recipient takes, used as its RowId
			// and RecipientOrder; e.g. the third recipient added gets 2.
			return Add(new RecipientEntity(Owner, recipientType, addressType, emailAddress, displayName, Items.Count));
		}

		/// <summary>
		/// Reused by every GetDisplayName call and cleared at its start, so one call's text never
		/// carries into the next.
		/// </summary>
		StringBuilder _builder;
		/// <summary>
		/// Joins with "; " the non-empty display names of recipients of the given type, in
		/// collection order; e.g. To recipients "Ann", "" and "Bob" give "Ann; Bob", and no match
		/// gives "".
		/// </summary>
		internal string GetDisplayName(RecipientType recipientType)
		{
			if (_builder == null)
			{
				_builder = new StringBuilder();
			}
			else
			{
				_builder.Length = 0;
			}

			for (int i = 0; i < Items.Count; i++)
			{
				RecipientEntity r = Items[i];
				if (r.RecipientType == recipientType && r.DisplayName != null &&
					r.DisplayName.Length > 0)
				{
					if (_builder.Length > 0)
					{
						_builder.Append("; ");
					}
					_builder.Append(r.DisplayName);
				}
			}

			return _builder.ToString();
		}
	}

	internal class RecipientEntity
	{
		readonly PropertyEntityCollection _properties;

		internal RecipientEntity(PropertyEntityCollection properties)
		{
			_properties = properties;
			PropertyEntity recipType = _properties[Rebex.Mail.PropertyTag.RecipientType];
			if (recipType != null)
			{
				// Only the low byte of the stored value is taken as the type; if the property is
				// missing, the field keeps the enum's default value.
				_recipientType = (RecipientType)((int)recipType.Value & 0xFF);
			}
		}

		static readonly byte[] EntryIdHeader = new byte[]
		{
			0x00, 0x00, 0x00, 0x00, 0x81, 0x2B, 0x1F, 0xA4, 0xBE, 0xA3, 0x10, 0x19, 0x9D,
			0x6E, 0x00, 0xDD, 0x01, 0x0F, 0x54, 0x02, 0x00, 0x00, 0x01, 0x80
		};

		/// <summary>
		/// Layout is the fixed header, then the UTF-16 name, address type and address, each
		/// followed by two zero bytes that the new array already holds; e.g. "A", "SMTP", "a@b"
		/// give 24 + 2 + 8 + 6 + 6 = 46 bytes.
		/// </summary>
		internal static byte[] GetEntryId(string address, string addressType, string name)
		{
			byte[] nameData = Encoding.Unicode.GetBytes(name);
			byte[] addressTypeData = Encoding.Unicode.GetBytes(addressType);
			byte[] addressData = Encoding.Unicode.GetBytes(address);

			byte[] entryId = new byte[EntryIdHeader.Length + nameData.Length + addressTypeData.Length + addressData.Length + 6];
			int dest = 0;
			Array.Copy(EntryIdHeader, 0, entryId, dest, EntryIdHeader.Length);
			dest += EntryIdHeader.Length;

			Array.Copy(nameData, 0, entryId, dest, nameData.Length);
			dest += nameData.Length + 2;
			Array.Copy(addressTypeData, 0, entryId, dest, addressTypeData.Length);
			dest += addressTypeData.Length + 2;
			Array.Copy(addressData, 0, entryId, dest, addressData.Length);

			return entryId;
		}

		internal static void ParseEntryId(byte[] data, out string name, out string addressType, out string address)
		{
			// Skips the header and the final two-byte terminator, then splits on the null
			// separators; the 46-byte example decodes 20 bytes, "A\0SMTP\0a@b", into three parts.
			string[] parts = Encoding.Unicode.GetString(data, EntryIdHeader.Length, 
				data.Length - EntryIdHeader.Length - 2).Split(new char[] { '\0' });

			// Any other count, such as a name holding a null character, yields three nulls.
			if (parts.Length != 3)
			{
				name = addressType = address = null;
			}
			else
			{
				// order example: "User 1" / "SMTP" / "<mail>"
				name = parts[0];
				addressType = parts[1];
				address = parts[2];
			}
		}

		internal RecipientEntity(
			MsgMessage owner,
			RecipientType recipientType,
			string addressType,
			string emailAddress,
			string displayName,
			int recipNumber)
		{
			if (emailAddress == null)
				throw new ArgumentNullException("emailAddress", "Address cannot be null.");

			// Only To, Cc and Bcc are accepted.
			if (recipientType != RecipientType.To && recipientType != RecipientType.Cc && recipientType != RecipientType.Bcc)
				throw Messages.CreateArgumentOutOfRangeException("recipientType", recipientType, "Argument is out of range of valid values.");

			_recipientType = recipientType;
			_properties = new PropertyEntityCollection(owner);
			_properties.Add(Rebex.Mail.PropertyTag.ObjectType, 6); // MAPI_MAILUSER
			_properties.Add(Rebex.Mail.PropertyTag.RowId, recipNumber);
			_properties.Add(Rebex.Mail.PropertyTag.RecipientType, (int)recipientType);
			_properties.Add(Rebex.Mail.PropertyTag.RecipientOrder, recipNumber);
			_properties.Add(Rebex.Mail.PropertyTag.DisplayType, 0); // user
			_properties.Add(Rebex.Mail.PropertyTag.RecipientFlags, 1); // resolved

			SetValues(displayName, emailAddress, addressType);
		}

		/// <summary>
		/// Can be called again to replace the address-dependent values; the fixed properties set by
		/// the constructor stay as they are.
		/// </summary>
		internal void SetValues(string displayName, string address, string addressType)
		{
			_properties.SetValue(Rebex.Mail.PropertyTag.AddressType, addressType);

			// set smtp email only if this is an SMTP address
			string smtpAddress = string.Equals(addressType, "SMTP", StringComparison.OrdinalIgnoreCase) ? address : null;

			_properties.SetValue(Rebex.Mail.PropertyTag.PrimarySmtpAddress, smtpAddress);
			_properties.SetValue(Rebex.Mail.PropertyTag.EmailAddress, address);

			// Example: a null display name with address type "EX" gives "", while with "SMTP" it
			// gives the address.
			string name = displayName ?? smtpAddress ?? "";

			_properties.SetValue(Rebex.Mail.PropertyTag.DisplayName, name);
			_properties.SetValue(Rebex.Mail.PropertyTag.RecipientDisplayName, name);
			// Keeps the caller's value, null included, unlike the two names set above.
			_properties.SetValue(Rebex.Mail.PropertyTag.TransmittableDisplayName, displayName);

			// The entry id embeds the resolved name, not the raw displayName.
			byte[] entryId = GetEntryId(address, addressType, name);
			_properties.SetValue(Rebex.Mail.PropertyTag.EntryId, entryId);
			_properties.SetValue(Rebex.Mail.PropertyTag.RecipientEntryId, entryId);
		}

		public PropertyEntityCollection Properties { get { return _properties; } }

		readonly RecipientType _recipientType;
		public RecipientType RecipientType { get { return _recipientType; } }

		/// <summary>
		/// Returns the primary SMTP address, else the email address, taking either only if it is a
		/// string containing '@'; otherwise null.
		/// </summary>
		public string SmtpAddress
		{
			get
			{
				PropertyEntity e = _properties[Rebex.Mail.PropertyTag.PrimarySmtpAddress];
				if (e != null && MsgHelper.IsStringDataType(e.DataType) && ((string)e.Value).IndexOf('@') >= 0)
				{
					return (string)e.Value;
				}
				e = _properties[Rebex.Mail.PropertyTag.EmailAddress];
				if (e != null && MsgHelper.IsStringDataType(e.DataType) && ((string)e.Value).IndexOf('@') >= 0)
				{
					return (string)e.Value;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the first non-empty string among the transmittable, display and recipient
		/// display names, in that order, else null.
		/// </summary>
		public string DisplayName
		{
			get
			{
				PropertyEntity e = _properties[Rebex.Mail.PropertyTag.TransmittableDisplayName];
				if (e != null && MsgHelper.IsStringDataType(e.DataType) && ((string)e.Value).Length > 0)
				{
					return (string)e.Value;
				}
				e = _properties[Rebex.Mail.PropertyTag.DisplayName];
				if (e != null && MsgHelper.IsStringDataType(e.DataType) && ((string)e.Value).Length > 0)
				{
					return (string)e.Value;
				}
				e = _properties[Rebex.Mail.PropertyTag.RecipientDisplayName];
				if (e != null && MsgHelper.IsStringDataType(e.DataType) && ((string)e.Value).Length > 0)
				{
					return (string)e.Value;
				}
				return null;
			}
		}
	}
}
