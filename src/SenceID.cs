/// <summary>
/// Integer scene ids; INIT is a mutable static, the others are constants.
/// </summary>
public class SenceID
{
	public static int INIT = 0;
	public const int LOGIN = 1;
    public const int BATTLE = 2;
	public const int UI = 3;
	public const int BATTLE_REWARD = 4;
	public const int LOADING = 5;
}
