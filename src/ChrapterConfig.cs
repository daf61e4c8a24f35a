using System.Collections;

/// <summary>
/// A chapter: its copies (CopyInfo) in table order; index is the chapter's position from 0.
/// </summary>
public class ChrapterConfig
{
	public int id;
	public string name;
	public int index;
	public Property property;
	public ArrayList copyConfigs = new ArrayList();
}
