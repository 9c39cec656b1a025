using System;

/// <summary>
/// Provides static methods to perform typical tasks regarding the console
/// </summary>
internal static class PasswordReader
{
    /// <summary>
    /// Reads the password from stdin that was entered into the console (i.e. without visibly providing the password to the user).
    /// Typically, this method is to be used only in console applications.
    /// </summary>
    /// <returns>The password provided by the user</returns>
    public static string ReadPassword()
    {
        string password = string.Empty;
        for (; ; )
        {
            // The key is read with intercept set to true, so it is not echoed and only an asterisk
            // is printed for it.
            ConsoleKeyInfo key = Console.ReadKey(true);
            if (key.Key == ConsoleKey.Enter)
            {
                Console.WriteLine();
                break;
            }
            else if (key.Key == ConsoleKey.Backspace)
            {
                // Backspace on an empty password does nothing, so the cursor never moves left past
                // the prompt.
                if (!string.IsNullOrEmpty(password))
                {
                    password = password.Substring(0, password.Length - 1);
                    Console.CursorLeft--;
                    Console.Write(' ');
                    Console.CursorLeft--;
                }
            }
            else
            {
                // Any key other than Enter or Backspace is appended, including control keys whose
                // KeyChar is '\0'.
                password += key.KeyChar;
                Console.Write('*');
            }
        }
        return password;
    }
}
