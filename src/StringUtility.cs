using System.Text;

/// <summary>
/// String helpers.
/// </summary>
public static class StringUtility
{
	/** Removes every letter, e.g. "Group2.Level05" gives "2.05". */
	public static string RemoveAlphabets(string s)
	{
		StringBuilder result = new StringBuilder();
		foreach (char c in s)
		{
			if (!char.IsLetter(c))
				result.Append(c);
		}
		return result.ToString();
	}
}
