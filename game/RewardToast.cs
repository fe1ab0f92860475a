/*
 * Hides its own game object one second after each time it is enabled, by scheduling CloseToast
 * with Invoke.
 */
using UnityEngine;

public class RewardToast : MonoBehaviour {
    public UISprite sprIcon;
    public UILabel lblText;

    float fScale;

    // Use this for initialization
    void Start () {
	
	}
    
    void OnEnable () {
        fScale = 0f;

        Invoke("CloseToast", 1f);
    }

    void Update () {
    }

    void CloseToast() {
        gameObject.SetActive(false);
    }
}
