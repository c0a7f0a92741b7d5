using System;
using UnityEngine;

/// <summary>
/// 表示页面发生变化时将要销毁当前页信息的事件参数
/// </summary>
public class DisposePreviousContentEventArgs : EventArgs
{
    /// <summary>
    /// 初始化 DisposePreviousContentEventArgs 类的新实例
    /// </summary>
    /// <param name="previousContent">当前页对象</param>
    public DisposePreviousContentEventArgs(GameObject previousContent)
    {
        // Only holds the page object being discarded; the handler decides whether to destroy it.
        this.previousContent = previousContent;
    }

    /// <summary>
    /// 获取当前页对象
    /// </summary>
    public GameObject PreviousContent {
        get {
            return previousContent;
        }
    }

    private GameObject previousContent;
}
