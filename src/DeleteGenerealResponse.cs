/*
 * Dismissal result: a general list for RefreshGenerals plus allowed and owned counts that are
 * copied into the cached slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class DeleteGenerealResponse : BaseVO
{
    public Result result;

    public class Result
    {
        public List<GeneralVO> generals;
        public int allowed_general_quantity;
        public int owned_general_quanity;
    }
}
