/*
 * Shows a localized no-internet panel that scales in with a back-out overshoot. When messWithInput
 * is set, Start pauses time and disables camera input, and OnDestroy restores both; fadeTapped
 * triggers that destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[System.SerializableAttribute]
public class NoInternet : MonoBehaviour {
	
	public Transform panel;
	public Text noInternetMessageText;
	public  bool messWithInput;
	
	public virtual void  Start (){
		
			if (messWithInput){
					Camera.main.SendMessage("enableInput", false);
					Time.timeScale = 0;
			}
			
			noInternetMessageText.text = Singleton<LocalisationManager>.Instance.GetText("NoInternet");
			StartCoroutine(animateIn());
	}
	
	public virtual void  OnDestroy (){
			if (messWithInput){
					Time.timeScale = 1;	
					Camera.main.SendMessage("enableInput", true);
			}
	}
	public virtual IEnumerator  animateIn (){
			
		var time = 0.0f;
		// Real time is used because Start may have set Time.timeScale to zero.
		var initTime = Time.realtimeSinceStartup;
		
		var startScale = Vector3.one *0.75f;
		var changeInScale = Vector3.one - startScale;
		var duration = 0.3f;
		while (time < duration){
				panel.localScale = BackOut(time, startScale, changeInScale, duration, 1.70158f);
			 	time = (Time.realtimeSinceStartup - initTime);
			 	yield return null;
		}
		
		panel.localScale = Vector3.one;
		
	}
	
	public virtual void  fadeTapped (){
			Destroy(gameObject);
	}
	
	//back-out easing
	public virtual Vector3  BackOut ( float t ,  Vector3 b ,  Vector3 c ,  float d , float overshoot){
		// Maps t onto -1..0. At t=0 the result is b (0.75 scale), at t=d it is b+c (1), and it
		// overshoots past 1 in between.
		t = t/d -1;
		return c * (t*t*((overshoot+1)*t + overshoot) + 1) + b;	
	}
}
