using UnityEngine;

public class MainPlayer : MonoBehaviour {
    [SerializeField]
    public string title;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
