/*
 * Holds two festival name strings as static, reassignable fields.
 */
using UnityEngine;

public class Festival : MonoBehaviour
{
    public static string HALLOWEEN = "halloween";
    public static string CHRISMAS = "chrismas";
}
