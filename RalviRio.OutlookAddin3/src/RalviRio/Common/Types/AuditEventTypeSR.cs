using System.Resources;

namespace RalviRio.Common.Types
{
	/// <summary>
	/// Display texts of the audit events, looked up by the description key of their AuditEvent attribute.
	/// </summary>
	internal static class AuditEventTypeSR
	{
		private static readonly ResourceManager resourceManager = new ResourceManager("RalviRio.Common.Types.AuditEventTypeSR", typeof(AuditEventTypeSR).Assembly);

		public static ResourceManager ResourceManager
		{
			get { return resourceManager; }
		}
	}
}
