/// <summary>
/// A protobuf request waiting for its reply, kept by SocketMessageDispacher under its message id.
/// param is the request message itself (null for a request without body); seconds counts the
/// seconds it has waited.
/// </summary>
public class SocketRequestVO
{
	public delegate void OnSucCallBack(object obj);

	public delegate void OnFailCallBack();

	public int fp = -1;
	public int fpc = -1;
	public object param;
	public OnSucCallBack onSucCallBack;
	public OnFailCallBack onFailCallBack;
	public bool showLoading;
	public int seconds;
	public bool hasTimeOut;
}
