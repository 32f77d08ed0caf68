using UnityEngine;

public class PlaceBound : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    /// <summary>
    /// PlaceBounds is true while the player overlaps this trigger.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            GameController.instance.PlaceBounds = true;
        }
    }

    /// <summary>
    /// Leaving the trigger disables the placement offset in PlaceObj.
    /// </summary>
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            GameController.instance.PlaceBounds = false;
        }
    }
}
