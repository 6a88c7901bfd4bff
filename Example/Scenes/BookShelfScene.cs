/*
 * Builds the book shelf scene: a content object whose loader reads the product list from the
 * server, a 1024x768 canvas with a localised title, and the shelf panel wired to its scroll view,
 * content row, edge shadows and prefabs. The panel starts inactive, so a verb such as 'open
 * BookShelf' shows it. The item, parent gate and no-internet objects are built by factories handed
 * to UnityHost.Prefab rather than placed in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The book shelf: its loader and content, a canvas with a localised title and the shelf panel
/// (inactive until opened), and the item, parent gate and no-internet prefabs.
/// </summary>
public class BookShelfScene : IScene
{
    public string Name { get { return "bookshelf"; } }

    public void Build(string serverUrl)
    {
        GameObject shelfData = new GameObject("BookShelfContent");
        BookShelfAssetsLoader loader = shelfData.AddComponent<BookShelfAssetsLoader>();
        // The product list URL is the server URL with '/bookshelf' appended.
        loader.allProductsUrl = serverUrl + "/bookshelf";
        loader.bundleIdentifier = "com.example.game";
        loader.androidPlatform = AndroidPlatforms.GooglePlay;
        loader.isBookshelfDynamic = true;
        shelfData.AddComponent<BookShelfContent>().debugXMLs = true;

        Canvas canvas = Scenes.Ui<Canvas>("Canvas", null, 0, 0, 1024, 768);
        canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1024, 768);
        Scenes.Ui<Text>("Title", canvas.transform, 0, 320, 600, 60).gameObject.AddComponent<LocalizedUIText>().localisationKey = "Hello";

        // The panel has zero width and a height of 256; the Content row inside it is 200 high.
        RectTransform panel = Scenes.Ui<RectTransform>("BookShelf", canvas.transform, 0, 0, 0, 256);
        // The panel is deactivated before the shelf components are added, so in Unity their Awake
        // waits until the panel opens, by which time every field below is set.
        panel.gameObject.SetActive(false);
        panel.gameObject.AddComponent<Image>();
        BookShelfUnityUI shelf = panel.gameObject.AddComponent<BookShelfUnityUI>();
        shelf.bookShelfPanel = panel;
        shelf.scrollRect = panel.gameObject.AddComponent<ScrollRect>();
        HorizontalLayoutGroup layout = Scenes.Ui<HorizontalLayoutGroup>("Content", panel, 0, 0, 0, 200);
        layout.spacing = 20;
        // The row puts 20 between items and 40 at each end.
        layout.padding.left = layout.padding.right = 40;
        shelf.contentPanel = layout.transform;
        // The shadows sit 480 either side of the centre, near the edges of a 1024-wide canvas.
        shelf.leftEdgeShadow = Scenes.Ui<Image>("LeftEdgeShadow", panel, -480, 0, 64, 256);
        shelf.rightEdgeShadow = Scenes.Ui<Image>("RightEdgeShadow", panel, 480, 0, 64, 256);
        shelf.alphaMaskMaterial = new Material { name = "AlphaMask" };
        shelf.bookShelfItemPrefab = UnityHost.Prefab("BookShelf/Prefabs/BookShelfItem", Item);
        // The no-internet prefab is made first because the gate factory captures it and hands it
        // to each gate it builds.
        GameObject noInternet = UnityHost.Prefab("BookShelf/Prefabs/NoInternet", NoInternetPanel);
        shelf.parentGatePrefab = UnityHost.Prefab("BookShelf/Prefabs/ParentGate", () => Gate(noInternet));
    }

    private static GameObject Item()
    {
        BookShelfItem item = Scenes.Ui<BookShelfItem>("BookShelfItem", null, 0, 0, 160, 180);
        item.gameObject.AddComponent<LayoutElement>();
        item.mainPicture = Scenes.Ui<RawImage>("MainPicture", item.transform, 0, 0, 160, 180).gameObject;
        // The tick is at the top right and the strap at the top left of the 160x180 picture.
        item.tick = Scenes.Ui<RawImage>("Tick", item.transform, 50, 60, 48, 48).gameObject;
        item.strap = Scenes.Ui<RawImage>("Strap", item.transform, -40, 60, 96, 48).gameObject;
        return item.gameObject;
    }

    /// <summary>A screen-wide fade (tapping it closes the gate) holding a smaller panel.</summary>
    private static GameObject Gate(GameObject noInternet)
    {
        ParentGateGeneric generic = Scenes.Ui<ParentGateGeneric>("ParentGate", null, 0, 0, 1024, 768);
        BookShelfParentGate gate = generic.gameObject.AddComponent<BookShelfParentGate>();
        generic.panelRectTransform = Scenes.Ui<RectTransform>("Panel", generic.transform, 0, 0, 560, 360);
        gate.parentsOnly = Scenes.Ui<Text>("ParentsOnly", generic.panelRectTransform, 0, 130, 500, 50);
        // The 128 icon sits in a 140 frame centred 10 above the panel's middle, between the
        // ParentsOnly text at 130 and the instructions at -120.
        gate.icon = Scenes.Ui<RawImage>("Icon", Scenes.Ui<RectTransform>("IconFrame", generic.panelRectTransform, 0, 10, 140, 140), 0, 0, 128, 128);
        gate.instructions = Scenes.Ui<Text>("Instructions", generic.panelRectTransform, 0, -120, 500, 50);
        gate.iconMaterial = new Material { name = "IconMask" };
        gate.noInternetPrefab = noInternet;
        return generic.gameObject;
    }

    private static GameObject NoInternetPanel()
    {
        NoInternet panel = Scenes.Ui<NoInternet>("NoInternet", null, 0, 0, 1024, 768);
        panel.panel = Scenes.Ui<RectTransform>("Panel", panel.transform, 0, 0, 480, 240);
        // The message leaves a margin of 20 on each side of the 480-wide panel.
        panel.noInternetMessageText = Scenes.Ui<Text>("Message", panel.panel, 0, 0, 440, 120);
        panel.messWithInput = true;
        return panel.gameObject;
    }
}
