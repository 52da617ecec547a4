/*
 * Runs queued tasks against services resolved from a new DI scope. Enqueue wraps the task in a
 * closure and hands it to the base queue. When the queue invokes that closure, a fresh scope is
 * created and seeded with the captured shared state, and TService is resolved from it and passed
 * to the task.
 */
using Microsoft.Extensions.DependencyInjection;
using Sellerix.BackgroundService.Interfaces;
using Sellerix.BackgroundTask.Helpers;
using Sellerix.Services.SharedScope;

namespace Sellerix.BackgroundService;

public class BackgroundTaskScopedHelper : BackgroundTaskHelper, IBackgroundTaskScopedHelper
{
    private readonly IServiceProvider _serviceProvider;

    public BackgroundTaskScopedHelper(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public void Enqueue<TService>(Func<TService, CancellationToken, Task> task, Dictionary<Type, object> scopeState, string taskName,
        string? taskInfo = null,
        int maxDurationTime = 3000)
    {
        // The closure defers scope creation until the base queue runs it with its own cancellation
        // token.
        base.Enqueue((cancellationToken) =>
        {
            return RunTaskAsync(task, scopeState, cancellationToken);
        }, taskName, taskInfo, maxDurationTime);
    }

    private async Task RunTaskAsync<TService>(Func<TService, CancellationToken, Task> task, Dictionary<Type, object> scopeState, CancellationToken cancellationToken)
    {
        using var scope = _serviceProvider.CreateScope();
        // Must come before resolution so that services built in this scope see the caller's shared
        // state.
        scope.ServiceProvider.LoadSharedScopeState(scopeState);

        // Throws if TService is not registered; the using declaration still disposes the scope.
        var service = scope.ServiceProvider.GetRequiredService<TService>();
        await task(service, cancellationToken);
    }
}
