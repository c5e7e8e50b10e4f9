/*
 * Runs reactive commands through numbered queues. Each queue starts its head item only while it is
 * not suspended, and moves on when the head completes, errors or is cancelled. ExecuteCommand
 * wraps each command with logging and, unless it is a free action, with removal from its queue,
 * then places it according to ExecuteType. An observable registered in ReplaceCommandDic under the
 * same title stands in for the one passed. Titles are pushed when a command starts, and logged
 * errors print the five most recent as a trace.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using DG.Tweening;

public class CommandHandler
{

	/// <summary>
	/// Maps a queue key to its queue, flag and disposables; entries are created lazily by
	/// CreateQueue.
	/// </summary>
	Dictionary<int, CommandQueueProperty> ActionQueueDic;

    Stack<string> CommandStack;

    		Dictionary<string, IObservable<Unit>> ReplaceCommandDic;

	public CommandHandler()
	{
                CommandStack = new Stack<string>();
                        ReplaceCommandDic = new Dictionary<string, IObservable<Unit>>();
		ActionQueueDic = new Dictionary<int, CommandQueueProperty>();
		// Any Error or Exception logged anywhere in the app is routed to OnError.
		Application.logMessageReceived += HandleException;
	}

	/// <summary>
	/// Builds queue i once; later calls keep the existing one. The three subscriptions start
	/// ActionQueue[0] when it becomes the only item, when a removal leaves items behind, or when
	/// Suspend turns false, each only while not suspended. Running subscriptions go into cd so that
	/// a cancel can dispose them.
	/// </summary>
	void CreateQueue(int i)
	{
		if (!ActionQueueDic.ContainsKey(i))
		{
			var ActionQueue = new ReactiveCollection<IObservable<Unit>>();
			var Suspend = new BoolReactiveProperty(false);
			var cd = new CompositeDisposable();

			ActionQueue.ObserveAdd()
				.Where(_ => !Suspend.Value && ActionQueue.Count == 1)
				.Subscribe(_ =>
				{
					ActionQueue[0].Subscribe().AddTo(cd);
				});
			
			ActionQueue.ObserveRemove()
				.Where(_ => !Suspend.Value && ActionQueue.Count > 0)
				.Subscribe(_ =>
				{
					ActionQueue[0].Subscribe().AddTo(cd);
				});

			Suspend.Where(a => !a && ActionQueue.Count > 0)
				.Subscribe(_ =>
				{
					ActionQueue[0].Subscribe().AddTo(cd);
				});

			ActionQueueDic.Add(i, new CommandQueueProperty{ ActionQueue = ActionQueue, cd = cd, Suspend = Suspend });
		}
	}

    void HandleException(string message, string stackTrace, LogType type)
    {
       if (type == LogType.Exception || type == LogType.Error)
       {
            OnError(message + stackTrace, false);
       }
    }

    void OnError(string Message, bool FromCommand)
    {
        if (FromCommand)
        {
           Message = "ActionTrace:" + GetRecentCommandMessage(5) + "\n" + Message;
        }
        else
        {
            Message = "Exception occurs out of Command.\nActionTrace:" + GetRecentCommandMessage(5) + "\n" + Message;
        }
        // Logged at Log level, so HandleException, which only reacts to Error and Exception, does
        // not catch this message again.
        Debug.Log(Message);
    }

    string GetRecentCommandMessage(int i)
    {
    	if (i > CommandStack.Count)
    	{
    		i = CommandStack.Count;
    	}
        // Stack enumeration is newest first: after A, B and C start, the result is "C <- B <- A".
        return string.Join(" <- ", CommandStack.Take(i));
    }

	public void ExecuteCommandInFreeQueue(IObservable<Unit> observable, ExecuteType executeType, string CommandTitle)
	{
		// Reuses the first queue that is empty and not suspended; otherwise opens one past the
		// highest key. With keys 0 and 1 both busy this gives 2, and with no queues it gives 0.
		int Key = ActionQueueDic.Any(n => n.Value.ActionQueue.Count == 0 && !n.Value.Suspend.Value) ? ActionQueueDic.First(n => n.Value.ActionQueue.Count == 0 && !n.Value.Suspend.Value).Key : ActionQueueDic.Keys.DefaultIfEmpty(-1).Max() + 1;
		ExecuteCommand(observable, executeType, CommandTitle, Key);
	}

                public void AddReplacementCommand(string ID, IObservable<Unit> observable)
                {
                        if (!ReplaceCommandDic.ContainsKey(ID))
                        {
                                ReplaceCommandDic.Add(ID, observable);
                                return;
                        }
                        // A second registration zips both, so the replacement runs both and emits
                        // once each has emitted.
                        ReplaceCommandDic[ID] = Observable.Zip(ReplaceCommandDic[ID], observable).AsUnitObservable();
                }

                public void DropReplacementCommand(string ID, IObservable<Unit> observable)
                {
                        if (ReplaceCommandDic.ContainsKey(ID))
                        {
                                // Removes everything registered under ID, including zipped
                                // observables.
                                ReplaceCommandDic.Remove(ID);
                        }
                }

	public void ExecuteCommand(IObservable<Unit> observable, ExecuteType executeType, string CommandTitle, int QueueLine = 0)
	{
                                if (ReplaceCommandDic.ContainsKey(CommandTitle))
                                {
                                        observable = ReplaceCommandDic[CommandTitle];
                                }

		observable = observable
			.DoOnError(e => 
			{
			    OnError(e.ToString(), true);
			})
			.DoOnSubscribe(() =>
			{
				Debug.LogWarning(CommandTitle + "Start -> QueueLine: " + QueueLine);
				CommandStack.Push(CommandTitle);
			})
			.DoOnCompleted(() =>
			{
				Debug.LogWarning(CommandTitle + "End");
			});

		if (executeType == ExecuteType.WaitForAllActionDone)
		{
			// Polls every frame until all queues are empty, then starts the command outside any
			// queue. Take(1) completes right after its single item, so the message is published as
			// soon as the command has been started.
			var disposable = Observable.EveryUpdate()
				.Where(_ => ActionQueueDic.Values.All(n => n.ActionQueue.Count == 0))
				.Take(1)
				.DoOnCompleted(() =>
				{
					MessageBroker.Default.Publish(new CommandCompleteMessage{ CommandTitle = CommandTitle });
				})
				.Subscribe(_ =>
				{
					observable.Subscribe();
				});
			return;
		}

		if (executeType == ExecuteType.FreeAction)
		{
			QueueLine = 0;
		}
		CreateQueue(QueueLine);

		var ActionQueue = ActionQueueDic[QueueLine].ActionQueue;
		var Suspend = ActionQueueDic[QueueLine].Suspend;
		var cd = ActionQueueDic[QueueLine].cd;

		if (executeType != ExecuteType.FreeAction)
		{
			observable = observable
			.DoOnCompleted(() => 
			{
					// The lambda reads the variable after this assignment, so it removes the
					// wrapped observable, the same instance that is added to the queue below.
					ActionQueue.Remove(observable);
					MessageBroker.Default.Publish(new CommandCompleteMessage{ CommandTitle = CommandTitle });
			})
			.DoOnCancel(() => 
			{
					ActionQueue.Remove(observable);
			})
			.DoOnError(_ =>
			{
				ActionQueue.Remove(observable);
			});
		}
		
		switch (executeType)
		{
			case ExecuteType.DontExecuteWhenActionExist:
				// Dropped if the queue holds anything, even while it is suspended.
				if (ActionQueue.Count == 0)
				{
					ActionQueue.Add(observable);
				}
			return;
			
			case ExecuteType.AddToQueue:
				ActionQueue.Add(observable);
			return;
			
			case ExecuteType.AddToQueueAsFirst:
				if (ActionQueue.Count > 0)
				{
					// Index 1 leaves the current head, which may be running, in place.
					ActionQueue.Insert(1, observable);
				}
				else
				{
					ActionQueue.Add(observable);
				}
			return;
			
			case ExecuteType.CancelCurrentAndAddToQueueAsFirst:
				// Suspending first stops the removals caused by disposing cd from starting the
				// next item; setting it back to false then starts the new head.
				Suspend.Value = true;
				cd.Clear();
				if (ActionQueue.Count > 0)
				{
					ActionQueue.Insert(0, observable);
				}
				else
				{
					ActionQueue.Add(observable);
				}
				Suspend.Value = false;
			return;

			case ExecuteType.FreeAction:
				// Runs immediately without entering queue 0, and no completion message is
				// published.
				observable.Subscribe();
			break;
		}
	}

	public void Suspend(int QueueLine = 0)
	{
		CreateQueue(QueueLine);

		ActionQueueDic[QueueLine].Suspend.Value = true;
	}

	public void Resume(int QueueLine = 0)
	{
		CreateQueue(QueueLine);

		ActionQueueDic[QueueLine].Suspend.Value = false;
	}

	public class CommandQueueProperty
	{
		public ReactiveCollection<IObservable<Unit>> ActionQueue;
		
		public BoolReactiveProperty Suspend;

		public CompositeDisposable cd;
	}

        public class CommandCompleteMessage
        {
                public string CommandTitle;
        }
	
	public enum ExecuteType
	{
		DontExecuteWhenActionExist,
		AddToQueue,
		AddToQueueAsFirst,
		CancelCurrentAndAddToQueueAsFirst,
		FreeAction,
		WaitForAllActionDone
	}
}
