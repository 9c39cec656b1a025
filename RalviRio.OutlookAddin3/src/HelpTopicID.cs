/*
 * Routes F1 presses to online help. StartListeningToF1 installs an application-wide message filter
 * that catches F1 key-down messages and walks up the native window chain to the nearest managed
 * control. ProcessHelpRequest(Control) then climbs the control's parent chain until a control
 * yields a topic id, either from IHelpTopicProvider or from HelpTopicAttribute. The string
 * overload builds the help URL and opens it in the browser.
 */
using System;
using System.Windows.Forms;
using System.Web;
using RalviRio.Common.Types;

internal static class HelpRouter
{
	public static void StartListeningToF1()
	{
		// Each call adds another filter instance, so it should be called once.
		Application.AddMessageFilter( new F1MessageFilter() );
	}

	/// <summary>
	///  F1プレスによるヘルプ呼び出し処理を行う
	/// </summary>
	public static void ProcessHelpRequest(Control control)
	{
		string topicId = null;
		// If no control in the chain has a topic, topicId stays null and help opens without a
		// specific topic.
		while( control != null )
		{
			topicId = GetControlHelpTopicId( control );
			if ( topicId != null )
			{
				break;
			}
			control = control.Parent;
		}

		ProcessHelpRequest( topicId );
	}

	public static string GetControlHelpTopicId( Control control )
	{
		string topicId = null;
		IHelpTopicProvider provider = control as IHelpTopicProvider;
		if ( provider != null )
		{
			// The provider is asked first. The class attribute is used only when the provider is
			// missing or returns null.
			topicId = provider.GetHelpTopicId();
		}

		if ( topicId == null )
		{
			topicId = HelpTopicAttribute.TopicIdFromObj( control );
		}

		return topicId;
	}

	/// <summary>
	///  ヘルプ呼び出し処理を行う
	/// </summary>
	public static void ProcessHelpRequest(string topicId)
	{
		string helpUrl = AppInfo.ClientBranding.HelpUrl;
		// A branding-supplied help URL is used as-is and ignores topicId. The topic only affects
		// the generated home-page URL.
		if ( helpUrl == null )
		{
			string productParam = ProductNames.FromProductType(AppInfo.ProductType, false);
			helpUrl = RalviRioUrlBuilder.CreateHomePageGo( "help", topicId ).Product( productParam ).ToUrlString();
		}

		ShellUtils.OpenInWebBrowser( helpUrl, false );
	}

	/// <summary>
	/// Handles the F1 key press and routes it to the online help
	/// of the control that received it.
	/// </summary>
	private class F1MessageFilter : IMessageFilter
	{
		private const uint GA_PARENT = 1;
		[System.Runtime.InteropServices.DllImport( "user32.dll", ExactSpelling = true )]
		private static extern IntPtr GetAncestor( IntPtr hwnd, uint gaFlags );

		bool IMessageFilter.PreFilterMessage( ref Message m )
		{
			// ignore any message other than WM_KEYDOWN
			if ( m.Msg != 0x100 )
			{
				return false;
			}

			// ignore any key other than F1
			if ( (IntPtr)m.WParam != (IntPtr)0x70 )
			{
				return false;
			}

			// walk up the window hierarchy until a managed control is found
			IntPtr hWnd = m.HWnd;
			Control control = Control.FromHandle( hWnd );
			// F1 can arrive at native child windows that have no managed wrapper. If the walk
			// reaches the top without finding one, control stays null and general help opens.
			while ( control == null )
			{
				hWnd = GetAncestor( hWnd, GA_PARENT );
				if ( hWnd == IntPtr.Zero )
					break;	// anomalous message

				control = Control.FromHandle( hWnd );
			}

			ProcessHelpRequest( control );
			// Returning true consumes the key press, so the focused control never sees F1 itself.
			return true;
		}
	}
}

/// <summary>
/// Marks a class with a help topic id, which TopicIdFromObj reads from a control's runtime type.
/// </summary>
[AttributeUsage( AttributeTargets.Class )]
internal sealed class HelpTopicAttribute : System.Attribute
{
	private string topicId;
	/// <summary>
	///  ヘルプのtopicID
	/// </summary>
	public string TopicId
	{
		get
		{
			return this.topicId;
		}
		private set
		{
			this.topicId = value;
		}
	}

	public HelpTopicAttribute( string topicID )
	{
		this.TopicId = topicID;
	}

	public static string TopicIdFromObj( object obj )
	{
		if ( obj == null )
		{
			return null;
		}

		// inherit is false, so an attribute on a base class is not found for a derived control.
		var attrs = (HelpTopicAttribute[])obj.GetType().GetCustomAttributes( typeof( HelpTopicAttribute ), false );
		if ( attrs.Length == 0 )
		{
			return null;
		}
		else
		{
			return attrs[0].TopicId;
		}
	}
}
