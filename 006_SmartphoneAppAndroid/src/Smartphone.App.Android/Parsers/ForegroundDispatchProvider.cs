/*
 * Keeps a set of dispatch tasks bound to one activity and fans enable, cancel and incoming intents
 * out to them. RegisterTask starts a task at once. Route offers each intent to every task that can
 * handle it and drops the tasks that report it consumed.
 */
using System.Collections.Concurrent;
using Android.App;
using Android.Content;
using Smartphone.App.Android.Business.Tasks;

namespace Smartphone.App.Android.Business.Providers
{
  public class ForegroundDispatchProvider
  {
    private readonly Activity _activity;

    private readonly object _lock = new object();

    private ConcurrentBag<IDispatchTask> _tasks = new ConcurrentBag<IDispatchTask>();

    public ForegroundDispatchProvider(Activity activity)
    {
      _activity = activity;
    }

    public void RegisterTask(IDispatchTask task)
    {
      _tasks.Add(task);
      task.StartDispatch(_activity);
    }

    /// <summary>
    /// Every task is told to cancel; when cancelTask is true only long-running tasks are kept, so
    /// any other task has to be registered again.
    /// </summary>
    public void Cancel(bool cancelTask)
    {
      foreach (var task in _tasks)
      {
        task.CancelDispatch(_activity, cancelTask);
      }

      if (cancelTask)
      {
        var newTaskList = new ConcurrentBag<IDispatchTask>();
        foreach (var task in _tasks)
        {
          if (task.IsLongRunning)
          {
            newTaskList.Add(task);
          }
        }
        _tasks = newTaskList;
      }
    }

    public void EnableDispatchProvider()
    {
      foreach (var task in _tasks)
      {
        task.EnableDispatch(_activity);
      }
    }

    public void Route(Intent intent)
    {
      // The whole rebuild runs under _lock, so two concurrent Route calls cannot each swap in a
      // bag built from the same old one.
      lock (_lock)
      {
        var newTaskList = new ConcurrentBag<IDispatchTask>();
        foreach (var task in _tasks)
        {
          var consumed = false;

          if (task.CanHandle(intent))
          {
            //Consumed or not, the task has chance to handle.
            consumed = task.Handle(intent, _activity);
          }

          //If the task returns unconsumed, we will keep it in the queue.
          if (!consumed)
          {
            newTaskList.Add(task);
          }
        }

        _tasks = newTaskList;
      }
    }
  }
}
