/// <summary>
/// One mail of the mail list; count is the number of itemId attached.
/// </summary>
public class MailInfo
{
	public int index;
	public string title;
	public string content;
	public int itemId;
	public int count;
}
