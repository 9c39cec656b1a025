using System;
using System.Reflection;

namespace Rebex.Security.Authentication
{
	// NtlmV3Authentication - uses NTLM version 3 that is mandatory for NTLMSSP 
	internal class NtlmAuthenticationV3 : NtlmAuthentication
	{
		object _messageObj;

		public NtlmAuthenticationV3(string userName, string userDomain, string password, Type flagsType, Type type1MessageType, Type type2MessageType, Type type3MessageType)
			: base(userName, userDomain, password, flagsType, type1MessageType, type2MessageType, type3MessageType)
		{
		}

		/// <summary>
		/// The first call builds a type 1 message. A call made while a type 1 is current turns the
		/// challenge into a type 3 response. Later calls either restart with a type 1 on an empty
		/// challenge or resend the current message.
		/// </summary>
		protected override byte[] GetNextMessageInner(byte[] challenge, out bool complete)
		{
			if (_messageObj == null) //we are calling this function the first time 
			{
				// All NTLMv2 clients in NTLM authentication level 2 send the null domain name to the server. If we create the NTLM Type 1 message 
				// with TargetNameSupplied flag on and a null domain name, the NTLM challenge (type 2 message) target information field will contain the server (not domain) name;
				// it will be used in inner structure of the NTLM response (type 3 message). 
				// We create type 1 message without reguest for target name and after that we fill it with user domain ourself.
				_messageObj = CreateInstance(Type1MessageType);
				SetMessageProperty(_messageObj, "Domain", this.UserDomain);
				int flags = (int)GetMessagePropertyValue(_messageObj, "Flags");
				// Adds NegotiateNtlm2Key to the default flags. The field is static, so the
				// GetValue argument is ignored.
				FieldInfo negotiateNtlm2Key = FlagsType.GetField("NegotiateNtlm2Key");
				flags |= (int)negotiateNtlm2Key.GetValue(FlagsType);
				// The Flags property is typed with the enum, so the combined int must be boxed as
				// that enum type.
				Object newFlags = Enum.ToObject(FlagsType, flags);
				SetMessageProperty(_messageObj, "Flags", newFlags);
				complete = false;
			}

			// the first NTLM message has already been created, so now we must determine what type
			// of message to create; either type 1 again, or type3
			else if ((int)GetMessagePropertyValue(_messageObj, "Type") == 1)
			{
				// A type 3 response can only be built from a server challenge.
				if (challenge == null)
				{
					throw new InvalidOperationException("Missing challenge.");
				}

				// The parsed challenge is passed straight into the type 3 constructor.
				_messageObj = CreateInstance(Type2MessageType, new object[] { challenge });
				// domain name and flags haven't been deleted from the message object, so I can create the response (type 3) message immediately
				_messageObj = CreateInstance(Type3MessageType, new object[] { _messageObj });
				SetMessageProperty(_messageObj, "Username", UserName);
				SetMessageProperty(_messageObj, "Password", Password);
				SetMessageProperty(_messageObj, "Domain", UserDomain);
				complete = true;
			}
			// empty message
			else if (challenge == null || challenge.Length == 0)
			{
				_messageObj = CreateInstance(Type1MessageType);
				SetMessageProperty(_messageObj, "Domain", this.UserDomain);
				complete = false;
			}
			// fail
			else
			{
				// Leaves the current message unchanged, so its bytes are returned again.
				complete = true;
			}

			// Serializes whichever message is current. Every message type must expose a public
			// parameterless GetBytes.
			return (byte[])_messageObj.GetType().GetMethod("GetBytes").Invoke(_messageObj, null);
		}
	}
}
