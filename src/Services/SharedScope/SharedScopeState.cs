/*
 * A state bag resolved once per scope and keyed by type, so it holds at most one value per type.
 */
namespace Sellerix.Services.SharedScope;

public class SharedScopeState
{
    public Dictionary<Type, object> Values { get; } = new();
}
