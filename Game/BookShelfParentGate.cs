/*
 * Shows a parents-only gate for one product. Start builds a masked icon material and sets the
 * localised heading, and instructionRolled updates the swipe prompt. gatePassed opens the store
 * URL, or shows a no-internet panel offline, then destroys the gate. The icon material copy
 * belongs to the gate and is released in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BookShelfParentGate : MonoBehaviour
{
	public Product product;

	public Text parentsOnly;
	
	public Text instructions;
	
	public RawImage icon;

	public Material iconMaterial;

	public GameObject noInternetPrefab;

	// This gate's own copy of iconMaterial, destroyed with the gate.
	Material iconMaterialCopy;
	
	public virtual void Start()
	{		
		string iconMaskName = "icon_mask";

		// Uses the same height thresholds as BookShelfContent's screenScale, so the mask suffix
		// matches the icon's: above 1000 gives "@4x", above 400 "@2x".
		if(Screen.height > 1000)
			iconMaskName += "@4x";
		else if(Screen.height > 400)
			iconMaskName += "@2x";

		Texture2D iconMask = (Texture2D)Resources.Load("BookShelf/BookShelfAssets/" + iconMaskName, typeof(Texture2D));

		// Without a mask or an icon, the icon's parent object is removed instead.
		if(iconMask != null && product.iconImage != null)
		{
			// Instantiating gives this gate its own material, so setting textures leaves the
			// shared iconMaterial unchanged.
			Material newMaterial = Instantiate(iconMaterial);
			newMaterial.mainTexture = product.iconImage;
			newMaterial.SetTexture("_Mask", iconMask);

			icon.material = newMaterial;
			iconMaterialCopy = newMaterial;
		}
		else
			Destroy(icon.gameObject.transform.parent.gameObject);
		
		parentsOnly.text = Singleton<LocalisationManager>.Instance.GetText("ParentsOnly");
	}

	public virtual void instructionRolled(GateInstructionType instructionType)
	{

		switch (instructionType)
		{
			case GateInstructionType.Left:
				instructions.text = Singleton<LocalisationManager>.Instance.GetText("GateSwipeLeft");
				break;

			case GateInstructionType.Down:
				instructions.text = Singleton<LocalisationManager>.Instance.GetText("GateSwipeDown");
				break;

			case GateInstructionType.Right:
				instructions.text = Singleton<LocalisationManager>.Instance.GetText("GateSwipeRight");
				break;

			default:
				instructions.text = Singleton<LocalisationManager>.Instance.GetText("GateSwipeUp");
				break;
		}
	}

	public virtual void gatePassed()
	{	
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			displayNoConnectionDialogue();
		}
		else
		{
			sendGatePassedEvent();

			Application.OpenURL(product.url);
		}

		Destroy(gameObject);
	}
	
	public virtual void sendGatePassedEvent()
	{

	}
	
	public virtual void displayNoConnectionDialogue()
	{
		GameObject newPanel = Instantiate(noInternetPrefab);
		
		newPanel.transform.SetParent(transform.parent, false);
		newPanel.transform.localScale = Vector3.one;
		
		Destroy(gameObject);
	}

	public virtual void OnDestroy()
	{
		if(iconMaterialCopy != null)
			Destroy(iconMaterialCopy);
	}
}
