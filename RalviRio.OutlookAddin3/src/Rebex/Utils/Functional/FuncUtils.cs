using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rebex.Tasks;

namespace Rebex.Utils.Functional
{
	/// <summary>
	/// The debugger steps over these helpers and into the delegates they invoke.
	/// </summary>
	[DebuggerStepThrough]
	internal static class FuncUtils
	{
		/// <summary>
		/// Used as "dummy" return value for Func{TR} of void actions (converted to Func{TR}).
		/// Don't create another object.
		/// </summary>
		public static readonly object DUMMY_FUNC_OBJECT = new object();

		/// <summary>
		/// Simple cache – caches the "last" return result of firstFunc
		/// </summary>
		/// <typeparam name="T">Type of the result to be cached</typeparam>
		/// <param name="originalFunction">the "input" function</param>
		/// <returns>Newly created function with caching paramater (first cache result)</returns>
		public static Func<T> Memoize<T>(this Func<T> originalFunction)
		{
			if (originalFunction == null)
			{
				throw new ArgumentNullException(nameof(originalFunction));
			}

			// The captured state belongs to this one returned function; each Memoize call starts
			// with an empty cache.
			var hasResult = false;
			T retVal = default(T);

			return () =>
			{
				if (hasResult)
				{
					return retVal;
				}

				// If originalFunction throws, hasResult stays false and the next call tries again.
				// A null or default result is cached like any other value.
				T tempRetVal = originalFunction();
				// retVal is assigned before hasResult is set, so a call that sees hasResult as
				// true reads the stored value.
				retVal = tempRetVal;
				hasResult = true;
				return tempRetVal;
			};
		}

		/// <summary>
		/// A "proper" cache, each function argument(s) will be distinct entry in cache.
		/// </summary>
		/// <typeparam name="TR">Function result type</typeparam>
		/// <typeparam name="TA1">First argument type</typeparam>
		/// <param name="originalFunction">the "original" function</param>
		/// <returns>Cached version of originalFunction, results cached per each argument set</returns>
		public static Func<TA1, TR> Memoize<TR, TA1>(this Func<TA1, TR> originalFunction)
		{
			// One cache is created per Memoize call and shared by every call of the returned
			// function. ConcurrentDictionary rejects a null key, so calling the result with a null
			// reference argument throws.
			var retValues = new ConcurrentDictionary<TA1, TR>();

			return a1 =>
				{
					TR retVal;
					if (retValues.TryGetValue(a1, out retVal))
					{
						return retVal;
					}

					// Two threads that miss the cache at the same time may both run
					// originalFunction for the same argument.
					TR tempRetVal = originalFunction(a1);

					// GetOrAdd keeps whichever value was stored first, so every caller gets the
					// same cached instance even if originalFunction ran more than once.
					retVal = retValues.GetOrAdd(a1, tempRetVal);
					return retVal;
				};
		}

		/// <summary>
		/// Composes two "pseudo-closures"/lambdas (Func&lt;TR&gt;) in a way: 
		///   firstFunc is called, if it returns not-null object, this result is used, 
		///   otherwise othersFuncs are successively called as fallbacks for "null" results returned by firstFunc
		/// so the common csharp idiom for "waterfall" approach:
		///   TR result = func1() ?? func2() ?? func3() ?? func4() ...
		/// is written 
		///   func1.ComposeFirstNotNullResultFunc(func2, func3, func4, ...)();       //or .Invoke() instead of ()
		/// or as
		///   func1.ComposeFirstNotNullResultFunc(new[]{func2, func3, func4, ...})();
		/// </summary>
		/// <typeparam name="TR">Function result type</typeparam>
		/// <param name="firstFunc">First "pseudo-closure" to be called</param>
		/// <param name="otherFuncs">"Pseudo-closures" called as fallback if firstFunc returned null</param>
		/// <returns>Newly created "temporal composed" pseudo-closure</returns>
		public static Func<TR> ComposeFirstNotNullResultFunc<TR>(this Func<TR> firstFunc, IEnumerable<Func<TR>> otherFuncs) where TR : class
		{
			if (firstFunc == null)
			{
				throw new ArgumentNullException(nameof(firstFunc));
			}
			if (otherFuncs == null)
			{
				throw new ArgumentNullException(nameof(otherFuncs));
			}

			return () =>
			{
				TR tempRetVal = firstFunc();
				if (tempRetVal == null)
				{
					// otherFuncs is materialised on every invocation. A lazy sequence, such as the
					// Select in the single-argument overload, is therefore re-evaluated each time,
					// and only up to the first non-null result.
					tempRetVal = getFirstNotNullResult(otherFuncs.ToArray());
				}
				return tempRetVal;
			};
		}

		/// <summary>
		/// Shortcut for .params allowing syntax
		/// </summary>
		public static Func<TR> ComposeFirstNotNullResultFunc<TR>(this Func<TR> firstFunc, params Func<TR>[] otherFuncs)
			where TR : class
		{
			if (firstFunc == null)
			{
				throw new ArgumentNullException(nameof(firstFunc));
			}
			if (otherFuncs == null)
			{
				throw new ArgumentNullException(nameof(otherFuncs));
			}

			bool hasOtherFuncs = otherFuncs.Length > 0;
			return () =>
			{
				var retVal = firstFunc();
				if (retVal == null)
				{
					// With no fallbacks, the result is the null returned by firstFunc.
					if (!hasOtherFuncs)
					{
						return null;
					}

					// The first fallback becomes the new head and the rest are passed to the
					// IEnumerable overload. Example: for f1, f2, f3 with f1 returning null, this
					// evaluates f2() ?? f3().
					retVal = ComposeFirstNotNullResultFunc(otherFuncs[0], otherFuncs.Skip(1))();
				}
				return retVal;
			};
		}

		/// <summary>
		/// <para>"Composes" funcs of signature Func{A_arg_1, TR} allowing write<para/>
		/// <b>var composedRetVal = original_func1.composeFirstNotNullResultFunc(original_func2, original_func3)(a)</b><para/>
		/// instead of:<para/>
		/// <b>var retVal = original_func1(a) ?? original_func2(a) ?? original_func3(a)</b>
		/// </para>
		/// In fact, this is similar (and uses) extension method ComposeFirstNotNullResultFunc allowing to apply function arguments 
		/// LAZILY, in a way used original_func1 is not executed is a is null or not supported etc. - "type safe" lazy evaluation
		/// </summary>
		public static Func<TA1, TR> ComposeFirstNotNullResultFunc<TA1, TR>(
			this Func<TA1, TR> firstFunc, params Func<TA1, TR>[] otherFuncs
		) where TR : class
		{
			if (firstFunc == null)
			{
				throw new ArgumentNullException(nameof(firstFunc));
			}
			if (otherFuncs == null)
			{
				throw new ArgumentNullException(nameof(otherFuncs));
			}

			return (a1) =>
			{
				// Each function is bound to a1 but not called yet, so later functions run only
				// when every earlier one returned null.
				var retVal =
					ComposeFirstNotNullResultFunc(firstFunc.ApplyLazily(a1), otherFuncs.Select(func => (func.ApplyLazily(a1))))
						();
				return retVal;
			};
		}

		/// <summary>
		/// Creates Func objects with captured argument which will be applied in one step later.
		/// </summary>
		public static Func<TR> ApplyLazily<TA1, TR>(this Func<TA1, TR> originalFunc, TA1 arg)
		{
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}

			// arg is captured when ApplyLazily is called, and originalFunc runs only when the
			// returned function is invoked.
			return () => originalFunc(arg);
		}

		/// <summary>
		/// Converts void "action" to Func&lt;Unit&gt;, useful for "generic action execution" like ExceptionGuard etc.
		/// </summary>
		/// <param name="action">Original void action to be converted to Func&lt;Unit&gt;</param>
		/// <returns>Func version of the original void Action</returns>
		public static Func<Unit> ToFunc(this Action action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			return () =>
					{
						action();
						// Unit.Default is returned so that a void action fits the Func-based
						// guards.
						return Unit.Default;
					};
		}

		/// <summary>
		/// Converts Action{T} void action to Func{T}, useful for "generic action execution" like ExceptionGuard etc.
		/// </summary>
		/// <typeparam name="TA">action parameter type</typeparam>
		/// <param name="action">original void action with one parameter</param>
		/// <returns>Func version of the original void Action</returns>
		public static Func<TA, Unit> ToFunc<TA>(this Action<TA> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			return a1 =>
					{
						action(a1);
						return Unit.Default;
					};
		}

		/// <summary>
		/// F{A->B} * F{B->C} => F{A->C}.
		/// If you have pseudo-closure Func{TA, TB} object/function which converting from dataset for first database 
		/// and want to convert these datasets to different database (or vice versa)
		/// you can compose your second "transformation" (or vice versa called source transformation) 
		/// and process only the composed transformation instead of calling both transformations one after another.
		/// </summary>
		/// <typeparam name="TA">Func argument type</typeparam>
		/// <typeparam name="TB">Func intermediate/return type</typeparam>
		/// <typeparam name="TC">Func composed return type</typeparam>
		/// <param name="firstFunc">First/"left function"</param>
		/// <param name="secondFunc">Second/"right function"</param>
		/// <returns>Compose function object</returns>
		/// <remarks>
		/// There is not a need to use full-qualified names (and extension indentifiers) because composed Func object is ordinal Func,
		/// but extension versions are more explicit in expected and expressed semantics (and forbid accidental syntax errors)
		/// </remarks>
		public static Func<TA, TC> Compose<TA, TB, TC>(this Func<TA, TB> firstFunc, Func<TB, TC> secondFunc)
		{
			if (firstFunc == null)
			{
				throw new ArgumentNullException(nameof(firstFunc));
			}
			if (secondFunc == null)
			{
				throw new ArgumentNullException(nameof(secondFunc));
			}

			// firstFunc runs first and its output feeds secondFunc. An exception from either
			// function propagates.
			return a => secondFunc(firstFunc(a));
		}

		/// <summary>
		/// Applies the argument to a lambda/Func with Func{TA1, TR} signature and returns its result.
		/// </summary>
		public static TR Apply<TA1, TR>(this Func<TA1, TR> func, TA1 a1)
		{
			if (func == null)
			{
				throw new ArgumentNullException(nameof(func));
			}

			return func(a1);
		}

		/// <summary>
		/// Partially apply first argument to Func&lt;TA1, TA2, TR&gt; object and create an object with Func&lt;TA2, TR&gt; 
		/// signature which can be consumed by consumers "eating" Func&lt;TA1, TR&gt; methods for example ConvertAll etc.
		/// </summary>
		/// <typeparam name="TA1">Func first argument type</typeparam>
		/// <typeparam name="TA2">Func second argument type</typeparam>
		/// <typeparam name="TR">Func result/return type</typeparam>
		/// <param name="func">Func object to be applied</param>
		/// <param name="a1">First argument of TA1 type</param>
		/// <returns>Func with signature Func&lt;TA2, TR&gt; – first function arg applied (only TA2 is "open")</returns>
		public static Func<TA2, TR> Apply<TA1, TA2, TR>(this Func<TA1, TA2, TR> func, TA1 a1)
		{
			if (func == null)
			{
				throw new ArgumentNullException(nameof(func));
			}

			// a1 is fixed when Apply is called, and each later call supplies only a2.
			return (a2) => func(a1, a2);
		}

		/// <summary>
		/// Partially apply first argument to a Func with three arguments.
		/// </summary>
		public static Func<TA2, TA3, TR> Apply<TA1, TA2, TA3, TR>(this Func<TA1, TA2, TA3, TR> func, TA1 a1)
		{
			if (func == null)
			{
				throw new ArgumentNullException(nameof(func));
			}

			return (a2, a3) => func(a1, a2, a3);
		}

		/// <summary>
		/// Partially apply first argument to a Func with four arguments.
		/// </summary>
		public static Func<TA2, TA3, TA4, TR> Apply<TA1, TA2, TA3, TA4, TR>(this Func<TA1, TA2, TA3, TA4, TR> func, TA1 a1)
		{
			if (func == null)
			{
				throw new ArgumentNullException(nameof(func));
			}

			return (a2, a3, a4) => func(a1, a2, a3, a4);
		}

		/// <summary>
		/// Partially apply first argument to a Func with five arguments.
		/// </summary>
		public static Func<TA2, TA3, TA4, TA5, TR> Apply<TA1, TA2, TA3, TA4, TA5, TR>(
			this Func<TA1, TA2, TA3, TA4, TA5, TR> func,
			TA1 a1)
		{
			if (func == null)
			{
				throw new ArgumentNullException(nameof(func));
			}

			return (a2, a3, a4, a5) => func(a1, a2, a3, a4, a5);
		}

		/// <summary>
		/// Composes two conditions (lambda/Funcs) by "And" condition 
		/// (which means next condition is executed only if originalCondition returns true result)
		/// </summary>
		/// <param name="originalCondition">First/original condition</param>
		/// <param name="nextCondition">Condition added via "And" (common C# <code>&amp;&amp;</code> operator statement)</param>
		/// <returns>Composed/combined condition</returns>
		public static Func<bool> And(this Func<bool> originalCondition, Func<bool> nextCondition)
		{
			if (originalCondition == null)
			{
				throw new ArgumentNullException(nameof(originalCondition));
			}
			if (nextCondition == null)
			{
				throw new ArgumentNullException(nameof(nextCondition));
			}

			// The && operator short-circuits, so nextCondition is evaluated only when
			// originalCondition returns true.
			return () => originalCondition() && nextCondition();
		}

		/// <summary>
		/// Composes two conditions (lambda/Funcs) by "And" condition 
		/// (which means next condition is executed only if originalCondition returns true result)
		/// </summary>
		/// <typeparam name="TA1">Function argument (serves only for "deducing" purposes)</typeparam>
		/// <param name="originalCondition">First/original condition</param>
		/// <param name="nextCondition">Condition added via "And" (common C# <code>&amp;&amp;</code> operator statement)</param>
		public static Func<TA1, bool> And<TA1>(this Func<TA1, bool> originalCondition, Func<TA1, bool> nextCondition)
		{
			if (originalCondition == null)
			{
				throw new ArgumentNullException(nameof(originalCondition));
			}
			if (nextCondition == null)
			{
				throw new ArgumentNullException(nameof(nextCondition));
			}

			// The same argument is passed to both conditions, and the second one runs only if the
			// first returns true.
			return (a1) => originalCondition(a1) && nextCondition(a1);
		}

		/// <summary>
		/// Composes two conditions (lambda/Funcs) by "Or" condition 
		/// (which means next condition is executed only if originalCondition returns false result)
		/// </summary>
		/// <param name="originalCondition">First/original condition</param>
		/// <param name="nextCondition">Condition added via "Or" (common C# <code>||</code> operator statement)</param>
		/// <returns>Composed/combined condition</returns>
		public static Func<bool> Or(this Func<bool> originalCondition, Func<bool> nextCondition)
		{
			if (originalCondition == null)
			{
				throw new ArgumentNullException(nameof(originalCondition));
			}
			if (nextCondition == null)
			{
				throw new ArgumentNullException(nameof(nextCondition));
			}

			// The || operator short-circuits, so nextCondition is evaluated only when
			// originalCondition returns false.
			return () => originalCondition() || nextCondition();
		}

		/// <summary>
		/// Converts synchronous method returning T into "composable asynchronous function object" returning Task&lt;TR&gt;
		/// </summary>
		/// <typeparam name="T">Function original return value type</typeparam>
		/// <param name="originalFunction">original "sync method" to be converted in "Task&lt;&gt;-returning" object</param>
		/// <returns>function object returning T asynchronously (Task&lt;T&gt;)</returns>
		public static Func<Task<T>> ToTaskReturningFunc<T>(this Func<T> originalFunction)
		{
			if (originalFunction == null)
			{
				throw new ArgumentNullException(nameof(originalFunction));
			}

			return () =>
					{
						// originalFunction runs synchronously on the calling thread, so the
						// returned Task is already completed when it is handed back.
						var returnSource = new TaskCompletionSource<T>();
						try
						{
							T retVal = originalFunction();
							returnSource.TrySetResult(retVal);
						}
						catch (Exception ex)
						{
							// An exception is delivered as a faulted task rather than thrown, so
							// callers observe it only when they await the task or read its result.
							returnSource.TrySetException(ex);
						}
						return returnSource.Task;
					};
		}

		/// <summary>
		/// Main purpose of this exception guard approch is avoid "blind" eaten (not logged) exception as well as repetitive try-catch
		/// statements scattered into very separate methods (which triggers allocation of very separate closures, as well as produce redundant boilerplate code).
		/// </summary>
		/// <typeparam name="TR">Guarded function return type</typeparam>
		/// <param name="originalFunc">method to be guarded represented as functional object (lambda captures related original method)</param>
		/// <param name="exceptionalFunc">function object/lambda used as exception guard (return replacement value) - exception throw inside this lambda body is not guarded)</param>
		/// <returns>result of originalFunc or exceptional function in case TE of exception or result of exceptionalFunc</returns>
		/// <remarks>
		/// Usage of expresion-bodied closures and pseudo-closurres (not modified caller closures) allow us to guard all kind of lambdas and even inline code blocks (as non-expression lambdas)
		/// and keep repetitive code as well as guarding concern at very same place (distinct methods are just "barely invoked" but all its code is eexecuted "outside"
		/// the method body, just inside functoinal objects).
		/// </remarks>
		/// <example>
		/// One use-case is guard CreateInstance (method name invented for the purpose of this example) method which can be (with current boilerplate code) written as, for example, singleton instance getter:
		/// <code>
		/// public static TAssemblyEncapsulator CreateInstance<TAssemblyEncapsulator>() where TAssemblyEncapsulator : AssemblyEncapsulator, new()
		///	{
		///		if (_inst == null)
		///		{
		///			lock (_syncRoot)
		///			{
		///				try
		///				{
		///					if (_inst == null)
		///					{
		///						_inst = new TAssemblyEncapsulator();
		///					}
		///				}
		///				catch (Exception ex)
		///				{
		///					_lastError = ex;
		///				}
		///			}
		///		}
		///		return (_inst as TAssemblyEncapsulator);
		///	}
		///  </code>
		///	using guarded extension using functional object as a argument (on result):
		/// 
		/// <code>
		/// public static TAssemblyEncapsulator CreateInstance2<TAssemblyEncapsulator>() where TAssemblyEncapsulator : AssemblyEncapsulator, new()
		///	{
		///		return new Func<TAssemblyEncapsulator>(
		///					() => 
		///					{
		///						if (_inst == null)
		///						{
		///							lock (_syncRoot)
		///							{
		///								if (_inst == null)
		///								{
		///									_inst = new TAssemblyEncapsulator();
		///								}
		///							}
		///						}
		///						return (TAssemblyEncapsulator)_inst;
		///					}
		///				)
		///				.WithExceptionGuard(
		///					(ex)=>
		///					{
		///						_lastError = ex;
		///						return (TAssemblyEncapsulator)_inst;
		///					}
		///				);
		///	}
		/// </code>
		/// </example>
		public static TR WithExceptionGuard<TR>(this Func<TR> originalFunc, Func<Exception, TR> exceptionalFunc)
		{
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}
			if (exceptionalFunc == null)
			{
				throw new ArgumentNullException(nameof(exceptionalFunc));
			}

			try
			{
				// Only exceptions from originalFunc are caught. An exception thrown by
				// exceptionalFunc propagates to the caller.
				return originalFunc();
			}
			catch (Exception exception)
			{
				return exceptionalFunc(exception);
			}
		}

		/// <summary>
		/// Simple exception guard (functional lambda object) which passes the exception to logException
		/// </summary>
		/// <typeparam name="TR">return type of guarded function, default(TR) is returned on exception</typeparam>
		/// <param name="originalFunc">original function to be guarded</param>
		public static TR WithExceptionGuard<TR>(this Func<TR> originalFunc)
		{
			// Null checks are done by the two-argument overload. On any exception the caller
			// receives default(TR), which is null for reference types.
			return originalFunc.WithExceptionGuard(
				(ex) =>
				{
					logException(ex);
					return (TR)default;
				}
			);
		}

		/// <summary>
		/// This extension is useful for converting void methods (methods without result), 
		/// or for converting methods where result is irrelevant 
		/// (for example DebugTools.WriteLine etc., writing to report etc.) 
		/// in a way the exception gards can be used
		/// </summary>
		/// <param name="action">void action object</param>
		public static void WithExceptionGuard(this Action action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			// Unit is used only so that the generic guard can be reused. The action's exceptions
			// are logged and swallowed.
			action.ToFunc().WithExceptionGuard<Unit>();
		}

		/// <summary>
		/// Similar to ExceptionGuard extension, but instead of returning result of function performving degraded
		/// operation (exceptional path) it creates lazy function object which can be called at later point in code
		/// (see difference at usage side code - for example using scheme: 
		/// originalFunc.ToExceptionGuardFunc(exceptionalFunc)(); instead of originalFunc.WithExceptionGuard(exceptionalFunc))
		/// </summary>
		/// <typeparam name="TR">funcional return type</typeparam>
		/// <param name="originalFunc">function to be guarded/kept inside try-catch</param>
		/// <param name="exceptionalFunc">func to be caled if exception is raised by try-catched function (originalFunc)</param>
		/// <returns>create function object which can be called at anther point in code</returns>
		public static Func<TR> ToExceptionGuardFunc<TR>(this Func<TR> originalFunc, Func<Exception, TR> exceptionalFunc)
		{
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}
			if (exceptionalFunc == null)
			{
				throw new ArgumentNullException(nameof(exceptionalFunc));
			}

			// The guard runs on each call of the returned function, not when the function is
			// created.
			return () => originalFunc.WithExceptionGuard(exceptionalFunc);
		}

		/// <summary>
		/// Similar to ExceptionGuard extension, but instead of returning result of function performving degraded
		/// operation (exceptional path) it creates lazy function object which can be called at later point in code
		/// (see difference at usage side code - for example using scheme: 
		/// originalFunc.ToExceptionGuardFunc(exceptionalFunc)(); instead of originalFunc.WithExceptionGuard(exceptionalFunc))
		/// </summary>
		/// <param name="originalFunc">lambda object to be guarded/kept inside try-catch</param>
		/// <param name="exceptionalFunc">func to be caled if exception is raised by try-catched function (originalFunc)</param>
		/// <returns>create function object which can be called at anther point in code</returns>
		public static Func<Unit> ToExceptionGuardFunc<TR>(this Func<Unit> originalFunc, Func<Exception, Unit> exceptionalFunc)
		{
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}
			if (exceptionalFunc == null)
			{
				throw new ArgumentNullException(nameof(exceptionalFunc));
			}

			return () => originalFunc.WithExceptionGuard(exceptionalFunc);
		}

		/// <summary>
		/// TR is not used in the parameters or the result, so callers must supply it explicitly.
		/// </summary>
		public static Func<Unit> ToExceptionGuardFunc<TR>(this Action originalAction, Action<Exception> exceptionalAction)
		{
			if (originalAction == null)
			{
				throw new ArgumentNullException(nameof(originalAction));
			}
			if (exceptionalAction == null)
			{
				throw new ArgumentNullException(nameof(exceptionalAction));
			}

			// Both actions are wrapped as Unit-returning functions. The handler's own exceptions
			// are not caught.
			return () => originalAction.ToFunc().WithExceptionGuard(exceptionalAction.ToFunc());
		}

		public static Task WithTaskExceptionGuard(
				this Func<Task> originalFunc,
				Func<Exception, Task> exceptionalFunc
		)
		{
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}
			if (exceptionalFunc == null)
			{
				throw new ArgumentNullException(nameof(exceptionalFunc));
			}

			// Arguments are validated before the async helper is called, so a null argument throws
			// immediately instead of producing a faulted task.
			return withTaskExceptionGuardInner(originalFunc, exceptionalFunc);
		}

		public static Task<TR> WithTaskExceptionGuard<TR>(
				this Func<Task<TR>> originalFunc,
				Func<Exception, Task<TR>> exceptionalFunc
		)
		{
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}
			if (exceptionalFunc == null)
			{
				throw new ArgumentNullException(nameof(exceptionalFunc));
			}

			return withTaskExceptionGuardInner(originalFunc, exceptionalFunc);
		}

		public static Task<TR> WithTaskExceptionGuard<TR>(this Func<Task<TR>> originalFunc)
		{
			return originalFunc.WithTaskExceptionGuard(
					(ex) =>
					{
						logException(ex);
						// On failure the task completes with default(TR) instead of faulting.
						return TaskTools.FromResult<TR>(default);
					}
			);
		}

		public static async Task WithTaskExceptionGuard<TA>(
				this Func<TA, Task> originalFunc,
				TA arg1,
				Func<Exception, Task> exceptionalFunc
		)
		{
			// Inside an async method, this ArgumentNullException is not thrown to the caller. It
			// ends up stored in the returned task.
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}
			if (exceptionalFunc == null)
			{
				throw new ArgumentNullException(nameof(exceptionalFunc));
			}

			try
			{
				await originalFunc(arg1).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				await exceptionalFunc(ex).ConfigureAwait(false);
			}
		}

		public static async Task WithTaskExceptionGuard<TA1, TA2>(
				this Func<TA1, TA2, Task> originalFunc,
				TA1 arg1,
				TA2 arg2,
				Func<Exception, Task> exceptionalFunc
		)
		{
			// As in the one-argument version, a null argument faults the returned task instead of
			// throwing synchronously.
			if (originalFunc == null)
			{
				throw new ArgumentNullException(nameof(originalFunc));
			}
			if (exceptionalFunc == null)
			{
				throw new ArgumentNullException(nameof(exceptionalFunc));
			}

			try
			{
				await originalFunc(arg1, arg2).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				await exceptionalFunc(ex).ConfigureAwait(false);
			}
		}

		public static Task WithTaskExceptionGuard<TA>(
				this Func<TA, Task> originalFunc,
				TA arg1)
		{
			return originalFunc.WithTaskExceptionGuard(
					arg1,
					(ex) =>
					{
						logException(ex);
						// On failure the returned task completes successfully.
						return TaskTools.CompletedTask;
					}
			);
		}

		public static Task WithTaskExceptionGuard<TA1, TA2>(
				this Func<TA1, TA2, Task> originalFunc,
				TA1 arg1,
				TA2 arg2)
		{
			return originalFunc.WithTaskExceptionGuard(
					arg1,
					arg2,
					(ex) =>
					{
						logException(ex);
						return TaskTools.CompletedTask;
					}
			);
		}

		public static Task WithTaskExceptionGuard(
				this Func<Task> originalFunc)
		{
			return originalFunc.WithTaskExceptionGuard(
					(exception) =>
					{
						logException(exception);
						return TaskTools.CompletedTask;
					}
			);
		}

		public static Task Finally(
				this Task task,
				Func<Task> finallyAction
		)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			if (finallyAction == null)
			{
				throw new ArgumentNullException(nameof(finallyAction));
			}

			return innerFinally(task, finallyAction);
		}

		public static Task<TR> Finally<TR>(
				this Task<TR> task,
				Func<Task> finallyAction
		)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			if (finallyAction == null)
			{
				throw new ArgumentNullException(nameof(finallyAction));
			}

			return innerFinally(task, finallyAction);
		}

		private static async Task withTaskExceptionGuardInner(
				Func<Task> originalFunc,
				Func<Exception, Task> exceptionalFunc
		)
		{
			try
			{
				// The try covers both a synchronous throw from originalFunc and a faulted or
				// cancelled task. A null task also lands in the catch, because awaiting null
				// throws NullReferenceException.
				await originalFunc().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				// ConfigureAwait(false) lets continuations resume on any thread rather than the
				// caller's captured context. The handler's own failure faults the returned task.
				await exceptionalFunc(ex).ConfigureAwait(false);
			}
		}

		private static async Task<TR> withTaskExceptionGuardInner<TR>(
				Func<Task<TR>> originalFunc,
				Func<Exception, Task<TR>> exceptionalFunc
		)
		{
			try
			{
				// The result of the original task is passed through unchanged when no exception
				// occurs.
				return (await originalFunc().ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				return (await exceptionalFunc(ex).ConfigureAwait(false));
			}
		}

		/// <summary>
		/// The first await only waits for completion, whether it succeeds or fails. The failure is
		/// logged and swallowed here so that finallyAction always runs, much like a finally block.
		/// </summary>
		private static async Task innerFinally(Task task, Func<Task> finallyAction)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				logException(ex);
			}

			// This runs only after the task has finished, and it runs whether the task succeeded,
			// faulted or was cancelled.
			await finallyAction().ConfigureAwait(false);

			await task.ConfigureAwait(false);
		}

		private static async Task<TR> innerFinally<TR>(Task<TR> task, Func<Task> finallyAction)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				logException(ex);
			}

			// Same order as the non-generic version: wait for the task, run finallyAction, then
			// await the task again so its result or exception reaches the caller.
			await finallyAction().ConfigureAwait(false);

			return await task.ConfigureAwait(false);
		}
		private static TR getFirstNotNullResult<TR>(Func<TR>[] otherFuncs) where TR : class
		{
			// Functions are called in array order and evaluation stops at the first non-null
			// result.
			foreach (var func in otherFuncs)
			{
				TR tempRetVal = func();
				if (tempRetVal != null)
				{
					return tempRetVal;
				}
			}

			// This is reached when every function returned null or the array is empty, and the
			// result is null.
			return (TR)default(TR);
		}

		private static void logException(Exception ex)
		{
		}
	}
}
