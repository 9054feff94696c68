/*
 * Emits schema.org BreadcrumbList structured data from MudBlazor breadcrumb items. OnParametersSet
 * stores a changed Items and marks the component dirty, ShouldRender consumes the flag, and
 * AddItems turns each item into a numbered ListItem with an absolute link.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace QuareRix.StalcraftClan.UI.Components.Meta
{
    public sealed class BreadcrumbsStructuredData : StructuredDataBase
    {
        protected override string StructuredDataType => "BreadcrumbList";

        [Inject]
        private NavigationManager Navigation { get; init; }

        [Parameter, EditorRequired]
        public IEnumerable<BreadcrumbItem> Items { get; set; }

        private IEnumerable<BreadcrumbItem> _items;

        private bool _dirty;

        protected override void OnParametersSet()
        {
            if (!this._items.Same(this.Items))
            {
                this._items = this.Items;
                this._dirty = true;
            }
        }

        /// <summary>
        /// Renders again only after Items changed; the flag resets on each call.
        /// </summary>
        protected override bool ShouldRender()
        {
            bool result = this._dirty;
            this._dirty = false;
            return result;
        }

        protected override void AddItems(ref IDictionary<string, object> items)
        {
            if (this._items is null) 
                return;

            // convert to a list of item models
            uint position = 0;
            ICollection<BreadcrumbItemModel> models = new List<BreadcrumbItemModel>(this.Items.Count());
            foreach (BreadcrumbItem item in this._items)
            {
                position++;
                models.Add(new BreadcrumbItemModel(position, item.Text, item.Href == null 
                    ? null 
                    : this.Navigation.ToAbsoluteUri(item.Href)?.ToString()));
            }
            items.Add("itemListElement", models);
        }

        /// <summary>
        /// Entry shape for itemListElement; Type is fixed, so every entry is written as a ListItem.
        /// </summary>
        private class BreadcrumbItemModel
        {
            [JsonProperty("@type")]
            public string Type => "ListItem";

            [JsonProperty("position")]
            public uint Position { get; }

            [JsonProperty("name")]
            public string Name { get; }

            [JsonProperty("item", NullValueHandling = NullValueHandling.Ignore)]
            public string Item { get; }

            public BreadcrumbItemModel(uint position, string name, string item)
            {
                this.Position = position;
                this.Name = name;
                this.Item = item;
            }
        }
    }
}
