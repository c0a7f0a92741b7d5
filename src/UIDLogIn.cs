/*
 * Creates a UIDLogBase on Awake and draws its GUI only when inGame is set and the build is a debug
 * build.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 用于测试的日志UID
/// </summary>
public class UIDLogIn : MonoBehaviour
{

    UIDLogBase logbase ;
    public bool inGame;


    void Awake() {

        logbase = new UIDLogBase(false);
    }



    void OnGUI() {
        if (inGame && Debug.isDebugBuild) {
            logbase.OnGUI();
        }
    }

}
