/*
 * Hands out two delegates: one saves the calling thread's priority and raises it to AboveNormal,
 * the other puts back the last saved priority.
 */
using System;
using System.Threading;

internal class PriorityBooster
{
	private ThreadPriority m_PreviousPriority;

	public Action BoostAction
	{
		get { return new Action(this.Boost); }
	}

	public Action RestoreAction
	{
		get { return new Action(this.Restore); }
	}

	private void Boost()
	{
		this.m_PreviousPriority = Thread.CurrentThread.Priority;
		Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
	}

	private void Restore()
	{
		Thread.CurrentThread.Priority = this.m_PreviousPriority;
	}
}
