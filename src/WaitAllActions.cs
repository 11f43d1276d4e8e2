/*
 * Counts outstanding callbacks. GetAction queues an ActionItem and hands out a delegate; each call
 * to any handed-out delegate removes one entry and raises AllDone when the queue empties. Entries
 * are not matched to delegates, so calling one delegate twice counts as two completions, and calls
 * made once the queue is empty do nothing.
 */
using System;
using System.Collections.Generic;

public class ActionItem
{
	public Action onComplete;
	public string DebugDescription;

	public ActionItem()
	{
	}
}

/// <summary>
/// Use with cautious, but is great for loading resources and caching them.
/// </summary>
public class WaitAllActions
{
	private Queue<ActionItem> m_actions = new Queue<ActionItem>();

	public WaitAllActions(string description, float timeoutSeconds = -1)
	{
	}

	/// <summary>
	/// Event to know when all actions have completed.
	/// </summary>
	public event Action AllDone;

	/// <summary>
	/// Gets one action to call when complete.
	/// </summary>
	/// <returns>The action.</returns>
	public Action GetAction(string description = null)
	{
		Action action = () =>
		{
			if (m_actions.Count > 0)
			{
				// Remove it
				m_actions.Dequeue();

				if (m_actions.Count == 0)
				{
					// ALL DONE

					if (AllDone != null)
						AllDone();
				}
			}
		};

		ActionItem item = new ActionItem() { onComplete = action, DebugDescription = description };
		m_actions.Enqueue(item);

		return action;
	}

	public int ActionsWaiting()
	{
		return this.m_actions.Count;
	}
}
