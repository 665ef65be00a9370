/*
 * Places the camera at a fixed menu or match pose whenever the play state changes. Outside the
 * menu it pans the camera in world x and z from the horizontal and vertical input axes. It keeps
 * the position clamped to a fixed box.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Holds the previous frame's state, so the fixed poses are applied only on a change and
    /// panning in between is left alone.
    /// </summary>
    private PlayStates lastState;

    public Vector3 MenuPosition = new Vector3(6, 8, -3);
    public Vector3 MenuRotation = new Vector3(30, 0, 0);

    public Vector3 GamePosition = new Vector3(6, 8, -1);
    public Vector3 GameRotation = new Vector3(60, 0, 0);

    public float Speed = 0.5f;

    public float MinX = 1;
    public float MaxX = 12;
    public float MinZ = -1;
    public float MaxZ = 3;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (lastState != GameState.Instance.CurrentPlayState)
        {
            if (GameState.Instance.CurrentPlayState == PlayStates.MENU)
            {
                transform.position = MenuPosition;
                transform.eulerAngles = MenuRotation;
            }
            else
            {
                transform.position = GamePosition;
                transform.eulerAngles = GameRotation;
            }
            lastState = GameState.Instance.CurrentPlayState;
        }

        if (GameState.Instance.CurrentPlayState != PlayStates.MENU)
        {
            float yChange = Input.GetAxis("Vertical");
            float xChange = Input.GetAxis("Horizontal");
            if (System.Math.Abs(yChange) + System.Math.Abs(xChange) > 0)
            {
                // Speed is in units per second: at Speed 0.5 and a full axis, a 0.02 s frame moves
                // 0.01 units.
                float frameSpeed = Time.deltaTime * Speed;
                xChange = xChange * frameSpeed;
                yChange = yChange * frameSpeed;
                // Space.World keeps panning level with the pitch even though the camera is tilted
                // down.
                transform.Translate(xChange, 0, yChange, Space.World);

                // Each axis is clamped on its own, so a move to x 12.3 is pulled back to MaxX 12
                // while z is kept.
                if (transform.position.x < MinX)
                    transform.position = new Vector3(MinX, transform.position.y, transform.position.z);
                if (transform.position.x > MaxX)
                    transform.position = new Vector3(MaxX, transform.position.y, transform.position.z);
                if (transform.position.z < MinZ)
                    transform.position = new Vector3(transform.position.x, transform.position.y, MinZ);
                if (transform.position.z > MaxZ)
                    transform.position = new Vector3(transform.position.x, transform.position.y, MaxZ);
            }
        }
    }
}
