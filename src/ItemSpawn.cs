/*
 * A map pickup: an item reference plus its longitude and latitude.
 */
using UnityEngine;

public class ItemSpawn {
	public ItemRef Item;
	public float Longitude;
	public float Latitude;

	public ItemSpawn(ItemRef item, float longitude, float latitude) {
		this.Item = item;
		Longitude = longitude;
		Latitude = latitude;
	}
}
