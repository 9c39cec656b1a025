/*
 * Extension methods that check their arguments for null and then forward to
 * Delegate.CreateDelegate or Type.GetConstructor.
 */
using System;
using System.Reflection;


namespace Rebex.Utils
{


	internal static class ReflectionBridge
	{
		public static Delegate CreateDelegate(this MethodInfo methodInfo, Type delegateType)
		{
			Common.CheckArgumentNotNull(methodInfo, "methodInfo");
			Common.CheckArgumentNotNull(delegateType, "delegateType");

			return Delegate.CreateDelegate(delegateType, methodInfo);
		}

		public static Delegate CreateDelegate(this MethodInfo methodInfo, Type delegateType, object target)
		{
			Common.CheckArgumentNotNull(methodInfo, "methodInfo");
			Common.CheckArgumentNotNull(delegateType, "delegateType");

			return Delegate.CreateDelegate(delegateType, target, methodInfo);
		}

		public static ConstructorInfo GetConstructor(this Type type)
		{
			Common.CheckArgumentNotNull(type, "type");

			// An empty type list selects the public parameterless instance constructor;
			// Type.GetConstructor returns null when there is none.
			return type.GetConstructor(new Type[0]);
		}
	}
}
