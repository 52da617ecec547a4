using System.Threading.Channels;
using Sellerix.BackgroundTask.Interfaces;

namespace Sellerix.BackgroundTask.Helpers;

public class BackgroundTaskHelper : IBackgroundTaskHelper
{
    // Static: every helper instance, whichever way it was registered, feeds the one queue.
    internal static readonly Channel<(Func<CancellationToken, Task> Task, string TaskName, string? TaskInfo, int MaxDurationTime)> Queue =
        Channel.CreateUnbounded<(Func<CancellationToken, Task>, string, string?, int)>();

    public void Enqueue(Func<CancellationToken, Task> task, string taskName, string? taskInfo = null, int maxDurationTime = 3000)
    {
        Queue.Writer.TryWrite((task, taskName, taskInfo, maxDurationTime));
    }
}
