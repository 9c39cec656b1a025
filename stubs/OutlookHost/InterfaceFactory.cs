// Stands in for the COM objects Outlook hands to ribbon callbacks (IRibbonControl, IRibbonUI): the
// host learns the interface from the callback's parameter type at run time and builds an object
// implementing it whose members all go to one handler, so it needs no compile-time Office types.
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace OutlookHost
{
	public delegate object MemberHandler(string name, object[] args);

	public static class InterfaceFactory
	{
		private static readonly ModuleBuilder module = AppDomain.CurrentDomain
			.DefineDynamicAssembly(new AssemblyName("OutlookHost.Dynamic"), AssemblyBuilderAccess.Run)
			.DefineDynamicModule("OutlookHost.Dynamic");

		/// <summary>
		/// Gives an object implementing the interface; a property getter "get_Id" reaches the handler as
		/// "Id", a method under its name. A null answer for a value type becomes its default.
		/// </summary>
		public static object Create(Type interfaceType, MemberHandler handler)
		{
			TypeBuilder type = module.DefineType("Impl" + Guid.NewGuid().ToString("N"), TypeAttributes.Public | TypeAttributes.Class);
			type.AddInterfaceImplementation(interfaceType);
			FieldBuilder field = type.DefineField("handler", typeof(MemberHandler), FieldAttributes.Public);
			MethodInfo call = typeof(InterfaceFactory).GetMethod(nameof(Call), BindingFlags.Public | BindingFlags.Static);
			foreach (Type iface in new[] { interfaceType }.Concat(interfaceType.GetInterfaces()))
			{
				if (iface != interfaceType)
				{
					type.AddInterfaceImplementation(iface);
				}
				foreach (MethodInfo method in iface.GetMethods())
				{
					ParameterInfo[] parameters = method.GetParameters();
					Type[] types = Array.ConvertAll(parameters, p => p.ParameterType);
					MethodBuilder mb = type.DefineMethod(iface.Name + "." + method.Name,
						MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot,
						method.ReturnType, types);
					ILGenerator il = mb.GetILGenerator();
					il.Emit(OpCodes.Ldarg_0);
					il.Emit(OpCodes.Ldfld, field);
					il.Emit(OpCodes.Ldstr, method.IsSpecialName && method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name);
					il.Emit(OpCodes.Ldc_I4, parameters.Length);
					il.Emit(OpCodes.Newarr, typeof(object));
					for (int i = 0; i < parameters.Length; i++)
					{
						if (types[i].IsByRef)
						{
							continue;
						}
						il.Emit(OpCodes.Dup);
						il.Emit(OpCodes.Ldc_I4, i);
						il.Emit(OpCodes.Ldarg, i + 1);
						if (types[i].IsValueType)
						{
							il.Emit(OpCodes.Box, types[i]);
						}
						il.Emit(OpCodes.Stelem_Ref);
					}
					il.Emit(OpCodes.Ldtoken, method.ReturnType == typeof(void) ? typeof(object) : method.ReturnType);
					il.Emit(OpCodes.Call, typeof(Type).GetMethod(nameof(Type.GetTypeFromHandle)));
					il.Emit(OpCodes.Call, call);
					if (method.ReturnType == typeof(void))
					{
						il.Emit(OpCodes.Pop);
					}
					else
					{
						il.Emit(OpCodes.Unbox_Any, method.ReturnType);
					}
					il.Emit(OpCodes.Ret);
					type.DefineMethodOverride(mb, method);
				}
			}
			object instance = Activator.CreateInstance(type.CreateType());
			instance.GetType().GetField("handler").SetValue(instance, handler);
			return instance;
		}

		public static object Call(MemberHandler handler, string name, object[] args, Type returnType)
		{
			object result = handler(name, args);
			if (result == null && returnType.IsValueType)
			{
				return Activator.CreateInstance(returnType);
			}
			return result;
		}
	}
}
