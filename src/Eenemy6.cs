using UnityEngine;

public class Eenemy6 : TdEnemy {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
