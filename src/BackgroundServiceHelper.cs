/*
 * Queues work from inside a live DI scope by taking a snapshot of that scope's shared state and
 * passing it, with the task and its labels, to the singleton scoped helper. That helper later
 * replays the snapshot in a new scope before resolving the service.
 */
using Sellerix.BackgroundService.Interfaces;
using Sellerix.Services.SharedScope;

namespace Sellerix.BackgroundService;

public sealed class BackgroundServiceHelper : IBackgroundServiceHelper
{
    private readonly IServiceProvider _serviceProvider;
    private readonly IBackgroundTaskScopedHelper _backgroundTaskHelper;

    public BackgroundServiceHelper(IServiceProvider serviceProvider, IBackgroundTaskScopedHelper backgroundTaskHelper)
    {
        _serviceProvider = serviceProvider;
        _backgroundTaskHelper = backgroundTaskHelper;
    }

    public void Enqueue<TService>(
        Func<TService, CancellationToken, Task> task,
        string taskName,
        string taskInfo,
        int maxDurationTime = 3000
    )
    {
        // Captured now, while the calling scope still exists, because the task runs later, when
        // that scope may already be disposed.
        var state = _serviceProvider.GetSharedScopeState();
        _backgroundTaskHelper.Enqueue(task, state, taskName, taskInfo, maxDurationTime);
    }
}
