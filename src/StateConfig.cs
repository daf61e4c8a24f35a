/// <summary>
/// Plain config record holding an id, a description and a money value.
/// </summary>
public class StateConfig {
	public int id;
	public string desc;
	public int money;
}
