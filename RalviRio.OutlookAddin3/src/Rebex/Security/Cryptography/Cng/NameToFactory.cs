/*
 * Picks a factory for a name by asking each candidate in order. Every candidate takes the name and
 * returns either a factory or null, and the first non-null one wins. Results are cached per name
 * through FuncUtils.Memoize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Utils.Functional;

// ReSharper disable once CheckNamespace
namespace Rebex.Security.Cryptography.Cng
{
	internal static class NameToFactory
	{
		public static NameToFactory<TFactoryObject> Create<TFactoryObject>(IEnumerable<Func<string, Func<string, TFactoryObject>>> factories)
		{
			return new NameToFactory<TFactoryObject>(factories);
		}
	}

	internal class NameToFactory<TFactoryObject>
	{
		private readonly IEnumerable<Func<string, Func<string, TFactoryObject>>> _factories;
		private readonly Func<string, Func<string, TFactoryObject>> _matchNameFunc;

		public NameToFactory(IEnumerable<Func<string, Func<string, TFactoryObject>>> factories)
		{
			if (factories == null)
				throw new ArgumentNullException("factories");

			// ToArray takes a snapshot, so later changes to the caller's collection do not affect
			// matching, and a lazy sequence is not re-run on each match.
			_factories = factories.ToArray();
			_matchNameFunc = innerMatch;
			_matchNameFunc = FuncUtils.Memoize(_matchNameFunc);
		}

		public Func<string, TFactoryObject> Match(string name)
		{
			return _matchNameFunc(name);
		}

		private Func<string, TFactoryObject> innerMatch(string name)
		{
			// Select is lazy, so candidates after the first match are never called. When none
			// matches, the result is a factory returning default(TFactoryObject) rather than null,
			// so callers can invoke it without checking.
			return _factories.Select(func => func(name))
				.FirstOrDefault(resultFunc => resultFunc != null)
				?? ((string _) => default(TFactoryObject));
		}
	}
}
