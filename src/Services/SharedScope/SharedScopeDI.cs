/*
 * Registers the per-scope state bag and copies its entries between scope providers, so values set
 * in one scope can be loaded into another.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Sellerix.Services.SharedScope;

public static class SharedScopeDI
{
    public static void AddSharedScope(this IServiceCollection services)
    {
        services.AddScoped<SharedScopeState>();
    }

    public static Dictionary<Type, object> GetSharedScopeState(this IServiceProvider serviceProvider)
    {
        // This builds a new dictionary, so later writes to the scope's state miss the copy, though
        // the values themselves are not cloned.
        return new Dictionary<Type, object>(serviceProvider.GetRequiredService<SharedScopeState>().Values);
    }

    public static void LoadSharedScopeState(this IServiceProvider serviceProvider, Dictionary<Type, object> scopeState)
    {
        var values = serviceProvider.GetRequiredService<SharedScopeState>().Values;
        foreach (var (type, value) in scopeState)
        {
            values[type] = value;
        }
    }
}
