using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A garment the character can wear: the slots it takes on her, and whether it is locked.
/// </summary>
public class CosmeticEquipment : MonoBehaviour
{
    public enum CosmeticEquipmentSlotType
    {
        HEAD,
        HAIR,
        TORSO,
        BACK
    }

    [SerializeField] private List<CosmeticEquipmentSlotType> m_slots = new List<CosmeticEquipmentSlotType>();

    /// <summary>
    /// A locked garment cannot be worn.
    /// </summary>
    public bool Locked;

    public List<CosmeticEquipmentSlotType> GetSlotsUsed()
    {
        return m_slots;
    }

    /// <summary>
    /// The holder this garment hangs on, or null when it is not on a character.
    /// </summary>
    public CosmeticEquipmentHolder GetCosmeticHolder()
    {
        return GetComponentInParent<CosmeticEquipmentHolder>();
    }
}
