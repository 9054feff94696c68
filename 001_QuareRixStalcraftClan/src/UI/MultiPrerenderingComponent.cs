/*
 * Base for components that hand prerendered data to their later interactive render. On the server,
 * initialization registers PersistAsync to run when component state is persisted, and derived
 * classes implement it by calling PersistItem. TryGetItem reads persisted state first and falls
 * back to the tracker, which keeps taken values available for repeated reads.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI
{
    public abstract class MultiPrerenderingComponent : ComponentBase, IDisposable
    {
        private PersistingComponentStateSubscription _prerenderingSubscription;

        [Inject]
        private IRenderLocation RenderLocation { get; init; } = null!;
        [Inject]
        protected PersistentComponentState PrerenderingState { get; init; } = null!;
        [Inject]
        protected IPrerenderingTracker Tracker { get; init; } = null!;

        protected override Task OnInitializedAsync()
        {
            if (RenderLocation.IsServer)
                _prerenderingSubscription = PrerenderingState.RegisterOnPersisting(PersistAsync);
            return Task.CompletedTask;
        }

        protected abstract Task PersistAsync();
        protected void PersistItem<T>(string id, T value)
        {
            // An id already tracked is not persisted again, so each id is written once while the
            // tracker holds it.
            if (Tracker.TryGet(id, out T? _))
                return;

            PrerenderingState.PersistAsJson(id, value);
            Tracker.Track(id, value);
        }

        /// <summary>Attempts to retrieve the finished prerendered state for a given key.</summary>
        /// <param name="id">Indicates the key to retrieve.</param>
        /// <param name="value">The retrieved value on success.</param>
        /// <returns>True if the value was obtained; otherwise false.</returns>
        protected bool TryGetItem<T>(string id, out T? value)
        {
            // TryTakeFromJson removes the entry, so the value is tracked to let later calls for
            // the same id still find it.
            bool found = PrerenderingState.TryTakeFromJson(id, out value);
            if (found)
                Tracker.Track(id, value);
            else
                found = Tracker.TryGet(id, out value);
            return found;
        }

        public virtual void Dispose()
        {
            Tracker?.Clear();

            if (RenderLocation.IsServer)
                _prerenderingSubscription.TryDispose();
        }
    }
}
