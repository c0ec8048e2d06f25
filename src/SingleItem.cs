/*
 * Unity component attaching one Item reference to its GameObject; nothing else.
 */
using UnityEngine;

public class SingleItem : MonoBehaviour
{
    public Item currentItem ;
}
