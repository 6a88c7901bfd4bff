/// <summary>
/// A garment of the inventory: the Resources path of its prefab, the slot it fits, and whether
/// the freemium build keeps it locked.
/// </summary>
public class ClothingItem
{
    public string Resource;
    public ClothingItemSlotType SlotType;
    public bool FreemiumLocked;
}

public enum ClothingItemSlotType
{
    Head,
    Hair,
    Helmet,
    Back,
    Torso
}
