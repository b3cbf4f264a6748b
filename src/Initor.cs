/*
 * On Awake, calls any Init method on every script on this object and its children.
 */
using UnityEngine;
using UnityEngine.UI;

class Initor : MonoBehaviour
{
    private void Awake()
    {
        BroadcastMessage("Init");
    }
}
