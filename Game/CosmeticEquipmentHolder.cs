using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dresses the character. A garment put on her is worn as a copy, at her head or her body, and
/// displaces the worn garments that take one of its slots.
/// </summary>
public class CosmeticEquipmentHolder : MonoBehaviour
{
    [SerializeField] private Vector3 m_headPlace = new Vector3(0, 1.7f, -0.6f);
    [SerializeField] private Vector3 m_bodyPlace = new Vector3(0, 1f, -0.6f);

    private readonly List<CosmeticEquipment> m_activeCosmetics = new List<CosmeticEquipment>();

    public event System.Action<CosmeticEquipment> OnUnequippedCosmetic;
    public event System.Action<CosmeticEquipment> OnDisabledCosmetic;

    public List<CosmeticEquipment> GetActiveCosmetics()
    {
        return m_activeCosmetics;
    }

    /// <summary>
    /// Puts a copy of cosmetic on her and returns it; null when she refuses it (it is locked).
    /// </summary>
    public CosmeticEquipment EquipCosmetic(CosmeticEquipment cosmetic)
    {
        if (cosmetic.Locked)
        {
            Debug.Log("CosmeticEquipmentHolder::EquipCosmetic - " + cosmetic.name + " is locked.");
            return null;
        }

        List<CosmeticEquipment.CosmeticEquipmentSlotType> slots = cosmetic.GetSlotsUsed();
        foreach (CosmeticEquipment worn in m_activeCosmetics.ToArray())
        {
            if (worn.GetSlotsUsed().Exists(slot => slots.Contains(slot)))
            {
                m_activeCosmetics.Remove(worn);
                Destroy(worn.gameObject);
                if (OnDisabledCosmetic != null)
                    OnDisabledCosmetic(worn);
            }
        }

        CosmeticEquipment equipped = Instantiate(cosmetic, transform);
        bool onHead = slots.Contains(CosmeticEquipment.CosmeticEquipmentSlotType.HEAD) || slots.Contains(CosmeticEquipment.CosmeticEquipmentSlotType.HAIR);
        equipped.transform.localPosition = onHead ? m_headPlace : m_bodyPlace;
        m_activeCosmetics.Add(equipped);
        Debug.Log("CosmeticEquipmentHolder::EquipCosmetic - " + name + " wears " + equipped.name);
        return equipped;
    }

    /// <summary>
    /// Takes a worn garment off. It stays where it is, on her, until it is moved away.
    /// </summary>
    public void Unequip(CosmeticEquipment cosmetic)
    {
        m_activeCosmetics.Remove(cosmetic);
        if (OnUnequippedCosmetic != null)
            OnUnequippedCosmetic(cosmetic);
    }
}
