using System.Collections.Generic;
using System;

using UnityEngine;

/// <summary>
/// Carries the drag-to-dress flow. Selecting a cosmetic picks it up. Releasing it over the
/// character layer equips it. The carrousels hide the view objects of worn items and show them
/// again when the items come off.
/// </summary>
public class DressingManager : MonoBehaviour
{    
    public delegate void DressableSelectionHandler(CosmeticEquipment dressable);
    public delegate void DressableCharacterHandler(CosmeticEquipmentHolder character, CosmeticEquipment dressableObject);

    [SerializeField] SelectionManager m_selectionManager = null;
    [SerializeField] DragManager m_dragManager = null;
    [SerializeField] InputHandler m_inputHandler = null;
    /// <summary>
    /// The CUrrently Selected item that can be used to Dress the Character.
    /// </summary>
    CosmeticEquipment m_selectedDress = null;

    /// <summary>
    /// The 2D position of the poitner.
    /// </summary>
    Vector2 m_pointerPosition = new Vector2();
    [SerializeField] CarrouselGroup m_carrousels = null;

    CharacterBehaviour m_character = null;

    /// <summary>
    /// The Audio played when a dress is equipped on the character.
    /// </summary>
    [SerializeField] AudioSource m_equipDressAudio = null;
    /// <summary>
    /// The Audio played when belvidex select a item in dressing.
    /// </summary>
    [SerializeField] AudioSource m_selectedDressAudio = null;

    #region Events
    /// <summary>
    /// Event fired when the player selectes a dress selectable to use.
    /// </summary>
    public event DressableSelectionHandler OnSelectedDressable;
    /// <summary>
    /// Event fired when the player deselects a dress selectable.
    /// </summary>
    public event DressableSelectionHandler OnDeselectedDressable;
    /// <summary>
    /// Event fired when a dressable is used to dress the character.
    /// </summary>
    public event DressableCharacterHandler OnDressedCharacter;
    /// <summary>
    /// Event fired when a dressable is used to undress from the character.
    /// </summary>
    public event DressableCharacterHandler OnUndressedCharacter;
    #endregion

    int m_actionsPerformed = 0;
    private bool loaded = false;


    /// <summary>
    /// Initialize the dressing manager behaviour.
    /// </summary>
    void Start()
    {
        // The pointer is only sampled here. DeselectDress raycasts from the last stored position,
        // not from the release event.
        m_inputHandler.OnDragged += (position, delta) => UpdatePointer(position);
        m_inputHandler.OnHold += UpdatePointer;///iPhone fix: with thisline the pointer handled with OnDragged is not lost
        m_selectionManager.OnSelectedObject += SelectDress;
        m_selectionManager.OnDeselectedObject += DeselectDress;

        m_character = CharacterBehaviour.GetInstance();

        // An item that leaves the character, by unequip or by disable, becomes pickable again in
        // every carrousel.
        m_character.GetComponent<CosmeticEquipmentHolder>().OnUnequippedCosmetic += cosmetic =>
        {
            foreach (Carrousel carrousel in m_carrousels.Carrousels)
            {
                carrousel.UnhideViewObject(cosmetic.gameObject);
            }
        };

        m_character.GetComponent<CosmeticEquipmentHolder>().OnDisabledCosmetic += cosmetic =>
        {
            foreach (Carrousel carrousel in m_carrousels.Carrousels)
            {
                carrousel.UnhideViewObject(cosmetic.gameObject);
            }
        };

        // The unlock handler is only needed while premium items are still locked.
        if (IAPManager.Freemium && !IAPManager.FreemiumUnlocked)
        {
            Singleton<IAPManager>.Instance.OnUnlockedFreemium += IAPManager_OnUnlockedFreemium;
        }
        List<ClothingItem> clothing = new List<ClothingItem>();
        Singleton<InventoryManager>.Instance.All(clothing);
        LoadModel(clothing);
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added is a no-op, so this is fine even when Start
        // skipped the subscription.
        Singleton<IAPManager>.Instance.OnUnlockedFreemium -= IAPManager_OnUnlockedFreemium;
    }

    private void IAPManager_OnUnlockedFreemium()
    {
        // The carrousels are rebuilt from the whole inventory, not from the list last passed in,
        // so the newly unlocked items appear. This only happens while a model is loaded.
        if(loaded)
        {
            UnloadModel(0);

            List<ClothingItem> clothing = new List<ClothingItem>();
            Singleton<InventoryManager>.Instance.All(clothing);
            LoadModel(clothing);

        }
    }

    /// <summary>
    /// Handler for when a new selecion is done and the distance to <paramref name="selectable"/> is acceptable
    /// </summary>
    private void SelectDress(SelectableObject selectable, Vector3 pressedPosition)
    {   
        CosmeticEquipment dress = selectable.GetComponent<CosmeticEquipment>();
        if(dress != null)
        {
            m_character.HeadLookAt.LookAt(dress.transform);
            
            // If equipped, undress character
            CosmeticEquipmentHolder cosmeticHolder = dress.GetCosmeticHolder();
            // A worn item is taken off and goes straight into a drag, instead of only being
            // selected.
            if(cosmeticHolder != null)
            {
                cosmeticHolder.Unequip(dress);

                m_selectedDress = dress;
                m_dragManager.DragObject(m_selectedDress.GetComponent<DraggableObject>());              
                
                if(OnUndressedCharacter != null)
                    OnUndressedCharacter(dress.GetCosmeticHolder(), dress);

                foreach (Carrousel carrousel in m_carrousels.Carrousels)
                    carrousel.UnhideViewObject(m_selectedDress.gameObject);
            }
            else
            {
                m_selectedDress = dress;
                
                if(OnSelectedDressable != null)
                    OnSelectedDressable(m_selectedDress);

                m_selectedDressAudio.Play();
            }
        }
    }
    /// <summary>
    /// Handle mfor when a selectable oject is deselected..
    /// </summary>
    private void DeselectDress(SelectableObject selectable, Vector3 pressedPosition)
    {   
        if(m_selectedDress != null)
        {
            m_character.HeadLookAt.LookAt(CameraManager.GetInstance().GetActiveCamera().transform);
            Ray ray = CameraManager.GetInstance().GetActiveCamera().ScreenPointToRay(m_pointerPosition);
            RaycastHit hit;
            // This is read before EquipCosmetic, so it reflects the holder state at release.
            bool wasEquipped = m_selectedDress.GetCosmeticHolder() != null;
            bool dressingSucceeded = false;

            // The hit only counts on the character layer and within 100 units of the active
            // camera.
            if(Physics.Raycast(ray, out hit, 100f, LayerMasksDefinitions.GetInstance().characterLayerMask))
            {
                CosmeticEquipmentHolder equippingTarget = hit.transform.GetComponent<CosmeticEquipmentHolder>();
                
                if(equippingTarget != null)
                {   
                    // A null result means the holder refused the item. The drop then counts as a
                    // failure.
                    CosmeticEquipment equippedCosmetic = equippingTarget.EquipCosmetic(m_selectedDress);
                    
                    if(equippedCosmetic != null)
                    { 
                        if(equippedCosmetic.GetSlotsUsed().Contains(CosmeticEquipment.CosmeticEquipmentSlotType.TORSO))
                        {
                            Collider collider = equippedCosmetic.GetComponent<Collider>();
                            if(collider != null)
                            {
                                //We need to destroy the collider because the CosmeticEquipment is a child to the selectable DressableObject
                                //and when I close the vest the auto fitting code for vest calculates bounds that are not equal to the 
                                //character limits and ruins the belvidex dragging behaviour. So we destroy the collider for this object
                                //when it is equipped.
                                //Clothing has to be instanced when unequipped (instead of once for the whole screen), as is being
                                //destroyed when it's equipped.
                                Destroy(collider);
                            }
                        }

                        m_equipDressAudio.Play();
                        
                        m_actionsPerformed++;

                        // Clean up the environment.
                        Tweens.StopTweens(m_selectedDress.transform);
                        m_selectedDress.gameObject.SetActive(false);

                        // Notify outside scripts of the operation.
                        dressingSucceeded = true;
                        if(OnDressedCharacter != null)
                            OnDressedCharacter(equippingTarget, m_selectedDress);

                        // Input stays suspended for 1.2 seconds after a successful equip.
                        PauseInput();
                        Invoke("UnpauseInput", 1.2f);


                        // Carrousel views are matched by the GameObject name.
                        foreach (Carrousel carrousel in m_carrousels.Carrousels)
                            carrousel.HideViewObject(m_selectedDress.gameObject.name);
                    }
                }
            }

            // Destroy previously equipped dress
            if(wasEquipped)
            {
                if(dressingSucceeded)
                {
                    DestroyImmediate(m_selectedDress.gameObject);
                }
                else
                {
                    Transform selectedDress = m_selectedDress.transform;
                    DraggableObject draggableDress = m_selectedDress.GetComponent<DraggableObject>();
                    Tweens.PlayTweenPositionWithGravity(selectedDress, selectedDress.position + draggableDress.GetDelta() * 50 + new Vector3(0, 0, 2f), 1f, Tweens.EasingMode.outQuad, Tweens.EasingMode.outQuad, Tweens.EasingMode.outQuad, () =>
                    {
                        DestroyImmediate(selectedDress.gameObject);
                    });
                }
                    
            }

            if(OnDeselectedDressable != null)
                OnDeselectedDressable(m_selectedDress);

            m_selectedDress = null;
        }       
    }

    private void PauseInput()
    {
        WorldInteractionManager.GetInstance().SuspendInput = true;
    }

    private void UnpauseInput()
    {
        WorldInteractionManager.GetInstance().SuspendInput = false;
    }

    /// <summary>
    /// Updates the pointer position of the dressing manager.
    /// </summary>
    /// <param name="position">
    /// The position to where we're moving the pointer.
    /// </param>
    private void UpdatePointer(Vector2 position)
    {
        m_pointerPosition = position;
    }

    /// <summary>
    /// Loads the Clothes to the Carrousel System
    /// </summary>
    /// <param name="items">the Items to load.</param>
    public void LoadModel(List<ClothingItem> items)
    {
        // While premium items are still locked, only the first locked item for each carrousel is
        // marked. Torso uses slot 0. Head, hair, helmet and back share slot 1. The scan stops once
        // both slots have one.
        if(IAPManager.Freemium)
        {
            bool[] existing = new bool[2] { false, false };
            bool locked = !IAPManager.FreemiumUnlocked;

            //Lock Dresses
            foreach (ClothingItem item in items)
            {
                if (item.FreemiumLocked)
                {
                    switch (item.SlotType)
                    {
                        case ClothingItemSlotType.Head:
                        case ClothingItemSlotType.Hair:
                        case ClothingItemSlotType.Helmet:
                        case ClothingItemSlotType.Back:
                            if (existing[1]) continue;
                            existing[1] = true;
                            break;
                        case ClothingItemSlotType.Torso:
                            if (existing[0]) continue;
                            existing[0] = true;
                            break;
                    }

                    CosmeticEquipment equip = Resources.Load<CosmeticEquipment>(item.Resource);

                    equip.Locked = locked;

                    if(existing[0] && existing[1])
                    {
                        break;
                    }
                }
            }
        }




        // Tracks, per carrousel, whether a locked placeholder was already added. While locked,
        // each carrousel shows at most one locked item. Unlocked items are always added.
        bool[] freemiumAdded = new bool[2] { false, false };

        // UnloadModel only reports the activity if at least one item was equipped after this
        // reset.
        m_actionsPerformed = 0; //Reset the actions performed (changed items).

        //Doing this to only update the models positions once, not every time new clothes are added.
        m_carrousels.Carrousels[0].BeginUpdateModel();
        m_carrousels.Carrousels[1].BeginUpdateModel();

        for (int i = 0; i < items.Count; ++i)
        {
            ClothingItem item = items[i];
            // A failing item is logged and skipped, so one bad resource does not stop the rest
            // from loading.
            try
            {
                switch (item.SlotType)
                {
                    case ClothingItemSlotType.Head:
                    case ClothingItemSlotType.Hair:
                    case ClothingItemSlotType.Helmet:
                    case ClothingItemSlotType.Back:

                        if (item.FreemiumLocked && !IAPManager.FreemiumUnlocked)
                        {
                            if (freemiumAdded[1]) continue;
                            freemiumAdded[1] = true;
                        }

                        m_carrousels.Carrousels[1].UpdateModel(item.Resource);
                        break;
                    case ClothingItemSlotType.Torso:

                        if (item.FreemiumLocked && !IAPManager.FreemiumUnlocked)
                        {
                            if(freemiumAdded[0])continue;
                            freemiumAdded[0] = true;
                        }

                        m_carrousels.Carrousels[0].UpdateModel(item.Resource);
                        break;
                    // Other slot types are logged and never reach a carrousel.
                    default:
                        Debug.Log(string.Format("DressingManager::UpdateModel - An unsupported SlotType was encountered '{0}' - Ignoring!", item.SlotType));
                        continue;
                }
            }
            catch (Exception e)
            {
                Debug.Log(string.Format("DressingManager::UpdateModel - An unhandled exception of type '{0}' occured trying to instantiate '{1}'.", e.GetType(), item.Resource));
                Debug.LogException(e);
            }
            
        }

        m_carrousels.Carrousels[0].EndUpdateModel();
        m_carrousels.Carrousels[1].EndUpdateModel();

        List<CosmeticEquipment> activeCosmetics = m_character.GetComponent<CosmeticEquipmentHolder>().GetActiveCosmetics();
        bool hadTorso = false;
        for (int i = 0; i < activeCosmetics.Count; ++i) 
        {
            if(activeCosmetics[i].GetSlotsUsed().Contains(CosmeticEquipment.CosmeticEquipmentSlotType.TORSO))
            {
                hadTorso = true;
            }   
            
            // Equipped cosmetics can carry a doubled "(Clone)" suffix. Collapsing it to one makes
            // the name match the carrousel view object.
            m_carrousels.Carrousels[0].HideViewObject(activeCosmetics[i].name.Replace("(Clone)(Clone)", "(Clone)"));
            m_carrousels.Carrousels[1].HideViewObject(activeCosmetics[i].name.Replace("(Clone)(Clone)", "(Clone)"));
        }

        // When no worn cosmetic uses the torso slot, the "StandardDress(Clone)" view is hidden
        // from the torso carrousel.
        if(false == hadTorso)
            m_carrousels.Carrousels[0].HideViewObject("StandardDress(Clone)");

        loaded = true;

    }

    public void UnloadModel(float delay)
    {
        // The dressing activity is reported only if something was equipped since the last
        // LoadModel.
        if (m_actionsPerformed > 0)
            Singleton<TimeController>.Instance.EndActivity(this, 
        Singleton<GameConfigurationManager>.Instance.Gameplay.DressingActivityModifier);

        for (int i = 0; i < m_carrousels.Carrousels.Count; i++)
        {
            m_carrousels.Carrousels[i].Clear(delay);
        }

        // Input stays suspended for the same delay the carrousels are given to clear.
        PauseInput();
        Invoke("UnpauseInput", delay);

        loaded = false;
    }
}
