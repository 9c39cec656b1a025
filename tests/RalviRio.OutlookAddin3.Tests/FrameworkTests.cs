/*
 * Drives the add-in module base class the way the Outlook host would. Two small modules declare
 * their components in a container; the ribbon XML is fetched through
 * IRibbonExtensibility.GetCustomUI and parsed; and callbacks named in that XML are invoked by
 * reflection with a fake IRibbonControl. The ribbon tests cover labels and nesting, click and
 * text-change routing, filtering by ribbon id, and wrapping of handler exceptions for OnError. The
 * last test builds fake COM event sources for Outlook, its explorers and one explorer, runs the
 * IDTExtensibility2 sequence from connection to disconnection, and fires an explorer event through
 * the sink the module advised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;
using System.Xml;
using ObroVik.MSO;
using Xunit;

namespace RalviRio.OutlookAddin3.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// A module whose ribbon tab is built the way AddinModule builds its own: a group holding a
        /// box (logo button, quick-search edit box), a separator and large buttons, all for the
        /// Outlook Explorer ribbon.
        /// </summary>
        private sealed class TabModule : ADXAddinModule
        {
            /// <summary>
            /// Every ribbon control below is created with this container, and GetContainer hands
            /// the same instance back to the base module.
            /// </summary>
            private readonly IContainer components = new Container();
            /// <summary>
            /// The constructor records each caption here under its control's id, so the first test
            /// can compare the XML labels with it. The separator gets no caption and so has no
            /// entry.
            /// </summary>
            internal readonly Dictionary<string, string> Captions = new Dictionary<string, string>();
            /// <summary>
            /// Search and QuickSearch are kept as fields so tests can attach OnClick and OnChange
            /// handlers and read Text.
            /// </summary>
            internal readonly ADXRibbonButton Search;
            internal readonly ADXRibbonEditBox QuickSearch;

            public TabModule()
            {
                ADXRibbonTab tab = new ADXRibbonTab(components);
                ADXRibbonGroup group = new ADXRibbonGroup(components);
                ADXRibbonBox box = new ADXRibbonBox(components);
                ADXRibbonButton logo = new ADXRibbonButton(components);
                QuickSearch = new ADXRibbonEditBox(components);
                ADXRibbonSeparator separator = new ADXRibbonSeparator(components);
                Search = new ADXRibbonButton(components);
                ADXRibbonButton browse = new ADXRibbonButton(components);

                // The nesting is tab, then group, then box, separator, Search and browse; the box
                // holds logo and QuickSearch. The first test checks that logo's XML parent is a
                // box element.
                tab.Controls.Add(group);
                tab.Id = "tab1";
                // Every control is limited to msrOutlookExplorer; the inspector test relies on
                // this to find no tab1.
                tab.Ribbons = ADXRibbons.msrOutlookExplorer;
                group.Controls.Add(box);
                group.Controls.Add(separator);
                group.Controls.Add(Search);
                group.Controls.Add(browse);
                group.Id = "group1";
                group.Ribbons = ADXRibbons.msrOutlookExplorer;
                box.BoxStyle = ADXRibbonXBoxStyle.Vertical;
                box.Controls.Add(logo);
                box.Controls.Add(QuickSearch);
                box.Id = "box1";
                box.Ribbons = ADXRibbons.msrOutlookExplorer;
                logo.Id = "logo1";
                logo.Ribbons = ADXRibbons.msrOutlookExplorer;
                QuickSearch.Id = "quick1";
                QuickSearch.Ribbons = ADXRibbons.msrOutlookExplorer;
                // The caption is still set, and the first test still expects "Quick search" as
                // quick1's label, so hiding it must not drop the label from the XML.
                QuickSearch.ShowCaption = false;
                separator.Id = "sep1";
                separator.Ribbons = ADXRibbons.msrOutlookExplorer;
                Search.Id = "search1";
                Search.Ribbons = ADXRibbons.msrOutlookExplorer;
                Search.Size = ADXRibbonXControlSize.Large;
                browse.Id = "browse1";
                browse.Ribbons = ADXRibbons.msrOutlookExplorer;
                browse.Size = ADXRibbonXControlSize.Large;

                // The chained assignment sets the caption and records it in one step, so Captions
                // and the controls cannot disagree.
                tab.Caption = Captions["tab1"] = "ARCHIVE";
                group.Caption = Captions["group1"] = "Archive";
                logo.Caption = Captions["logo1"] = "Logo";
                QuickSearch.Caption = Captions["quick1"] = "Quick search";
                Search.Caption = Captions["search1"] = "Search";
                browse.Caption = Captions["browse1"] = "Browse";
            }

            public override IContainer GetContainer()
            {
                return components;
            }
        }

        /// <summary>The control the host hands to a ribbon callback.</summary>
        private sealed class HostControl : IRibbonControl
        {
            /// <summary>
            /// Context is null and Tag is empty, so the callbacks exercised here must work from the
            /// control id alone.
            /// </summary>
            public HostControl(string id) { Id = id; }
            public string Id { get; }
            public object Context { get { return null; } }
            public string Tag { get { return string.Empty; } }
        }

        private static XmlDocument ExplorerRibbon(ADXAddinModule module)
        {
            XmlDocument doc = new XmlDocument();
            // The string is the ribbon id the host passes for the Explorer window; LoadXml throws
            // if the module returns XML that is not well-formed.
            doc.LoadXml(((IRibbonExtensibility)module).GetCustomUI("Microsoft.Outlook.Explorer"));
            return doc;
        }

        /// <summary>Calls the module's callback the XML names, as the host does.</summary>
        private static object Callback(ADXAddinModule module, string name, params object[] args)
        {
            // GetMethod finds only a public method of that exact name and throws
            // AmbiguousMatchException if it is overloaded. Invoke wraps any exception that escapes
            // the callback in a TargetInvocationException.
            return module.GetType().GetMethod(name).Invoke(module, args);
        }

        [Fact]
        public void RibbonXmlNamesEachControlOfTheTabWithItsCaption()
        {
            TabModule module = new TabModule();
            XmlDocument doc = ExplorerRibbon(module);

            Dictionary<string, string> labels = new Dictionary<string, string>();
            // This visits every element with an id. A static label attribute is read as it is; a
            // getLabel attribute names a callback, which is called with a control of that id to
            // get the text.
            foreach (XmlElement e in doc.SelectNodes("//*[@id]"))
            {
                string id = e.GetAttribute("id");
                if (e.HasAttribute("label"))
                    labels[id] = e.GetAttribute("label");
                else if (e.HasAttribute("getLabel"))
                    labels[id] = (string)Callback(module, e.GetAttribute("getLabel"), new HostControl(id));
            }

            // Exact equality also means no element without a caption, such as the separator,
            // carries a label, and none is missing.
            Assert.Equal(module.Captions, labels);
            Assert.Equal("separator", doc.SelectSingleNode("//*[@id='sep1']").LocalName);
            Assert.Equal("box", doc.SelectSingleNode("//*[@id='logo1']").ParentNode.LocalName);
        }

        [Fact]
        public void RibbonCallbackForAButtonIdRaisesThatButtonsClick()
        {
            TabModule module = new TabModule();
            XmlElement search = (XmlElement)ExplorerRibbon(module).SelectSingleNode("//*[@id='search1']");
            object sender = null;
            string clickedId = null;
            module.Search.OnClick += (s, control, pressed) => { sender = s; clickedId = control.Id; };

            // The method name comes from the XML's onAction attribute, so this checks the whole
            // route from XML to the Search button's handler.
            Callback(module, search.GetAttribute("onAction"), new HostControl("search1"));

            Assert.Same(module.Search, sender);
            Assert.Equal("search1", clickedId);
        }

        [Fact]
        public void RibbonCallbackForTheEditBoxHandsItTheNewText()
        {
            TabModule module = new TabModule();
            XmlElement quick = (XmlElement)ExplorerRibbon(module).SelectSingleNode("//*[@id='quick1']");
            string changed = null;
            module.QuickSearch.OnChange += (s, control, text) => changed = text;

            // The onChange callback takes the new text as a second argument, after the control.
            Callback(module, quick.GetAttribute("onChange"), new HostControl("quick1"), "invoice");

            Assert.Equal("invoice", changed);
            // The module must store the text on the edit box as well as raise OnChange.
            Assert.Equal("invoice", module.QuickSearch.Text);
        }

        [Fact]
        public void AnInspectorRibbonLeavesOutTheExplorerTab()
        {
            TabModule module = new TabModule();
            XmlDocument doc = new XmlDocument();
            // A mail-read inspector ribbon id; the tab is registered only for the Explorer ribbon.
            doc.LoadXml(((IRibbonExtensibility)module).GetCustomUI("Microsoft.Outlook.Mail.Read"));

            Assert.Null(doc.SelectSingleNode("//*[@id='tab1']"));
        }

        [Fact]
        public void AClickHandlerExceptionReachesOnErrorWrappedAsExternal()
        {
            TabModule module = new TabModule();
            XmlElement search = (XmlElement)ExplorerRibbon(module).SelectSingleNode("//*[@id='search1']");
            InvalidOperationException thrown = new InvalidOperationException("server down");
            Exception reported = null;
            module.Search.OnClick += (s, control, pressed) => { throw thrown; };
            module.OnError += e => { reported = e.ADXError; e.Handled = true; };

            // Had the handler's exception escaped the callback, Invoke would throw here and the
            // test would fail, so getting past this line shows the module caught it.
            Callback(module, search.GetAttribute("onAction"), new HostControl("search1"));

            Assert.IsType<ADXExternalException>(reported);
            // The wrapper must keep the handler's own exception object as its inner exception.
            Assert.Same(thrown, reported.InnerException);
        }
        /// <summary>A host object that takes one sink for one event interface, as Outlook's objects do.</summary>
        public class HostEventSource : IConnectionPointContainer, IConnectionPoint
        {
            private readonly Guid events;
            public object Sink;

            /// <summary>
            /// Each source advertises one event interface id, so a sink lands only where the module
            /// asks for exactly that id.
            /// </summary>
            public HostEventSource(string events) { this.events = new Guid(events); }

            /// <summary>
            /// An unknown interface id gets null rather than an error.
            /// </summary>
            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { ppCP = riid == events ? this : null; }
            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { ppEnum = null; }
            public void GetConnectionInterface(out Guid pIID) { pIID = events; }
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }
            /// <summary>
            /// Only one sink is held: a second Advise replaces the first, and the cookie is always
            /// 1.
            /// </summary>
            public void Advise(object pUnkSink, out int pdwCookie) { Sink = pUnkSink; pdwCookie = 1; }
            /// <summary>
            /// The cookie is ignored; any Unadvise clears the sink.
            /// </summary>
            public void Unadvise(int dwCookie) { Sink = null; }
            public void EnumConnections(out IEnumConnections ppEnum) { ppEnum = null; }
        }

        /// <summary>Outlook with one explorer, reached by late binding like the real one.</summary>
        public class HostOutlook : HostEventSource
        {
            public HostOutlook() : base("0006302C-0000-0000-C000-000000000046") { }
            public string Name { get { return "Outlook"; } }
            public string Version { get { return "16.0.0.4266"; } }
            public HostExplorers Explorers { get; } = new HostExplorers();
            /// <summary>
            /// ActiveExplorer and Explorers.Item give the same object, so whichever the module
            /// uses, it advises on the source whose Sink the test later calls.
            /// </summary>
            public object ActiveExplorer { get { return Explorers.Explorer; } }
        }

        public class HostExplorers : HostEventSource
        {
            public readonly HostEventSource Explorer = new HostEventSource("0006300F-0000-0000-C000-000000000046");
            public HostExplorers() : base("00063078-0000-0000-C000-000000000046") { }
            public int Count { get { return 1; } }
            /// <summary>
            /// The index is ignored, which matches Count being 1.
            /// </summary>
            public object Item(object index) { return Explorer; }
        }

        private sealed class EventsModule : ADXAddinModule
        {
            private readonly IContainer components = new Container();
            internal readonly ADXOutlookAppEvents OutlookEvents;

            public EventsModule() { OutlookEvents = new ADXOutlookAppEvents(components); }

            public override IContainer GetContainer() { return components; }
        }

        [Fact]
        public void AnExplorerFolderSwitchReachesTheOutlookEventsComponent()
        {
            EventsModule module = new EventsModule();
            HostOutlook outlook = new HostOutlook();
            List<string> heard = new List<string>();
            // Errors are recorded in the same list, so any error makes the final equality fail.
            module.OnError += e => heard.Add("error " + e.ADXError.Message);
            module.AddinInitialize += (s, e) => heard.Add("initialize");
            module.AddinFinalize += (s, e) => heard.Add("finalize");
            Extensibility.IDTExtensibility2 addin = module;
            // IDTExtensibility2 takes its custom array by reference; an empty one is enough here.
            Array custom = new object[0];
            addin.OnConnection(outlook, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);
            addin.OnStartupComplete(ref custom);
            // The handler is attached after startup completes, so the component must forward
            // events to handlers added later.
            module.OutlookEvents.ExplorerFolderSwitch += (s, explorer) => heard.Add("folder switch");

            ((IExplorerEvents_10)outlook.Explorers.Explorer.Sink).FolderSwitch();
            addin.OnBeginShutdown(ref custom);
            addin.OnDisconnection(Extensibility.ext_DisconnectMode.ext_dm_HostShutdown, ref custom);

            // Exactly one of each event, in this order, with no error entries.
            Assert.Equal(new[] { "initialize", "folder switch", "finalize" }, heard);
        }
    }
}
