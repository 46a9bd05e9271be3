using System;

/// <summary>
/// String helper
/// </summary>
public sealed class StringHelper
{

    /// <summary>
    /// Produces a hash for the given string.
    /// </summary>
    public static ulong Hash(string str) {
		// Unsigned arithmetic wraps modulo 2^64. Character order matters, and different strings
		// can still collide.
		ulong result = 3074457345618258791ul;
		for (int i = 0; i < str.Length; i++) {
		    result += str[i];
		    result *= 3074457345618258799ul;
		}
	    return result;
		
    }


    /// <summary>
    /// Find string in array of strings.
    /// </summary>
    public static bool FindStringInArray(string str, string[] strings) {
        // Uses ordinal equality. A null array throws.
        foreach (string item in strings) {
            if (item == str)
                return true;
        }
        return false;
    }

}
