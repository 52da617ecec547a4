/*
 * Registers the background-task and shared-scope services, then two helpers: a singleton that runs
 * queued work in fresh scopes, and a scoped helper that captures the caller's scope state for it.
 */
using Microsoft.Extensions.DependencyInjection;
using Sellerix.BackgroundService.Interfaces;
using Sellerix.BackgroundTask;
using Sellerix.Services.SharedScope;

namespace Sellerix.BackgroundService
{
    public static class BackgroundServiceDI
    {
        public static void AddBackgroundService(this IServiceCollection services)
        {
            services.AddBackgroundTask();
            services.AddSharedScope();

            // Singleton, so one instance serves every scope; the scoped helper receives it and
            // hands it captured state.
            services.AddSingleton<IBackgroundTaskScopedHelper, BackgroundTaskScopedHelper>();
            services.AddScoped<IBackgroundServiceHelper, BackgroundServiceHelper>();
        }
    }
}
