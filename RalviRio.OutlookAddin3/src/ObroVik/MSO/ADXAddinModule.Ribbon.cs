/*
 * Connects the add-in module to the Office ribbon and Backstage. It decides which ribbon ids the
 * module's components apply to, answers Office's per-control callbacks for key tip, label,
 * visibility and enabled state, and raises Backstage show and hide on enabled Backstage views
 * whose ribbon flags match the host. Each callback resolves a control id first against
 * allRibbonControls and then against the built-in controls in msoRibbonIds; for Outlook
 * inspectors, that second lookup also filters by the open item's message class. The tab activation
 * methods act on the ribbonUI field that ribbonLoaded_Callback stores. The built-in control
 * queries go through the host's CommandBars object by late binding, gated on the host's major
 * version, and hand failures to DoError instead of throwing them back to Office.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

using Extensibility;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	#region ADXAddinModule
	public partial class ADXAddinModule : System.ComponentModel.Component, IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, IConnectionPointContainer, IEnumConnectionPoints
	{
		#region Ribbon and BackStage Support
		/// <summary>
		/// Maps a ribbon id to one ADXRibbons flag by text search and reports whether that flag is
		/// fully set in ribbons. The checks run top to bottom and the first fragment found decides
		/// the answer, so moving a check can change which flag an id is tested against.
		/// </summary>
		private bool IsRibbonSupported(string ribbonID, ADXRibbons ribbons)
		{
			// A null or empty id is accepted for every ribbon set, before any flag is looked at.
			if (String.IsNullOrEmpty(ribbonID))
				return true;

			// Ids that begin with either of these two fragments (found at position 0) are accepted
			// whatever ribbons holds.
			if (Utilities.IndexOfADXString(ribbonID, "Microsoft.Mso.IMLayerUI") == 0)
				return true;

			if (Utilities.IndexOfADXString(ribbonID, "All") == 0)
				return true;

			// From here on a fragment counts only when found after the first character (result >
			// 0). For "Microsoft.Excel.Workbook", "Excel.Workbook" sits at position 10 and is
			// checked further down, but a bare "Mail.Read" is found at 0, matches no branch and
			// ends as false.
			if (Utilities.IndexOfADXString(ribbonID, "Mail.Read") > 0)
			{
				// Requires every bit of the flag to be present in ribbons, not just some overlap;
				// the flag's absence rejects the id even though the fragment matched.
				if ((ADXRibbons.msrOutlookMailRead & ribbons) != ADXRibbons.msrOutlookMailRead)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Mail.Compose") > 0)
			{
				if ((ADXRibbons.msrOutlookMailCompose & ribbons) != ADXRibbons.msrOutlookMailCompose)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "MeetingRequest.Read") > 0)
			{
				if ((ADXRibbons.msrOutlookMeetingRequestRead & ribbons) != ADXRibbons.msrOutlookMeetingRequestRead)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "MeetingRequest.Send") > 0)
			{
				if ((ADXRibbons.msrOutlookMeetingRequestSend & ribbons) != ADXRibbons.msrOutlookMeetingRequestSend)
					return false;
				return true;
			}

			// The two MeetingRequest fragments are tested before this one, so an id holding both a
			// MeetingRequest fragment and "Appointment" is judged by the meeting-request flags.
			if (Utilities.IndexOfADXString(ribbonID, "Appointment") > 0)
			{
				if ((ADXRibbons.msrOutlookAppointment & ribbons) != ADXRibbons.msrOutlookAppointment)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Contact") > 0)
			{
				if ((ADXRibbons.msrOutlookContact & ribbons) != ADXRibbons.msrOutlookContact)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Journal") > 0)
			{
				if ((ADXRibbons.msrOutlookJournal & ribbons) != ADXRibbons.msrOutlookJournal)
					return false;
				return true;
			}

			// Matches any id with "Task" anywhere after its first character, so only ids not
			// caught by the earlier fragments reach this test.
			if (Utilities.IndexOfADXString(ribbonID, "Task") > 0)
			{
				if ((ADXRibbons.msrOutlookTask & ribbons) != ADXRibbons.msrOutlookTask)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "DistributionList") > 0)
			{
				if ((ADXRibbons.msrOutlookDistributionList & ribbons) != ADXRibbons.msrOutlookDistributionList)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Report") > 0)
			{
				if ((ADXRibbons.msrOutlookReport & ribbons) != ADXRibbons.msrOutlookReport)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Resend") > 0)
			{
				if ((ADXRibbons.msrOutlookResend & ribbons) != ADXRibbons.msrOutlookResend)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Response.Read") > 0)
			{
				if ((ADXRibbons.msrOutlookResponseRead & ribbons) != ADXRibbons.msrOutlookResponseRead)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Response.Compose") > 0)
			{
				if ((ADXRibbons.msrOutlookResponseCompose & ribbons) != ADXRibbons.msrOutlookResponseCompose)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Response.CounterPropose") > 0)
			{
				if ((ADXRibbons.msrOutlookResponseCounterPropose & ribbons) != ADXRibbons.msrOutlookResponseCounterPropose)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "RSS") > 0)
			{
				if ((ADXRibbons.msrOutlookRSS & ribbons) != ADXRibbons.msrOutlookRSS)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Post.Read") > 0)
			{
				if ((ADXRibbons.msrOutlookPostRead & ribbons) != ADXRibbons.msrOutlookPostRead)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Post.Compose") > 0)
			{
				if ((ADXRibbons.msrOutlookPostCompose & ribbons) != ADXRibbons.msrOutlookPostCompose)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Sharing.Read") > 0)
			{
				if ((ADXRibbons.msrOutlookSharingRead & ribbons) != ADXRibbons.msrOutlookSharingRead)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Sharing.Compose") > 0)
			{
				if ((ADXRibbons.msrOutlookSharingCompose & ribbons) != ADXRibbons.msrOutlookSharingCompose)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Access.Database") > 0)
			{
				if ((ADXRibbons.msrAccessDatabase & ribbons) != ADXRibbons.msrAccessDatabase)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Excel.Workbook") > 0)
			{
				if ((ADXRibbons.msrExcelWorkbook & ribbons) != ADXRibbons.msrExcelWorkbook)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "PowerPoint.Presentation") > 0)
			{
				if ((ADXRibbons.msrPowerPointPresentation & ribbons) != ADXRibbons.msrPowerPointPresentation)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Word.Document") > 0)
			{
				if ((ADXRibbons.msrWordDocument & ribbons) != ADXRibbons.msrWordDocument)
					return false;
				return true;
			}

			// The Outlook explorer window has its own flag, separate from the inspector flags
			// tested above.
			if (Utilities.IndexOfADXString(ribbonID, "Outlook.Explorer") > 0)
			{
				if ((ADXRibbons.msrOutlookExplorer & ribbons) != ADXRibbons.msrOutlookExplorer)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "OMS.SMS.Read") > 0)
			{
				if ((ADXRibbons.msrOutlookSMSRead & ribbons) != ADXRibbons.msrOutlookSMSRead)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "OMS.SMS.Compose") > 0)
			{
				if ((ADXRibbons.msrOutlookSMSCompose & ribbons) != ADXRibbons.msrOutlookSMSCompose)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "OMS.MMS.Read") > 0)
			{
				if ((ADXRibbons.msrOutlookMMSRead & ribbons) != ADXRibbons.msrOutlookMMSRead)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "OMS.MMS.Compose") > 0)
			{
				if ((ADXRibbons.msrOutlookMMSCompose & ribbons) != ADXRibbons.msrOutlookMMSCompose)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "InfoPath.Designer") > 0)
			{
				if ((ADXRibbons.msrInfoPathDesigner & ribbons) != ADXRibbons.msrInfoPathDesigner)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "InfoPath.Editor") > 0)
			{
				// The "InfoPath.Editor" fragment is tested against msrInfoPathFiller, not against
				// a flag named after the editor.
				if ((ADXRibbons.msrInfoPathFiller & ribbons) != ADXRibbons.msrInfoPathFiller)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "InfoPath.PrintPreview") > 0)
			{
				if ((ADXRibbons.msrInfoPathPrintPreview & ribbons) != ADXRibbons.msrInfoPathPrintPreview)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Publisher.Publication") > 0)
			{
				if ((ADXRibbons.msrPublisherPublication & ribbons) != ADXRibbons.msrPublisherPublication)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Project.Project") > 0)
			{
				if ((ADXRibbons.msrProjectProject & ribbons) != ADXRibbons.msrProjectProject)
					return false;
				return true;
			}

			if (Utilities.IndexOfADXString(ribbonID, "Visio.Drawing") > 0)
			{
				if ((ADXRibbons.msrVisioDrawing & ribbons) != ADXRibbons.msrVisioDrawing)
					return false;
				return true;
			}
			// An id containing none of the known fragments is rejected.
			return false;
		}
		/// <summary>
		/// Exposes the ribbon object stored by ribbonLoaded_Callback to other code in the assembly.
		/// </summary>
		internal IRibbonUI RibbonUI
		{
			get
			{
				return ribbonUI;
			}
		}
		/// <summary>
		/// Returns the picture of a built-in control, sized width by height, by asking the host's
		/// CommandBars object through GetImageMso. It runs only on host major version 12 or later.
		/// Otherwise, or when no CommandBars object is available, it returns null.
		/// </summary>
		public object GetRibbonControlImage(string idMso, int width, int height)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) >= 12)
			{
				// Refreshes the shared CommandBarsObj field on every call, so the last query
				// leaves it holding the most recently fetched object.
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						// Late binding through InvokeMember keeps this code free of a compile-time
						// reference to the host's CommandBars type; a missing method or a host
						// error lands in the catch below.
						return CommandBars.GetType().InvokeMember
							("GetImageMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso, width, height});
					}
					catch (System.Exception ex)
					{
						// The error is reported but not rethrown, and execution falls through to
						// return null.
						DoError(this, ex);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Triggers a built-in control by id through ExecuteMso, but only when the host's major
		/// version is exactly 12. On any other version the call does nothing.
		/// </summary>
		public void RibbonControlExecute(string idMso)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) == 12)
			{
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						CommandBars.GetType().InvokeMember
							("ExecuteMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso});
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
		}
		/// <summary>
		/// Needs a ribbonUI stored by ribbonLoaded_Callback and host major version 14 or later.
		/// Before the ribbon is loaded, or on older hosts, it silently does nothing.
		/// </summary>
		public void ActivateRibbonTabMso(string ControlID)
		{
			if (ribbonUI != null)
			{
				if (Utilities.GetMajorHostVersion(hostVersion) >= 14)
				{
					try
					{
						ribbonUI.ActivateTabMso(ControlID);
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
		}
		/// <summary>
		/// Activates a custom tab identified by ControlID inside the given XML Namespace, under the
		/// same ribbonUI and version conditions as ActivateRibbonTabMso.
		/// </summary>
		public void ActivateRibbonTabQ(string ControlID, string Namespace)
		{
			if (ribbonUI != null)
			{
				if (Utilities.GetMajorHostVersion(hostVersion) >= 14)
				{
					try
					{
						ribbonUI.ActivateTabQ(ControlID, Namespace);
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
		}
		/// <summary>
		/// Activates one of the add-in's own tabs by id; exceptions from the ribbon object are
		/// routed to DoError.
		/// </summary>
		public void ActivateRibbonTab(string ControlID)
		{
			if (ribbonUI != null)
			{
				if (Utilities.GetMajorHostVersion(hostVersion) >= 14)
				{
					try
					{
						ribbonUI.ActivateTab(ControlID);
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
		}
		/// <summary>
		/// Returns false when the version is below 12, when CommandBars is unavailable or when the
		/// query throws, so false does not always mean the control is disabled.
		/// </summary>
		public bool GetRibbonControlEnabled(string idMso)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) >= 12)
			{
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						return System.Convert.ToBoolean(CommandBars.GetType().InvokeMember
							("GetEnabledMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso}));
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Unlike the other queries, this one requires host major version 14 or later; it returns
		/// an empty string on older hosts or on failure.
		/// </summary>
		public string GetRibbonControlCaption(string idMso)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) >= 14)
			{
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						return System.Convert.ToString(CommandBars.GetType().InvokeMember
							("GetLabelMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso}));
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Reads the toggle state of a built-in control through GetPressedMso; false is also the
		/// result of any failure.
		/// </summary>
		public bool GetRibbonControlPressed(string idMso)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) >= 12)
			{
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						return System.Convert.ToBoolean(CommandBars.GetType().InvokeMember
							("GetPressedMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso}));
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the built-in control's screentip text, or an empty string on version below 12 or
		/// on failure.
		/// </summary>
		public string GetRibbonControlScreentip(string idMso)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) >= 12)
			{
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						return System.Convert.ToString(CommandBars.GetType().InvokeMember
							("GetScreentipMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso}));
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Like RibbonControlExecute, this runs only when the host's major version is exactly 12;
		/// every other version gets an empty string.
		/// </summary>
		public string GetRibbonControlSupertip(string idMso)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) == 12)
			{
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						return System.Convert.ToString(CommandBars.GetType().InvokeMember
							("GetSupertipMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso}));
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Returns false both for hidden controls and whenever the query cannot be made, so callers
		/// can't tell those cases apart.
		/// </summary>
		public bool GetRibbonControlVisible(string idMso)
		{
			if (Utilities.GetMajorHostVersion(hostVersion) >= 12)
			{
				CommandBarsObj = GetAppCommandBars();
				if (CommandBarsObj != null)
				{
					object CommandBars = CommandBarsObj;
					try
					{
						return System.Convert.ToBoolean(CommandBars.GetType().InvokeMember
							("GetVisibleMso", BindingFlags.InvokeMethod, null,
							CommandBars, new object[] {idMso}));
					}
					catch (System.Exception ex)
					{
						DoError(this, ex);
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Gives assembly code the sorted list of the module's ribbon components, keyed by the id
		/// the callbacks below look up.
		/// </summary>
		internal SortedList RibbonControlsCollection
		{
			get
			{
				return allRibbonControls;
			}
		}
		/// <summary>
		/// Gives assembly code the list of components bound to built-in controls, which
		/// FindMsoControl scans.
		/// </summary>
		internal ArrayList MsoRibbonControlsCollection
		{
			get
			{
				return msoRibbonIds;
			}
		}
		/// <summary>
		/// Ribbon onLoad handler. It stores the ribbon object for later tab activation and notifies
		/// OnRibbonLoaded subscribers.
		/// </summary>
		public void ribbonLoaded_Callback(IRibbonUI ribbon)
		{
			if (ribbonUI != null)
			{
				// A ribbon object held from an earlier load is released as a COM object before the
				// field is overwritten.
				Globals.ReleaseComObject(ribbonUI);
			}
			ribbonUI = ribbon;
			// When OfficeXMLNS is still empty, the module's own GetCustomUI runs with a null
			// ribbon id; its returned markup is discarded, so only its side effects matter here.
			if (string.IsNullOrEmpty(OfficeXMLNS))
				((IRibbonExtensibility)this).GetCustomUI(null);
			if (OnRibbonLoaded != null)
			{
				try
				{
					// A subscriber's exception is wrapped as external and reported through
					// DoError, so it does not propagate back into the host's onLoad call.
					OnRibbonLoaded(this, ribbon);
				}
				catch (Exception ex)
				{
					DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Calls DoInternalOnShow on every enabled Backstage view whose Ribbons share at least one
		/// bit with ribbons. For example, a view flagged for Word and Excel is raised when ribbons
		/// is msrExcelWorkbook.
		/// </summary>
		private void RaiseShow(ADXRibbons ribbons, object context)
		{
			IList list = allRibbonControls.GetValueList();
			// The foreach casts every value in the list to ADXRibbonCustomControl; a value of
			// another type would throw InvalidCastException, and only Backstage views are acted
			// on.
			foreach (ADXRibbonCustomControl rc in list)
			{
				if (rc is ADXBackstageView)
				{
					ADXBackstageView rcb = rc as ADXBackstageView;
					if (rcb.Enabled && (rcb.Ribbons & ribbons) != 0)
					{
						rcb.DoInternalOnShow(context);
					}
				}
			}
		}
		/// <summary>
		/// Backstage onShow handler. It picks the ribbon flags that fit the current host and passes
		/// them with the context to RaiseShow. Host values not listed raise nothing.
		/// </summary>
		public void backstageOnShow_Callback(object context)
		{
			switch (HostType)
			{
				case ADXOfficeHostApp.ohaExcel:
					RaiseShow(ADXRibbons.msrExcelWorkbook, context);
					break;
				case ADXOfficeHostApp.ohaWord:
					RaiseShow(ADXRibbons.msrWordDocument, context);
					break;
				// A host value carrying both the Excel and Word bits raises nothing.
				case ADXOfficeHostApp.ohaExcel | ADXOfficeHostApp.ohaWord:
					break;
				case ADXOfficeHostApp.ohaOutlook:
				{
					// An inspector context raises views flagged for any of the inspector ribbons;
					// any other context is treated as the explorer.
					IOlInspector inspector = context as IOlInspector;
					if (inspector != null)
					{
						RaiseShow(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrOutlookMeetingRequestRead |
							ADXRibbons.msrOutlookMeetingRequestSend | ADXRibbons.msrOutlookAppointment | ADXRibbons.msrOutlookContact | ADXRibbons.msrOutlookJournal |
							ADXRibbons.msrOutlookTask | ADXRibbons.msrOutlookDistributionList | ADXRibbons.msrOutlookReport | ADXRibbons.msrOutlookResend | ADXRibbons.msrOutlookResponseRead |
							ADXRibbons.msrOutlookResponseCompose | ADXRibbons.msrOutlookResponseCounterPropose | ADXRibbons.msrOutlookRSS | ADXRibbons.msrOutlookPostRead |
							ADXRibbons.msrOutlookPostCompose | ADXRibbons.msrOutlookSharingRead | ADXRibbons.msrOutlookSharingCompose | ADXRibbons.msrOutlookSMSRead | ADXRibbons.msrOutlookSMSCompose| ADXRibbons.msrOutlookMMSRead | 
							ADXRibbons.msrOutlookMMSCompose, inspector);
					}
					else
					{
						RaiseShow(ADXRibbons.msrOutlookExplorer, context);
					}
					break;
				}
				case ADXOfficeHostApp.ohaPowerPoint:
					RaiseShow(ADXRibbons.msrPowerPointPresentation, context);
					break;
				case ADXOfficeHostApp.ohaAccess:
					RaiseShow(ADXRibbons.msrAccessDatabase, context);
					break;
				case ADXOfficeHostApp.ohaInfoPath:
					// Both InfoPath flags are passed, so views flagged for either mode are raised.
					RaiseShow(ADXRibbons.msrInfoPathDesigner | ADXRibbons.msrInfoPathFiller, context);
					break;
				case ADXOfficeHostApp.ohaProject:
					RaiseShow(ADXRibbons.msrProjectProject, context);
					break;
				case ADXOfficeHostApp.ohaVisio:
					RaiseShow(ADXRibbons.msrVisioDrawing, context);
					break;
				case ADXOfficeHostApp.ohaPublisher:
					RaiseShow(ADXRibbons.msrPublisherPublication, context);
					break;
			}
		}
		/// <summary>
		/// Mirror of RaiseShow that calls DoInternalOnHide on the same enabled, flag-matching
		/// Backstage views.
		/// </summary>
		private void RaiseHide(ADXRibbons ribbons, object context)
		{
			IList list = allRibbonControls.GetValueList();
			foreach (ADXRibbonCustomControl rc in list)
			{
				if (rc is ADXBackstageView)
				{
					ADXBackstageView rcb = rc as ADXBackstageView;
					if (rcb.Enabled && (rcb.Ribbons & ribbons) != 0)
					{
						rcb.DoInternalOnHide(context);
					}
				}
			}
		}
		/// <summary>
		/// Backstage onHide handler, using the same host-to-flags choice as
		/// backstageOnShow_Callback, so show and hide reach the same set of views.
		/// </summary>
		public void backstageOnHide_Callback(object context)
		{
			switch (HostType)
			{
				case ADXOfficeHostApp.ohaExcel:
					RaiseHide(ADXRibbons.msrExcelWorkbook, context);
					break;
				case ADXOfficeHostApp.ohaWord:
					RaiseHide(ADXRibbons.msrWordDocument, context);
					break;
				case ADXOfficeHostApp.ohaExcel | ADXOfficeHostApp.ohaWord:
					break;
				case ADXOfficeHostApp.ohaOutlook:
					{
						// The context is passed on as the inspector when it is one, otherwise
						// unchanged for the explorer case.
						IOlInspector inspector = context as IOlInspector;
						if (inspector != null)
						{
							RaiseHide(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrOutlookMeetingRequestRead |
							ADXRibbons.msrOutlookMeetingRequestSend | ADXRibbons.msrOutlookAppointment | ADXRibbons.msrOutlookContact | ADXRibbons.msrOutlookJournal |
							ADXRibbons.msrOutlookTask | ADXRibbons.msrOutlookDistributionList | ADXRibbons.msrOutlookReport | ADXRibbons.msrOutlookResend | ADXRibbons.msrOutlookResponseRead |
							ADXRibbons.msrOutlookResponseCompose | ADXRibbons.msrOutlookResponseCounterPropose | ADXRibbons.msrOutlookRSS | ADXRibbons.msrOutlookPostRead |
							ADXRibbons.msrOutlookPostCompose | ADXRibbons.msrOutlookSharingRead | ADXRibbons.msrOutlookSharingCompose | ADXRibbons.msrOutlookSMSRead | ADXRibbons.msrOutlookSMSCompose | ADXRibbons.msrOutlookMMSRead | 
							ADXRibbons.msrOutlookMMSCompose, inspector);
						}
						else
						{
							RaiseHide(ADXRibbons.msrOutlookExplorer, context);
						}
						break;
					}
				case ADXOfficeHostApp.ohaPowerPoint:
					RaiseHide(ADXRibbons.msrPowerPointPresentation, context);
					break;
				case ADXOfficeHostApp.ohaAccess:
					RaiseHide(ADXRibbons.msrAccessDatabase, context);
					break;
				case ADXOfficeHostApp.ohaInfoPath:
					RaiseHide(ADXRibbons.msrInfoPathDesigner | ADXRibbons.msrInfoPathFiller, context);
					break;
				case ADXOfficeHostApp.ohaProject:
					RaiseHide(ADXRibbons.msrProjectProject, context);
					break;
				case ADXOfficeHostApp.ohaVisio:
					RaiseHide(ADXRibbons.msrVisioDrawing, context);
					break;
				case ADXOfficeHostApp.ohaPublisher:
					RaiseHide(ADXRibbons.msrPublisherPublication, context);
					break;
			}
		}
		/// <summary>
		/// Always returns null for any image name.
		/// </summary>
		public IPictureDisp getImages_Callback(string imageName)
		{
			return null;
		}
		/// <summary>
		/// Finds the component bound to the built-in control id in msoRibbonIds. When repurposed is
		/// true, only ADXRibbonCommand components qualify, and a matching non-command does not stop
		/// the scan. For an Outlook inspector, a match must also carry a ribbon flag that fits the
		/// open item's message class. The result is null when nothing qualifies.
		/// </summary>
		private IADXRibbonComponent FindMsoControl(string id, object context, bool repurposed)
		{
			if (HostType == ADXOfficeHostApp.ohaOutlook)
			{
				IOlInspector inspector = context as IOlInspector;
				if (inspector != null)
				{
					object item = null;
					string messageClass = string.Empty;
					try
					{
						// Reads CurrentItem and its MessageClass by late binding. Any failure is
						// swallowed, and the scan below runs with whatever message class was read.
						item = inspector.GetType().InvokeMember("CurrentItem",
							BindingFlags.GetProperty, null, inspector, null);
						messageClass = Convert.ToString(item.GetType().InvokeMember("MessageClass",
							BindingFlags.GetProperty, null, item, null));
					}
					catch
					{
					}
					finally
					{
						// The item is released here because it is used only to read its message
						// class.
						if (item != null)
							Globals.ReleaseComObject(item);
					}
					// Each component's IdMso is compared with id, and its flags are checked
					// against the message-class branch that applies.
					for (int i = 0; i < msoRibbonIds.Count; i++)
					{
						IADXRibbonComponent control = null;
						IADXRibbonComponent mso = msoRibbonIds[i] as IADXRibbonComponent;
						if (Utilities.CompareADXStrings(mso.IdMso, id))
						{
							// The message-class prefixes are tested in order and only the first
							// matching branch applies. For "IPM.Note.SomeForm", for example, the
							// match needs msrOutlookMailRead or msrOutlookMailCompose in the
							// component's Ribbons.
							if (Utilities.IndexOfADXString(messageClass, "IPM.Note") == 0)
							{
								if ((ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose) != 0 &&
									(mso.Ribbons & (ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose)) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Schedule.Meeting.Request") == 0)
							{
								if ((ADXRibbons.msrOutlookMeetingRequestRead | ADXRibbons.msrOutlookMeetingRequestSend) != 0 &&
									(mso.Ribbons & (ADXRibbons.msrOutlookMeetingRequestRead | ADXRibbons.msrOutlookMeetingRequestSend)) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Schedule.Meeting.Canceled") == 0)
							{
								// Canceled meeting items match only components flagged for reading
								// meeting requests, not for sending them.
								if ((ADXRibbons.msrOutlookMeetingRequestRead) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookMeetingRequestRead) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Appointment") == 0 || Utilities.IndexOfADXString(messageClass, "IPM.OLE.CLASS.{00061055-0000-0000-C000-000000000046}") == 0)
							{
								// The appointment flag covers both the "IPM.Appointment" prefix
								// and the second prefix listed in the condition.
								if ((ADXRibbons.msrOutlookAppointment) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookAppointment) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Contact") == 0)
							{
								if ((ADXRibbons.msrOutlookContact) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookContact) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Activity") == 0)
							{
								if ((ADXRibbons.msrOutlookJournal) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookJournal) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Task") == 0)
							{
								if ((ADXRibbons.msrOutlookTask) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookTask) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.DistList") == 0)
							{
								if ((ADXRibbons.msrOutlookDistributionList) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookDistributionList) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Report") == 0)
							{
								if ((ADXRibbons.msrOutlookReport) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookReport) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Resend") == 0)
							{
								if ((ADXRibbons.msrOutlookResend) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookResend) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Schedule.Meeting.Resp") == 0)
							{
								// Meeting responses accept any of the three response flags: read,
								// compose or counter-propose.
								if ((ADXRibbons.msrOutlookResponseRead | ADXRibbons.msrOutlookResponseCompose | ADXRibbons.msrOutlookResponseCounterPropose) != 0 &&
									(mso.Ribbons & (ADXRibbons.msrOutlookResponseRead | ADXRibbons.msrOutlookResponseCompose | ADXRibbons.msrOutlookResponseCounterPropose)) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Post.Rss") == 0)
							{
								if ((ADXRibbons.msrOutlookRSS) != 0 &&
									(mso.Ribbons & ADXRibbons.msrOutlookRSS) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Post") == 0)
							{
								// Reached only for IPM.Post classes that are not IPM.Post.Rss,
								// since that prefix is tested just above and claims RSS items
								// first.
								if ((ADXRibbons.msrOutlookPostRead | ADXRibbons.msrOutlookPostCompose) != 0 &&
									(mso.Ribbons & (ADXRibbons.msrOutlookPostRead | ADXRibbons.msrOutlookPostCompose)) != 0)
									control = mso as IADXRibbonComponent;
							}
							else if (Utilities.IndexOfADXString(messageClass, "IPM.Sharing") == 0)
							{
								if ((ADXRibbons.msrOutlookSharingRead | ADXRibbons.msrOutlookSharingCompose) != 0 &&
									(mso.Ribbons & (ADXRibbons.msrOutlookSharingRead | ADXRibbons.msrOutlookSharingCompose)) != 0)
									control = mso as IADXRibbonComponent;
							}
						}
						// With repurposed true, a matching component that is not an
						// ADXRibbonCommand is skipped, and later entries in msoRibbonIds are still
						// checked.
						if (control != null)
						{
							if (repurposed)
							{
								if (control is ADXRibbonCommand)
								{
									return control;
								}
							}
							else
							{
								return control;
							}
						}
					}
				}
				else
				{
					// An Outlook context that is not an inspector skips message-class filtering
					// and takes the first component whose IdMso matches.
					for (int i = 0; i < msoRibbonIds.Count; i++)
					{
						IADXRibbonComponent mso = msoRibbonIds[i] as IADXRibbonComponent;
						if (Utilities.CompareADXStrings(mso.IdMso, id))
						{
							if (repurposed)
							{
								if (mso is ADXRibbonCommand)
								{
									return mso;
								}
							}
							else
							{
								return mso;
							}
						}
					}
				}
			}
			else
			{
				// For hosts other than Outlook, the first IdMso match is returned, subject only to
				// the repurposed rule.
				for (int i = 0; i < msoRibbonIds.Count; i++)
				{
					IADXRibbonComponent mso = msoRibbonIds[i] as IADXRibbonComponent;
					if (Utilities.CompareADXStrings(mso.IdMso, id))
					{
						if (repurposed)
						{
							if (mso is ADXRibbonCommand)
							{
								return mso;
							}
						}
						else
						{
							return mso;
						}
					}
				}
			}
			// Reached when no component matched or none passed the filters.
			return null;
		}
		/// <summary>
		/// Reduces a ribbon control id to the key used in allRibbonControls. For example,
		/// "btnSend_adx_context_menu_2" becomes "btnSend" and "btnSend_wrapped" becomes "btnSend".
		/// A null controlId throws.
		/// </summary>
		private string ExtractRibbonId(string controlId)
		{
			// Every occurrence of "_wrapped" is removed, not only a trailing one.
			string result = controlId.Replace("_wrapped", string.Empty);
			// Everything from the first "_adx_context_menu_" onward is cut off, so context-menu
			// copies of a control share one component.
			int pos = Utilities.IndexOfADXString(result, "_adx_context_menu_");
			if (pos != -1)
				result = result.Substring(0, pos);
			return result;
		}
		/// <summary>
		/// getKeytip callback. It returns the component's KeyTip after DoChangeProperty has had a
		/// chance to replace it for this context, or an empty string when no component matches.
		/// </summary>
		public String getKeytip_Callback(IRibbonControl control)
		{
			object CurrentContext = control.Context;
			try
			{
				object objValue = null;
				string ribbonId = ExtractRibbonId(control.Id);
				// The non-generic SortedList indexer gives null for a missing key, which sends
				// unknown ids to the built-in control search.
				IADXRibbonComponent rc = allRibbonControls[ribbonId] as IADXRibbonComponent;
				if (rc == null)
				{
					// Falls back to components bound to built-in controls, with repurposed set to
					// false so any matching kind is accepted.
					rc = FindMsoControl(ribbonId, CurrentContext, false);
				}
				if (rc != null)
				{
					objValue = rc.KeyTip;
					// The value is passed by ref, so DoChangeProperty can override the stored
					// KeyTip for this context; -1 is passed as the last argument.
					rc.DoChangeProperty(ADXRibbonControlPropertyType.KeyTip, ref objValue, CurrentContext, -1);
					return objValue as string;
				}
			}
			finally
			{
				// Both the context and the control are released as COM objects on every path, so
				// neither may be used after this callback returns.
				if (CurrentContext != null)
					Globals.ReleaseComObject(CurrentContext);
				if (control != null)
					Globals.ReleaseComObject(control);
			}
			// Returned when no component matches the id.
			return string.Empty;
		}
		/// <summary>
		/// getLabel callback. It has the same lookup and override flow as getKeytip_Callback but
		/// starts from Caption, and returns an empty string when no component matches.
		/// </summary>
		public String getLabel_Callback(IRibbonControl control)
		{
			object CurrentContext = control.Context;
			try
			{
				object objValue = null;
				string ribbonId = ExtractRibbonId(control.Id);
				IADXRibbonComponent rc = allRibbonControls[ribbonId] as IADXRibbonComponent;
				if (rc == null)
				{
					rc = FindMsoControl(ribbonId, CurrentContext, false);
				}
				if (rc != null)
				{
					objValue = rc.Caption;
					rc.DoChangeProperty(ADXRibbonControlPropertyType.Caption, ref objValue, CurrentContext, -1);
					return objValue as string;
				}
			}
			finally
			{
				if (CurrentContext != null)
					Globals.ReleaseComObject(CurrentContext);
				if (control != null)
					Globals.ReleaseComObject(control);
			}
			return string.Empty;
		}
		/// <summary>
		/// getVisible callback. It starts from the component's Visible value, and an unmatched id
		/// is reported as visible.
		/// </summary>
		public Boolean getVisible_Callback(IRibbonControl control)
		{
			object CurrentContext = control.Context;
			try
			{
				object objValue = null;
				string ribbonId = ExtractRibbonId(control.Id);
				IADXRibbonComponent rc = allRibbonControls[ribbonId] as IADXRibbonComponent;
				if (rc == null)
				{
					rc = FindMsoControl(ribbonId, CurrentContext, false);
				}
				if (rc != null)
				{
					objValue = rc.Visible;
					rc.DoChangeProperty(ADXRibbonControlPropertyType.Visible, ref objValue, CurrentContext, -1);
					// The unboxing cast requires DoChangeProperty to leave a bool in objValue; any
					// other type throws InvalidCastException.
					return (bool)objValue;
				}
			}
			finally
			{
				if (CurrentContext != null)
					Globals.ReleaseComObject(CurrentContext);
				if (control != null)
					Globals.ReleaseComObject(control);
			}
			// Unknown ids leave the control visible.
			return true;
		}
		/// <summary>
		/// getEnabled callback. It follows the same flow as getVisible_Callback, using Enabled, and
		/// defaults to enabled for unmatched ids.
		/// </summary>
		public Boolean getEnabled_Callback(IRibbonControl control)
		{
			object CurrentContext = control.Context;
			try
			{
				object objValue = null;
				string ribbonId = ExtractRibbonId(control.Id);
				IADXRibbonComponent rc = allRibbonControls[ribbonId] as IADXRibbonComponent;
				if (rc == null)
				{
					rc = FindMsoControl(ribbonId, CurrentContext, false);
				}
				if (rc != null)
				{
					objValue = rc.Enabled;
					rc.DoChangeProperty(ADXRibbonControlPropertyType.Enabled, ref objValue, CurrentContext, -1);
					return (bool)objValue;
				}
			}
			finally
			{
				if (CurrentContext != null)
					Globals.ReleaseComObject(CurrentContext);
				if (control != null)
					Globals.ReleaseComObject(control);
			}
			return true;
		}
		#endregion
	}
	#endregion
}
