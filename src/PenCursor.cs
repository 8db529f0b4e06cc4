using UnityEngine;

/// <summary>
/// Moves the pen cursor (GameManager.penObj) with the finger while the pen drags.
/// </summary>
public class PenCursor : MonoBehaviour
{
    [SerializeField] private GameManager gameManager;

    private void Update()
    {
        // GameManager reads penObj's position as a screen point, so the finger's screen delta is
        // added unchanged. Update runs before the pen coroutine, which then reads the new cell.
        if (gameManager.penDragOn && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            gameManager.penObj.transform.position += (Vector3)Input.GetTouch(0).deltaPosition;
        }
    }
}
