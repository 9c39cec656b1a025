/*
 * Builds a plain-text error report with a headline, an environment section and a details section,
 * separated by fixed "*** ... ***" headings and blank lines, and can show a finished report string
 * in a modal dialog. The two report overloads share one layout. One takes the headline and details
 * from an Exception through ExceptionFormatter, and the other takes prepared strings. Environment
 * lines go through a line callback, so the same lines can reach a TextWriter or any other sink.
 */
using System;
using System.IO;
using System.Windows.Forms;

using RalviRio.Common.QualityAssurance;
using RalviRio.Core;
using RalviRio.Common.Types;

internal static class ExceptionReport
{
	public static void WriteReportFromException(TextWriter writer, Exception ex)
	{
		writer.WriteLine(ExceptionFormatter.Format(ex));
		writer.WriteLine();

		writer.WriteLine("*** Environment ***");
		writer.WriteLine();
		WriteEnvironmentInfo(writer);
		writer.WriteLine();

		writer.WriteLine("*** Exception Details ***");
		writer.WriteLine();
		WriteExceptionDetails(writer, ex);
	}

	public static void WriteReportFromException(TextWriter writer, string exceptionMessage, string exceptionDetails)
	{
		writer.WriteLine(exceptionMessage);
		writer.WriteLine();

		writer.WriteLine("*** Environment ***");
		writer.WriteLine();
		WriteEnvironmentInfo(writer);
		writer.WriteLine();

		writer.WriteLine("*** Exception Details ***");
		writer.WriteLine();
		writer.WriteLine(exceptionDetails);
	}

	public static void WriteEnvironmentInfo(TextWriter writer)
	{
		// Wraps the writer in an Action<string> that captures it, so both overloads emit exactly
		// the same environment lines.
		WriteEnvironmentInfo(delegate(string s) { writer.WriteLine(s); });
	}

	public static void WriteEnvironmentInfo(Action<string> writeLine)
	{
		// The argument is checked before any line is produced, so a null callback never leaves a
		// partial section.
		if (writeLine == null)
		{
			throw new ArgumentNullException("writeLine");
		}

		// Each label is padded to 21 characters, so every value starts in the same column; keep
		// that width when adding lines.
		writeLine(String.Format("Product Name:        {0}", AppInfo.GetFullAppName(false)));
		writeLine(String.Format("Product Version:     {0}", MSEnv.AppVersion));
		writeLine(String.Format("App Build Date:      {0}", DateTimeConverter.SerializeDateISO(MSEnv.AppBuildDate)));
		writeLine(String.Format("App Copyright:       {0}", MSEnv.AppCopyright));
		writeLine(String.Format("App Description:     {0}", MSEnv.AppDescription));
		writeLine(String.Format("App Dir:             {0}", MSEnv.AppDir));
		writeLine(String.Format("App File Name:       {0}", MSEnv.AppFileName));
		writeLine(String.Format("App Title:           {0}", MSEnv.AppTitle));

		writeLine(String.Format("Operating System:    {0}", MSEnv.OperatingSystemDisplayName));
		// A true flag prints "x64" and anything else prints "x86"; the process line below follows
		// the same rule.
		writeLine(String.Format("OS Bitness:          {0}", MSEnv.Is64BitOperatingSystem ? "x64" : "x86"));
		writeLine(String.Format("Process Bitness:     {0}", MSEnv.Is64BitProcess ? "x64" : "x86"));
		writeLine(String.Format(".NET 4 Release Key:  {0}", MSEnv.GetDotNet4ReleaseKey()));
		writeLine(String.Format(".NET CLR Version:    {0}", System.Environment.Version));
		writeLine(String.Format("Proc Culture:        {0}", MSEnv.ProcessCulture));
		writeLine(String.Format("Proc UI Culture:     {0}", MSEnv.ProcessUICulture));

		writeLine(String.Format("Machine Name:        {0}", System.Environment.MachineName));
		writeLine(String.Format("User Domain Name:    {0}", System.Environment.UserDomainName));
		writeLine(String.Format("User Name:           {0}", System.Environment.UserName));
		
		string licenseID = AppInfo.LicenseID;
		// The License ID line appears only when the ID is neither null nor empty, so the section
		// can be one line shorter.
		if (!String.IsNullOrEmpty(licenseID))
		{
			writeLine(String.Format("License ID:          {0}", licenseID));
		}
	}

	private static void WriteExceptionDetails(TextWriter writer, Exception ex)
	{
		ExceptionFormatter.FormatExceptionInfo(writer, ex);
	}

	public static void ShowReport(IWin32Window owner, string report)
	{
		// ShowDialog blocks until the dialog closes, and the using block then disposes it.
		using (ExceptionDetailsDialog dlg = new ExceptionDetailsDialog(report))
		{
			dlg.ShowDialog(owner);
		}
	}
}
