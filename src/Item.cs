/*
 * Defines items and looks them up: GetItemByRef maps Summon to a Summon item with power 100, and
 * every other reference to a Heal item with power 33, each named after its enum value.
 */
using UnityEngine;

public class Item {
	public ItemRef Reference;
	public string Name;
	public ItemFunction Function;
	public float Power;

	public Item(ItemRef reference, string name, ItemFunction function, float power) {
		Reference = reference;
		Name = name;
		Function = function;
		Power = power;
	}

    // Get the item matching the chosen item reference
    public static Item GetItemByRef(ItemRef reference) {
		switch (reference) {
			case (ItemRef.Summon): return new Item(reference, reference.ToString(), ItemFunction.Summon, 100f);
			
			default: return new Item(reference, reference.ToString(), ItemFunction.Heal, 33f);
		}
	}
}
