using UnityEngine;

/// <summary>
/// Spins the pitch slowly about a point on the pitch while in the menu, and pins it back to the
/// origin during play.
/// </summary>
public class PitchBehaviour : MonoBehaviour
{
    public static PitchBehaviour Instance
    {
        get
        {
            return GameObject.Find("Pitch").GetComponent<PitchBehaviour>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (GameState.Instance.CurrentPlayState == PlayStates.MENU)
        {
            transform.RotateAround(new Vector3(6, 0, 4), new Vector3(0, 1, 0), 45 * Time.deltaTime);
        }
        else
        {
            // The reset runs every frame outside the menu, undoing any rotation left over from the
            // menu spin.
            transform.eulerAngles = new Vector3(0, 0, 0);
            transform.position = new Vector3(0, 0, 0);
        }
    }
}
