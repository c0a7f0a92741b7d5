/*
 * JSON shapes for the sale list response: daily and special item lists plus the special event's
 * end time.
 */
using KBN;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DailySaleItemVO
{
    public string item_name;
    public  int sale_price;//show price
    public int max_times;

}

public class DailySaleItemListResponse
{
    public List<DailySaleItemVO> daily;
    public List<DailySaleItemVO> special;
    public int end_at;
}
