/// <summary>
/// Page base whose two virtual hooks do nothing until overridden.
/// </summary>
public class NoallianceBase : BasicUIPage {
    public virtual void OnDialogCreated () {
    }

    public virtual void UpdateAlliance(object vo,bool haveGift = false) {
    }
}
