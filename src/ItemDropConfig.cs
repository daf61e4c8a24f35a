/// <summary>
/// Plain config record pairing an item id with its drop odds value.
/// </summary>
public class ItemDropConfig {
	public int id;
	public int odds;
}
