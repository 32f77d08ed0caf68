using UnityEngine;

public class PlaceObj : MonoBehaviour {

    public GameObject BlockTrap;
    public GameObject Turret;

    public bool CanPlace = true;

    private float xAxis, yAxis;
    private Vector3 offset;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Set Offset
        offset = Vector3.zero;

        // Get Move Direction If Any Player Direction
        xAxis = Input.GetAxis("Horizontal");
        yAxis = Input.GetAxis("Vertical");

        // The offset is half a unit opposite to the movement direction, so the object is dropped
        // behind the player. Both axes can apply, giving diagonal placement.
        if (GameController.instance.PlaceBounds) {
            // Set Offset
            if (xAxis > 0f)
            {
                offset += new Vector3(-0.5f, 0, 0);
            }

            else if (xAxis < 0f)
            {
                offset += new Vector3(0.5f, 0, 0);
            }

            if (yAxis > 0f)
            {
                offset += new Vector3(0, -0.5f, 0);
            }

            else if (yAxis < 0f)
            {
                offset += new Vector3(0, 0.5f, 0);
            }
        }

        // Fire Project According to Offset in the Direction Player Is Moving
        if (Input.GetButtonDown("Fire1") && CanPlace)
        {
            // The prices are fixed here at 20 and 40. They are independent of TrapCost and
            // TurretCost, which only drive the greyed icons.
            if (GameController.instance.SpendCredit(20) == true)
            {
                Instantiate(BlockTrap, transform.position + offset, Quaternion.identity);

                //SFX
                SoundManager.instance.PlayPlaceSound();
            }

        }

        if (Input.GetButtonDown("Fire2") && CanPlace)
        {
            if (GameController.instance.SpendCredit(40) == true)
            {
                Instantiate(Turret, transform.position + offset, Quaternion.identity);

                //SFX
                SoundManager.instance.PlayPlaceSound();
            }


        }
    }
}
