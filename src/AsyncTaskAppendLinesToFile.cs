/*
 * Appends lines to a file as an AsyncTask. The worker run creates any missing directories, appends
 * the lines and records success through SetTaskDone. OnTaskDone then passes that result to the
 * optional callback, which is skipped when null.
 */
using System;
using UnityEngine;

public class AsyncTaskAppendLinesToFile : AsyncTask
{
	private string[] lines;
	private string absFilePath;
	private Action<bool> actionOnFinishTask;
		
	public AsyncTaskAppendLinesToFile (string[] p_lines, string p_absFilePath, Action<bool> p_actionOnFinishTask)
	{
		lines = p_lines;
		absFilePath = p_absFilePath;
		actionOnFinishTask = p_actionOnFinishTask;
	}
	
	public override void OnThreadRun ()
	{
		FilesUtils.CreateAllDirectoriesInPath(absFilePath);
		bool isSuccess = FilesUtils.AppendAllTextToFile(lines, absFilePath);
		SetTaskDone(isSuccess);
	}
	
	public override void OnTaskDone ()
	{
		if (actionOnFinishTask != null)
			actionOnFinishTask(IsSuccess());
	}
}
