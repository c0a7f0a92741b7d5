/*
 * Mail notification record whose detail field holds a JSON string. GetDetailVO turns that string
 * into a typed report and stamps the mail's send time on it.
 */
using System;
using PrivetorUtilities;
using Newtonsoft.Json;

public class AvAMailVO
{
	public int id;
	public int report_id;
	public string report_type;
	public int report_category;
	public string detail;
	public int created_at;
	public int read_at;
	/// <summary>
	/// This field is private, so Json.NET's default settings skip it, and it changes only through
	/// Select.
	/// </summary>
	private bool _selected;

	public DateTime SendTime()
	{
		return Utils.FromUnixTime(created_at);
	}

	public string LongSendTimeString()
	{
		string sendTime = SendTime().ToShortDateString() + ", " + SendTime().ToLongTimeString();
		return sendTime;
	}

	public string ShortSendTimeString()
	{
		string sendTime = SendTime().ToShortDateString() + ", " + SendTime().ToShortTimeString();
		return sendTime;
	}

	public bool IsRead()
	{
		// A read_at of zero or below means unread.
		return read_at > 0;
	}
	
	public void Select(bool s)
	{
		_selected = s;
	}
	
	public bool IsSelected()
	{
		return _selected;
	}

	public TDetailVO GetDetailVO<TDetailVO>()
	{

		TDetailVO detailVO;

		try
		{
			 detailVO = JsonConvert.DeserializeObject<TDetailVO>(detail);

			// Report types also get Configure called, and then their created_at is replaced by the
			// mail's time.
			if (detailVO is BaseReportVO)
			{
				var baseReportVO = detailVO as BaseReportVO;
				
				baseReportVO.Configure();
				baseReportVO.created_at = Utils.FromUnixTime(created_at);
			}
		}
		catch (Exception)
		{
			// Any failure in deserialization or in Configure yields default, which is null for
			// class types.
			return default(TDetailVO);
		}

		return detailVO;
	}
}
