
/// <summary>
/// Reply to a mail send: success flag, ids and error text.
/// </summary>
public class AvAComposeMailResponse
{
	public bool success;
	public int id;
	public int report_id;
	public string err_msg;
}
