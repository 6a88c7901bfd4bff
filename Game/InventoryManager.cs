using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clothing the game holds, read from Resources/Inventory/Clothing.
/// </summary>
public class InventoryManager : Singleton<InventoryManager>
{
    private readonly List<ClothingItem> m_clothing = new List<ClothingItem>();

    void Awake()
    {
        foreach (Hashtable entry in (ArrayList)MiniJSON.jsonDecode(Resources.Load<TextAsset>("Inventory/Clothing").text))
        {
            m_clothing.Add(new ClothingItem
            {
                Resource = (string)entry["Resource"],
                SlotType = (ClothingItemSlotType)Enum.Parse(typeof(ClothingItemSlotType), (string)entry["SlotType"]),
                FreemiumLocked = (bool)entry["FreemiumLocked"]
            });
        }
    }

    /// <summary>
    /// Adds every clothing item to items.
    /// </summary>
    public void All(List<ClothingItem> items)
    {
        items.AddRange(m_clothing);
    }
}
