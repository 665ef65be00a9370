using UnityEngine;

/// <summary>
/// One clickable grid tile; it forwards hover, click and leave to GameState with its grid position.
/// </summary>
public class TileBehaviour : MonoBehaviour
{
    public Pos2d TilePosition;

    public GameObject SelectedObject;

    // Start is called before the first frame update
    void Start()
    {
        SelectedObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnMouseOver()
    {
        SelectedObject.SetActive(true);

        GameState.Instance.HoverTile(this);

        // The mouse button check sits inside OnMouseOver, so a click counts only while the pointer
        // is over this tile.
        if (Input.GetMouseButtonDown(0))
        {
            GameState.Instance.ChoseTile(this);
        }
    }

    private void OnMouseExit()
    {
        SelectedObject.SetActive(false);
        GameState.Instance.LeaveTile(this);
    }
}
