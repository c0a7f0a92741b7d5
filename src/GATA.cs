/// <summary>
/// The game analytics of accounts and roles (login, role creation, logout, recharges, events):
/// written to the log.
/// </summary>
public static class GATA
{
    public static void GATALogin(string accountId, string gameServer)
    {
        Debuger.Log("[GATA] login account " + accountId + " server " + gameServer);
    }

    public static void RoleCreate(string roleId, string realm)
    {
        Debuger.Log("[GATA] role created " + roleId + " realm " + realm);
    }

    public static void RoleLogin(string roleId, string realm, int level)
    {
        Debuger.Log("[GATA] role login " + roleId + " realm " + realm + " level " + level);
    }

    public static void RoleLogout(string roleId)
    {
        Debuger.Log("[GATA] role logout " + roleId);
    }

    /// <summary>
    /// All six values go into one log line. For example, order A, product B, revenue 1, currency
    /// USD, method card and 10 give "[GATA] recharge A B 1 USD via card (10)".
    /// </summary>
    public static void OnRecharge(string orderId, string productId, string revenue, string currency, string payMethod, int virtualCurrency)
    {
        Debuger.Log("[GATA] recharge " + orderId + " " + productId + " " + revenue + " " + currency + " via " + payMethod + " (" + virtualCurrency + ")");
    }

    /// <summary>
    /// A null or empty label is dropped along with its colon, so SetEvent("x") logs "[GATA] event
    /// x" and SetEvent("x", "y") logs "[GATA] event x: y".
    /// </summary>
    public static void SetEvent(string eventName, string label = "")
    {
        Debuger.Log("[GATA] event " + eventName + (string.IsNullOrEmpty(label) ? string.Empty : ": " + label));
    }
}
