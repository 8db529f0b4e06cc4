using DG.Tweening;
using UnityEngine;

/// <summary>
/// The drop zone shown during a stroke. Its object is tagged CancelObj and has a BoxCollider, so
/// GameManager cancels a stroke lifted over it.
/// </summary>
public class CancelObj : MonoBehaviour
{
    private bool isOn;

    private void Awake()
    {
        // At zero scale the collider has no size, so a hidden zone cannot catch a lift.
        transform.localScale = Vector3.zero;
    }

    public void CancelOn()
    {
        // SelectNumViewOn calls this on every move, so a zone already shown is left alone.
        if (isOn) return;
        isOn = true;
        transform.DOKill();
        transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
    }

    public void CancelOff()
    {
        if (!isOn) return;
        isOn = false;
        transform.DOKill();
        transform.DOScale(0f, 0.2f);
    }
}
