using PureMVC.Patterns;
using PureMVC.Interfaces;
using Privetor.Rotmg.Messaging.Impl.GameData;
using UnityEngine;
using Com.Adobe.Serialization.JSON;

/// <summary>
/// Empty component with no members.
/// </summary>
public class AllianceShopListExProxy : MonoBehaviour
{
}
