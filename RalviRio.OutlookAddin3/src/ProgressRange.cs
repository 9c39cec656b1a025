using System;

/// <summary>
/// Provides methods and properties that support progress tracking in a recursive, hierachical fashion without having to worry
/// about local position and total number of steps.
/// </summary>
internal sealed class ProgressRange
{
	/// <summary>
	/// Fraction range of the whole job that this context covers, within 0 to 1.
	/// </summary>
	private double _start;
	private double _end;

	/// <summary>
	/// Initializes a new instance of the <see cref="ProgressRange"/> class.
	/// </summary>
	public ProgressRange() : this(0.0, 1.0)
	{}

	/// <summary>
	/// Initializes a new instance of the <see cref="ProgressRange"/> class.
	/// </summary>
	public ProgressRange(double start, double end)
	{
		// Only the outer bounds are clamped; start greater than end is not corrected.
		if (start < 0.0)
		{
			start = 0.0;
		}
		if (end > 1.0)
		{
			end = 1.0;
		}

		_start = start;
		_end = end;
	}

	/// <summary>
	/// Derives a child progress context from the current and intializes a new <see cref="ProgressRange"/> with it.
	/// </summary>
	public ProgressRange GetChildContext(int current, int total)
	{
		// Zero or negative totals count as one step, so there is no division by zero.
		if (total < 1)
		{
			total = 1;
		}

		if (current < 0)
		{
			current = 0;
		}
		else if (current >= total)
		{
			// Out-of-range indexes are clamped to the last slice instead of going past the end.
			current = total - 1;
		}

		double start = _start + (_end - _start) * ((double)current / (double)total);
		double end = _start + (_end - _start) * ((double)(current + 1) / (double)total);

		return new ProgressRange(start, end);
	}

	/// <summary>
	/// Calculates the overall progress based on the parent progress context and the local deliverables.
	/// </summary>
	public double GetProgress(int completed, int total)
	{
		if (total < 1)
		{
			total = 1;
		}

		if (completed < 0)
		{
			completed = 0;
		}
		else if (completed > total)
		{
			completed = total;
		}

		return _start + (_end - _start) * ((double)completed / (double)total);
	}

	/// <summary>
	/// Calculates the overall progress percentage based on the parent progress context and the local deliverables.
	/// </summary>
	public int GetProgressPercentage(int completed, int total)
	{
		// Rounded to whole percent and clamped to 0 to 100 for progress bar display.
		int result = (int)Math.Round(GetProgress(completed, total) * 100.0);

		if (result < 0)
		{
			result = 0;
		}
		else if (result > 100)
		{
			result = 100;
		}
		
		return result;
	}

	/// <summary>
	/// Shared root context covering 0 to 1; no member ever changes its bounds, so it can be shared.
	/// </summary>
	public static readonly ProgressRange Default = new ProgressRange();
}
