/// <summary>
/// Marks a field with its table column name. Written as System.Attribute because the global
/// Attribute class shadows it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class INIFieldAttribute : System.Attribute
{
	public string name;

	public INIFieldAttribute(string name)
	{
		this.name = name;
	}
}
