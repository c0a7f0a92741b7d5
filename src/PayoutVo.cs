/*
 * Describes purchasable packages, visible and invisible, along with the sale window and the
 * product id list. Each product id is trimmed on assignment, so lookups compare trimmed ids.
 * PayoutByProductId looks up a package by that id.
 */
using System;
using System.Collections.Generic;

public class PayoutVo : BaseVO
{
    public PayoutResult result;

    public class PayoutResult
    {
        public int startTime;
        public int endTime;
        public List<Payout> packages;
        public List<Payout> invisible_products;
        public string externalTrkid;
        public string[] product_ids;
    }
    public class Payout
    {
        public int payoutid;
        public int currency;
        public string currency_code;
        public int cents;
        public string description;
        public string bonus_name;
        public string[] bonus_items;
        public string price;
        public int discount;
        public string extendprotection = "0";

        private string _itunes_productid;
        public string itunes_productid { 
            get {
                return _itunes_productid;
            } 
            set {
                // Stores the trimmed value, so " abc " is kept as "abc" and an exact query of
                // "abc" matches it.
                _itunes_productid = value.Trim();
            } 
        }
    }

    public Payout PayoutByProductId(string productId)
    {
        // Visible packages are searched first. Invisible products are only searched when no
        // visible match exists, and the result is null if neither list has the id.
        var payout = result.packages.Find(p => p.itunes_productid == productId);
        return payout ?? result.invisible_products.Find(p => p.itunes_productid == productId);
    }

    public string[] ProductIds()
    {
        return result.product_ids;
    }
}
