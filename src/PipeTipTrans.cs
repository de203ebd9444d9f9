/*
 * Marks a scene object with the tip text tipContent; it has no behaviour.
 */
using UnityEngine;

public class PipeTipTrans : MonoBehaviour
{
    public string tipContent;
}
