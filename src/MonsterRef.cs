/// <summary>
/// Ten monster kinds; Scenes makes one prefab and marker for each.
/// </summary>
public enum MonsterRef {
	Slime,
	Pinea,
	Fungling,
	Frogda,
	Blinky,
	Lampor,
	Aquadino,
	Kuma,
	Azumon,
	Thumper
}
