/*
 * Extends the base background-task contract with an Enqueue overload that takes a captured
 * scope-state dictionary, which is restored before the task's service is resolved.
 */
using Sellerix.BackgroundTask.Interfaces;

namespace Sellerix.BackgroundService.Interfaces;

public interface IBackgroundTaskScopedHelper : IBackgroundTaskHelper
{
    void Enqueue<TService>(Func<TService, CancellationToken, Task> task, Dictionary<Type, object> scopeState, string taskName,
        string? taskInfo = null,
        int maxDurationTime = 3000);
}
