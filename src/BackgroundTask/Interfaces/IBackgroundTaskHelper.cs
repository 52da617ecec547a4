/*
 * Queues a cancellable task under a name, optional info and a time limit in milliseconds.
 */
namespace Sellerix.BackgroundTask.Interfaces;

public interface IBackgroundTaskHelper
{
    void Enqueue(Func<CancellationToken, Task> task, string taskName, string? taskInfo = null, int maxDurationTime = 3000);
}
