/// <summary>
/// Block and element colour. White is the blank or random colour.
/// </summary>
public enum Property
{
	white = 0,
	blue = 1,
	red = 2,
	green = 3,
	yellow = 4
}
