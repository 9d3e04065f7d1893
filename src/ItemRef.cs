/// <summary>
/// Names the item kinds; the Map scene's item table holds both.
/// </summary>
public enum ItemRef {
	Potion,
	Summon
}
