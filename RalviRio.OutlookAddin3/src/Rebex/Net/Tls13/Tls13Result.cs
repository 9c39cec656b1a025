/*
 * Holds either a value or a Tls13Error, so TLS 1.3 code can return failures instead of throwing
 * them. The _hasError flag decides which case applies; Value and Error throw
 * InvalidOperationException when read on the wrong case, while Match calls exactly one of two
 * callbacks. Implicit conversions let code return a bare value, a Tls13Error or an Either where a
 * result is expected, and turn a result back into an Either.
 */
using System;
using System.Collections.Generic;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Tells the debugger to step over this type's members rather than into them.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
  internal struct Tls13Result<TValue> : IEquatable<Tls13Result<TValue>>
	{
		[ReadOnlyField]
		private readonly TValue _value;
		[ReadOnlyField]
		private readonly Tls13Error _error;
		[ReadOnlyField]
		private readonly bool _hasError;

	  /// <summary>
	  /// A null error is rejected, so every error result holds a real Tls13Error.
	  /// </summary>
	  public Tls13Result(Tls13Error error)
			: this()
		{
			if (error == null) { throw new ArgumentNullException("error"); }
			_error = error;
			_hasError = true;
		}

		/// <summary>
		/// Any value is accepted, including null; default(Tls13Result&lt;TValue&gt;) also counts as
		/// a value result holding default(TValue), because _hasError is false.
		/// </summary>
		public Tls13Result(TValue value)
			: this()
		{
			_value = value;
		}

		public TValue Value
		{
			get
			{
				if (!HasValue) { throw new InvalidOperationException("Tls13Result does not have value."); }
				return _value;
			}
		}

	  public Tls13Error Error
		{
			get
			{
				if (!HasError) { throw new InvalidOperationException("Tls13Result does not have error."); }
				return _error;
			}
		}

		public bool HasError
		{
			get { return _hasError; }
		}

		public bool HasValue
		{
			get { return !_hasError; }
		}

    public TR Match<TR>(Func<Tls13Error, TR> errorFunc, Func<TValue, TR> valueFunc)
    {
      if (errorFunc == null) { throw new ArgumentNullException("errorFunc"); }
      if (valueFunc == null) { throw new ArgumentNullException("valueFunc"); }
      // Only one callback runs; for a value result, errorFunc is never called.
      if (!HasError) { return valueFunc(Value); }
      return errorFunc(Error);
    }

    public void Match(Action<Tls13Error> errorAction, Action<TValue> valueAction)
    {
      if (errorAction == null) { throw new ArgumentNullException("errorAction"); }
      if (valueAction == null) { throw new ArgumentNullException("valueAction"); }
      Match(errorAction.ToFunc(), valueAction.ToFunc());
    }

		public static implicit operator Tls13Result<TValue>(Tls13Error error)
		{
			return new Tls13Result<TValue>(error);
		}

		public static implicit operator Tls13Result<TValue>(TValue result)
		{
			return new Tls13Result<TValue>(result);
		}

    /// <summary>
    /// A null Either throws; a right side goes through the implicit value conversion above.
    /// </summary>
    public static implicit operator Tls13Result<TValue>(Either<Tls13Error, TValue> either)
    {
      if (either == null) { throw new ArgumentNullException("either"); }
      return either.Match(
        left => new Tls13Result<TValue>(left),
        right => (Tls13Result<TValue>)right);
    }

    public static implicit operator Either<Tls13Error, TValue>(Tls13Result<TValue> tls13Result)
    {
      return tls13Result.Match<Either<Tls13Error, TValue>>(
        error => new Either<Tls13Error, TValue>(error),
        value => value);
    }

		public override bool Equals(object obj)
		{
			if (obj == null) { return false; }
			if (obj.GetType() != GetType()) { return false; }
			return Equals((Tls13Result<TValue>)obj);
		}

		/// <summary>
		/// When other holds an error, only the errors are compared. When other holds a value, only
		/// the values are compared, and an error result never equals a value result.
		/// </summary>
		public bool Equals(Tls13Result<TValue> other)
		{
			if (_hasError != other._hasError) { return false; }
			if (!other.HasValue)
			{
				return Equals(_error, other._error);
			}

			return EqualityComparer<TValue>.Default.Equals(_value, other._value);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// In an error result _value is default(TValue); for a reference type the comparer
				// hashes null as 0, so the hash is 0 * 397 XOR the error's hash, which equals the
				// error's hash.
				return EqualityComparer<TValue>.Default.GetHashCode(_value) * 397 ^ (_error != null ? _error.GetHashCode() : 0);
			}
		}

		public static bool operator ==(Tls13Result<TValue> left, Tls13Result<TValue> right)
		{
			// The static object.Equals boxes both structs and calls the Equals(object) override,
			// which checks the exact type and then compares the cases.
			return Equals(left, right);
		}

		public static bool operator !=(Tls13Result<TValue> left, Tls13Result<TValue> right)
		{
			return !Equals(left, right);
		}

		public override string ToString()
		{
			return this.Match(
				error => string.Format("Error - {0}", error),
				result => string.Format("Value - {0}", result));
		}
  }
}
