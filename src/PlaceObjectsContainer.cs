/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using System.Xml.Serialization;
using ProtoBuf;

public class PlaceObjectsContainer : MonoBehaviour
{

}
