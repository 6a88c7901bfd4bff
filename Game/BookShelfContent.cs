/*
 * Builds the list of products shown on a book shelf from two XML lists. items.xml gives shelf
 * order, panel type and strap; products.xml gives store URLs, URL schemes and Swrve settings.
 * Cached copies under persistentDataPath/bscache are preferred when the asset loader marks the
 * shelf dynamic, otherwise Resources copies are used. Start picks a screen scale from the screen
 * height, then calls fillProductsArray, which matches each shelf item to its product node by name
 * through findProductDetailsNode. Image names combine panel type, locale and the suffix from
 * getScreenSizedName, so screenScale must be set before filling.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public partial class BookShelfContent : MonoBehaviour
{

	/// <summary>
	/// Overwritten from LocalisationManager on each fillProductsArray call and compared with "en"
	/// to decide whether an English cover fallback is tried.
	/// </summary>
	public string locale;

	/// <summary>
	/// Result of fillProductsArray, in items.xml order; replaced on each call, but left as it was
	/// when items.xml lacks a Shelf or Item node.
	/// </summary>
	public Product[] products;

	XMLParser parser = new XMLParser();

	int screenScale = 1;

	/// <summary>
	/// When true, fillProductsArray logs every product node and the reason each shelf item is
	/// dropped.
	/// </summary>
	public bool debugXMLs = false;

	[NonSerialized]
	public static BookShelfContent Instance;

	[HideInInspector]
	public bool hasNewContent = true;

	bool userLookedAtUpdatedBookShelf = false;
	
	/// <summary>
	/// Copied from the asset loader in Start; Amazon selects the "Android.Amazon" elements in
	/// products.xml, any other value selects "Android.GooglePlay".
	/// </summary>
	AndroidPlatforms androidPlatform;

	/// <summary>
	/// Supplies androidPlatform and isBookshelfDynamic; Start removes this object when the loader
	/// is missing, so a fill started from Start always has it.
	/// </summary>
	BookShelfAssetsLoader assetLoaderScript;

	GameObject priveTecButton;

	/// <summary>
	/// A second copy destroys its own GameObject and leaves Instance to the first, so the live copy
	/// is the one other scripts reach.
	/// </summary>
	public virtual void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	// Use this for initialization
	public virtual System.Collections.IEnumerator Start()
	{
		// Every cache path read in fillProductsArray sits under this folder.
		print(Application.persistentDataPath);

		// This should persist across the game
		DontDestroyOnLoad(gameObject);

		assetLoaderScript = BookShelfAssetsLoader.Instance;

		// Without the loader there is no platform or dynamic flag to read, so the object is
		// destroyed and the coroutine ends before anything is filled.
		if (assetLoaderScript == null)
		{
			Debug.LogError("BookShelfAssetLoader not instantiated, destroying Bookshelf!!!");
			Destroy(gameObject);
			yield break;
		}

		androidPlatform = assetLoaderScript.androidPlatform;

		// Example: a 768-pixel-high screen passes only the first test, giving 2 and "@2x" images;
		// 1080 passes both, giving 3 and "@4x"; 320 stays at 1.
		screenScale = 1;
		if (Screen.height > 400)
			screenScale = 2;
		if (Screen.height > 1000)
			screenScale = 3;

		// The coroutine pauses about a tenth of a second before the XMLs and the current locale
		// are read.
		yield return new WaitForSeconds(0.1f);

		// A missing key counts as 1, which leads to fillProductsArray(false).
		if (PlayerPrefs.GetInt("UserLookedAtLatestBookshelf", 1) == 1)
			fillProductsArray(false);
		else
			fillProductsArray(true);
	}

	public virtual void fillProductsArray(bool bookShelfItemUpdated)
	{

		// Read again on every call, so a refill after a locale change builds cover and strap names
		// in the new language.
		locale = Singleton<LocalisationManager>.Instance.CurrentLocale.LocaleString;
		string platform;
		// The platform string is used as an element name under StoreURL, URLScheme and Swrve
		// Production in each product node.
		if (androidPlatform == AndroidPlatforms.Amazon)
			platform = "Android.Amazon";
		else
			platform = "Android.GooglePlay";

		StreamReader textReader = null;
		FileInfo file = null;

		// The cached items.xml is used only when the loader reports a dynamic shelf and the file
		// exists; otherwise the Resources copy is parsed.
		file = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/items.xml");

		XMLNode itemsList;
		if (assetLoaderScript.isBookshelfDynamic && file != null && file.Exists)
		{
			textReader = file.OpenText();
			string content = string.Empty;
			string readOutput = textReader.ReadLine();
			// ReadLine strips line endings, so joining with "\n" hands the parser text with
			// normalised endings and a trailing newline.
			while (readOutput != null)
			{
				content += readOutput + "\n";
				readOutput = textReader.ReadLine();
			}


			itemsList = parser.Parse(content);
			textReader.Close();
		}
		else
		{
			TextAsset itemsListAsset = (TextAsset)Resources.Load("BookShelf/XMLs/items", typeof(TextAsset));
			itemsList = parser.Parse(itemsListAsset.text);
		}

		textReader = null;
		file = null;

		// products.xml makes the same cache-or-Resources choice on its own, so one list can come
		// from the cache and the other from Resources.
		file = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/products.xml");

		XMLNode productsList;
		if (assetLoaderScript.isBookshelfDynamic && file != null && file.Exists)
		{
			textReader = file.OpenText();
			string content = string.Empty;
			string readOutput = textReader.ReadLine();
			while (readOutput != null)
			{
				content += readOutput + "\n";
				readOutput = textReader.ReadLine();
			}

			productsList = parser.Parse(content);
			textReader.Close();
		}
		else
		{
			TextAsset productsListAsset = (TextAsset)Resources.Load("BookShelf/XMLs/products", typeof(TextAsset));
			productsList = parser.Parse(productsListAsset.text);
		}

		UnityScript.Lang.Array productsArray = new UnityScript.Lang.Array();
		Product newProduct = null;
		bool shouldPushToArray = false;

		// The parsed tree holds each element as an array of hashtables:
		// itemsList["Shelf"][0]["Item"] is the list of shelf items, and attributes sit under keys
		// starting with "@".
		if (itemsList["Shelf"] == null)
		{
			print("Invalid itemsList XML");
			return;
		}

		if (((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] == null)
		{
			print("Invalid itemsList XML");
			return;
		}

		int itemListLength = (((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array).length;
		
		// Precondition: products.xml has a Products element holding Product children, since this
		// path is read without a null check.
		int productListLength = (((productsList["Products"] as UnityScript.Lang.Array)[0] as Hashtable)["Product"] as UnityScript.Lang.Array).length;
		// Flattened once so findProductDetailsNode can search by @Name for every shelf item.
		XMLNode[] listedNodes = new XMLNode[productListLength];

		if (debugXMLs)
			print("--------Listing nodes!!!!!!!!!!!!!-------------");
		for (int productI = 0; productI < productListLength; productI++)
		{
			listedNodes[productI] = (((productsList["Products"] as UnityScript.Lang.Array)[0] as Hashtable)["Product"] as UnityScript.Lang.Array)[productI] as XMLNode;
			if (debugXMLs)
				print(productI + ". " + listedNodes[productI]["@Name"]);
		}
		if (debugXMLs)
			print("--------Listing nodes end!!!!!!!!!-------------");

		//Loops through each item on the shelf
		for (int itemI = 0; itemI < itemListLength; itemI++)
		{
			// Each item starts as acceptable; newProduct stays null unless a live store link is
			// found, which skips the rest of the body.
			shouldPushToArray = true;
			newProduct = null;
			string productName = (((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[itemI] as Hashtable)["@Product"] as string);

			// A shelf item whose @Product matches no product @Name gets null here and is dropped.
			XMLNode productNode = findProductDetailsNode(productName, listedNodes);
			if (debugXMLs)
				Debug.LogWarning(productName);
			if (productNode != null)
			{

				// A product is accepted only if StoreURL has an element for this platform whose
				// @IsLive is exactly "True"; "true" or a missing attribute leaves newProduct null.
				if (((productNode["StoreURL"] as UnityScript.Lang.Array)[0] as Hashtable)[platform] != null)
				{
					if (((((productNode["StoreURL"] as UnityScript.Lang.Array)[0] as Hashtable)[platform] as UnityScript.Lang.Array)[0] as Hashtable)["@IsLive"] as string == "True")
					{
						newProduct = new Product();
						newProduct.url = (((((productNode["StoreURL"] as UnityScript.Lang.Array)[0] as Hashtable)[platform] as UnityScript.Lang.Array)[0] as Hashtable)["@URL"] as string);
						// A live link with an empty @URL still creates newProduct but marks it not
						// to be pushed.
						if (newProduct.url == string.Empty)
						{
							shouldPushToArray = false;
							if (debugXMLs)
								Debug.LogError(productName + " doesn't have a good URL link!");
						}
						else if (platform == "iOS")
							newProduct.appleID = convertIOSLinkToAppleID(newProduct.url);
					}
					else if (debugXMLs)
					{
						Debug.LogError(productName + " is not set to 'Live'!");
					}
				}
				else if (debugXMLs)
				{
					Debug.LogError(productName + " doesn't have a " + platform + " link!");
				}
			}
			else if (debugXMLs)
				Debug.LogError(productName + " doesn't have a product node!");


			if (newProduct != null)
			{
				newProduct.name = productName;
				// @Type is the base of the cover image name and must be present, since ToLower is
				// called on it below.
				newProduct.panelType = (((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[itemI] as Hashtable)["@Type"] as string);

				string straptop_bookImageName = null;
				// Example: @Strap "new" with locale "fr" on a scale-2 screen gives "new_fr@2x";
				// without @Strap the name is empty.
				if ((((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[itemI] as Hashtable)["@Strap"] != null))
				{
					Debug.Log("Getting strap image name for: " + productName);
					straptop_bookImageName = (((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[itemI] as Hashtable)["@Strap"] as string);
					straptop_bookImageName += "_" + Singleton<LocalisationManager>.Instance.CurrentLocale.LocaleString;
					straptop_bookImageName = getScreenSizedName(straptop_bookImageName);
				}
				else
					straptop_bookImageName = string.Empty;

				newProduct.strapImageName = straptop_bookImageName;

				//Tries to load the coverImage for language the device is set at
				string bookImageName = newProduct.panelType.ToLower();

				bookImageName += "_" + Singleton<LocalisationManager>.Instance.CurrentLocale.LocaleString;

				bookImageName = getScreenSizedName(bookImageName);

				file = new FileInfo(Application.persistentDataPath + "/bscache/" + productName + "/" + bookImageName + ".jpg");
				if (file != null && file.Exists)
				{
					// LoadImage resizes the 4x4 placeholder to the decoded JPG; Clamp keeps edge
					// pixels from wrapping when the cover is drawn.
					newProduct.coverImage = new Texture2D(4, 4, TextureFormat.RGB24, false);
					newProduct.coverImage.wrapMode = TextureWrapMode.Clamp;
					newProduct.coverImage.LoadImage(System.IO.File.ReadAllBytes(Application.persistentDataPath + "/bscache/" + productName + "/" + bookImageName + ".jpg"));
				}
				else
				{
					newProduct.coverImage = (Texture2D)Resources.Load("BookShelf/Products/" + productName + "/" + bookImageName, typeof(Texture2D));
				}


				//If coverImage was not set to the device's language (image doesn't exist), it loads the English one
				if (newProduct.coverImage == null && locale != "en")
				{
					bookImageName = newProduct.panelType.ToLower();

					bookImageName += "_en";

					bookImageName = getScreenSizedName(bookImageName);

					file = new FileInfo(Application.persistentDataPath + "/bscache/" + productName + "/" + bookImageName + ".jpg");
					if (file != null && file.Exists)
					{
						newProduct.coverImage = new Texture2D(4, 4, TextureFormat.RGB24, false);
						newProduct.coverImage.wrapMode = TextureWrapMode.Clamp;
						newProduct.coverImage.LoadImage(System.IO.File.ReadAllBytes(Application.persistentDataPath + "/bscache/" + productName + "/" + bookImageName + ".jpg"));
					}
					else
					{
						newProduct.coverImage = (Texture2D)Resources.Load("BookShelf/Products/" + productName + "/" + bookImageName, typeof(Texture2D));
					}
				}

				//If still could not load proper coverImage, it loads the English, highest resolution one
				if (newProduct.coverImage == null)
				{
					bookImageName = newProduct.panelType.ToLower();

					bookImageName += "_en";
					bookImageName += "@2x";

					// This last fallback looks only in Resources, not in the cache, and always
					// uses the English "@2x" name whatever screenScale is.
					newProduct.coverImage = (Texture2D)Resources.Load("BookShelf/Products/" + productName + "/" + bookImageName, typeof(Texture2D));
				}
				//If still no coverImage, the product is left off the shelf
				if (newProduct.coverImage == null)
				{
					shouldPushToArray = false;

					if (debugXMLs)
						Debug.LogError(productName + " doesn't have a good image!");
				}
				if (shouldPushToArray)
				{
					string iconName = "icon";

					// The cached icon name carries the screen suffix, but the Resources fallback
					// is always icon@2x.
					iconName = getScreenSizedName(iconName);

					file = new FileInfo(Application.persistentDataPath + "/bscache/" + productName + "/" + iconName + ".jpg");
					if (file != null && file.Exists)
					{
						newProduct.iconImage = new Texture2D(4, 4, TextureFormat.RGB24, false);
						newProduct.iconImage.wrapMode = TextureWrapMode.Clamp;
						newProduct.iconImage.LoadImage(System.IO.File.ReadAllBytes(Application.persistentDataPath + "/bscache/" + productName + "/" + iconName + ".jpg"));
					}
					else
					{
						newProduct.iconImage = (Texture2D)Resources.Load("BookShelf/Products/" + productName + "/icon@2x", typeof(Texture2D));
					}
					// The URLScheme element itself must exist; a missing entry for the platform
					// only leaves urlScheme unset.
					if (((productNode["URLScheme"] as UnityScript.Lang.Array)[0] as Hashtable)[platform] != null)
						newProduct.urlScheme = (((((productNode["URLScheme"] as UnityScript.Lang.Array)[0] as Hashtable)[platform] as UnityScript.Lang.Array)[0] as Hashtable)["@Scheme"] as string);
					else if (debugXMLs)
						print(productName + " doesn't have a URL Scheme for " + platform);

					// Swrve settings are optional at every level; Staging reads its Default entry
					// whatever the platform, while Production is read per platform.
					if(productNode["Swrve"] != null)
					{
						if(((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] != null)
						{			
							if((((((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] as UnityScript.Lang.Array)[0] as Hashtable)["Default"]) != null)
							{
								string tempGameIDstring = ((((((((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] as UnityScript.Lang.Array)[0] as Hashtable)["Default"] as UnityScript.Lang.Array)[0] as Hashtable)["@GameID"]) as string);
								// A @GameID that is missing or not an integer becomes 0; the API
								// key is copied as given and may be null.
								if(!Int32.TryParse(tempGameIDstring, out newProduct.swerveStagingDefaultGameID))
									newProduct.swerveStagingDefaultGameID = 0;
								newProduct.swerveStagingDefaultAPIKey = ((((((((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] as UnityScript.Lang.Array)[0] as Hashtable)["Default"]  as UnityScript.Lang.Array)[0] as Hashtable)["@APIKey"]) as string);
							}
							else if(debugXMLs)
								print(newProduct.name + " doesn't have a Swerve Staging Default");
						}
						else if(debugXMLs)
							print(newProduct.name + " doesn't have a Swerve Staging");
							
							
						if(((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] != null)
						{			
							if((((((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] as UnityScript.Lang.Array)[0] as Hashtable)[platform]) != null)
							{
								string tempGameIDstring = ((((((((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] as UnityScript.Lang.Array)[0] as Hashtable)[platform] as UnityScript.Lang.Array)[0] as Hashtable)["@GameID"]) as string);
								// Same rule as Staging: an unparsable @GameID gives 0.
								if(!Int32.TryParse(tempGameIDstring, out newProduct.swerveProductionGameID))
									newProduct.swerveProductionGameID = 0;
								newProduct.swerveProductionAPIKey = ((((((((productNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] as UnityScript.Lang.Array)[0] as Hashtable)[platform]  as UnityScript.Lang.Array)[0] as Hashtable)["@APIKey"]) as string);
							}
							else if(debugXMLs)
								print(newProduct.name + " doesn't have a Swerve Production for " + platform);
						}
						else if(debugXMLs)
							print(newProduct.name + " doesn't have a Swerve Production");
					}
				}
				if (debugXMLs)
					Debug.LogWarning("Trying to push " + productName + "...");
				// Dropped items leave no gap, so positions in products differ from positions in
				// items.xml once any item is skipped.
				if (shouldPushToArray)
				{
					productsArray.Push(newProduct);
					if (debugXMLs)
						Debug.LogWarning("Pushing " + productName + "!!!");
				}
			}

		}

		// Replaces products with the accepted entries in shelf order.
		products = productsArray.ToBuiltin(typeof(Product)) as Product[];
	}


	//Returns the XMLNode that has the @Name with the value of productName within an array of a particular node's children (<Products>'s its Product children)
	public virtual XMLNode findProductDetailsNode(string productName, XMLNode[] productNodes)
	{
		// Linear search that returns the first match, so a duplicate @Name resolves to the earlier
		// product; null, with a log line, when nothing matches.
		for (int i = 0; i < productNodes.Length; i++)
		{
			if (productNodes[i]["@Name"] as string == productName)
			{
				return productNodes[i];
			}
		}
		print("Returning null");
		return null;
	}

	//Appends the appropriate postfix to a string based on the device's screen size
	public virtual string getScreenSizedName(string str)
	{
		// Scale 3 maps to "@4x", not "@3x": "icon" becomes "icon@4x" at scale 3 and stays "icon"
		// at scale 1.
		switch (screenScale)
		{
			case 2:
				str += "@2x";
				break;

			case 3:
				str += "@4x";
				break;

			default:
				str += "";
				break;
		}

		return str;
	}

	/// <summary>
	/// Reads the digits after the first "app/id", so ".../app/id123456?l=en" gives 123456; without
	/// that marker the scan starts at index 0, and an empty digit run gives 0.
	/// </summary>
	public virtual int convertIOSLinkToAppleID(string iOSLink)
	{
		int startNumberIndex = 0;
		//Finds the index where the AppleID appears in the string
		for (int i = 0; i < iOSLink.Length - 6; i++)
		{
			string letterCheck = "";
			letterCheck += iOSLink[i];
			letterCheck += iOSLink[i + 1];
			letterCheck += iOSLink[i + 2];
			letterCheck += iOSLink[i + 3];
			letterCheck += iOSLink[i + 4];
			letterCheck += iOSLink[i + 5];
			if (letterCheck == "app/id")
			{
				startNumberIndex = i + 6;
				// Pushing i past the end stops the search at the first match.
				i = iOSLink.Length;
			}
		}
		string IDString = "";
		for (int i = startNumberIndex; i < iOSLink.Length; i++)
		{
			// Collection stops at the first character that isNumber rejects.
			if (isNumber(iOSLink[i]))
				IDString += iOSLink[i];
			else i = iOSLink.Length;
		}
		print(IDString);

		int ID = 0;
		// A digit run too long for Int32 also fails TryParse and gives 0.
		if (!Int32.TryParse(IDString, out ID))
			ID = 0;

		return ID;
	}

}
