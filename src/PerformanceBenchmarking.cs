/*
 * Measures local wall-clock time since construction or the last ResetTicksCount and returns a text
 * report of start time, current time, elapsed ticks and elapsed milliseconds.
 */
using System;

public class PerformanceBenchmarking {

	private DateTime startTime = PerformanceBenchmarking.Now;

	public PerformanceBenchmarking() {
	}

	public DateTime StartTime {
		get {
			return this.startTime;
		}
	}

	public void ResetTicksCount() {
		this.startTime = PerformanceBenchmarking.Now;
	}

	public string PrintTimeSinceLastReset(bool printInDebug = true) {
		DateTime now = PerformanceBenchmarking.Now;
		// Ticks are 100-nanosecond units, so 1.5 seconds elapsed gives 15,000,000 ticks and 1500
		// ms.
		long futureTimeTicks = now.Ticks - this.startTime.Ticks;
		TimeSpan timeSpan = new TimeSpan(futureTimeTicks);

		string output = ">>> Perf Benchmark";

		output +=
			"\n Start time : " + this.startTime +
			" / Current time : " + now;

		output +=
			"\n Elasped ticks : " + futureTimeTicks +
			" / Elapsed ms : " + timeSpan.TotalMilliseconds;

		return (output);
	}

	/// <summary>
	/// Both the field initializer and the reset read this clock, so a subclass can use the same
	/// source.
	/// </summary>
	protected static DateTime Now {
		get {
			return DateTime.Now;
		}
	}
}
