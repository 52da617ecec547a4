/*
 * Runs queued tasks one after another for the host's lifetime. Each task gets a token that is
 * cancelled at shutdown or when the task's own time limit passes. A failure is logged instead of
 * ending the loop.
 */
using Microsoft.Extensions.Logging;
using Sellerix.BackgroundTask.Helpers;

namespace Sellerix.BackgroundTask;

public class BackgroundTaskHostedService : Microsoft.Extensions.Hosting.BackgroundService
{
    private readonly ILogger<BackgroundTaskHostedService> _logger;

    public BackgroundTaskHostedService(ILogger<BackgroundTaskHostedService> logger)
    {
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        await foreach (var item in BackgroundTaskHelper.Queue.Reader.ReadAllAsync(stoppingToken))
        {
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
            // The limit is in milliseconds, so the default 3000 fires three seconds after the task
            // starts; a task that ignores the token keeps blocking the queue.
            timeout.CancelAfter(item.MaxDurationTime);
            try
            {
                await item.Task(timeout.Token);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Background task {TaskName} ({TaskInfo}) failed", item.TaskName, item.TaskInfo);
            }
        }
    }
}
