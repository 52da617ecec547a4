/*
 * Opens a scope per command-line argument, stores the argument in that scope's shared state under
 * the string type key, and queues a Greeter job that prints that entry from its own state.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Sellerix.BackgroundService;
using Sellerix.BackgroundService.Interfaces;
using Sellerix.Services.SharedScope;

var builder = Host.CreateApplicationBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddBackgroundService();
builder.Services.AddScoped<Greeter>();
using var host = builder.Build();
await host.StartAsync();

foreach (var name in args)
{
    using var scope = host.Services.CreateScope();
    scope.ServiceProvider.GetRequiredService<SharedScopeState>().Values[typeof(string)] = name;
    scope.ServiceProvider.GetRequiredService<IBackgroundServiceHelper>()
        .Enqueue<Greeter>((greeter, _) => greeter.GreetAsync(), "greet", name);
}

// Nothing awaits the queued jobs themselves; this fixed one-second delay is the only wait before
// the host is stopped.
await Task.Delay(1000);
await host.StopAsync();

public class Greeter(SharedScopeState state)
{
    public Task GreetAsync()
    {
        Console.WriteLine($"Hello, {state.Values[typeof(string)]}!");
        return Task.CompletedTask;
    }
}
