/*
 * Builds the home scene: registers factories for the garment and eating-effect prefabs, lays out
 * four rooms in a row linked by transitions, and places the character at the first room's spawn
 * point. It also hangs two carrousels off the main camera made at boot and creates the managers.
 * Most links between components go through Set, which writes serialized fields by reflection, so
 * each field name must match a field on that component. Order matters wherever one object needs
 * another, such as rooms before their transitions and the selection and drag managers before the
 * managers given them.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Slot = CosmeticEquipment.CosmeticEquipmentSlotType;

/// <summary>
/// The home: four rooms side by side, 12 units apart, joined by left/right transitions; the
/// character Belvidex with her holder, head and collider on the character layer (8), followed by
/// the main camera; two clothing carrousels before the camera; the managers; and the clothing and
/// eating-effect prefabs. The tutorial is active and has not unlocked the kitchen.
/// </summary>
public class HomeScene : IScene
{
    /// <summary>
    /// Rooms, Scooter and Skies are read with the same index, so they must keep the same length.
    /// </summary>
    private static readonly string[] Rooms = { "BelvidexHouseExterior", "BelvidexHall", "BelvidexLivingRoom", "BelvidexKitchen" };
    private static readonly bool[] Scooter = { true, true, false, false };
    private static readonly Color[] Skies = { new Color(0.5f, 0.7f, 1f), new Color(1f, 0.9f, 0.7f), new Color(0.9f, 0.8f, 1f), new Color(1f, 1f, 0.8f) };

    /// <summary>
    /// Each garment maps to the slots it fills; BikeHelmet takes both head and hair.
    /// </summary>
    private static readonly Dictionary<string, Slot[]> Garments = new Dictionary<string, Slot[]>
    {
        { "StandardDress", new[] { Slot.TORSO } },
        { "RainCoat", new[] { Slot.TORSO } },
        { "SailorShirt", new[] { Slot.TORSO } },
        { "PartyDress", new[] { Slot.TORSO } },
        { "BallGown", new[] { Slot.TORSO } },
        { "SunHat", new[] { Slot.HEAD } },
        { "Ponytail", new[] { Slot.HAIR } },
        { "BikeHelmet", new[] { Slot.HEAD, Slot.HAIR } },
        { "Backpack", new[] { Slot.BACK } },
        { "Crown", new[] { Slot.HEAD } },
        { "Wings", new[] { Slot.BACK } },
    };

    public string Name { get { return "home"; } }

    public void Build(string serverUrl)
    {
        foreach (KeyValuePair<string, Slot[]> garment in Garments)
            UnityHost.Prefab("Clothing/" + garment.Key, () => Garment(garment.Key, garment.Value));
        UnityHost.Prefab("Effects/EatingEffect", () =>
        {
            GameObject effect = new GameObject("EatingEffect");
            EatEffect eat = effect.AddComponent<EatEffect>();
            Set(eat, "m_main", Child(effect, "Crumbs", Vector3.zero).AddComponent<Renderer>());
            Set(eat, "m_detail", Child(effect, "Sparkles", Vector3.zero).AddComponent<Renderer>());
            return effect;
        });

        Environment[] rooms = new Environment[Rooms.Length];
        for (int i = 0; i < Rooms.Length; i++)
        {
            GameObject room = new GameObject(Rooms[i]);
            // Rooms stand at x 0, 12, 24 and 36, and each spawn point is 3 to the left of its
            // room, so the first is at x -3.
            room.transform.position = new Vector3(12 * i, 0, 0);
            rooms[i] = room.AddComponent<Environment>();
            rooms[i].SpawnPoint = Child(room, "SpawnPoint", new Vector3(-3, 0, 0)).transform;
            rooms[i].CanScooter = Scooter[i];
            rooms[i].SkyColor = Skies[i];
            // Equator and ground are the sky darkened by 40% and 70%: sky (0.5, 0.7, 1) gives
            // (0.3, 0.42, 0.6) and (0.15, 0.21, 0.3).
            rooms[i].EquatorColor = Color.Lerp(Skies[i], Color.black, 0.4f);
            rooms[i].GroundColor = Color.Lerp(Skies[i], Color.black, 0.7f);
        }
        // Transitions need a second pass because each one points at a neighbour that must already
        // exist; the first room gets no left transition and the last no right one.
        for (int i = 0; i < Rooms.Length; i++)
        {
            if (i > 0)
                rooms[i].LeftEnvironmentTransition = Transition(rooms[i], rooms[i - 1], 1);
            if (i < Rooms.Length - 1)
                rooms[i].RightEnvironmentTransition = Transition(rooms[i], rooms[i + 1], -1);
        }

        GameObject belvidex = new GameObject("Belvidex");
        belvidex.layer = 8;
        // She starts at the first room's spawn point, matching the current environment given to
        // EnvironmentManager below.
        belvidex.transform.position = rooms[0].SpawnPoint.position;
        BoxCollider body = belvidex.AddComponent<BoxCollider>();
        // The collider is a 1 by 2 by 1 box centred 1 up, so it spans from her feet at y 0 to y 2;
        // the head look-at point is at 1.7.
        body.center = new Vector3(0, 1, 0);
        body.size = new Vector3(1, 2, 1);
        CharacterBehaviour character = belvidex.AddComponent<CharacterBehaviour>();
        belvidex.AddComponent<CosmeticEquipmentHolder>();
        Set(character, "m_headLookAt", Child(belvidex, "Head", new Vector3(0, 1.7f, 0)).AddComponent<HeadLookAt>());

        // GameObject.Find returns only active objects; this is the camera the boot objects made,
        // which also carries the InputHandler read below.
        GameObject camera = GameObject.Find("Main Camera");
        Set(camera.AddComponent<CameraBehaviour>(), "m_target", belvidex.transform);
        InputHandler input = camera.GetComponent<InputHandler>();
        // The carrousels are children of the camera, 4 in front of it and 2.3 to either side, so
        // they follow it.
        GameObject group = Child(camera, "Carrousels", new Vector3(0, 0, 4));
        CarrouselGroup carrousels = group.AddComponent<CarrouselGroup>();
        carrousels.Carrousels.Add(Child(group, "TorsoCarrousel", new Vector3(-2.3f, 0, 0)).AddComponent<Carrousel>());
        carrousels.Carrousels.Add(Child(group, "AccessoryCarrousel", new Vector3(2.3f, 0, 0)).AddComponent<Carrousel>());

        new GameObject("CameraManager").AddComponent<CameraManager>();
        new GameObject("WorldInteractionManager").AddComponent<WorldInteractionManager>();
        new GameObject("LayerMasksDefinitions").AddComponent<LayerMasksDefinitions>();
        new GameObject("EffectsManager").AddComponent<EffectsManager>();
        TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        tutorial.TutorialActive = true;
        GameObject audio = new GameObject("AudioManager");
        Set(audio.AddComponent<AudioManager>(), "m_backgroundSource", audio.AddComponent<AudioSource>());

        // SelectionManager is made before DragManager and EnvironmentManager because both are
        // given it.
        SelectionManager selection = new GameObject("SelectionManager").AddComponent<SelectionManager>();
        Set(selection, "m_inputHandler", input);
        DragManager drag = new GameObject("DragManager").AddComponent<DragManager>();
        Set(drag, "m_inputHandler", input);
        Set(drag, "m_selectionManager", selection);

        EnvironmentManager environments = new GameObject("EnvironmentManager").AddComponent<EnvironmentManager>();
        Set(environments, "m_inputHandler", input);
        Set(environments, "m_selectionManager", selection);
        Set(environments, "m_dragManager", drag);
        Set(environments, "m_movementManager", new GameObject("CharacterMovementManager").AddComponent<CharacterMovementManager>());
        Set(environments, "m_currentEnvironment", rooms[0]);
        Set(environments, "m_cameraTarget", belvidex.transform);
        Set(environments, "m_character", character);
        Set(environments, "m_tutorialManager", tutorial);

        GameObject dressingObject = new GameObject("DressingManager");
        DressingManager dressing = dressingObject.AddComponent<DressingManager>();
        Set(dressing, "m_selectionManager", selection);
        Set(dressing, "m_dragManager", drag);
        Set(dressing, "m_inputHandler", input);
        Set(dressing, "m_carrousels", carrousels);
        // Both sounds are AudioSources on the DressingManager object; Resources.Load gives null
        // when a clip is missing.
        Set(dressing, "m_equipDressAudio", Sound(dressingObject, "Sounds/EquipDress"));
        Set(dressing, "m_selectedDressAudio", Sound(dressingObject, "Sounds/SelectDress"));
    }

    private static GameObject Garment(string name, Slot[] slots)
    {
        GameObject garment = new GameObject(name);
        garment.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
        garment.AddComponent<SelectableObject>();
        garment.AddComponent<DraggableObject>();
        // The slots are copied into a new list, so the component's field does not share the array
        // held in Garments.
        Set(garment.AddComponent<CosmeticEquipment>(), "m_slots", new List<Slot>(slots));
        return garment;
    }

    private static EnvironmentTransition Transition(Environment from, Environment to, float xOffset)
    {
        // The transition sits at its room's origin and is named To plus the neighbour, e.g.
        // ToBelvidexHall on the exterior.
        EnvironmentTransition transition = Child(from.gameObject, "To" + to.name, Vector3.zero).AddComponent<EnvironmentTransition>();
        transition.Environment = to;
        transition.SpawnTargetXOffset = xOffset;
        return transition;
    }

    private static AudioSource Sound(GameObject owner, string clip)
    {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(clip);
        return source;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // Passing false keeps local values, so the localPosition below is relative to the parent.
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// An inspector value of the component, its field private or not.
    /// </summary>
    private static void Set(object component, string field, object value)
    {
        // GetField gives null for a name not found on the component's type (private fields of base
        // classes are not found), and the call then throws NullReferenceException; a value of the
        // wrong type makes SetValue throw ArgumentException.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }
}
