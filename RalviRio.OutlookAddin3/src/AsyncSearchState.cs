/*
 * Holds the reported state of an asynchronous search: owning user, finish time, status, error
 * details, found message count and progress. Clone copies every property into a new instance, so a
 * caller can keep a snapshot that later changes to the original do not affect.
 */
using System;
using RalviRio.Common.Search;
using RalviRio.Common.Interfaces;

internal sealed class AsyncSearchState
{
	private string userName;
	/// <summary>
	/// Stays null until a value is assigned.
	/// </summary>
	private DateTime? finishedTime;
	private AsyncSearchStatusEnum searchStatus;
	private AsyncSearchErrorCode errorCode;
	private string errorMessage;
	/// <summary>
	/// Null when no inner API error code has been assigned.
	/// </summary>
	private ApiErrorCode? innerErrorCode;
	private int foundMessageCount;
	/// <summary>
	/// The setter accepts any int and enforces no range.
	/// </summary>
	private int progress;
	
	public string UserName
	{
		get { return userName; }
		set { userName = value; }
	}
	public DateTime? FinishedTime
	{
		get { return finishedTime; }
		set { finishedTime = value; }
	}
	public AsyncSearchStatusEnum SearchStatus
	{
		get { return searchStatus; }
		set { searchStatus = value; }
	}
	public AsyncSearchErrorCode ErrorCode
	{
		get { return errorCode; }
		set { errorCode = value; }
	}
	public string ErrorMessage
	{
		get { return errorMessage; }
		set { errorMessage = value; }
	}
	public ApiErrorCode? InnerErrorCode
	{
		get { return innerErrorCode; }
		set { innerErrorCode = value; }
	}
	public int FoundMessageCount
	{
		get { return foundMessageCount; }
		set { foundMessageCount = value; }
	}
	public int Progress
	{
		get { return progress; }
		set { progress = value; }
	}
	/// <summary>
	/// Each field is a value type or an immutable string, so this shallow copy is fully
	/// independent.
	/// </summary>
	public AsyncSearchState Clone()
	{
		return new AsyncSearchState {
			UserName = this.UserName,
			FinishedTime = this.FinishedTime,
			SearchStatus = this.SearchStatus,
			ErrorCode = this.ErrorCode,
			ErrorMessage = this.ErrorMessage,
			InnerErrorCode = this.InnerErrorCode,
			FoundMessageCount = this.FoundMessageCount,
			Progress = this.Progress
		};
	}
}
