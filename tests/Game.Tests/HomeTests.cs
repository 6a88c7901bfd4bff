/*
 * Runs the home scene for two seconds, then checks room moves through EnvironmentManager and
 * dressing through drags played as input lines. Screen projects world positions with the main
 * camera, so a drag can start on a carrousel garment and end on Body, one unit above Belvidex.
 * Shown lists a carrousel's CosmeticEquipment children with every '(Clone)' removed and a '*' on
 * locked ones, so tests compare plain names in order. Equipping suspends input, which is why
 * several tests wait before the next drag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
    private static EnvironmentManager Rooms { get { return EnvironmentManager.GetInstance(); } }
    private static CosmeticEquipmentHolder Holder { get { return Find("Belvidex").GetComponent<CosmeticEquipmentHolder>(); } }
    /// <summary>
    /// One unit above the character's origin, projected to the screen; garments are dropped here.
    /// </summary>
    private static Vector2 Body { get { return Screen(Find("Belvidex"), Vector3.up); } }

    private static void Load()
    {
        Scenes.Load("home", null);
        UnityHost.Run(2);
    }

    private static GameObject Find(string name)
    {
        return UnityHost.SceneObjects.FirstOrDefault(go => go.name == name);
    }

    private static Vector2 Screen(GameObject go, Vector3 offset = default(Vector3))
    {
        return Camera.main.WorldToScreenPoint(go.transform.position + offset);
    }

    private static void Drag(Vector2 from, Vector2 to)
    {
        Play($"drag {from.x} {from.y} {to.x} {to.y}");
    }

    private static string[] Shown(string carrousel)
    {
        // Carrousel garments are clones, so their names end in '(Clone)'; a worn garment is a
        // clone of that and ends in '(Clone)(Clone)'.
        return Find(carrousel).GetComponentsInChildren<CosmeticEquipment>().Select(c => c.name.Replace("(Clone)", "") + (c.Locked ? "*" : "")).ToArray();
    }

    [Fact]
    public void ASwipeTakesHerToTheNextRoom()
    {
        Load();
        List<string> events = new List<string>();
        Rooms.BeginTransition += args => events.Add("begin " + args.BelvidexTarget);
        Rooms.EndTransition += () => events.Add("end");

        // A 600-pixel drag to the left moves to the room on the right. The current room switches
        // at once while the transition is still running.
        Drag(new Vector2(800, 384), new Vector2(200, 384));
        Assert.Equal("BelvidexHall", Rooms.CurrentEnvirontment.name);
        Assert.True(Rooms.Transitioning);
        UnityHost.Run(3);

        // The transition announces a target x of 12, but the character ends at x = 11. The camera
        // ends within 0.1 of it, and the ambient sky is set from the new room.
        Assert.Equal(new[] { "begin (12.0, 0.0, 0.0)", "end" }, events);
        Assert.False(Rooms.Transitioning);
        Assert.Equal(new Vector3(11, 0, 0), Find("Belvidex").transform.position);
        Assert.Equal(Rooms.CurrentEnvirontment.SkyColor.ToString(), RenderSettings.ambientSkyColor.ToString());
        Assert.InRange(Camera.main.transform.position.x, 10.9f, 11.1f);
    }

    [Fact]
    public void TransitionsAreRefusedByLockSideTransitionScooterAndTutorial()
    {
        Load();
        Environment exterior = Rooms.CurrentEnvirontment;
        List<string> locked = new List<string>();
        Rooms.EnvironmentLockedTutorial += locked.Add;

        // From the exterior there is no room to the left, so the transition parameter is null; a
        // diagonal direction is refused too.
        Assert.False(Rooms.Transition(Vector2.left));
        Assert.True(Logged("Cannot transition, the parameter is null."));
        Assert.False(Rooms.Transition(new Vector2(1, 1)));
        Rooms.LockEnvironment(true);
        Assert.False(Rooms.Transition(Vector2.right));
        Assert.True(Logged("Cannot transition, as the environment is locked."));
        Rooms.LockEnvironment(false);

        Assert.True(Rooms.Transition(Vector2.right));
        // A second request is refused while a transition is still running.
        Assert.False(Rooms.Transition(Vector2.right));
        Assert.True(Logged("Already transitioning."));
        UnityHost.Run(2.5f);
        Assert.False(Rooms.Transition(exterior.RightEnvironmentTransition));

        // With the scooter on, a swipe in the hall is refused and the room stays the same.
        CharacterBehaviour.GetInstance().UseScooter(true);
        Drag(new Vector2(800, 384), new Vector2(200, 384));
        Assert.True(Logged("You can't use the scooter in this environmet."));
        Assert.Equal("BelvidexHall", Rooms.CurrentEnvirontment.name);
        CharacterBehaviour.GetInstance().UseScooter(false);

        Assert.True(Rooms.Transition(Vector2.right));
        UnityHost.Run(2.5f);
        // The next room to the right is the kitchen, still locked by the tutorial. The move is
        // refused and the room's name is raised once; setting KitchenUnlocked then lets the move
        // through.
        Assert.False(Rooms.Transition(Vector2.right));
        Assert.Equal(new[] { "BelvidexKitchen" }, locked);
        Object.FindObjectOfType<TutorialManager>().KitchenUnlocked = true;
        Assert.True(Rooms.Transition(Vector2.right));
    }

    [Fact]
    public void OnlyTheMoveFromTheExteriorIntoTheHallIsTagged()
    {
        Load();
        Environment hall = Find("BelvidexHall").GetComponent<Environment>();
        Rooms.MoveToEnvironment(Find("BelvidexKitchen").GetComponent<Environment>());
        Rooms.MoveToEnvironment(hall);
        // The move from kitchen to hall is not tagged; only the move from exterior to hall logs
        // miffy_enters_house, and only once.
        Assert.False(Logged("messaging.miffy_enters_house"));

        Rooms.MoveToEnvironment(Find("BelvidexHouseExterior").GetComponent<Environment>());
        Rooms.MoveToEnvironment(hall);
        Assert.Single(Log, line => line == "Localytics.TagEvent: messaging.miffy_enters_house");
        Assert.Equal(hall, Rooms.CurrentEnvirontment);
        // The character is placed on the new room's SpawnPoint.
        Assert.Equal(hall.SpawnPoint.position, Find("Belvidex").transform.position);

        Environment kitchen = Find("BelvidexKitchen").GetComponent<Environment>();
        // Without a SpawnPoint, the move still completes and the sky colour is still applied.
        kitchen.SpawnPoint = null;
        Rooms.MoveToEnvironment(kitchen);
        Assert.Equal(kitchen, Rooms.CurrentEnvirontment);
        Assert.Equal(kitchen.SkyColor.ToString(), RenderSettings.ambientSkyColor.ToString());
    }

    [Fact]
    public void DraggingAGarmentOntoHerDressesHer()
    {
        Load();
        GameObject coat = Find("RainCoat(Clone)");
        // Dropping the coat on her plays the equip sound and puts on a clone of the coat with no
        // Collider. The carrousel copy is hidden and the room does not change.
        Drag(Screen(coat), Body);

        Assert.True(Logged("AudioSource.Play: EquipDress on DressingManager"));
        Assert.Equal(new[] { "RainCoat(Clone)(Clone)" }, Holder.GetActiveCosmetics().Select(c => c.name));
        Assert.False(coat.activeSelf);
        Assert.Null(Holder.GetActiveCosmetics()[0].GetComponent<Collider>());
        Assert.Equal("BelvidexHouseExterior", Rooms.CurrentEnvirontment.name);
        // Equipping suspends input: the next press is logged as ignored, until input returns 1.2 s
        // later.
        Assert.True(WorldInteractionManager.GetInstance().SuspendInput);
        GameObject hat = Find("SunHat(Clone)");
        Drag(Screen(hat), Screen(hat));
        Assert.True(Logged("SelectionManager::Press - Input is suspended, the press is ignored."));
        UnityHost.Run(1.2f);
        Assert.False(WorldInteractionManager.GetInstance().SuspendInput);
        Drag(Screen(hat), Screen(hat));
        // There are two SelectDress sounds, from the coat and from the second hat drag; the hat
        // drag made during suspension played none.
        Assert.Equal(2, Log.Count(line => line.StartsWith("AudioSource.Play: SelectDress")));
    }

    [Fact]
    public void LoadModelShowsOneLockedPlaceholderPerCarrouselAndSkipsBadItems()
    {
        Load();
        // Each carrousel shows a single locked item (PartyDress, Crown), placed after the unlocked
        // ones.
        Assert.Equal(new[] { "RainCoat", "SailorShirt", "PartyDress*" }, Shown("TorsoCarrousel"));
        Assert.Equal(new[] { "SunHat", "Ponytail", "BikeHelmet", "Backpack", "Crown*" }, Shown("AccessoryCarrousel"));

        DressingManager dressing = Object.FindObjectOfType<DressingManager>();
        // The model is unloaded with no delay, then reloaded from a list with a missing resource
        // and an unknown slot value. Both are logged and skipped, leaving only Backpack.
        dressing.UnloadModel(0);
        dressing.LoadModel(new List<ClothingItem>
        {
            new ClothingItem { Resource = "Clothing/Nothing", SlotType = ClothingItemSlotType.Torso },
            new ClothingItem { Resource = "Clothing/Wings", SlotType = (ClothingItemSlotType)99 },
            new ClothingItem { Resource = "Clothing/Backpack", SlotType = ClothingItemSlotType.Back },
        });
        UnityHost.RunFrame();
        Assert.True(Logged("occured trying to instantiate 'Clothing/Nothing'"));
        Assert.True(Logged("An unsupported SlotType was encountered '99'"));
        Assert.Empty(Shown("TorsoCarrousel"));
        Assert.Equal(new[] { "Backpack" }, Shown("AccessoryCarrousel"));
    }

    [Fact]
    public void GarmentsAreDisplacedTakenOffAndRefused()
    {
        Load();
        Drag(Screen(Find("SunHat(Clone)")), Body);
        UnityHost.Run(1.3f);
        // The helmet takes the hat's place: only the helmet is worn, SunHat is back in the
        // carrousel, and the worn helmet is left out of it.
        Drag(Screen(Find("BikeHelmet(Clone)")), Body);
        UnityHost.Run(1.3f);
        Assert.Equal(new[] { "BikeHelmet(Clone)(Clone)" }, Holder.GetActiveCosmetics().Select(c => c.name));
        Assert.Equal(new[] { "SunHat", "Ponytail", "Backpack", "Crown*" }, Shown("AccessoryCarrousel"));

        GameObject helmet = Find("BikeHelmet(Clone)(Clone)");
        // Dropping the worn helmet back on her destroys that object, but another worn helmet
        // replaces it. One cosmetic stays worn and the carrousel still holds four items.
        Drag(Screen(helmet), Body);
        Assert.True(helmet == null);
        Assert.Single(Holder.GetActiveCosmetics());
        Assert.Equal(4, Shown("AccessoryCarrousel").Length);
        UnityHost.Run(1.3f);

        helmet = Holder.GetActiveCosmetics()[0].gameObject;
        // Dragging the worn helmet away from her takes it off at once and returns it to the
        // carrousel; the worn object is gone 1.1 s later.
        Drag(Screen(helmet), new Vector2(900, 700));
        Assert.Empty(Holder.GetActiveCosmetics());
        Assert.Contains("BikeHelmet", Shown("AccessoryCarrousel"));
        UnityHost.Run(1.1f);
        Assert.True(helmet == null);

        GameObject party = Find("PartyDress(Clone)");
        Vector3 place = party.transform.localPosition;
        // A locked garment is refused with a log line and returns to its carrousel spot within 0.5
        // s.
        Drag(Screen(party), Body);
        Assert.True(Logged("CosmeticEquipmentHolder::EquipCosmetic - PartyDress(Clone) is locked."));
        Assert.Empty(Holder.GetActiveCosmetics());
        UnityHost.Run(0.5f);
        Assert.Equal(place, party.transform.localPosition);
    }

    [Fact]
    public void UnlockingReloadsTheCarrouselsWithEveryItem()
    {
        Load();
        // UnlockFreemium reloads both carrousels with no lock marks, and BallGown and Wings
        // appear.
        Singleton<IAPManager>.Instance.UnlockFreemium();
        UnityHost.RunFrame();
        Assert.Equal(new[] { "RainCoat", "SailorShirt", "PartyDress", "BallGown" }, Shown("TorsoCarrousel"));
        Assert.Equal(new[] { "SunHat", "Ponytail", "BikeHelmet", "Backpack", "Crown", "Wings" }, Shown("AccessoryCarrousel"));
    }

    [Fact]
    public void UnloadModelReportsTheActivityOnlyAfterAChange()
    {
        Load();
        DressingManager dressing = Object.FindObjectOfType<DressingManager>();
        // A 0.5 s unload suspends input until it finishes; with nothing changed, it reports no
        // activity end.
        dressing.UnloadModel(0.5f);
        Assert.False(Logged("TimeController::EndActivity"));
        Assert.True(WorldInteractionManager.GetInstance().SuspendInput);
        UnityHost.Run(0.6f);
        Assert.Empty(Shown("TorsoCarrousel"));
        Assert.False(WorldInteractionManager.GetInstance().SuspendInput);

        List<ClothingItem> clothing = new List<ClothingItem>();
        Singleton<InventoryManager>.Instance.All(clothing);
        dressing.LoadModel(clothing);
        Drag(Screen(Find("SailorShirt(Clone)")), Body);
        // Because a garment was put on since the reload, this unload ends the DressingManager
        // activity with modifier 1.5.
        dressing.UnloadModel(0);
        Assert.True(Logged("TimeController::EndActivity - DressingManager ended, modifier 1.5"));
    }

    [Fact]
    public void EatingEffectPlacesAColouredEffect()
    {
        Load();
        EffectsManager.GetInstance().EatingEffect(new Vector3(1, 2, 3), Color.red, Color.blue);
        EatEffect effect = Object.FindObjectOfType<EatEffect>();

        Assert.Equal(new Vector3(1, 2, 3), effect.transform.position);
        Assert.Equal(Color.red, effect.transform.Find("Crumbs").GetComponent<Renderer>().material.color);
        Assert.Equal(Color.blue, effect.transform.Find("Sparkles").GetComponent<Renderer>().material.color);
        // The effect removes itself within 1.6 s.
        UnityHost.Run(1.6f);
        Assert.True(Object.FindObjectOfType<EatEffect>() == null);
    }
}
