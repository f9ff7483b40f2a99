/*
 * Base class for split-thread work: ThreadRun marks the task started and runs OnThreadRun, which
 * must call SetTaskDone with its result. OnTaskDone then reports back, and the state stays
 * readable through the three getters.
 */
using UnityEngine;

public abstract class AsyncTask
{
	private bool isStarted;
	private bool isDone;
	private bool isSuccess;
		
	public AsyncTask ()
	{
		isStarted = false;
		isDone = false;
		isSuccess = false;
	}
	
	public bool IsStarted()
	{
		return isStarted;
	}
	
	public bool IsDone()
	{
		return isDone;
	}
	
	public bool IsSuccess()
	{
		return isSuccess;
	}
	
	protected void SetTaskDone (bool p_isSuccess)
	{
		isSuccess = p_isSuccess;
		isDone = true;
	}
	
	public void ThreadRun ()
	{
		isStarted = true;
		OnThreadRun ();
	}
	
	public abstract void OnThreadRun (); // Run in another thread
	
	public abstract void OnTaskDone (); // Run in main thread
}
