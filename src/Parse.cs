using System.Collections.Generic;

/// <summary>
/// A reply parser that Net registers by GetName() and feeds the "d" part of each reply entry.
/// </summary>
public interface Parse
{
	string GetName();
	void Parse(Dictionary<string, object> data);
}
