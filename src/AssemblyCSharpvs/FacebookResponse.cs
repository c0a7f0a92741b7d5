using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharpvs
{/// <summary>
/// 用来实现c#文件不能为空（class empty 可以是一个空类吗）
/// </summary>
    public class EmptyClass
    {

    }
}

public class FacebookResponse : BaseVO
{
    public FacebookResponse()
    {

    }

    /// <summary>
    /// fb支付后服务器响应信息result
    /// </summary>
    public class ItemResult
    {
        /// <summary>
        /// item键对应黑市购买的id
        /// </summary>
        public Dictionary<string, int> items;

        public ItemResult()
        {

        }
    } // class ItemResult

    public ItemResult result;     
} // class FacebookResponse
