/*
 * Registers the enqueue helper as a singleton, alongside the hosted service that reads and runs
 * whatever the helper queues.
 */
using Microsoft.Extensions.DependencyInjection;
using Sellerix.BackgroundTask.Helpers;
using Sellerix.BackgroundTask.Interfaces;

namespace Sellerix.BackgroundTask;

public static class BackgroundTaskDI
{
    public static void AddBackgroundTask(this IServiceCollection services)
    {
        services.AddSingleton<IBackgroundTaskHelper, BackgroundTaskHelper>();
        services.AddHostedService<BackgroundTaskHostedService>();
    }
}
