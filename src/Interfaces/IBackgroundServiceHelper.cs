/*
 * Contract for queuing a task that later receives a resolved TService and a cancellation token,
 * plus a name, optional info and maxDurationTime.
 */
namespace Sellerix.BackgroundService.Interfaces;

public interface IBackgroundServiceHelper
{
    void Enqueue<TService>(
        Func<TService, CancellationToken, Task> task,
        string taskName,
        string? taskInfo = null,
        int maxDurationTime = 3000
    );
}
