/*
 * Judges password strength and checks a password against its confirmation. CheckPassword runs
 * every rule and ORs each failure into one flags value, and IsValidPassword turns that value into
 * a single SR message. ValidateRepeatedPassword checks the pair in a fixed order and returns the
 * first problem, and IsValidRepeatedPassword maps that problem to text. The two paths are
 * independent: the pair check applies none of the strength rules.
 */
using RalviRio.Common;
using System;
using System.Text.RegularExpressions;

internal static class PasswordPolicy
{
	public static readonly int MinimumLength = 10;
	public static readonly int MaxRepetitionCount = 2;
	public static readonly int MinDiversityPoints = 3;

	/// <summary>
	/// Five character classes: uppercase letters, lowercase letters, letters without case, decimal
	/// digits, and space or ASCII punctuation. Each class present earns one point, however many of
	/// its characters appear.
	/// </summary>
	private static Regex[] diversityChecks = new[]
	{
		new Regex(@"\p{Lu}"),
		new Regex(@"\p{Ll}"),
		new Regex(@"\p{Lo}"),
		new Regex(@"\p{Nd}"),
		new Regex(@"[ !""#$%&'()*+,-./:;<=>?\[\\\]@^_`{|}~]")
	};

	[Flags]
	public enum PasswordCheckResult
	{
		None = 0,
		TooShort = 1 << 0,
		ForbiddenUserName = 1 << 1,
		ForbiddenProductName = 1 << 2,
		InsufficientDiversity = 1 << 3,
		Repetition = 1 << 4
	}

	/// <summary>
	/// Only a result that is exactly TooShort gets the length message, and any combination falls
	/// through to the generic text. For example, "abc" gives TooShort | InsufficientDiversity
	/// because it has only one class, so it is reported as too simple.
	/// </summary>
	public static string GetTextForCheckPasswordError(PasswordCheckResult error)
	{
		if (error == PasswordCheckResult.TooShort)
		{
			return SR.PasswordNewTooShort(MinimumLength);
		}

		if (error != PasswordCheckResult.None)
		{
			return SR.PasswordNewTooSimple;
		}

		return String.Empty;
	}

	public static PasswordCheckResult CheckPassword(string password, string userName)
	{
		PasswordCheckResult result = PasswordCheckResult.None;

		if (password.Length < MinimumLength)
		{
			result |= PasswordCheckResult.TooShort;
		}

		if (!CheckContains(password, userName))
		{
			result |= PasswordCheckResult.ForbiddenUserName;
		}

		// The comparison ignores case, so "ralvirio" anywhere in the password also fails.
		if (!CheckContains(password, "RalviRio"))
		{
			result |= PasswordCheckResult.ForbiddenProductName;
		}

		if (!CheckRepetition(password, MaxRepetitionCount))
		{
			result |= PasswordCheckResult.Repetition;
		}

		if (!CheckDiversity(password, MinDiversityPoints))
		{
			result |= PasswordCheckResult.InsufficientDiversity;
		}

		return result;
	}

	public static bool IsValidPassword(string password, string userName, out string errorMessage)
	{
		var result = CheckPassword(password, userName);

		if (result == PasswordCheckResult.None)
		{
			errorMessage = null;
			return true;
		}

		errorMessage = GetTextForCheckPasswordError(result);
		return false;
	}

	private static bool CheckContains(string password, string disallowedPart)
	{
		return password.IndexOf(disallowedPart, StringComparison.OrdinalIgnoreCase) == -1;
	}

	/// <summary>
	/// Fails when any run of identical consecutive characters is longer than maxCount. With a
	/// maxCount of 2, "aab" passes and "aaab" fails. Text no longer than maxCount cannot exceed the
	/// limit, so it passes at once.
	/// </summary>
	private static bool CheckRepetition(string text, int maxCount)
	{
		if (String.IsNullOrEmpty(text) || text.Length <= maxCount)
		{
			return true;
		}

		int groupStartIndex = 0;
		char lastChar = text[0];

		for (int i = 1; i < text.Length; i++)
		{
			var current = text[i];

			if (current == lastChar)
			{
				// This is the length of the current run: for "aaab" at i = 2 the run started at 0,
				// which gives 3 > 2.
				if (i - groupStartIndex + 1 > maxCount)
				{
					return false;
				}
			}
			else
			{
				lastChar = current;
				groupStartIndex = i;
			}
		}

		return true;
	}

	private static bool CheckDiversity(string text, int minDiversityPoints)
	{
		int points = 0;

		foreach (var check in diversityChecks)
		{
			if (check.IsMatch(text))
			{
				points++;
			}
		}

		return points >= minDiversityPoints;
	}


	public enum RepeatedPasswordResult
	{
		Success = 0,
		Empty = 1,
		EmptyNoMatch = 2,
		ConfirmationEmpty = 3,
		NoMatch = 4,
		PasswordForbidden = 5
	}

	public static string GetTextForRepeatedPasswordValidationResult(RepeatedPasswordResult result)
	{
		switch (result)
		{
			case RepeatedPasswordResult.ConfirmationEmpty:
				return SR.PasswordConfirmationEmpty;

			case RepeatedPasswordResult.Empty:
				return SR.PasswordEmpty;

			case RepeatedPasswordResult.EmptyNoMatch:
			case RepeatedPasswordResult.NoMatch:
				return SR.PasswordDoNotMatch;

			case RepeatedPasswordResult.PasswordForbidden:
				return SR.PasswordNotAllowed;

			case RepeatedPasswordResult.Success:
				return SR.PasswordSuccess;

			default:
				throw new ArgumentOutOfRangeException("result", "Unknown validation result type");
		}
	}

	/// <summary>
	/// Checks stop at the first failure, in this order: both empty, password empty, confirmation
	/// empty, ordinal (case-sensitive) mismatch, then forbidden.
	/// </summary>
	public static RepeatedPasswordResult ValidateRepeatedPassword(string password, string repeatedPassword, string forbiddenPassword)
	{
		if (String.IsNullOrEmpty(password) && String.IsNullOrEmpty(repeatedPassword))
		{
			return RepeatedPasswordResult.Empty;
		}

		if (String.IsNullOrEmpty(password))
		{
			return RepeatedPasswordResult.EmptyNoMatch;
		}

		if (String.IsNullOrEmpty(repeatedPassword))
		{
			return RepeatedPasswordResult.ConfirmationEmpty;
		}

		if (String.Compare(password, repeatedPassword, StringComparison.Ordinal) != 0)
		{
			return RepeatedPasswordResult.NoMatch;
		}

		// A whitespace-only pair such as "   " gets past the emptiness checks and is rejected
		// here. forbiddenPassword applies only when it is non-empty.
		if (String.IsNullOrWhiteSpace(password) ||
			(!String.IsNullOrEmpty(forbiddenPassword) && String.Compare(password, forbiddenPassword, StringComparison.Ordinal) == 0))
		{
			return RepeatedPasswordResult.PasswordForbidden;
		}

		return RepeatedPasswordResult.Success;
	}

	public static bool IsValidRepeatedPassword(string password, string repeatedPassword, string forbiddenPassword, out string errorMessage)
	{
		var result = ValidateRepeatedPassword(password, repeatedPassword, forbiddenPassword);

		if (result == RepeatedPasswordResult.Success)
		{
			errorMessage = null;
			return true;
		}

		errorMessage = GetTextForRepeatedPasswordValidationResult(result);
		return false;
	}
}
