/*
 * Rotates this object around local Z to -135 degrees to open, or back to 0, over aniTime seconds.
 */
using DG.Tweening;
using UnityEngine;

public class OpenDoor : Singleton<OpenDoor>
{
    public float aniTime = 0.5f;

    public void SwitchDoorAni(bool open)
    {
        transform.DOLocalRotate(new Vector3(0, 0, open ? -135 : 0), aniTime);
    }
}
