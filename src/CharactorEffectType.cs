/// <summary>
/// Status overlays shown by CharactorEffect.
/// </summary>
public enum CharactorEffectType
{
	POWUP,
	ICE,
	DIZZY,
	POSION,
	SHIELD,
	HEAL
}
