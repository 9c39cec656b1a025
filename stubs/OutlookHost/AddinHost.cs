// Stands in for Outlook's add-in loader: finds the add-in class by its ProgId in the add-in
// assembly (no COM here, so by reflection), creates it, calls IDTExtensibility2 in Outlook's order,
// asks IRibbonExtensibility for the ribbon XML and calls the ribbon callbacks the XML names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace OutlookHost
{
	/// <summary>
	/// One control of the ribbon XML, with the callbacks Outlook would call for it.
	/// </summary>
	public sealed class RibbonItem
	{
		public string Kind;
		public string Id;
		public string Tag;
		public string Label;
		public string Tab;
		public Dictionary<string, string> Attributes = new Dictionary<string, string>();
	}

	public sealed class AddinHost
	{
		public const string ProgId = "BelraVel.AddinModule";
		public const string ExplorerRibbonId = "Microsoft.Outlook.Explorer";

		private const int ConnectModeStartup = 1;      // ext_cm_Startup
		private const int DisconnectModeHostShutdown = 0;  // ext_dm_HostShutdown

		private readonly Dictionary<string, object> controls = new Dictionary<string, object>();

		public object Module { get; private set; }

		public static Type FindAddinType(Assembly assembly)
		{
			return assembly.GetTypes().FirstOrDefault(t =>
				t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => a.Value == ProgId));
		}

		public void Create(Assembly assembly)
		{
			Type type = FindAddinType(assembly);
			if (type == null)
			{
				throw new InvalidOperationException("No class with ProgId " + ProgId + " in " + assembly.Location);
			}
			Module = Activator.CreateInstance(type);
		}

		/// <summary>
		/// OnConnection, OnAddInsUpdate, then the ribbon XML, then OnStartupComplete, as Outlook does
		/// when it loads an add-in at its start. Gives the ribbon XML.
		/// </summary>
		public string Connect(object application)
		{
			Type modeType = Extensibility("OnConnection").GetParameters()[1].ParameterType;
			Array custom = new object[0];
			Invoke("OnConnection", application, Enum.ToObject(modeType, ConnectModeStartup), Module, custom);
			Invoke("OnAddInsUpdate", custom);
			string xml = GetCustomUI(ExplorerRibbonId);
			RibbonLoaded(xml);
			Invoke("OnStartupComplete", custom);
			return xml;
		}

		public void Disconnect()
		{
			Array custom = new object[0];
			Invoke("OnBeginShutdown", custom);
			Type modeType = Extensibility("OnDisconnection").GetParameters()[0].ParameterType;
			Invoke("OnDisconnection", Enum.ToObject(modeType, DisconnectModeHostShutdown), custom);
		}

		public string GetCustomUI(string ribbonId)
		{
			MethodInfo method = InterfaceMethod("IRibbonExtensibility", "GetCustomUI");
			return method == null ? null : (string)Call(method, ribbonId);
		}

		/// <summary>
		/// The controls of the ribbon XML in their order, with the tab each stands on. Controls
		/// whose getVisible callback answers false are left out, as Outlook does.
		/// </summary>
		public List<RibbonItem> ParseRibbon(string xml)
		{
			var items = new List<RibbonItem>();
			if (string.IsNullOrEmpty(xml))
			{
				return items;
			}
			XDocument doc = XDocument.Parse(xml);
			foreach (XElement tab in doc.Descendants().Where(e => e.Name.LocalName == "tab"))
			{
				var tabItem = ToItem(tab, null);
				if (!IsVisible(tabItem))
				{
					continue;
				}
				foreach (XElement e in tab.Descendants())
				{
					string kind = e.Name.LocalName;
					if (kind == "button" || kind == "toggleButton" || kind == "editBox" || kind == "comboBox" || kind == "separator")
					{
						RibbonItem item = ToItem(e, tabItem.Label);
						if (IsVisible(item))
						{
							items.Add(item);
						}
					}
				}
			}
			return items;
		}

		/// <summary>
		/// Outlook hands the ribbon's onLoad callback an IRibbonUI; this one has nothing to redraw.
		/// </summary>
		private void RibbonLoaded(string xml)
		{
			XAttribute onLoad = string.IsNullOrEmpty(xml) ? null : XDocument.Parse(xml).Root.Attribute("onLoad");
			MethodInfo method = onLoad == null ? null : Module.GetType().GetMethod(onLoad.Value);
			if (method != null)
			{
				Call(method, InterfaceFactory.Create(method.GetParameters()[0].ParameterType, (name, args) => null));
			}
		}

		/// <summary>
		/// What Outlook does when the user uses a control: onAction for buttons (with the pressed
		/// state for toggle buttons), onChange with the text for edit boxes.
		/// </summary>
		public void Use(RibbonItem item, string text)
		{
			string callback;
			if (item.Attributes.TryGetValue("onChange", out callback))
			{
				CallCallback(callback, item, text);
			}
			else if (item.Attributes.TryGetValue("onAction", out callback))
			{
				CallCallback(callback, item, item.Kind == "toggleButton" ? (object)true : null);
			}
		}

		private RibbonItem ToItem(XElement e, string tab)
		{
			var item = new RibbonItem { Kind = e.Name.LocalName, Tab = tab };
			foreach (XAttribute a in e.Attributes())
			{
				item.Attributes[a.Name.LocalName] = a.Value;
			}
			item.Id = Attr(item, "id") ?? Attr(item, "idMso") ?? Attr(item, "idQ");
			item.Tag = Attr(item, "tag");
			item.Label = Attr(item, "label");
			if (Attr(item, "getLabel") != null)
			{
				item.Label = CallCallback(Attr(item, "getLabel"), item, null) as string ?? item.Label;
			}
			return item;
		}

		private bool IsVisible(RibbonItem item)
		{
			if (Attr(item, "visible") == "false")
			{
				return false;
			}
			return Attr(item, "getVisible") == null || !false.Equals(CallCallback(Attr(item, "getVisible"), item, null));
		}

		private static string Attr(RibbonItem item, string name)
		{
			string value;
			return item.Attributes.TryGetValue(name, out value) ? value : null;
		}

		private object CallCallback(string name, RibbonItem item, object extra)
		{
			MethodInfo method = Module.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
			if (method == null)
			{
				throw new MissingMethodException(Module.GetType().FullName, name);
			}
			ParameterInfo[] parameters = method.GetParameters();
			var args = new object[parameters.Length];
			args[0] = Control(parameters[0].ParameterType, item);
			if (parameters.Length > 1)
			{
				args[1] = extra;
			}
			return Call(method, args);
		}

		private object Control(Type controlType, RibbonItem item)
		{
			object control;
			if (!controls.TryGetValue(item.Id ?? string.Empty, out control))
			{
				control = InterfaceFactory.Create(controlType, (name, args) =>
					name == "Id" ? item.Id : name == "Tag" ? item.Tag : name == "Context" ? null : (object)null);
				controls[item.Id ?? string.Empty] = control;
			}
			return control;
		}

		private MethodInfo Extensibility(string name)
		{
			return InterfaceMethod("IDTExtensibility2", name);
		}

		private MethodInfo InterfaceMethod(string interfaceName, string name)
		{
			Type iface = Module.GetType().GetInterfaces().FirstOrDefault(i => i.Name == interfaceName);
			return iface?.GetMethod(name);
		}

		private void Invoke(string name, params object[] args)
		{
			Call(Extensibility(name), args);
		}

		private object Call(MethodInfo method, params object[] args)
		{
			try
			{
				return method.Invoke(Module, args);
			}
			catch (TargetInvocationException ex)
			{
				throw new InvalidOperationException(method.Name + " failed: " + ex.InnerException.Message, ex.InnerException);
			}
		}
	}
}
