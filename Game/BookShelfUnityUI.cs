using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slides a shelf of product items up from the bottom of the canvas, sizing items and art to the
/// screen height, and opens a parent gate when an item is tapped.
/// </summary>
[System.Serializable]
public class BookShelfUnityUI : MonoBehaviour {
		public GameObject bookShelfItemPrefab;
		private float screenScale = 0.5f;
		private Transform canvas;
		private CanvasScaler canvasScaler;
		public Transform contentPanel;
		public RectTransform bookShelfPanel;
		public Material alphaMaskMaterial;
		public GameObject parentGatePrefab;
		public ScrollRect scrollRect;
		public Image leftEdgeShadow;
		public Image rightEdgeShadow;
		[System.NonSerializedAttribute]
		public static float lastScrollPosition;
		private List<GameObject> shelfItems;
		// The HorizontalLayoutGroup's unscaled spacing and padding, kept at the first layOut.
		private bool layoutDefaultsKept = false;
		private float defaultSpacing;
		private int defaultPaddingLeft;
		private int defaultPaddingRight;

		/// <summary>
		/// The parent Canvas and CanvasScaler are looked up here, before layOut needs the scaler's
		/// reference resolution and displayParentGate needs the canvas.
		/// </summary>
		public virtual void  OnEnable (){
				//get the canvas: assuming one of our parents is the canvas (we do assume this)
				canvas = ((Canvas)GetComponentInParent(typeof(Canvas))).transform;
				//get the canvasScaler: assuming one of our parents is the canvasScaler (we do assume this)
				canvasScaler = ((CanvasScaler)GetComponentInParent(typeof(CanvasScaler)));
				
				// Rebuilds every item each time the shelf is enabled, so product changes since the
				// last showing are picked up.
				layOut();
				//brings this to front the hierarchy (being rendered last)
				transform.SetAsLastSibling();
				// Starts after layOut so that animateIn reads the new panel height as its
				// off-screen start.
				StartCoroutine(animateIn());
		}

		/// <summary>
		/// Edge shadows fade with distance from each end. The factor of 10 makes a shadow fully
		/// opaque once the view is 10% away from that edge; at position 0.05 the left shadow has
		/// alpha 0.5.
		/// </summary>
		public virtual void  Update (){
				var leftColor = leftEdgeShadow.color;
				leftColor.a = scrollRect.horizontalNormalizedPosition*10;
				leftEdgeShadow.color = leftColor;
				var rightColor = rightEdgeShadow.color;
				rightColor.a = ((1-scrollRect.horizontalNormalizedPosition))*10;
				rightEdgeShadow.color = rightColor;
		}

		public virtual void  OnDisable (){
				// Saved here because the ScrollRect's position is lost once the items are
				// destroyed and rebuilt.
				lastScrollPosition = scrollRect.horizontalNormalizedPosition;
				BookShelfStateManager.SetVisible(false);
		}

		public virtual void  layOut (){
				BookShelfStateManager.SetVisible(true);
				Debug.Log("Bookshelf LayOut()");
				//Do some deletion here.
				var i = 0;
				// Items from an earlier showing are destroyed; on the first call the list is
				// created instead.
				if (shelfItems != null){
					for (i=0; i<shelfItems.Count; i++){
						Destroy(shelfItems[i]);
					}
					shelfItems.Clear();
				}else{
					shelfItems = new List<GameObject>();
				}
				
				//Define our screen scale here
				screenScale = 0.5f;
				// Picks the art tier: 0.5 up to 400px tall, 1 above 400px (@2x assets), 2 above
				// 1000px (@4x assets).
				if (Screen.height > 400.0){
					screenScale = 1;
				}
				if (Screen.height > 1000.0){
					screenScale = 2;
				}
				
				// Converts pixel art into canvas units. With a reference height of 768 and a
				// 1536px screen, screenScale is 2, so scale = 768/1536*2 = 1.0.
				var scale = (canvasScaler.referenceResolution.y/Screen.height)*screenScale;
				
				var shelfItemBookSize = new Vector2(160,180) * scale;
				var shelfItemRackSize = new Vector2(328,180) * scale;
				
				Sprite shelfSprite=null;
				Texture2D bookMask=null;
				Texture2D brickMask=null;
				Texture2D tickTexture=null;
				
				//scale up the default HorizontalLayoutGroup values
				var horizontalLayoutGroup = ((HorizontalLayoutGroup)contentPanel.gameObject.GetComponent(typeof(HorizontalLayoutGroup)));
				if (!layoutDefaultsKept){
					layoutDefaultsKept = true;
					defaultSpacing = horizontalLayoutGroup.spacing;
					defaultPaddingLeft = horizontalLayoutGroup.padding.left;
					defaultPaddingRight = horizontalLayoutGroup.padding.right;
				}
				horizontalLayoutGroup.spacing = defaultSpacing * scale;
				horizontalLayoutGroup.padding.left = (int)(defaultPaddingLeft * scale);
				horizontalLayoutGroup.padding.right = (int)(defaultPaddingRight * scale);
				
				//set the bookshelfPanel as the reference resolution height
				bookShelfPanel.anchoredPosition = Vector2.zero;
				var panelSize = bookShelfPanel.sizeDelta;
				panelSize.y = 256.0f*scale;
				// The width is left at zero for the layout to manage; only the height is set, to
				// 256 art pixels.
				panelSize.x = 0.0f;
				bookShelfPanel.sizeDelta = panelSize;
				
				if (screenScale == 1){
					shelfSprite = Resources.Load("BookShelf/BookShelfAssets/shelfSprite@2x", typeof(Sprite)) as Sprite;
					bookMask = Resources.Load("BookShelf/BookShelfAssets/bookmask@2x", typeof(Texture2D)) as Texture2D;
					brickMask = Resources.Load("BookShelf/BookShelfAssets/brickmask@2x", typeof(Texture2D)) as Texture2D;
					tickTexture = Resources.Load("BookShelf/BookShelfAssets/tick@2x", typeof(Texture2D)) as Texture2D;
				}else if (screenScale == 2){
					shelfSprite = Resources.Load("BookShelf/BookShelfAssets/shelfSprite@4x", typeof(Sprite)) as Sprite;
					bookMask = Resources.Load("BookShelf/BookShelfAssets/bookmask@4x", typeof(Texture2D)) as Texture2D;
					brickMask = Resources.Load("BookShelf/BookShelfAssets/brickmask@4x", typeof(Texture2D)) as Texture2D;
					tickTexture = Resources.Load("BookShelf/BookShelfAssets/tick@4x", typeof(Texture2D)) as Texture2D;
				}else{
					shelfSprite = Resources.Load("BookShelf/BookShelfAssets/shelfSprite", typeof(Sprite)) as Sprite;
					bookMask = Resources.Load("BookShelf/BookShelfAssets/bookmask", typeof(Texture2D)) as Texture2D;
					brickMask = Resources.Load("BookShelf/BookShelfAssets/brickmask", typeof(Texture2D)) as Texture2D;
					tickTexture = Resources.Load("BookShelf/BookShelfAssets/tick", typeof(Texture2D)) as Texture2D;
				}
				
				var image = (Image)bookShelfPanel.GetComponent(typeof(Image));
				image.sprite = shelfSprite;
				
				for (i = 0; i < BookShelfContent.Instance.products.Length; i++) {
					
					var bookShelfItem = Instantiate(bookShelfItemPrefab);
					bookShelfItem.transform.SetParent(contentPanel, false);
					bookShelfItem.transform.localScale = Vector3.one;
					shelfItems.Add(bookShelfItem);
					
					var layoutElement = ((LayoutElement)bookShelfItem.GetComponent(typeof(LayoutElement)));
					
					// Each item gets its own material copy, so setting its cover and mask does not
					// change the other items.
					var material = Instantiate(alphaMaskMaterial);
					
					// Any panelType other than "Book" gets the wider rack size and the brick mask.
					if (BookShelfContent.Instance.products[i].panelType ==  "Book"){
						layoutElement.minWidth = shelfItemBookSize.x;
						layoutElement.minHeight = shelfItemBookSize.y;
						material.SetTexture("_Mask", bookMask);
					}else{
						layoutElement.minWidth = shelfItemRackSize.x;
						layoutElement.minHeight = shelfItemRackSize.y;
						material.SetTexture("_Mask", brickMask);
					}
					
					material.mainTexture = BookShelfContent.Instance.products[i].coverImage;
					
					var item = ((BookShelfItem)bookShelfItem.GetComponent(typeof(BookShelfItem)));
					
					item.productIndex =  i;
					item.bookShelf = this.gameObject;
					
					//set the shaders
					var mainPicture = ((RawImage)item.mainPicture.GetComponent(typeof(RawImage)));
					mainPicture.material = material;
					var tick = ((RawImage)item.tick.GetComponent(typeof(RawImage)));
					var strap = ((RawImage)item.strap.GetComponent(typeof(RawImage)));
					
					// An installed product shows a tick and never a strap, even when it has a
					// strap image name.
					if (BookShelfContent.Instance.products[i].isInstalledOnDevice == true){
						
						//change the tick picture
						tick.texture = tickTexture;
						
						var tickRect = ((RectTransform)item.tick.GetComponent(typeof(RectTransform)));
						
						tickRect.anchoredPosition *= scale;
						tickRect.sizeDelta *= scale;
					}else if (BookShelfContent.Instance.products[i].strapImageName != string.Empty){
						//change the strap picture
						//We don't need to switch on screenScale type as strap images are diff for all devices (but they do need a different sprite name)
						
						strap.texture = Resources.Load("BookShelf/BookShelfAssets/"+BookShelfContent.Instance.products[i].strapImageName, typeof(Texture2D)) as Texture2D;
						//adjust the scale of the strap to fit with the big screens
						var strapRect = ((RectTransform)item.strap.GetComponent(typeof(RectTransform)));
						strapRect.anchoredPosition *= scale;
						strapRect.sizeDelta *= scale;
					}
					
					//remove elements if they are set to null
					if (tick.texture == null){
						Destroy(item.tick);
					}
					if (strap.texture == null){
						Destroy(item.strap);
					}
				}
				// Set after the items exist, so the position refers to the full content width.
				scrollRect.horizontalNormalizedPosition = lastScrollPosition;
		}
		
		public virtual void  bookShelfItemClicked (int productIndex){
				
				//currently no product payment
				print("Clicked: "+BookShelfContent.Instance.products[productIndex].name);
				displayParentGate(productIndex);
				
				// Track Bookshelf Item Clicked in Localytics
				GameObject localyticsManager = GameObject.Find("LocalyticsManager");
				// Analytics are optional. The tap is reported only if both the manager object and
				// its handler component are present; otherwise it is silently skipped.
				if( localyticsManager != null )
				{
				
					Component cmp = localyticsManager.GetComponent("LocalyticsJSHandler");
					if( cmp != null )
					{
						cmp.SendMessage("TagEventBookshelfItemClicked", BookShelfContent.Instance.products[productIndex].name);
					}
				
				}
		}
		
		//instantiation and parenting of the parent gate
		public virtual void  displayParentGate (int productIndex){
				var gate = Instantiate(parentGatePrefab);
				// Parented to the canvas rather than the shelf, so the gate draws above the shelf
				// and outside its scroll area.
				gate.transform.SetParent( canvas , false );
				gate.transform.localScale = Vector3.one;
				//sending the reference to the product to the parent gate, so that it can send it to buyProduct if need to buy
				var parentGate = ((BookShelfParentGate)gate.GetComponent(typeof(BookShelfParentGate)));
				parentGate.product = BookShelfContent.Instance.products[productIndex];
		}
		
		//slide the bookshelf panel up into view
		public virtual IEnumerator  animateIn (){
				var startValue = -bookShelfPanel.sizeDelta.y;
				var time = 0.0f;
				// Uses real time, so the slide still plays when Time.timeScale is 0.
				var initTime = Time.realtimeSinceStartup;
				var duration = 0.5f;
				var t = 0.0f;
				while (time < duration){
						t = time/duration;
						var position = bookShelfPanel.anchoredPosition;
						// Ease-out quad. -t*(t-2) goes from 0 to 1; at t=0.5 the panel is 75% of
						// the way up.
						position.y = Mathf.Lerp(startValue, 0, -t*(t-2));
						bookShelfPanel.anchoredPosition = position;
						time = (Time.realtimeSinceStartup - initTime);
						yield return null;
				}
				// The loop can end short of t=1, so the panel is snapped to its resting position.
				var endPosition = bookShelfPanel.anchoredPosition;
				endPosition.y = 0;
				bookShelfPanel.anchoredPosition = endPosition;
		}
}
