using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using RalviRio.Core;

///<summary>
/// Provides static helper methods for the handling of command line arguments
///</summary>
internal static class CommandLineParser
{
    /// <summary>
    /// Splits a (Unicode) command line string into an array of single arguments. The command line typically
    /// handled by this method is received via <see cref="Environment.CommandLine"/>.
    /// </summary>
    /// <param name="cmdLine">The command line to be split into its single arguments</param>
    public static string[] CommandLineToArgvW(string cmdLine)
    {
        int cmdLength;
        // CommandLineToArgvW treats its first token as the program name, so a placeholder is
        // prepended and then skipped at index 0. This keeps the caller's first argument from being
        // parsed with program-name rules.
        IntPtr ptr = NativeMethods.CommandLineToArgvW("dummy.exe " + cmdLine, out cmdLength);
        if (ptr == IntPtr.Zero)
        {
            throw new System.ComponentModel.Win32Exception();
        }
        try
        {
            // The native count includes the placeholder, so the result has one element fewer.
            string[] args = new string[cmdLength - 1];
            for (int i = 1; i < cmdLength; ++i)
            {
                IntPtr pArg = Marshal.ReadIntPtr(ptr, i * Marshal.SizeOf(typeof(IntPtr)));
                args[i - 1] = Marshal.PtrToStringUni(pArg);
            }
            return args;
        }
        finally
        {
            // The native array is allocated as a single block and must be freed with LocalFree,
            // even when reading it fails.
            NativeMethods.LocalFree(ptr);
        }
    }

    private static class NativeMethods
    {
        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode)]
        public static extern IntPtr CommandLineToArgvW(
          [MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);
    }

    /// <summary>
    ///   Properly escapes the all <paramref name="args" /> (which quotes the args that contain space and
    ///   also adds slashes to quotes within the arg) and quotes the result. Use this method to prepare a
    ///   full command line to be executed via e.g. <see cref="System.Diagnostics.Process"/> only.
    /// </summary>
    public static string EscapeAndQuoteArguments(params string[] args)
    {
        return EscapeArguments(true, args);
    }
    
    /// <summary>
    ///   Properly escapes the all <paramref name="args" /> (which quotes the args that contain space and
    ///   also adds slashes to quotes within the arg) and quotes the result only if required.
    ///   Use this method to prepare a full command line to be executed via e.g.
    ///  <see cref="System.Diagnostics.Process"/> only.
    /// </summary>
    public static string EscapeAndQuoteArgumentsIfRequired(params string[] args)
    {
        return EscapeArguments(false, args);
    }

    private static string EscapeArguments(bool quoteAlways, params string[] args)
    {
        var resultBuilder = new StringBuilder();
        // NUL, LF and CR cannot be represented in a command-line argument, so they are rejected
        // instead of escaped.
        var invalidChars = new Regex(@"[\x00\x0a\x0d]");
        var needsQuotes = new Regex(@"\s|""");
        // Backslashes are only special before a quote or at the end of the quoted text, where the
        // closing quote follows.
        var escapeQuotes = new Regex(@"(\\*)(""|$)");

        for (int carg = 0; args != null && carg < args.Length; carg++)
        {
            if (args[carg] == null)
            {
                throw new ArgumentNullException("args[" + carg + "]");
            }
            if (invalidChars.IsMatch(args[carg]))
            {
                throw new ArgumentOutOfRangeException("args[" + carg + "]");
            }
            // An empty argument is always written as "" so that it still counts as an argument.
            if (args[carg] == String.Empty)
            {
                resultBuilder.Append("\"\"");
            }
            else if (!quoteAlways && !needsQuotes.IsMatch(args[carg]))
            {
                resultBuilder.Append(args[carg]);
            }
            else
            {
                resultBuilder.Append('"');
                // Backslashes before a quote or at the end are doubled, and an embedded quote
                // becomes \". For example, a\"b becomes "a\\\"b", and c\ becomes "c\\".
                resultBuilder.Append(escapeQuotes.Replace(args[carg],
                  m => m.Groups[1].Value + m.Groups[1].Value + (m.Groups[2].Value == "\"" ? "\\\"" : "")));
                resultBuilder.Append('"');
            }

            if (carg + 1 < args.Length)
            {
                resultBuilder.Append(' ');
            }
        }
        return resultBuilder.ToString();
    }

    /// <summary>
    /// Extracts the value of the parameter specified by <paramref name="paramName"/> from
    /// <paramref name="commandline"/>. The given string is expected to contain the actual
    /// commandline provided to the executable, i.e. the first space separates the exe's path from
    /// the commandline's parameters.
    /// If there are multiple parameters specifying the same parameter, the last one wins.
    /// </summary>
    public static string ExtractParameterValue(string commandline, string paramName)
    {
        // With no space there are no parameters, so an empty string is parsed.
        int firstblank = commandline.IndexOf(' ');
        string nocmd = string.Empty;
        if (firstblank >= 0)
        {
            commandline.Substring(0, firstblank); // cmd
            nocmd = commandline.Substring(firstblank + 1);
        }
        var parser = new CommandLineArguments(nocmd);

        return StringUtil.Normalize(parser[paramName]);
    }

    /// <summary>
    /// Extracts the value of the parameter specified by <paramref name="paramName"/> from
    /// <paramref name="commandline"/>. The given string is expected to contain the actual
    /// commandline provided to the executable, i.e. the first space separates the exe's path from
    /// the commandline's parameters.
    /// If there are multiple parameters specifying the same parameter, the last one wins.
    /// </summary>
    public static bool TryExtractParameterValue(string commandline, string paramName, out string value)
    {
        int firstblank = commandline.IndexOf(' ');
        string nocmd = string.Empty;
        if (firstblank >= 0)
        {
            commandline.Substring(0, firstblank); // cmd
            nocmd = commandline.Substring(firstblank + 1);
        }
        var parser = new CommandLineArguments(nocmd);

        if (parser.ArgumentSpecified(paramName))
        {
            value = StringUtil.Normalize(parser[paramName]);
            return true;
        }
        value = null;
        return false;
    }

    /// <summary>
    /// Extracts the value of the parameter specified by <paramref name="paramName"/> from
    /// <paramref name="commandline"/> and converts it to the given type. If the parameter isn't 
    /// specified, <paramref name="defaultValue"/> is returned.
    /// </summary>
    /// <exception cref="Exception">
    /// No conversion to <typeparamref name="T"/> possible or any exception that 
    /// <see cref="ExtractParameterValue"/> might throw.
    /// </exception>
    public static T ExtractOptionalParameterValue<T>(string commandline, string paramName, T defaultValue = default(T))
    {
        string value;
        if (TryExtractParameterValue(commandline, paramName, out value))
        {
            try
            {
                // Only a FormatException is rewrapped; other conversion failures, such as overflow
                // or an invalid cast, propagate unchanged.
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (FormatException)
            {
                throw new Exception("Invalid " + typeof(T).Name + " value for " + paramName + ".");
            }
        }
        // When the parameter is absent, the default value is returned without any conversion.
        return defaultValue;
    }

    /// <summary>
    /// Extracts the values of all arguments from the given commandline, maps the argument
    /// names to its values and puts them in a dictionary. If multiple parameters specifying 
    /// the same parameter, the last one wins.
    /// <para>
    /// The passed string is expected to include all commandline arguments from 
    /// <see cref="Environment.CommandLine"/>, i.e. the first parameter must be the executable's 
    /// path.
    /// </para>
    /// </summary>
    public static Dictionary<string, string> ExtractParameterValues(string commandline)
    {
        var dict = new Dictionary<string, string>();

        if (commandline != null)
        {
            int firstblank = commandline.IndexOf(' ');
            if (firstblank >= 0)
            {
                var parser = new CommandLineArguments(commandline.Substring(firstblank + 1));
                foreach (string member in parser.ArgumentNames)
                {
                    // Dictionary.Add throws when the parser reports the same argument name twice.
                    dict.Add(member, StringUtil.Normalize(parser[member]));
                }
            }
        }
        return dict;
    }
}
