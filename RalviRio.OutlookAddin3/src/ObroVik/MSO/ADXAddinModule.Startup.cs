using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Xml;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	// The module's start and shutdown steps of the host connection, and the Ribbon XML it hands to
	// the host through IRibbonExtensibility.
	public partial class ADXAddinModule
	{
		/// <summary>
		/// Runs once per connection: OnConnection calls it itself when the add-in is loaded after
		/// the host started, the host calls it when the add-in is loaded at startup. The add-in is
		/// initialized, its command bars and components are installed, and in Outlook the event
		/// sinks are connected, before the add-in hears that startup is complete. Handler
		/// exceptions go to DoError and never reach the host.
		/// </summary>
		void Extensibility.IDTExtensibility2.OnStartupComplete(ref System.Array custom)
		{
			if (this.applicationObject == null || this.startupCompleteCounter++ > 0)
				return;
			CurrentInstance = this;
			if (AddinInitialize != null)
			{
				try
				{
					AddinInitialize(this, EventArgs.Empty);
				}
				catch (Exception err)
				{
					DoError(this, ADXExternalException.Wrap(err));
				}
			}
			DoExtensionEvent(Consts.ADXExtensionsID, "AddinInitialize", new object[] { this, EventArgs.Empty });
			try
			{
				this.Install();
			}
			catch (Exception err)
			{
				DoError(this, err);
			}
			if (this.applicationType == ADXOfficeHostApp.ohaOutlook)
				ConnectToOutlook();
			if (AddinStartupComplete != null)
			{
				try
				{
					AddinStartupComplete(this, EventArgs.Empty);
				}
				catch (Exception err)
				{
					DoError(this, ADXExternalException.Wrap(err));
				}
			}
			DoExtensionEvent(Consts.ADXExtensionsID, "AddinStartupComplete", new object[] { this, EventArgs.Empty });
		}

		/// <summary>
		/// The host is about to shut down, or the add-in is being unloaded (OnDisconnection calls
		/// this first then). The add-in hears it unless shutdown events are suppressed.
		/// </summary>
		void Extensibility.IDTExtensibility2.OnBeginShutdown(ref System.Array custom)
		{
			if (this.doNotRaiseShutdownEvents)
				return;
			if (AddinBeginShutdown != null)
			{
				try
				{
					AddinBeginShutdown(this, EventArgs.Empty);
				}
				catch (Exception err)
				{
					DoError(this, ADXExternalException.Wrap(err));
				}
			}
			DoExtensionEvent(Consts.ADXExtensionsID, "AddinBeginShutdown", new object[] { this, EventArgs.Empty });
		}

		/// <summary>
		/// Connects the Outlook sinks: application events (the interface matching the host's major
		/// version), the Explorers and Inspectors collections and the namespace. Explorers already
		/// open are connected as if the host had reported them, with a null sender.
		/// </summary>
		private void ConnectToOutlook()
		{
			object events = this.evtByName["Microsoft Outlook Events"];
			int major = Utilities.GetMajorHostVersion(this.hostVersion);
			if (major == 9)
				this.outlookEvents = new OlApplicationEvents_SinkHelper(this, this.hostVersion);
			else if (major == 10)
				this.outlookEvents = new OlApplicationEvents_10_SinkHelper(this, this.hostVersion);
			else
				this.outlookEvents = new OlApplicationEvents_11_SinkHelper(this, this.hostVersion);
			this.outlookEvents.ConnectTo(this.applicationObject, events);

			this.explorersEvents = new OlExplorersEvents_SinkHelper(this);
			if (this.explorersEvents.ConnectTo(this.applicationObject, events))
			{
				try
				{
					object explorers = this.applicationObject.GetType().InvokeMember("Explorers", BindingFlags.GetProperty, null, this.applicationObject, null);
					int count = Convert.ToInt32(explorers.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, explorers, null));
					// Outlook collections count from 1.
					for (int i = 1; i <= count; i++)
					{
						object explorer = explorers.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, explorers, new object[] { i });
						this.explorersEvents.DoNewExplorer(null, explorer);
					}
				}
				catch (Exception err)
				{
					DoError(this, err);
				}
			}
			this.inspectorsEvents = new OlInspectorsEvents_SinkHelper(this);
			this.inspectorsEvents.ConnectTo(this.applicationObject, events);
			this.nameSpaceEvents = new OlNameSpaceEvents_SinkHelper(this);
			this.nameSpaceEvents.ConnectTo(this.applicationObject, events);
		}

		/// <summary>The host's custom task pane factory; null until the host hands one over.</summary>
		internal ICTPFactory CTPFactory
		{
			get { return this.ctpFactory; }
		}

		/// <summary>Whether the host shows each document window in the taskbar (one task pane per window).</summary>
		internal bool ShowWindowsInTaskbar
		{
			get { return this.showWindowsInTaskbar; }
			set { this.showWindowsInTaskbar = value; }
		}

		/// <summary>The index of a start mode in ADXConstants.adxStartModeNames.</summary>
		private int IndexOfStartUp(ADXStartMode mode)
		{
			return (int)mode;
		}

		/// <summary>
		/// Creates the module's task panes in a host window that has none yet. A non-empty
		/// controlProgID limits this to the pane with that control.
		/// </summary>
		internal void AddCustomTaskPanes(object window, string controlProgID)
		{
			if (this.ctpFactory == null)
				return;
			foreach (ADXTaskPane pane in this.taskPanes)
			{
				if (!string.IsNullOrEmpty(controlProgID) && !Utilities.CompareADXStrings(pane.ControlProgID, controlProgID))
					continue;
				if ((pane.SupportedApps & this.applicationType) != this.applicationType || pane.IsTaskPaneAdded(window))
					continue;
				try
				{
					CustomTaskPane paneObj = this.ctpFactory.CreateCTP(pane.ControlProgID, pane.Title, window);
					if (paneObj != null)
						pane.Connect(paneObj, window);
				}
				catch (Exception err)
				{
					DoError(this, err);
				}
			}
		}

		/// <summary>Brings the module's task panes in line with the window (null: with every window).</summary>
		internal void SynchronizePanes(object window)
		{
			foreach (ADXTaskPane pane in this.taskPanes)
				pane.Update(window);
		}

		/// <summary>A task pane instance is going away: the add-in hears it, then its content control is disposed.</summary>
		internal void DoDisposeContentControl(ADXTaskPane pane, ADXTaskPane.ADXCustomTaskPaneInstance instance)
		{
			try
			{
				if (OnTaskPaneBeforeDestroy != null)
					OnTaskPaneBeforeDestroy(pane, instance);
				IDisposable control = instance.Control as IDisposable;
				if (control != null)
					control.Dispose();
			}
			catch (Exception err)
			{
				DoError(this, ADXExternalException.Wrap(err));
			}
		}

		/// <summary>
		/// Outlook is quitting: the explorer, inspector and namespace sinks let go of Outlook's
		/// objects, so that Outlook can close and disconnect the add-in.
		/// </summary>
		internal void DoOutlookQuit()
		{
			if (this.inspectorsEvents != null) this.inspectorsEvents.RemoveConnection();
			if (this.explorersEvents != null) this.explorersEvents.RemoveConnection();
			if (this.nameSpaceEvents != null) this.nameSpaceEvents.RemoveConnection();
		}

		/// <summary>
		/// Connects a built-in control component to the host's control of its Id: on its own
		/// command bar when it names one, else anywhere in the host's command bars.
		/// </summary>
		internal void InternalAddBuiltInControl(ADXBuiltInControl control)
		{
			control.AddinModule = this;
			try
			{
				object controlObj = null;
				if (control.CommandBar != null)
				{
					if (!control.CommandBar.IsConnected)
						control.CommandBar.CommandBarObj = FindCommandBarObj(control.CommandBar.CommandBarName);
					if (control.CommandBar.IsConnected)
						controlObj = FindControlObj(control.CommandBar.CommandBarObj, Type.Missing, control.Id);
				}
				else
					controlObj = FindControlObj(Type.Missing, control.Id);
				if (controlObj != null)
					control.ControlObj = controlObj;
			}
			catch (Exception err)
			{
				DoError(this, err);
			}
		}

		/// <summary>
		/// Puts a control component on its connected bar (or pop-up): the host control with its tag
		/// is reused when checkRegistry allows looking for one, else a new one is added before the
		/// component's Before position. The properties are then pushed (always when
		/// resetProperties) and a pop-up's own controls follow.
		/// </summary>
		internal void InternalAddControl(ADXCommandBarControl control, ADXCommandBar commandBar, ADXCommandBarPopup popup, bool checkRegistry, bool resetProperties)
		{
			try
			{
				object bar = commandBar.CommandBarObj;
				ICommandBarControl controlObj = null;
				bool builtInPopup = control is ADXCommandBarPopup && control._Id > 1;
				if (builtInPopup)
				{
					controlObj = FindControlObj(bar, MsoControlType.msoControlPopup, control._Id) as ICommandBarControl;
					if (controlObj == null)
						controlObj = FindControlObj(MsoControlType.msoControlPopup, control._Id) as ICommandBarControl;
				}
				else
				{
					if (checkRegistry)
						controlObj = FindControlObj(bar, control._ControlType, control._ControlTag) as ICommandBarControl;
					if (controlObj == null)
					{
						ICommandBarControls controls = popup != null
							? ((ICommandBarPopup)popup.ControlObj).Controls
							: ((ICommandBar)bar).Controls;
						controlObj = controls.Add(control._ControlType,
							control._Id > 1 ? (object)control._Id : Type.Missing,
							string.Empty,
							control.Before == 0 ? Type.Missing : (object)control.Before,
							commandBar.Temporary || control.Temporary);
					}
				}
				if (controlObj == null)
					return;
				control.AddinModule = this;
				control.ControlObj = controlObj;
				control.UpdateOfficeTag();
				control.SetProperties(ComposeRegKey(this.applicationType, this.progID), resetProperties);
				ADXCommandBarPopup subPopup = control as ADXCommandBarPopup;
				if (subPopup != null)
					for (int i = 0; i < subPopup.Controls.Count; i++)
						InternalAddControl(subPopup.Controls[i], commandBar, subPopup, checkRegistry, resetProperties);
			}
			catch (Exception err)
			{
				DoError(this, err);
			}
		}

		/// <summary>The 1-based position of the control's host control on the bar, or 0 when it is not there.</summary>
		private int GetControlPosition(ICommandBar bar, ADXCommandBarControl control)
		{
			try
			{
				for (int i = 1; i <= bar.Controls.Count; i++)
					if (bar.Controls[i].Tag == control._ControlTag)
						return i;
			}
			catch
			{
			}
			return 0;
		}

		/// <summary>
		/// Builds the Ribbon XML for the ribbon Office asks about (a null or empty ID means every
		/// ribbon). Every Ribbon component of the module's container that is the root of its tree
		/// (tabs, commands, context menus, the Office menu, the Quick Access Toolbar, backstage
		/// views) and whose Ribbons flags fit the ID is written with its controls; each control is
		/// registered under its Id so the callbacks find it. Handlers of OnRibbonBeforeLoad may
		/// change the XML.
		/// </summary>
		string IRibbonExtensibility.GetCustomUI(string RibbonID)
		{
			this.CurrentRibbonID = RibbonID ?? string.Empty;
			this.OfficeXMLNS = Utilities.GetMajorHostVersion(this.hostVersion) == 12
				? "http://schemas.microsoft.com/office/2006/01/customui"
				: "http://schemas.microsoft.com/office/2009/07/customui";
			if (this.isFirstCallToGetCustomUI)
			{
				this.isFirstCallToGetCustomUI = false;
				this.allRibbonControls.Clear();
				this.msoRibbonIds.Clear();
			}

			ArrayList commands = new ArrayList(), tabs = new ArrayList(), contextMenus = new ArrayList(), backstage = new ArrayList();
			ArrayList officeMenu = new ArrayList(), qat = new ArrayList();
			foreach (System.ComponentModel.IComponent component in this.GetContainer().Components)
			{
				IADXRibbonComponent rc = component as IADXRibbonComponent;
				if (rc == null || rc.Collection != null)
					continue;
				RegisterRibbonControl(rc);
				if (!rc.IsValid || !IsRibbonSupported(this.CurrentRibbonID, rc.Ribbons))
					continue;
				switch (rc.XmlType)
				{
					case "command": commands.Add(rc); break;
					case "tab": tabs.Add(rc); break;
					case "contextMenu": contextMenus.Add(rc); break;
					case "backstage": backstage.Add(rc); break;
					case "officeMenu": officeMenu.Add(rc); break;
					case "qat": qat.Add(rc); break;
				}
			}

			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			using (XmlWriter w = XmlWriter.Create(sb, settings))
			{
				w.WriteStartElement("customUI", this.OfficeXMLNS);
				if (this.Namespace != string.Empty)
				{
					w.WriteAttributeString("xmlns", "default", null, this.GetProgID());
					w.WriteAttributeString("xmlns", "shared", null, this.Namespace);
				}
				w.WriteAttributeString("onLoad", "ribbonLoaded_Callback");
				w.WriteAttributeString("loadImage", "getImages_Callback");
				WriteRibbonSection(w, "commands", null, commands);
				if (tabs.Count > 0 || officeMenu.Count > 0 || qat.Count > 0 || this.StartFromScratch != ADXRibbons.msrNone)
				{
					w.WriteStartElement("ribbon", this.OfficeXMLNS);
					if (this.StartFromScratch != ADXRibbons.msrNone && IsRibbonSupported(this.CurrentRibbonID, this.StartFromScratch))
						w.WriteAttributeString("startFromScratch", "true");
					foreach (IADXRibbonComponent rc in officeMenu)
						WriteRibbonControl(w, rc);
					WriteRibbonSection(w, "qat", null, qat);
					WriteRibbonSection(w, "tabs", null, tabs);
					w.WriteEndElement();
				}
				foreach (IADXRibbonComponent rc in backstage)
					WriteRibbonControl(w, rc);
				WriteRibbonSection(w, "contextMenus", null, contextMenus);
				w.WriteEndElement();
			}
			string xml = sb.ToString();

			if (OnRibbonBeforeLoad != null)
			{
				try
				{
					ADXRibbonBeforeLoadEventArgs e = new ADXRibbonBeforeLoadEventArgs(this.CurrentRibbonID, xml);
					OnRibbonBeforeLoad(this, e);
					xml = e.Xml;
				}
				catch (Exception err)
				{
					DoError(this, ADXExternalException.Wrap(err));
				}
			}
			return xml;
		}

		/// <summary>
		/// Gives the control and all its children this module and registers each under its Id,
		/// and each control on a built-in control under the module's IdMso list.
		/// </summary>
		private void RegisterRibbonControl(IADXRibbonComponent rc)
		{
			rc.ADXModule = this;
			if (rc.IdMso != string.Empty)
			{
				if (!this.msoRibbonIds.Contains(rc))
					this.msoRibbonIds.Add(rc);
			}
			else if (rc.Id != string.Empty)
				this.allRibbonControls[rc.Id] = rc;
			foreach (ADXRibbonControlCollection children in new ADXRibbonControlCollection[] { rc.Controls, rc.FirstColumn, rc.SecondColumn, rc.PrimaryItem, rc.TopItems, rc.BottomItems, rc.Items })
			{
				if (children == null)
					continue;
				for (int i = 0; i < children.Count; i++)
					RegisterRibbonControl(children[i].AsRibbon);
			}
		}

		/// <summary>Writes the section element with the given controls; an empty section is left out.</summary>
		private void WriteRibbonSection(XmlWriter w, string name, SortedList attributes, IList controls)
		{
			if (controls == null || controls.Count == 0)
				return;
			w.WriteStartElement(name, this.OfficeXMLNS);
			if (attributes != null)
				foreach (DictionaryEntry a in attributes)
					w.WriteAttributeString((string)a.Key, Convert.ToString(a.Value));
			foreach (object c in controls)
			{
				IADXRibbonComponent rc = c as IADXRibbonComponent;
				if (rc == null && c is ADXRibbonCustomControl)
					rc = (c as ADXRibbonCustomControl).AsRibbon;
				if (rc != null && rc.IsValid)
					WriteRibbonControl(w, rc);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes one control: its element with its attributes, the wrapped inner element of a
		/// split button or dialog box launcher, then its children. The children of a split button
		/// go into its menu; gallery and backstage columns go into their own elements.
		/// </summary>
		private void WriteRibbonControl(XmlWriter w, IADXRibbonComponent rc)
		{
			w.WriteStartElement(rc.XmlType, this.OfficeXMLNS);
			SortedList attributes = rc.Attributes;
			if (attributes != null)
				foreach (DictionaryEntry a in attributes)
					w.WriteAttributeString((string)a.Key, Convert.ToString(a.Value));
			string wrapped = rc.WrappedXmlType;
			if (!string.IsNullOrEmpty(wrapped))
			{
				w.WriteStartElement(wrapped, this.OfficeXMLNS);
				SortedList wrappedAttributes = rc.WrappedAttributes;
				if (wrappedAttributes != null)
					foreach (DictionaryEntry a in wrappedAttributes)
						w.WriteAttributeString((string)a.Key, Convert.ToString(a.Value));
				w.WriteEndElement();
			}
			WriteRibbonSection(w, "primaryItem", null, rc.PrimaryItem);
			WriteRibbonSection(w, "topItems", null, rc.TopItems);
			WriteRibbonSection(w, "firstColumn", null, rc.FirstColumn);
			WriteRibbonSection(w, "secondColumn", null, rc.SecondColumn);
			WriteChildren(w, rc.Items);
			if (rc.XmlType == "splitButton" && rc.Controls != null && rc.Controls.Count > 0)
			{
				w.WriteStartElement("menu", this.OfficeXMLNS);
				w.WriteAttributeString("id", rc.Id + "_menu");
				WriteChildren(w, rc.Controls);
				w.WriteEndElement();
			}
			else
				WriteChildren(w, rc.Controls);
			WriteRibbonSection(w, "bottomItems", null, rc.BottomItems);
			w.WriteEndElement();
		}

		private void WriteChildren(XmlWriter w, ADXRibbonControlCollection children)
		{
			if (children == null)
				return;
			for (int i = 0; i < children.Count; i++)
			{
				IADXRibbonComponent child = children[i].AsRibbon;
				if (child.IsValid)
					WriteRibbonControl(w, child);
			}
		}
	}
}
