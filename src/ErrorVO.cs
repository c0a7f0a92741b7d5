/// <summary>
/// What a failed HTTP request hands to its ErrorCallBack: the server's error reply when it sent one
/// ({"result": {"title": ...}}), otherwise the transport's own error text as result.title.
/// </summary>
public class ErrorVO
{
	public class ErrorResult
	{
		public string title;
	}

	public ErrorResult result;

	public ErrorVO()
	{
	}

	public ErrorVO(string title)
	{
		result = new ErrorResult();
		result.title = title;
	}
}

public delegate void ErrorCallBack(ErrorVO vo);
