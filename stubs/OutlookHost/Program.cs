// Stands in for Microsoft Outlook as the add-in's host: a window with the add-in's ribbon tab (each
// control a plain button or text box that calls the add-in's ribbon callback), a folder list whose
// mailbox root is Outlook Today, and the add-in loaded, connected and disconnected as Outlook does.
// Usage: mono OutlookHost.exe [path of RalviRio.OutlookAddin3.dll] [mailbox name]
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace OutlookHost
{
	/// <summary>
	/// Main creates the application object, the add-in host and the window, then loads and connects
	/// the add-in and builds its ribbon before running the message loop; a load failure only shows
	/// in the status bar, and the window still opens. Ribbon clicks and Enter in text boxes go to
	/// the host, and folder choices go to the explorer. Every exception from these lands in the
	/// status bar.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			string addinPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RalviRio.OutlookAddin3.dll");
			string mailbox = args.Length > 1 ? args[1] : Environment.UserName + "@localhost";

			Application.EnableVisualStyles();
			var outlook = new OutlookApplication(mailbox);
			var host = new AddinHost();
			var window = new ExplorerWindow(outlook, host);
			try
			{
				host.Create(Assembly.LoadFrom(addinPath));
				window.ShowRibbon(host.ParseRibbon(host.Connect(outlook)));
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("Loading the add-in failed: " + ex);
				window.ShowStatus("The add-in could not be loaded: " + ex.Message);
			}
			Application.Run(window);
			return 0;
		}
	}

	internal sealed class ExplorerWindow : Form
	{
		private readonly OutlookApplication outlook;
		private readonly AddinHost host;
		private readonly FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 64, BackColor = Color.WhiteSmoke, Padding = new Padding(4) };
		private readonly TreeView folders = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
		private readonly Label view = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 14) };
		private readonly Label status = new Label { Dock = DockStyle.Bottom, Height = 22 };

		public ExplorerWindow(OutlookApplication outlook, AddinHost host)
		{
			this.outlook = outlook;
			this.host = host;
			Size = new Size(1000, 600);
			Controls.Add(view);
			Controls.Add(folders);
			Controls.Add(ribbon);
			Controls.Add(status);

			TreeNode root = folders.Nodes.Add(outlook.Session.Mailbox.Name);
			root.Tag = outlook.Session.Mailbox;
			foreach (Folder folder in outlook.Session.Mailbox.Folders.Items)
			{
				root.Nodes.Add(folder.Name).Tag = folder;
			}
			root.Expand();
			folders.SelectedNode = root.Nodes[0];
			folders.AfterSelect += (s, e) => Guarded(() => outlook.Explorer.CurrentFolder = (Folder)e.Node.Tag);
			outlook.Explorer.Switched += ShowFolder;
			ShowFolder();

			Shown += (s, e) => Guarded(() =>
			{
				outlook.Explorer.Activate();
				outlook.Explorer.Raise("FolderSwitch");
			});
			FormClosing += (s, e) => Guarded(() =>
			{
				if (host.Module != null)
				{
					host.Disconnect();
				}
			});
		}

		public void ShowStatus(string text)
		{
			status.Text = text;
		}

		public void ShowRibbon(System.Collections.Generic.List<RibbonItem> items)
		{
			string tab = null;
			foreach (RibbonItem item in items)
			{
				if (item.Tab != tab)
				{
					tab = item.Tab;
					ribbon.Controls.Add(new Label { Text = "[" + tab + "]", AutoSize = true, Margin = new Padding(4, 12, 8, 0) });
				}
				Control control;
				if (item.Kind == "separator")
				{
					control = new Label { Text = "|", AutoSize = true, Margin = new Padding(2, 12, 2, 0) };
				}
				else if (item.Kind == "editBox" || item.Kind == "comboBox")
				{
					if (item.Label != null)
					{
						ribbon.Controls.Add(new Label { Text = item.Label, AutoSize = true, Margin = new Padding(4, 12, 0, 0) });
					}
					var box = new TextBox { Width = 160, Margin = new Padding(4, 10, 4, 0) };
					box.KeyDown += (s, e) =>
					{
						if (e.KeyCode == Keys.Enter)
						{
							e.SuppressKeyPress = true;
							Guarded(() => host.Use(item, box.Text));
						}
					};
					control = box;
				}
				else
				{
					var button = new Button { Text = item.Label ?? item.Id, AutoSize = true, Margin = new Padding(4, 8, 4, 0) };
					button.Click += (s, e) => Guarded(() => host.Use(item, null));
					control = button;
				}
				control.Name = item.Id;
				ribbon.Controls.Add(control);
			}
		}

		private void ShowFolder()
		{
			Explorer explorer = outlook.Explorer;
			Text = explorer.Caption;
			view.Text = explorer.IsOutlookToday ? "Outlook Today" : explorer.CurrentFolder.Name;
			foreach (TreeNode node in folders.Nodes[0].Nodes.Cast<TreeNode>().Concat(new[] { folders.Nodes[0] }))
			{
				if (node.Tag == explorer.CurrentFolder)
				{
					folders.SelectedNode = node;
				}
			}
		}

		private void Guarded(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
				ShowStatus(ex.Message);
			}
		}
	}
}
