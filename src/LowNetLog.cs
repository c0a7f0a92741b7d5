/*
 * Reports slow network requests and slow loading phases to the server. Switches and millisecond
 * limits come from the server config fetched by InitLogger; until it arrives both switches are
 * false. While bLoadingFlag is set (the initial state, toggled by BeginLoading and EndLoading)
 * nothing is reported. The shared loadingWatch is started by StartLoadingWatch; a login time is
 * stored and reported from the config callback, while a dragon time is reported at once.
 */
using System.Collections.Generic;
using System.Diagnostics;


public class LowNetLog
{
  /// <summary>
  /// Shape of the server's slow-log config response; its defaults match the static limits used
  /// before the config arrives.
  /// </summary>
  public class LogConfigVO
  {
    public bool slow_net_log_switch;
    public int slow_net_tolerant_msecs = 1000;
    public bool slow_loading_log_switch;
    public int slow_loading_tolerant_msecs = 5000;
  }

  static bool loading_switcher = false;
  static bool low_net_switcher = false;
  static int loading_limit = 5000;
  static int low_net_limit = 1000;
  static string DRAGON_LOADING_TAG = "dragonloading";
  static string LOGIN_LOADING_TAG = "loginloading";

  static Stopwatch loadingWatch = new Stopwatch();
  /// <summary>
  /// Starts true, so nothing is reported until EndLoading is called.
  /// </summary>
  static bool bLoadingFlag = true;
  static double loadingTime = 0;

  public static void RecordLowNet(Stopwatch timeWatch, string url)
  {
    // The stopwatch is stopped only after this guard; past it, it stays stopped even when no post
    // is made. Example: with the default 1000 ms limit, exactly 1000 ms elapsed is posted because
    // the test is >=.
    if (timeWatch == null || !low_net_switcher || bLoadingFlag) return;
    timeWatch.Stop();
    if (timeWatch.Elapsed.TotalMilliseconds >= low_net_limit)
    {
      Dictionary<string,string> unParams = new Dictionary<string, string>();
      unParams.Add("path", url);
      unParams.Add("ip", UnityEngine.Network.player.ipAddress);
      unParams.Add("msecs", timeWatch.Elapsed.TotalMilliseconds.ToString());
      DServerConnection.instance.Post<BaseVO>("log/slow_net_log", unParams, null, null, false, false, false, true);
	  }
  }

  public static void BeginLoading()
  {
    bLoadingFlag = true;
  }

  public static void EndLoading()
  {
    bLoadingFlag = false;
  }

  public static void StartLoadingWatch()
  {
    loadingWatch.Reset();
    loadingWatch.Start();
  }

  public static void RecordLoginLoading()
  {
    loadingWatch.Stop();
    // Kept rather than reported, since the thresholds may not be known yet; the InitLogger
    // callback reports it.
    loadingTime = loadingWatch.Elapsed.TotalMilliseconds;
  }

  public static void RecordDragonLoading()
  {
    loadingWatch.Stop();
    double time = loadingWatch.Elapsed.TotalMilliseconds;
    RecordLoading(DRAGON_LOADING_TAG, time);
  }

  static void RecordLoading(string tag, double time)
  {
    if (!loading_switcher || bLoadingFlag) return;
    if (time >= loading_limit){
      Dictionary<string,string> unParams = new Dictionary<string, string>();
      unParams.Add("tag", tag);
      unParams.Add("msecs", time.ToString());
      DServerConnection.instance.Post<BaseVO>("log/slow_loading_log", unParams, null, null, false, false, false, true);
	  }
  }

  static Stopwatch customWatch = new Stopwatch();

  public static void StartCustom()
  {
    customWatch.Reset();
    customWatch.Start();
  }

  public static void RecordCustom(string tag="")
  {
    Logs.log("CustomWatch " + tag+ " RecordCustom msecs: " + customWatch.Elapsed.TotalMilliseconds.ToString(), 3, LogData.LogSeverity.NORMAL, string.Empty);
  }

  public static void InitLogger()
  {
    string url = "log/slow_log_config";
    DServerConnection.instance.Get<LogConfigVO>(url, response =>
    {
      loading_switcher = response.slow_loading_log_switch;
      low_net_switcher = response.slow_net_log_switch;
      loading_limit = response.slow_loading_tolerant_msecs;
      low_net_limit = response.slow_net_tolerant_msecs;
      if (loading_switcher)
      {
        RecordLoading(LOGIN_LOADING_TAG, loadingTime);
      }else
      {
        // With loading logs switched off, the shared watch is stopped here.
        loadingWatch.Stop();
      }
    }, null, true, true, false);
  }
}
