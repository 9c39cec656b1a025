using System;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a single request for field (in form of question) to be passed to server.
	/// </summary>
	/// <remarks>
	/// You have to fill <see cref="P:Rebex.Net.SshAuthenticationRequestItem.Response"/> before you'll return from
	/// the call of <see cref="E:Rebex.Net.SshClient.AuthenticationRequest"/> event.
	/// Users don't have to create instances of this class; only properties
	/// and methods listed here are relevant.
	/// </remarks>
	/// <threadsafety instance="false"/>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshAuthenticationRequestItem
	{
		private string _prompt;
		/// <summary>
		/// Null until a handler sets it; GetResponses sends a null response as an empty string.
		/// </summary>
		private string _response;
		/// <summary>
		/// Set from the negated echo flag, so a prompt the server asks not to echo is treated as
		/// secret.
		/// </summary>
		private bool _isSecret;

		internal SshAuthenticationRequestItem(string prompt, bool isSecret)
		{
			_prompt = prompt;
			_isSecret = isSecret;
		}

		/// <summary>
		/// Gets a message that describes the information that
		/// the user is supposed to enter (such as "Login" or "Password").
		/// </summary>
		public string Prompt
		{
			get { return _prompt; }
		}

		/// <summary>
		/// Gets or sets a response to authentication request.
		/// </summary>
		/// <value></value>
		public string Response
		{
			get { return _response; }
			set { _response = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the response to request is a secret information like password or passphrase.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <see langword="true"/> if the reply is secret (a password), otherwise <see langword="false"/>
		/// </returns>
		public bool IsSecret
		{
			get { return _isSecret; }
		}
	}
}
