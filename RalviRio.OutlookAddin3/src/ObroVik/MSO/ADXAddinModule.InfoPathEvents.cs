/*
 * Handles the host's application-level events in a sink nested inside the add-in module. Each
 * handler forwards its event to the module's events component when one is set, then releases the
 * COM arguments it was given. On window activation it first reads the window's CommandBars by late
 * binding into the module's shared CommandBarsObj, connects or reconnects the eligible command
 * bars against it, and clears that shared field again in a finally block. Window activation, new
 * documents and opened documents also add custom task panes when a task pane factory exists. Quit
 * notifies the sinks registered under the office-tools connection point before raising its own
 * event.
 */
namespace ObroVik.MSO {

  public partial class ADXAddinModule :  System.ComponentModel.Component   
                               , Extensibility.IDTExtensibility2 
                               , ICustomTaskPaneConsumer     
                               , IRibbonExtensibility      
                               , IFormRegionStartup         
                               , System.Runtime.InteropServices.ComTypes.IConnectionPointContainer 
                               , System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints {

    #region Internal Classes
    public partial class InfoPathApplicationEvents_SinkHelper : IInfoPathApplicationEvents, System.IDisposable {
      #region IInfoPathApplicationEvents Members
      void IInfoPathApplicationEvents.WindowActivate(object document, object window) {
        try {
          try {
            // The window arrives as a plain object, so CommandBars is read by late binding; any
            // failure is swallowed so the command bar pass and the event still run.
            owner.CommandBarsObj = 
                window.GetType().InvokeMember("CommandBars", 
                System.Reflection.BindingFlags.GetProperty, 
                null, 
                window, 
                null) 
                as _ICommandBars;
          }
          catch {}
          if (owner.GetContainer() != null) {
            ADXCommandBar commandBar = null;
            foreach (System.ComponentModel.IComponent c in owner.GetCommandBarList().GetValueList()) {
              // Explorer and inspector bars are skipped here. Other ADXCommandBar components are
              // processed only when their SupportedApps flags include HostType: for example,
              // SupportedApps 6 with HostType 4 passes because 6 & 4 == 4.
              if (!((c is ADXOlExplorerCommandBar) || (c is ADXOlInspectorCommandBar))) {
                if (c is ADXCommandBar) {
                  commandBar = c as ADXCommandBar;
                  commandBar.AddinModule = owner;
                  if ((commandBar.SupportedApps & owner.HostType) == owner.HostType) {
                    commandBar.CommandBarObj = owner.FindCommandBarObj(commandBar.CommandBarName);
                    // Bars not yet connected go through the full add path; connected bars only
                    // rebind their controls to the command bar object just found.
                    if (!commandBar._IsConnected){
                      owner.InternalAddCmdBar(commandBar, true);
                    }
                    else {
                      commandBar.ReconnectControls();
                    }
                  }
                }
              }
            }
          }
        }
        finally {
          // Cleared in finally so the window-scoped CommandBars reference does not outlive this
          // handler, even when the connect pass throws; the event and task pane steps run in every
          // case.
          owner.CommandBarsObj = null;
          // Event
          if (events != null) {
            // Subscribers see document and window only until the release calls at the end of this
            // block.
            events.DoWindowActivate(document, window);
          }
          // Event
          if (owner.CTPFactory != null) {
            // Adding of custom task panes
            owner.AddCustomTaskPanes(window, string.Empty);
          }
          // Release RCW
          Globals.ReleaseComObject(document);
          Globals.ReleaseComObject(window);
        }
      }
      
      /// <summary>
      /// Deactivation and resizing only forward the event and release both arguments; no command
      /// bar or task pane work happens here.
      /// </summary>
      void IInfoPathApplicationEvents.WindowDeactivate(object document, object window) {
        // event
        if (events != null) {
          events.DoWindowDeactivate(document, window);
        }
        // Release RCW
        Globals.ReleaseComObject(document);
        Globals.ReleaseComObject(window);
      }
      
      void IInfoPathApplicationEvents.WindowSize(object document, object window) {
        // event
        if (events != null) {
          events.DoWindowSize(document, window);
        }
        // Release RCW
        Globals.ReleaseComObject(document);
        Globals.ReleaseComObject(window);
      }
      
      /// <summary>
      /// fCancel is passed by reference so a subscriber's change reaches the host; the print and
      /// save handlers below follow the same pattern.
      /// </summary>
      void IInfoPathApplicationEvents.XDocumentBeforeClose(object document, ref bool fCancel) {
        // event
        if (events != null) {
          events.DoXDocumentBeforeClose(document, ref fCancel);
        }
        // Release RCW
        Globals.ReleaseComObject(document);
      }
      
      void IInfoPathApplicationEvents.XDocumentBeforePrint(object document, ref bool fCancel) {
        // event
        if (events != null) {
          events.DoXDocumentBeforePrint(document, ref fCancel);
        }
        // Release RCW
        Globals.ReleaseComObject(document);
      }
      
      void IInfoPathApplicationEvents.XDocumentBeforeSave(object document, ref bool fCancel) {
        // event
        if (events != null) {
          events.DoXDocumentBeforeSave(document, ref fCancel);
        }
        // Release RCW
        Globals.ReleaseComObject(document);
      }
      
      void IInfoPathApplicationEvents.NewXDocument(object document) {
		// Named "Window"
		object wnd = null;
		try {
	        // event
	        if (events != null) {
	          events.DoNewXDocument(document);
	        }
	        // Event
	        if (owner.CTPFactory != null) {
				// The active window is fetched from the host only when a task pane factory exists.
				// The inner finally releases it whether or not AddCustomTaskPanes throws, and the
				// outer finally releases the document in every case.
				try {
					wnd = owner.HostApplication.GetType().InvokeMember(
							"ActiveWindow",
							System.Reflection.BindingFlags.GetProperty,
							null,
							owner.HostApplication,
							null
							);
					// Adding of custom task panes
					owner.AddCustomTaskPanes(wnd, string.Empty);
				}
				finally {
					if (wnd != null) {
						Globals.ReleaseComObject(wnd);
					}
				}
	        }
		}
		finally {
			// Release RCW
			Globals.ReleaseComObject(document);
		}
      }
      
      /// <summary>
      /// Same sequence as NewXDocument, run for an opened document.
      /// </summary>
      void IInfoPathApplicationEvents.XDocumentOpen(object document) {
		// Named "Window"
		object wnd = null;
		try {
	        // event
	        if (events != null) {
	          events.DoXDocumentOpen(document);
	        }
	        // Event
	        if (owner.CTPFactory != null) {
				try {
					wnd = owner.HostApplication.GetType().InvokeMember(
							"ActiveWindow",
							System.Reflection.BindingFlags.GetProperty,
							null,
							owner.HostApplication,
							null
							);
					// Adding of custom task panes
					owner.AddCustomTaskPanes(wnd, string.Empty);
				}
				finally {
					if (wnd != null) {
						Globals.ReleaseComObject(wnd);
					}
				}
	        }
		}
		finally {
			// Release RCW
			Globals.ReleaseComObject(document);
		}
      }
      
      /// <summary>
      /// This event carries no arguments, so there is nothing to release.
      /// </summary>
      void IInfoPathApplicationEvents.XDocumentChange() {
        // event
        if (events != null) {
          events.DoXDocumentChange();
        }
      }
      
      void IInfoPathApplicationEvents.Quit() {
        // ADXOfficeToolsStaff
        ConnectionPoint conn = owner.FindSink(Consts.ADXOfficeToolsID);
        if(conn != null) {
          // Each connected item is cast to ADXOfficeToolsSinkClass; an item of another type throws
          // InvalidCastException before DoQuit is reached.
          foreach (object otsink in conn) {
            ((ADXOfficeToolsSinkClass)otsink).DoEvent("Quit", null);
          }
        }
        // event
        if (events != null) {
          events.DoQuit();
        }
      }
      #endregion
      
    }
    #endregion
  }
}
