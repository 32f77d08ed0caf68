using UnityEngine;

/// <summary>
/// Moves the player from input axes and clamps it inside the visible screen, inset by its
/// half-width.
/// </summary>
public class PlayerMove : MonoBehaviour {

    public float Speed;
    public Camera mainCamera;
    public float playerHalfWidth;

    // HANDLES BOUNDS
    private float xMin, xMax, yMin, yMax;

	// Use this for initialization
	void Start () {
        // Get Bounds of Screen In Screen/Viewport
        Vector3 upperCorner = mainCamera.ViewportToWorldPoint(new Vector3(1, 1, mainCamera.transform.position.z));
        Vector3 lowerCorner = mainCamera.ViewportToWorldPoint(new Vector3(0, 0, mainCamera.transform.position.z));

        // Getr Half Width of Player
        Renderer r;

        r = GetComponent<Renderer>();
        // The half-width is also used for the vertical inset, assuming a roughly square sprite.
        playerHalfWidth = r.bounds.extents.x;

        // Apply Bounds
        xMin = lowerCorner.x + playerHalfWidth;
        xMax = upperCorner.x - playerHalfWidth;
        yMin = lowerCorner.y + playerHalfWidth;
        yMax = upperCorner.y - playerHalfWidth;
	
        
            
	}
	
	// Update is called once per frame
	void Update () {

        
       
	}

    void FixedUpdate ()
    {
        if (!GameController.instance.IsGameOver)
        {
            // Handle Movment
            float moveHor = Input.GetAxis("Horizontal");
            float moveVer = Input.GetAxis("Vertical");

            // Add Them Together To Handle Diagnal Movement
            Vector2 movement = new Vector2(moveHor, moveVer);

            Rigidbody2D rigi = GetComponent<Rigidbody2D>();

            // Aply Movment Using main characters movement speed
            rigi.velocity = movement * Speed;

            // Any nonzero velocity counts as moving.
            if (rigi.velocity.x != 0f || rigi.velocity.y != 0f)
            {
                GameController.instance.PlayerMoving = true;
            }
            else
            {
                GameController.instance.PlayerMoving = false;
            }

            //Apply Bounds
            rigi.position = new Vector2(Mathf.Clamp(rigi.position.x, xMin, xMax), Mathf.Clamp(rigi.position.y, yMin, yMax));
        }


    }

   
}
