/*
 * Reflects over the UI assembly to find every concrete, closed component, collects its [Inject]
 * properties including inherited private ones, and fails, listing each component and service pair,
 * for any service that Services cannot resolve.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Jobs;

/// <summary>Every service a page or component injects resolves from the client Program's own registrations.</summary>
public class WiringTests : JobTestBase
{
    [Fact]
    public void EveryInjectedServiceResolves()
    {
        var missing = typeof(QuareRix.StalcraftClan.UI.Program).Assembly.GetTypes()
            .Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
            .SelectMany(t => Injected(t).Select(p => (Component: t, Service: p.PropertyType)))
            .Where(x => !x.Service.ContainsGenericParameters && this.Services.GetService(x.Service) == null)
            .Select(x => $"{x.Component.Name}: {x.Service}")
            .Distinct();
        Assert.Empty(missing);
    }

    private static IEnumerable<PropertyInfo> Injected(Type type)
    {
        // GetProperties on a derived type omits its bases' private properties, so the loop walks
        // each base type with DeclaredOnly. This returns every injected property exactly once.
        for (; type != null; type = type.BaseType)
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (property.GetCustomAttribute<InjectAttribute>() != null)
                    yield return property;
    }
}
