/*
 * An empty component: its Start and Update have no body.
 */
using UnityEngine;

public class LowCampaign : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
