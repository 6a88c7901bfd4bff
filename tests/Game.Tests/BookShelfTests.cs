/*
 * Drives the bookshelf scene through UnityHost. A StandInServer serves the shelf data, a bscache
 * folder under DataPath holds the XMLs and covers between launches, and BookShelfContent.Instance
 * exposes the parsed products. Tests cover the sync from server to disk and its survival across
 * Restart, which products survive parsing, the store-link and XML helpers, the layout per screen
 * height, and the parent gate a tapped item opens. Gate tests pass the gate by reading its private
 * instructionType through reflection and swiping the matching way, then check what the pass leads
 * to online and offline.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using WebServer;
using Xunit;

public class BookShelfTests : GameTest
{
    private static Product[] Products { get { return BookShelfContent.Instance.products; } }

    private static string Names { get { return string.Join(",", Products.Select(p => p.name)); } }

    /// <summary>
    /// Looked up by name among UnityHost.SceneObjects each time it is read, so it follows the scene
    /// loaded last.
    /// </summary>
    private static GameObject Shelf { get { return UnityHost.SceneObjects.First(go => go.name == "BookShelf"); } }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so this is empty until the shelf is shown.
    /// </summary>
    private static BookShelfItem[] Items { get { return UnityEngine.Object.FindObjectsOfType<BookShelfItem>(); } }

    /// <summary>The bookshelf scene offline (nothing is fetched), run past the content's first fill.</summary>
    private static void LoadOffline()
    {
        UnityHost.Online = false;
        Scenes.Load("bookshelf", "http://127.0.0.1:9");
        UnityHost.Run(0.5f);
    }

    private static void Open()
    {
        Shelf.SetActive(true);
        // One second lets the slide-in finish; the layout test shows the panel at rest at y = 0
        // after Run(1).
        UnityHost.Run(1);
    }

    /// <summary>Taps item index of the shelf; returns the gate it opens and the move that passes it.</summary>
    private static BookShelfParentGate OpenGate(int index, out Vector2 pass)
    {
        Items[index].onClick();
        // Two frames let the gate object appear before it is searched for.
        UnityHost.RunFrames(2);
        BookShelfParentGate gate = UnityEngine.Object.FindObjectOfType<BookShelfParentGate>();
        // The instruction the gate rolled is private, so it is read by reflection and then cast to
        // its integer value.
        object asked = typeof(ParentGateGeneric).GetField("instructionType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gate.GetComponent<ParentGateGeneric>());
        // The integer picks one of four 300-pixel swipes, in the order left, up, right, down. 300
        // is past the 200 pixels the gesture test shows is enough on a 1600x1000 screen, and the
        // negated vector gives a wrong-way swipe.
        pass = new[] { new Vector2(-300, 0), new Vector2(0, 300), new Vector2(300, 0), new Vector2(0, -300) }[(int)asked];
        return gate;
    }

    [Fact]
    public void TheShelfSyncsFromTheCdnThroughTheDiskCache()
    {
        string xmls = Path.Combine(DataPath, "bscache", "XMLs");
        using (StandInServer server = new StandInServer(StandInServer.DefaultDataFolder))
        {
            server.Start();
            Scenes.Load("bookshelf", server.Url);
            // After 0.2 s the shelf still shows the three items it already had; after 3 s the
            // server's list has replaced them, with BookThree first.
            UnityHost.Run(0.2f);
            Assert.Equal("BookOne,BookTwo,PuzzleRack", Names);
            UnityHost.Run(3);
            Assert.Equal("BookThree,BookOne,PuzzleRack", Names);
            // The fetched list is kept in items_PARALEL.xml and copied to items.xml, so after a
            // sync both files hold the same text.
            Assert.Equal(File.ReadAllText(Path.Combine(xmls, "items_PARALEL.xml")), File.ReadAllText(Path.Combine(xmls, "items.xml")));
            Assert.NotNull(Products[0].coverImage);
            Assert.True(Logged("bookShelfItemUpdated: True"));

            // Nothing new on the CDN: no rebuild; a missing items.xml is copied again on resume.
            Restart();
            Log.Clear();
            Scenes.Load("bookshelf", server.Url);
            UnityHost.Run(3);
            Assert.True(Logged("Finished fetching"));
            Assert.False(Logged("bookShelfItemUpdated"));
            // Deleting items.xml and then cycling pause and resume makes the content copy the file
            // back and rebuild the shelf without a relaunch.
            File.Delete(Path.Combine(xmls, "items.xml"));
            UnityHost.Pause(true);
            UnityHost.Pause(false);
            UnityHost.Run(3);
            Assert.True(File.Exists(Path.Combine(xmls, "items.xml")));
            Assert.True(Logged("bookShelfItemUpdated: True"));
        }

        // Once the server is disposed, an offline relaunch still shows the synced order from the
        // disk cache.
        Restart();
        LoadOffline();
        Assert.Equal("BookThree,BookOne,PuzzleRack", Names);
    }

    [Fact]
    public void TheProductListKeepsOnlyLiveLinkedProductsWithACover()
    {
        // The XMLs are written straight into the cache, so LoadOffline parses them without any
        // fetch.
        string xmls = Directory.CreateDirectory(Path.Combine(DataPath, "bscache", "XMLs")).FullName;
        // Eight items: BookOne carries a Strap and PuzzleRack the Rack type, while the rest differ
        // only in their product entries below.
        File.WriteAllText(Path.Combine(xmls, "items.xml"), "<Shelf>" + string.Concat(
            "BookOne BookTwo PuzzleRack NotLive NoUrl NoLink NoNode NoCover".Split(' ').Select(n => "<Item Product='" + n + "' Type='" + (n == "PuzzleRack" ? "Rack" : "Book") + "'" + (n == "BookOne" ? " Strap='new'" : "") + "/>")) + "</Shelf>");
        Func<string, string, string, string> product = (name, store, extra) => "<Product Name='" + name + "'><StoreURL>" + store + "</StoreURL>" + extra + "</Product>";
        string live = "<Android.GooglePlay IsLive='True' URL='market://x'/>";
        // Only BookOne, BookTwo and PuzzleRack come through. NoNode has no Product node. NotLive,
        // NoUrl, NoLink and NoCover differ from the kept products by a lowercase IsLive, an empty
        // URL, an Amazon-only store entry, or no URLScheme and no cover on disk.
        File.WriteAllText(Path.Combine(xmls, "products.xml"), "<Products>"
            + product("BookOne", live, "<URLScheme><Android.GooglePlay Scheme='one'/></URLScheme><Swrve><Staging><Default GameID='bad' APIKey='s1'/></Staging><Production><Android.GooglePlay GameID='7' APIKey='p1'/></Production></Swrve>")
            + product("BookTwo", live, "<URLScheme/>") + product("PuzzleRack", live, "<URLScheme><Android.Amazon Scheme='rack'/></URLScheme>")
            + product("NotLive", "<Android.GooglePlay IsLive='true' URL='market://x'/>", "") + product("NoUrl", "<Android.GooglePlay IsLive='True' URL=''/>", "")
            + product("NoLink", "<Android.Amazon IsLive='True' URL='amzn://x'/>", "") + product("NoCover", live, "") + "</Products>");
        Directory.CreateDirectory(Path.Combine(DataPath, "bscache", "BookTwo"));
        // BookTwo's only cover is this file in its cache folder; the texture loaded from it has an
        // empty name, unlike the named covers of the other two.
        File.WriteAllBytes(Path.Combine(DataPath, "bscache", "BookTwo", "book_en@4x.jpg"), new byte[] { 1 });
        // With a French locale and a 1200-high screen, the strap resolves to new_fr@4x while the
        // covers keep their English @2x names.
        PlayerPrefs.SetString("CurrentLocale", "fr");
        UnityHost.SetScreen(1600, 1200);

        LoadOffline();

        Assert.Equal("BookOne,BookTwo,PuzzleRack", Names);
        Assert.Equal("new_fr@4x", Products[0].strapImageName);
        Assert.Equal("book_en@2x", Products[0].coverImage.name);
        Assert.Equal("", Products[1].coverImage.name);
        Assert.Equal("", Products[1].strapImageName);
        Assert.Equal("rack_en@2x", Products[2].coverImage.name);
        Assert.Equal("icon@2x", Products[0].iconImage.name);
        Assert.Equal("one", Products[0].urlScheme);
        Assert.Null(Products[2].urlScheme);
        // GameID 'bad' is not a number and reads as 0; the production ID, 7, comes from the
        // GooglePlay node.
        Assert.Equal(0, Products[0].swerveStagingDefaultGameID);
        Assert.Equal("s1", Products[0].swerveStagingDefaultAPIKey);
        Assert.Equal(7, Products[0].swerveProductionGameID);
        Assert.Equal("p1", Products[0].swerveProductionAPIKey);
        Assert.Equal("market://x", Products[1].url);

        BookShelfContent content = BookShelfContent.Instance;
        // A second BookShelfContent does not take over: after a frame, Instance is still the first
        // one.
        new GameObject().AddComponent<BookShelfContent>();
        UnityHost.RunFrame();
        Assert.Same(content, BookShelfContent.Instance);
    }

    [Fact]
    public void AnAppleIdIsReadFromAStoreLink()
    {
        BookShelfContent content = new GameObject().AddComponent<BookShelfContent>();
        // The digits after 'id' up to the query give 123456. A link without them gives 0, and so
        // does an 11-digit id, which is beyond the int range.
        Assert.Equal(123456, content.convertIOSLinkToAppleID("https://itunes.example/app/id123456?mt=8"));
        Assert.Equal(0, content.convertIOSLinkToAppleID("market://details?id=com.example"));
        Assert.Equal(0, content.convertIOSLinkToAppleID("https://itunes.example/app/id99999999999"));
    }

    [Fact]
    public void XmlBecomesNestedTablesOfTagListsAndAttributes()
    {
        // Each tag name maps to an array of nodes, so the two Item tags share one array.
        // Attributes are stored under '@' plus their name, and inner text under '_text'.
        XMLNode root = new XMLParser().Parse("<Shelf Kind='a'><Item Product='X'>text</Item><Item/></Shelf>");
        XMLNode shelf = (XMLNode)((UnityScript.Lang.Array)root["Shelf"])[0];
        UnityScript.Lang.Array items = (UnityScript.Lang.Array)shelf["Item"];
        Assert.Equal("a", shelf["@Kind"]);
        Assert.Equal(2, items.length);
        Assert.Equal("X", ((XMLNode)items[0])["@Product"]);
        Assert.Equal("text", ((XMLNode)items[0])["_text"]);
    }

    [Fact]
    public void TheShelfIsLaidOutPerArtTierAndKeepsItsScroll()
    {
        // lastScrollPosition is static and survives between tests, so it is zeroed first.
        BookShelfUnityUI.lastScrollPosition = 0;
        LoadOffline();
        BookShelfUnityUI ui = Shelf.GetComponent<BookShelfUnityUI>();
        Products[0].isInstalledOnDevice = true;
        // Three screen heights select the art suffix and the scale: 300 uses no suffix at 1.28,
        // 768 uses @2x at 1, and 1200 uses @4x at 1.28.
        foreach (var tier in new[] { new { height = 300, art = "", scale = 1.28f }, new { height = 768, art = "@2x", scale = 1f }, new { height = 1200, art = "@4x", scale = 1.28f } })
        {
            UnityHost.SetScreen(1600, tier.height);
            Shelf.SetActive(true);
            Assert.True(BookShelfStateManager.IsVisible);
            // The panel opens 256 scaled units below its rest position and slides up within the
            // next second; at scale 1.28 it starts at -327.68.
            Assert.Equal(-256 * tier.scale, ui.bookShelfPanel.anchoredPosition.y, 2);
            UnityHost.Run(1);
            Assert.Equal(0, ui.bookShelfPanel.anchoredPosition.y);
            HorizontalLayoutGroup layout = ui.contentPanel.GetComponent<HorizontalLayoutGroup>();
            Assert.Equal(20 * tier.scale, layout.spacing, 2);
            // Padding is truncated to int: 40 × 1.28 = 51.2 gives 51.
            Assert.Equal((int)(40 * tier.scale), layout.padding.left);
            Assert.Equal("shelfSprite" + tier.art, Shelf.GetComponent<Image>().sprite.name);
            BookShelfItem[] items = Items;
            Assert.Equal(3, items.Length);
            LayoutElement book = items[0].GetComponent<LayoutElement>(), rack = items[2].GetComponent<LayoutElement>();
            Assert.Equal(new Vector2(160, 180) * tier.scale, new Vector2(book.minWidth, book.minHeight));
            Assert.Equal(new Vector2(328, 180) * tier.scale, new Vector2(rack.minWidth, rack.minHeight));
            Assert.Equal("bookmask" + tier.art, items[0].mainPicture.GetComponent<RawImage>().material.GetTexture("_Mask").name);
            Assert.Equal("brickmask" + tier.art, items[2].mainPicture.GetComponent<RawImage>().material.GetTexture("_Mask").name);
            Assert.Equal("tick" + tier.art, items[0].tick.GetComponent<RawImage>().texture.name);
            Assert.Equal(48 * tier.scale, items[0].tick.GetComponent<RectTransform>().sizeDelta.x, 2);
            // Product 0 is marked installed, so it shows a tick and no strap; BookTwo shows
            // neither.
            Assert.True(items[0].strap == null && items[1].strap == null && items[1].tick == null);
            // With the scroll set near the left edge, the left shadow alpha reads 0.5 and the
            // right 9.5.
            ui.scrollRect.horizontalNormalizedPosition = 0.05f;
            UnityHost.RunFrame();
            Assert.Equal(0.5f, ui.leftEdgeShadow.color.a, 3);
            Assert.Equal(9.5f, ui.rightEdgeShadow.color.a, 3);
            Shelf.SetActive(false);
            Assert.False(BookShelfStateManager.IsVisible);
            UnityHost.RunFrame();
        }
        Products[0].isInstalledOnDevice = false;
        Shelf.SetActive(true);
        // Reopening restores the scroll position kept when the shelf was hidden.
        Assert.Equal(0.05f, ui.scrollRect.horizontalNormalizedPosition);
        UnityHost.RunFrame();
        // Once it is no longer installed, product 0 shows its strap and loses the tick.
        Assert.Equal("new_en@2x", Items[0].strap.GetComponent<RawImage>().texture.name);
        Assert.True(Items[0].tick == null);
    }

    [Fact]
    public void AGestureCountsOnlyAlongOneAxisAndFarEnough()
    {
        ParentGateGeneric gate = new GameObject().AddComponent<ParentGateGeneric>();
        UnityHost.SetScreen(1600, 1000);
        // On a 1600x1000 screen, a 300-pixel swipe counts with 90 pixels of drift but not with
        // 120. Along one axis, 150 pixels is too short and 200 is enough.
        Assert.Equal(GateInstructionType.Right, gate.evaluateGesture(new Vector2(300, 90)));
        Assert.Equal(GateInstructionType.None, gate.evaluateGesture(new Vector2(300, 120)));
        Assert.Equal(GateInstructionType.None, gate.evaluateGesture(new Vector2(-150, 0)));
        Assert.Equal(GateInstructionType.Left, gate.evaluateGesture(new Vector2(-200, 0)));
        Assert.Equal(GateInstructionType.Down, gate.evaluateGesture(new Vector2(10, -250)));
        Assert.Equal(GateInstructionType.Up, gate.evaluateGesture(new Vector2(0, 250)));
    }

    [Fact]
    public void ATappedItemOpensTheGateWhichPassesFailsOrIsDismissed()
    {
        // lastRoll is static and is reset before any gate is rolled.
        ParentGateGeneric.lastRoll = 0;
        LoadOffline();
        // The scene is loaded offline so nothing is fetched, then put online so that a passed gate
        // opens the store link.
        UnityHost.Online = true;
        Open();
        Vector2 pass;
        BookShelfParentGate gate = OpenGate(2, out pass);
        Assert.True(Logged("crosssell.bs_window.buy_clicked {product_name=PuzzleRack}"));
        Assert.Equal("Parents only", gate.parentsOnly.text);
        Assert.StartsWith("Swipe", gate.instructions.text);
        Assert.Same(Products[2].iconImage, gate.icon.material.mainTexture);

        // A wrong-way swipe leaves the gate up and moves its panel off centre.
        Play($"swipe2 {-pass.x} {-pass.y}");
        UnityHost.RunFrames(2);
        Assert.True(gate != null);
        Assert.NotEqual(0, gate.GetComponent<ParentGateGeneric>().panelRectTransform.anchoredPosition.x);
        // The right swipe opens PuzzleRack's store URL and destroys the gate, which Unity's ==
        // null then reports.
        Play($"swipe2 {pass.x} {pass.y}");
        Assert.True(Logged("Application.OpenURL: market://details?id=com.example.puzzlerack"));
        Assert.True(gate == null);

        gate = OpenGate(0, out pass);
        // A tap at the screen centre keeps the gate; a tap near the corner dismisses it, and so
        // does the escape key after a frame.
        Play($"tap 512 384");
        Assert.True(gate != null);
        Play($"tap 50 50");
        Assert.True(gate == null);
        gate = OpenGate(0, out pass);
        Play($"key escape");
        UnityHost.RunFrame();
        Assert.True(gate == null);
    }

    [Fact]
    public void PassingOfflineShowsTheNoInternetPanelWhichHoldsTimeAndInput()
    {
        LoadOffline();
        Open();
        int presses = 0;
        // Counts the presses that reach the camera's InputHandler, to show whether the panel
        // blocks them.
        Camera.main.GetComponent<InputHandler>().OnPressed += p => presses++;
        Vector2 pass;
        OpenGate(1, out pass);
        // Passing the gate while offline opens no URL and brings up NoInternet with time stopped.
        Play($"mouse2 {pass.x} {pass.y}");
        UnityHost.RunFrames(2);
        NoInternet panel = UnityEngine.Object.FindObjectOfType<NoInternet>();
        Assert.Equal(Singleton<LocalisationManager>.Instance.GetText("NoInternet"), panel.noInternetMessageText.text);
        Assert.False(Logged("Application.OpenURL"));
        Assert.Equal(0, Time.timeScale);
        presses = 0;
        Play($"tap 50 50");
        Assert.Equal(0, presses);

        // Dismissing the panel restores a timeScale of 1 and lets taps reach InputHandler again.
        panel.fadeTapped();
        UnityHost.RunFrame();
        Assert.Equal(1, Time.timeScale);
        Play($"tap 50 50");
        Assert.Equal(1, presses);
    }
}
