/*
 * Converts between one command-line string and its separate arguments. SplitCommandLine hands the
 * text to the Windows shell parser and copies the native string array it returns into managed
 * strings. Quote and QuoteConditional go the other way: they escape and join arguments so that the
 * same parser would split them back apart. GetArgument, TryGetArgument, GetArgumentDictionary and
 * GetArgumentValue (built on TryGetArgument) drop the first space-separated token, parse the rest
 * with Arguments and unescape each value through HttpUtils.UnescapeBinaryHexString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace RalviRio.Common.Utils
{
    public static class CommandLineUtils
    {
        // see http://msdn.microsoft.com/library/en-us/shellcc/platform/commctls/userex/bastworks.asp
        public static string[] SplitCommandLine( string commandLine )
        {
            int	numberOfArgs;

            // typecast dance required because .NET can't marshal output string array
            IntPtr p = NativeMethods.CommandLineToArgvW( @"program.exe " + commandLine, out numberOfArgs );
            if( p == IntPtr.Zero ) {
                throw new Win32Exception();
            }
            try {
                // One slot fewer than numberOfArgs because index 0 holds the dummy; for a "b c"
                // the shell reports 3 and the result is {a, b c}.
                string[]	result = new string[numberOfArgs - 1];
                for( int i = 1; i < numberOfArgs; ++i ) {
                    // p points at a native array of pointers; entry i sits i pointer-widths in,
                    // which holds for 32- and 64-bit processes alike.
                    IntPtr pString = Marshal.ReadIntPtr( p, i * Marshal.SizeOf( typeof( IntPtr ) ) );
                    result[i - 1] = Marshal.PtrToStringUni( pString );
                }
                return result;
            }
            finally {
                // The shell returns the array and its strings as one block that the caller frees
                // with LocalFree; the finally frees it even if copying throws.
                NativeMethods.LocalFree( p );
            }
        }

        public static string Quote( params string[] strings )
        {
            return Quote( true, strings );
        }
        public static string QuoteConditional( params string[] strings )
        {
            return Quote( false, strings );
        }

        /// <summary>
        /// forceAll wraps every argument in quotes; otherwise only arguments containing a space,
        /// tab or quote are wrapped. Arguments are joined by single spaces.
        /// </summary>
        private static string Quote( bool forceAll, params string[] strings )
        {
            StringBuilder	result = new StringBuilder();
            Regex	controlChars = new Regex( "[\x01-\x1F]" );
            Regex	specialChars = new Regex( "[ \t\"]" );
            Regex	backSlashes = new Regex( @"(\\*)(""|$)" );

            for( int i = 0; strings != null && i < strings.Length; ++i ) {
                // null strings are actually not allowed, but we check for it
                // since many developers would feel very sad if an appended null were cropped silently
                if( strings[i] == null ) {
                    throw new ArgumentNullException( "#" + i + " is null" );
                }
                if( controlChars.IsMatch( strings[i] ) ) {
                    throw new ArgumentOutOfRangeException( "#" + i + " contains an ASCII control character" );
                }
                if( strings[i] == string.Empty ) {
                    // An empty argument becomes a pair of quotes so it still counts as an argument
                    // when split again.
                    result.Append( @"""""" );
                } else if( forceAll || specialChars.IsMatch( strings[i] ) ) {
                    result.Append( '"' );
                    // Only backslash runs directly before a quote or the end are doubled, and each
                    // quote gets its own backslash: a\"b becomes "a\\\"b", and c:\ becomes "c:\\"
                    // so the closing quote stays a delimiter, while c:\dir keeps its single
                    // backslash.
                    result.Append( backSlashes.Replace( strings[i], m => m.Groups[1].Value + m.Groups[1].Value + (m.Groups[2].Value == @"""" ? @"\""" : "") ) );
                    result.Append( '"' );
                } else {
                    result.Append( strings[i] );
                }
                if( i + 1 < strings.Length ) {
                    result.Append( ' ' );
                }
            }

            return result.ToString();
        }

        public static string GetArgument( string commandLine, string key )
        {
            // Everything up to the first space is treated as the program token and skipped; with
            // no space, Arguments parses an empty string.
            int		pos = commandLine.IndexOf( ' ' );
            string	cmdLine = string.Empty;
            if( pos >= 0 ) {
                commandLine.Substring( 0, pos );
                cmdLine = commandLine.Substring( pos + 1 );
            }
            Arguments	args = new Arguments( cmdLine );
            return HttpUtils.UnescapeBinaryHexString( args[key] );
        }

        public static bool TryGetArgument( string commandLine, string key, out string value )
        {
            int		pos = commandLine.IndexOf( ' ' );
            string	cmdLine = string.Empty;
            if( pos >= 0 ) {
                commandLine.Substring( 0, pos );
                cmdLine = commandLine.Substring( pos + 1 );
            }
            Arguments	args = new Arguments( cmdLine );
            if( args.Contains( key ) ) {
                value = HttpUtils.UnescapeBinaryHexString( args[key] );
                return true;
            }
            value = null;
            return false;
        }

        /// <param name="defaultValue">used if key is not found in commandLine</param>
        /// <exception cref="System.Exception"></exception>
        public static T_Value GetArgumentValue<T_Value>( string commandLine, string key, T_Value defaultValue = default(T_Value) )
        {
            string	argValueString;
            // Only a FormatException is rewrapped; other conversion failures, such as overflow,
            // pass up unchanged. For "42" with T_Value int the result is 42.
            if( TryGetArgument( commandLine, key, out argValueString ) ) {
                try {
                    return (T_Value)Convert.ChangeType( argValueString, typeof( T_Value ) );
                } catch( FormatException ) {
                    throw new System.Exception( "Cannot convert argument '" + typeof( T_Value ).Name + ";" + key + "'." );
                }
            }
            // A missing key returns defaultValue without any conversion.
            return defaultValue;
        }

        public static Dictionary<string, string> GetArgumentDictionary( string commandLine )
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // A null or space-free command line gives an empty dictionary.
            if( commandLine != null ) {
                int pos = commandLine.IndexOf( ' ' );
                if( pos >= 0 ) {
                    Arguments	args = new Arguments( commandLine.Substring( pos + 1 ) );
                    foreach( string key in args.ArgumentNames ) {
                        // Dictionary.Add throws if the same name comes back twice.
                        result.Add( key, HttpUtils.UnescapeBinaryHexString( args[key] ) );
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// CommandLineToArgvW takes and returns UTF-16 strings, which matches the PtrToStringUni
        /// read in SplitCommandLine.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern IntPtr LocalFree(IntPtr hMem);
        }
    }
}
