/*
 * Declares an empty MonoBehaviour that has no members of its own.
 */
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;

public class AllianceShopListExProxy : MonoBehaviour
{
}
