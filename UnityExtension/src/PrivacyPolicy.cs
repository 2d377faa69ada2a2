/*
 * Shows the GDPR notice until it is accepted; accepting stores ShowedGDPR = 1, which lets Player's
 * startup coroutine continue.
 */
using UnityEngine;

public class PrivacyPolicy : MonoBehaviour {

	// Use this for initialization
	public void Awake () {
	    if (PlayerPrefs.GetInt("ShowedGDPR", 0) == 1)
	    {
	        gameObject.SetActive(false);
	    }
	}


    public void RedAndAccepted()
    {
        gameObject.SetActive(false);
        PlayerPrefs.SetInt("ShowedGDPR",1);
        PlayerPrefs.Save();
    }
}
