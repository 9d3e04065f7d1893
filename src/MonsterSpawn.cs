/*
 * A wild monster on the map: its type plus its longitude and latitude.
 */
using UnityEngine;

public class MonsterSpawn {
	public MonsterRef Monster;
	public float Longitude;
	public float Latitude;

	public MonsterSpawn(MonsterRef monster, float longitude, float latitude) {
		this.Monster = monster;
		Longitude = longitude;
		Latitude = latitude;
	}
}
