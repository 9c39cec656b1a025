// Stands in for Outlook's object model as the add-in and its framework call it by late binding:
// Application (Name, Version, ActiveExplorer, Explorers, GetNamespace("MAPI")), the Explorer with
// its current folder, the MAPI namespace with a mailbox whose root shows Outlook Today, and the
// event sources (connection points) through which the framework hears of folder switches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;

namespace OutlookHost
{
	/// <summary>
	/// An event source as COM has it: sinks advise on a connection point found by the event
	/// interface's id; raising an event calls the member of that name on each sink.
	/// </summary>
	public class EventSource : IConnectionPointContainer
	{
		private readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			ConnectionPoint point;
			if (!points.TryGetValue(riid, out point))
			{
				point = new ConnectionPoint(this, riid);
				points[riid] = point;
			}
			ppCP = point;
		}

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
		{
			throw new NotSupportedException();
		}

		public void Raise(string eventName, params object[] args)
		{
			foreach (object sink in points.Values.SelectMany(p => p.Sinks).ToList())
			{
				MethodInfo method = sink.GetType().GetInterfaces().Select(i => i.GetMethod(eventName)).FirstOrDefault(m => m != null)
					?? sink.GetType().GetMethod(eventName);
				if (method != null && method.GetParameters().Length == args.Length)
				{
					method.Invoke(sink, args);
				}
			}
		}
	}

	public sealed class ConnectionPoint : IConnectionPoint
	{
		private readonly EventSource owner;
		private readonly Guid iid;
		private readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
		private int nextCookie = 1;

		public ConnectionPoint(EventSource owner, Guid iid)
		{
			this.owner = owner;
			this.iid = iid;
		}

		public IEnumerable<object> Sinks => sinks.Values;

		public void GetConnectionInterface(out Guid pIID) => pIID = iid;

		public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => ppCPC = owner;

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			pdwCookie = nextCookie++;
			sinks[pdwCookie] = pUnkSink;
		}

		public void Unadvise(int dwCookie) => sinks.Remove(dwCookie);

		public void EnumConnections(out IEnumConnections ppEnum)
		{
			throw new NotSupportedException();
		}
	}

	public sealed class OutlookApplication : EventSource
	{
		public OutlookApplication(string mailbox)
		{
			Session = new NameSpace(this, mailbox);
			Explorer = new Explorer(this, Session.Mailbox.Folders.Item(1));
			Explorers = new Explorers(this);
		}

		public Explorer Explorer { get; }

		public string Name => "Outlook";

		public string Version => "16.0.0.0";

		public int Class => 0;

		public OutlookApplication Application => this;

		public NameSpace Session { get; }

		public Explorers Explorers { get; }

		public Inspectors Inspectors { get; } = new Inspectors();

		public Explorer ActiveExplorer() => Explorer;

		public object ActiveWindow() => Explorer;

		public NameSpace GetNamespace(string type)
		{
			if (type != "MAPI")
			{
				throw new ArgumentException("Only the MAPI namespace exists.");
			}
			return Session;
		}
	}

	public sealed class Explorers : EventSource
	{
		private readonly OutlookApplication application;

		public Explorers(OutlookApplication application)
		{
			this.application = application;
		}

		public int Count => 1;

		public Explorer Item(object index) => application.Explorer;
	}

	public sealed class Inspectors : EventSource
	{
		public int Count => 0;
	}

	public sealed class Explorer : EventSource
	{
		private Folder currentFolder;

		public Explorer(OutlookApplication application, Folder folder)
		{
			Application = application;
			currentFolder = folder;
		}

		public event Action Switched;

		public OutlookApplication Application { get; }

		public OutlookApplication Parent => Application;

		public int Class => 34;

		public string Caption => currentFolder.Name + " - Outlook";

		public object CommandBars => null;

		public bool IsOutlookToday => currentFolder.Parent == null;

		/// <summary>
		/// Setting it switches the folder as Outlook does: BeforeFolderSwitch, then FolderSwitch.
		/// </summary>
		public Folder CurrentFolder
		{
			get { return currentFolder; }
			set
			{
				if (value == currentFolder)
				{
					return;
				}
				Raise("BeforeFolderSwitch", value, false);
				currentFolder = value;
				Switched?.Invoke();
				Raise("FolderSwitch");
			}
		}

		public void Activate() => Raise("Activate");

		public bool IsPaneVisible(int pane) => true;
	}

	public sealed class NameSpace
	{
		public NameSpace(OutlookApplication application, string mailbox)
		{
			Application = application;
			Mailbox = new Folder(mailbox, null, 0);
			foreach (var entry in new[] { Tuple.Create("Inbox", 6), Tuple.Create("Sent Items", 5), Tuple.Create("Deleted Items", 3), Tuple.Create("Calendar", 9) })
			{
				Mailbox.Folders.Add(new Folder(entry.Item1, Mailbox, entry.Item2));
			}
			Folders.Add(Mailbox);
		}

		public OutlookApplication Application { get; }

		public int Class => 1;

		public string Type => "MAPI";

		/// <summary>
		/// The mailbox root; showing it is showing Outlook Today.
		/// </summary>
		public Folder Mailbox { get; }

		public Folders Folders { get; } = new Folders();

		public Folder GetDefaultFolder(int folderType)
		{
			return Mailbox.Folders.Items.FirstOrDefault(f => f.DefaultFolderType == folderType)
				?? throw new ArgumentException("No default folder of type " + folderType);
		}
	}

	public sealed class Folders
	{
		public List<Folder> Items { get; } = new List<Folder>();

		public int Count => Items.Count;

		public void Add(Folder folder) => Items.Add(folder);

		/// <summary>
		/// By 1-based position or by name, as Outlook's collections are.
		/// </summary>
		public Folder Item(object index)
		{
			return index is string name ? Items.First(f => f.Name == name) : Items[Convert.ToInt32(index) - 1];
		}
	}

	public sealed class Folder
	{
		public Folder(string name, Folder parent, int defaultFolderType)
		{
			Name = name;
			Parent = parent;
			DefaultFolderType = defaultFolderType;
		}

		public string Name { get; }

		public Folder Parent { get; }

		public int DefaultFolderType { get; }

		public int Class => 2;

		public string FolderPath => Parent == null ? "\\\\" + Name : Parent.FolderPath + "\\" + Name;

		public string WebViewURL { get; set; }

		public bool WebViewOn { get; set; }

		public Folders Folders { get; } = new Folders();
	}
}
