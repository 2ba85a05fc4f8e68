/*
 * A component with no behaviour; Start and Update are empty.
 */
using UnityEngine;

public class SuperHighiap : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
