using UnityEngine;

public class Eenemy7 : TdEnemy {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
