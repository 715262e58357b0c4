// Stand-in for the NGUI plug-in: the label and sprite widgets, NGUITools.RandomRange, and the
// inventory example's database, items and equipment that EquipItems and EquipRandomItem use.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UI2DSprite : MonoBehaviour { }

public static class NGUITools
{
	// Both ends can come out.
	public static int RandomRange(int min, int max) => Random.Range(min, max + 1);
}

public class InvBaseItem
{
	public int id;
	public string name;
	public int minItemLevel = 1;
	public int maxItemLevel = 1;
}

public class InvGameItem
{
	public enum Quality { Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, Level10, Level11, Level12 }

	public readonly int id;
	public readonly InvBaseItem baseItem;
	public Quality quality;
	public int itemLevel;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		this.id = id;
		this.baseItem = baseItem;
	}
}

/// <summary>A database of base items; every database in the scene is in list.</summary>
public class InvDatabase : MonoBehaviour
{
	public static readonly List<InvDatabase> list = new List<InvDatabase>();
	public List<InvBaseItem> items;

	void Awake() => list.Add(this);
	void OnDestroy() => list.Remove(this);

	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
		{
			foreach (InvBaseItem item in db.items) if (item.id == id) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	public readonly List<InvGameItem> equipped = new List<InvGameItem>();

	public void Equip(InvGameItem item) => equipped.Add(item);
}
