/*
 * Wraps the prompts of one authentication request as a read-only list built from parallel prompt
 * and echo arrays, one item per index, and later returns the answers as strings in the same order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Rebex.Net
{
	/// <summary>
	/// Represents collection of information requested for authentication purposes.
	/// </summary>
	/// <threadsafety instance="false"/>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshAuthenticationRequestItemCollection : ReadOnlyCollection<SshAuthenticationRequestItem>
	{
		internal SshAuthenticationRequestItemCollection() : base(new List<SshAuthenticationRequestItem>())
		{
		}

		internal SshAuthenticationRequestItemCollection(string[] prompt, bool[] echo) : this()
		{
			if (prompt == null)
			{
				throw new ArgumentNullException("prompt", "Collection cannot be null.");
			}
			if (echo == null)
			{
				throw new ArgumentNullException("echo", "Collection cannot be null.");
			}
			// Each prompt needs its own echo flag, so arrays of different lengths are refused
			// before any item is built.
			if (prompt.Length != echo.Length)
			{
				throw new ArgumentException("Prompt and echo arrays must be of same size.");
			}

			for (int i = 0; i < prompt.Length; i++)
			{
				// Secrecy is the inverse of echo: echo[i] false gives an item with IsSecret true.
				Add(new SshAuthenticationRequestItem(prompt[i], !echo[i]));
			}
		}

		internal void Add(SshAuthenticationRequestItem item)
		{
			// Items is the list given to the base constructor, so adding here goes past the
			// read-only wrapper.
			this.Items.Add(item);
		}

		internal string[] GetResponses()
		{
			string[] response = new string[base.Count];

			for (int i = 0; i < base.Count; i++)
			{
				// A prompt left unanswered is returned as an empty string, so the result never
				// holds null.
				if (base[i].Response == null)
				{
					response[i] = String.Empty;
				}
				else
				{
					response[i] = base[i].Response;
				}
			}

			return response;
		}
	}
}
