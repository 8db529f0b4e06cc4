using UnityEngine;

/// <summary>
/// One pad button. A direction moves the cursor while held; NONE is the click button, which
/// applies the cursor cell and keeps applying while held and moved.
/// </summary>
public class PadBtn : MonoBehaviour
{
    [SerializeField] private GameManager gameManager;
    [SerializeField] private GameManager.DIRECTION direction;

    public void PointerDown()
    {
        if (direction != GameManager.DIRECTION.NONE)
        {
            gameManager.StartPadMove(direction);
            return;
        }
        if (gameManager.controllerType != GameManager.CONTROLLERTYPE.PAD) return;

        gameManager.padClickOn = true;
        gameManager.TouchEnd();
        // As in GameManager.PadControl: a drag stroke is applied and then drag mode ends.
        if (gameManager.padDragOn)
        {
            gameManager.UsePadDrag();
        }
    }

    public void PointerUp()
    {
        if (direction == GameManager.DIRECTION.NONE)
        {
            gameManager.padClickOn = false;
        }
        // Only the direction still moving is stopped, so lifting an earlier button does not stop a
        // newer one.
        else if (gameManager.padMoveDir == direction)
        {
            gameManager.StopPadMove();
        }
    }
}
