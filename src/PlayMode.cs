/// <summary>
/// Names the two play modes: attacking or taming a monster.
/// </summary>
public enum PlayMode {
	Attacking,
	Taming
}
