using UnityEngine;

public class Eenemy10 : TdEnemy {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
