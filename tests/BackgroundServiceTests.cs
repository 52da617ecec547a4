/*
 * Each test builds its own host with AddBackgroundService and checks one promise of the job queue.
 * State is copied at enqueue time and outlives its scope, a throwing job doesn't stop later ones,
 * and an overdue job sees its token cancelled.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Sellerix.BackgroundService.Interfaces;
using Sellerix.Services.SharedScope;
using Xunit;

namespace Sellerix.BackgroundService.Tests;

// One class, so its tests run one at a time: every host in the process reads the one task queue.
public class BackgroundServiceTests
{
    /// <summary>
    /// The host is built but not started, so each test chooses whether jobs can run before or after
    /// it queues them.
    /// </summary>
    private static IHost CreateHost()
    {
        var builder = Host.CreateApplicationBuilder();
        builder.Services.AddBackgroundService();
        return builder.Build();
    }

    [Fact]
    public async Task Job_sees_the_state_its_request_stored_after_the_request_scope_is_gone()
    {
        using var host = CreateHost();
        var seen = new TaskCompletionSource<object>();
        using (var scope = host.Services.CreateScope())
        {
            var state = scope.ServiceProvider.GetRequiredService<SharedScopeState>();
            state.Values[typeof(string)] = "stored";
            scope.ServiceProvider.GetRequiredService<IBackgroundServiceHelper>().Enqueue<SharedScopeState>((jobState, _) =>
            {
                seen.SetResult(jobState.Values[typeof(string)]);
                return Task.CompletedTask;
            }, "read state");
            // This is written after the enqueue, and the assertion expects "stored", so the job
            // must get a copy taken when it was queued.
            state.Values[typeof(string)] = "changed after enqueue";
        }

        // The host starts only once the scope is disposed, so the job cannot run while its request
        // scope still exists.
        await host.StartAsync();
        // The five-second limit turns a job that never runs into a failure instead of a hang.
        Assert.Equal("stored", await seen.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public async Task Failing_job_does_not_stop_the_next_one()
    {
        using var host = CreateHost();
        await host.StartAsync();
        var ran = new TaskCompletionSource();
        var helper = host.Services.GetRequiredService<IBackgroundTaskScopedHelper>();
        helper.Enqueue(_ => throw new InvalidOperationException(), "throws");
        helper.Enqueue(_ => Task.FromResult(ran.TrySetResult()), "next");

        await ran.Task.WaitAsync(TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task Job_running_past_its_max_duration_is_cancelled()
    {
        using var host = CreateHost();
        await host.StartAsync();
        var cancelled = new TaskCompletionSource<object>();
        host.Services.GetRequiredService<IBackgroundTaskScopedHelper>().Enqueue<SharedScopeState>(async (state, token) =>
        {
            // An infinite delay ends only through cancellation; ContinueWith absorbs that
            // cancellation so the next line still runs.
            await Task.Delay(Timeout.Infinite, token).ContinueWith(_ => { });
            cancelled.SetResult(state.Values[typeof(string)]);
        }, new Dictionary<Type, object> { [typeof(string)] = "handed in" }, "slow", maxDurationTime: 100);

        Assert.Equal("handed in", await cancelled.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }
}
