/// <summary>
/// Names the kinds of attack; Standard is the only value.
/// </summary>
public enum AttackRef {
	Standard
}
