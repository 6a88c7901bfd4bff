/*
 * Keeps one persistent loader that downloads a bookshelf item list, a products XML and per-product
 * cover and icon images into a disk cache, then asks its GameObject to rebuild the product list
 * when anything changed. Start builds the store-specific list URL, prefetches it, marks fetching
 * as available and launches fetchAssets; OnApplicationPause launches fetchAssets again on resume.
 * Every cache fetch is awaited with a timeout, and a run counter makes an older run stop once a
 * newer run starts. Image names get a resolution suffix chosen from screenScale, which Start sets.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;

[Serializable]
public class BookShelfAssetsLoader : MonoBehaviour
{
	/// <summary>
	/// Picks the store folder in the list URL built in Start: Amazon, or GooglePlay for any other
	/// value.
	/// </summary>
	public AndroidPlatforms androidPlatform; 
	public string bundleIdentifier;
    public string allProductsUrl = "https://bookshelf-cdn.example/products";
	private XMLParser parser = new XMLParser(); 
	/// <summary>
	/// Set once in Start from the screen height and read only by getScreenSizedName.
	/// </summary>
	int screenScale = 1; 
	private string itemsXmlUrl; 
	/// <summary>
	/// True while a fetchAssets run is active; OnApplicationPause will not start another run while
	/// it is set.
	/// </summary>
	private bool fetching = false; 
	private bool fetchingAvailable = false;
	[NonSerialized]
	public static BookShelfAssetsLoader Instance;	
	public bool isBookshelfDynamic = true;
	/// <summary>
	/// Each fetchAssets run increments this and keeps its own copy, so a run that sees a different
	/// value at a wait check knows it has been superseded.
	/// </summary>
	private int fetchAssetsID = 0;

	public virtual void Awake(  ) 
	{
		// A second loader destroys its own GameObject, so only the first instance survives scene
		// loads. LocalisationManager is initialized here, before any cover name reads the current
		// locale.
		if( Instance != null ) 
		{
			UnityEngine.Object.Destroy( gameObject );
		}
		else
		{
			Instance = this;
			UnityEngine.Object.DontDestroyOnLoad( gameObject );	
			Singleton<LocalisationManager>.Instance.Initialize();
		}
	}

	public virtual IEnumerator Start(  ) 
	{
		// Example: a height of 1080 gives 3, 768 gives 2, and exactly 400 gives 1 because the test
		// is strictly greater.
		screenScale = Screen.height > 1000 ? 3 : Screen.height > 400 ? 2 : 1;
		if( androidPlatform == AndroidPlatforms.Amazon )
			itemsXmlUrl = allProductsUrl + "/items/" + bundleIdentifier + "/" + "Android.Amazon" + "/" + "items_PARALEL.xml";
		else
			itemsXmlUrl = allProductsUrl + "/items/" + bundleIdentifier + "/" + "Android.GooglePlay" + "/" + "items_PARALEL.xml";

		// When the shelf is static, fetchingAvailable stays false, so resuming never starts a
		// fetch either.
		if( isBookshelfDynamic == false )
			yield break;
		
		HTTP.Request request = new HTTP.Request( "get", itemsXmlUrl );
		var allProductsLoadOp = HTTP.DiskCache.Instance.Fetch( request, "XMLs", "items_PARALEL.xml" );
		yield return allProductsLoadOp;
		fetchingAvailable = true;
		StartCoroutine( fetchAssets() );
	}

	public virtual IEnumerator fetchAssets(  ) 
	{
		if( isBookshelfDynamic == false )
			yield break;

		// Example: run A holds 1, a resume starts run B holding 2, and A's wait loop then ends and
		// it exits at the check after the loop.
		fetchAssetsID++; 
		int internalID = fetchAssetsID;
			
		Debug.Log("fetchAssets()");
		fetching = true; 
		bool bookShelfItemUpdated = false;
		
		// Offline, the run ends before any request and clears fetching.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			fetching = false;
			yield break;
		}
		
		string fileName = null;
		HTTP.Request request = null;
		HTTP.DiskCacheOperation cacheOperation = null;
		XMLNode itemsNode = null;
		float time = 0;
		StreamReader streamReader = null;
		FileInfo theSourceFile = null;
		string xmlText = null;
		string txt = null;
		string productName = null;
		string panelType = null;
		bool itemsXmlUpdated = false;
		
		MonoBehaviour.print("Fetching XML Files...");

		fileName = "items_PARALEL.xml";
		request = new HTTP.Request( "get", itemsXmlUrl );
		cacheOperation = HTTP.DiskCache.Instance.Fetch(request,"XMLs",fileName);
		
		bool noResponse = false;
		
		time = Time.time;
		// Waits at most 5 seconds of game time; after a timeout the run carries on with whatever
		// file is already cached.
		while (cacheOperation.isDone != true && ((Time.time - time) < 5) && internalID == fetchAssetsID) 
		{
			yield return null;
		}
		
		if(internalID != fetchAssetsID) yield break;
		
		// A null response or a status of 400 or above counts as a failure. It is only logged, and
		// the cached or bundled list is still parsed below.
		if(cacheOperation.request.response == null) noResponse = true;
		if(!noResponse && cacheOperation.request.response.status >= 400) noResponse = true;
		
		if(noResponse) 
			Debug.LogError("!!!!!Invalid url: " + itemsXmlUrl + "!!!!!!!!!!!!");
		
		// Only a successful download that was not served from cache marks the list as new, which
		// later lets items.xml be replaced.
		if(!noResponse && !cacheOperation.fromCache) 
		{
			bookShelfItemUpdated = true;
			itemsXmlUpdated = true;
		}
		
		// Rebuilds the cached list line by line with '\n' endings. If no cached file exists, the
		// copy bundled under Resources is parsed instead.
		theSourceFile = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/" + fileName);
		if( null != theSourceFile && theSourceFile.Exists )
		{
			streamReader = theSourceFile.OpenText();

			xmlText = string.Empty;
			txt = streamReader.ReadLine();
			while (txt != null) 
			{
				xmlText = xmlText + txt + "\n";
				txt = streamReader.ReadLine();
			}
			
			itemsNode = parser.Parse(xmlText);	
			streamReader.Close();
		}
		else
		{
			MonoBehaviour.print("Using fallback version of items.xml");
			TextAsset fallBackItemsXml = (TextAsset)Resources.Load("BookShelf/XMLs/items",typeof(TextAsset));
			itemsNode = parser.Parse(fallBackItemsXml.text);
		}
		
		// products.xml is only cached here; its content is never parsed, and it matters only for
		// whether it changed.
		fileName = "products.xml";
		request = new HTTP.Request( "get", allProductsUrl + "/" + fileName );
		cacheOperation = HTTP.DiskCache.Instance.Fetch(request,"XMLs",fileName);
		
		noResponse = false;
		time = Time.time;
		while (cacheOperation.isDone != true && ((Time.time - time) < 5) && internalID == fetchAssetsID) 
		{
			yield return null;
		}
		
		if(internalID != fetchAssetsID) yield break;
		
		if(cacheOperation.request.response == null) noResponse = true;
		if(!noResponse && cacheOperation.request.response.status >= 400) noResponse = true;
		
		if(noResponse) 
			MonoBehaviour.print("!!!!!Invalid url: " + allProductsUrl + "/" + fileName + "!!!!!!!!!!!!");
		else if(!cacheOperation.fromCache) 
			bookShelfItemUpdated = true;
		
		MonoBehaviour.print("Fetching XML Files Finished!");
		
		// Expects a Shelf array whose first entry holds an Item array, with @Product and @Type on
		// each item. If either part is missing, the run ends without asking for a refresh.
		if(itemsNode[ "Shelf" ] == null)
		{
			MonoBehaviour.print("Invalid itemsList XML"); 
			fetching = false;
			yield break;
		}
		
		if( ((itemsNode[ "Shelf" ] as UnityScript.Lang.Array)[0] as Hashtable)[ "Item" ] == null)
		{
			MonoBehaviour.print("Invalid itemsList XML"); 
			fetching = false;
			yield break;
		}
		
		int productListLength = (((itemsNode[ "Shelf" ] as UnityScript.Lang.Array)[0] as Hashtable)[ "Item" ] as UnityScript.Lang.Array).length;
		
		for(int i=0; i<productListLength; i++)
		{
			productName = ((((itemsNode[ "Shelf" ] as UnityScript.Lang.Array)[0] as Hashtable)[ "Item" ] as UnityScript.Lang.Array)[i] as Hashtable)["@Product"] as string;
			
			panelType = ((((itemsNode[ "Shelf" ] as UnityScript.Lang.Array)[0] as Hashtable)[ "Item" ] as UnityScript.Lang.Array)[i] as Hashtable)["@Type"] as string;
			
			string coverImageName = panelType.ToLower();
			coverImageName = coverImageName + "_" + Singleton<LocalisationManager>.Instance.CurrentLocale.LocaleString;
			coverImageName = getScreenSizedName(coverImageName);

			request = new HTTP.Request( "get", allProductsUrl + "/" + productName + "/" + coverImageName + ".jpg" );
			cacheOperation =  HTTP.DiskCache.Instance.Fetch(request, productName, coverImageName + ".jpg");
			
			noResponse = false;
			time = Time.time;
			while (cacheOperation.isDone != true && ((Time.time - time) < 10) && internalID == fetchAssetsID) 
			{
				yield return null;
			}
			
			if(internalID != fetchAssetsID) yield break;
			
			if(!cacheOperation.fromCache) 
				bookShelfItemUpdated = true;
			
			if(cacheOperation.request.response == null) noResponse = true;
			if(!noResponse && cacheOperation.request.response.status >= 400) noResponse = true;
			
			if(noResponse) 
			{				
				coverImageName = panelType.ToLower();
				coverImageName = coverImageName + "_en";
				coverImageName = getScreenSizedName(coverImageName);
				
				request = new HTTP.Request( "get", allProductsUrl + "/" + productName + "/" + coverImageName + ".jpg" );
				cacheOperation = HTTP.DiskCache.Instance.Fetch(request, productName, coverImageName + ".jpg");
				
				time = Time.time;
				while (cacheOperation.isDone != true && ((Time.time - time) < 10) && internalID == fetchAssetsID) 
				{
					yield return null;
				}
				
				if(internalID != fetchAssetsID) yield break;
				
				if(!cacheOperation.fromCache) 
					bookShelfItemUpdated = true;
			}
		}
		
		// Make 'items.xml' file equal to 'items_PARALEL.xml'
		theSourceFile = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/items.xml");
		// Also forces the copy when items.xml does not exist yet. Because this follows the cover
		// downloads, items.xml takes the new list only after its covers have been tried.
		if( null == theSourceFile || false == theSourceFile.Exists )
			itemsXmlUpdated = true;

		if( itemsXmlUpdated )
		{
			theSourceFile = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/items_PARALEL.xml");
			if( null != theSourceFile && theSourceFile.Exists )
			{
				File.Copy( Application.persistentDataPath + "/bscache/XMLs/items_PARALEL.xml", Application.persistentDataPath + "/bscache/XMLs/items.xml", true );
				bookShelfItemUpdated = true;
			}
		}
		
		for(int i=0; i<productListLength; i++)
		{
			productName = ((((itemsNode[ "Shelf" ] as UnityScript.Lang.Array)[0] as Hashtable)[ "Item" ] as UnityScript.Lang.Array)[i] as Hashtable)["@Product"] as string;
			
			string iconName = "icon";
			iconName = getScreenSizedName(iconName);
			
			request = new HTTP.Request( "get", allProductsUrl + "/" + productName + "/" + iconName + ".jpg" );
			cacheOperation = HTTP.DiskCache.Instance.Fetch(request, productName, iconName + ".jpg");
			
			time = Time.time;
			while (cacheOperation.isDone != true && ((Time.time - time) < 10) && internalID == fetchAssetsID) 
			{
				yield return null;
			}
			
			if(internalID != fetchAssetsID) yield break;

			if(!cacheOperation.fromCache) 
				bookShelfItemUpdated = true;
		}
		
		// A refresh is also requested when BookShelfContent's locale differs from the current one,
		// even if nothing was downloaded. SendMessage calls fillProductsArray(true) on this
		// GameObject's components.
		if(bookShelfItemUpdated || BookShelfContent.Instance.locale != Singleton<LocalisationManager>.Instance.CurrentLocale.LocaleString) 
		{
			Debug.Log("bookShelfItemUpdated: " + bookShelfItemUpdated);
			gameObject.SendMessage("fillProductsArray", true);
		}
		
		Debug.Log("Finished fetching");
		fetching = false;
	}
	
	public virtual void OnApplicationPause( bool pauseStatus  ) 
	{
		// Refreshes on resume only when enabled and no run is in progress; fetchingAvailable is
		// set once Start's first list fetch is done.
		if( (pauseStatus == false) && (fetchingAvailable == true) && (fetching == false) )
			StartCoroutine( fetchAssets() );
	}
	
	public virtual string getScreenSizedName( string str  ) 
	{
		switch(screenScale)
		{
			case 2:
			str += "@2x"; 
			break;
			
			case 3:
			str += "@4x"; 
			break;
			
			default:
			str += string.Empty; 
			break;
		}
		return str;
    }
}
