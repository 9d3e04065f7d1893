/// <summary>
/// Names what an item does: heal or summon.
/// </summary>
public enum ItemFunction {
	Heal,
	Summon
}
