using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.UI.Components.Meta
{
    public abstract class StructuredDataBase : ComponentBase
    {
        protected abstract string StructuredDataType { get; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // prepare the basic data. JsonProperty is used to convert from snakeCase to camelCase automatically.
            IDictionary<string, object> items = new Dictionary<string, object>()
            {
                { "@context", "https://schema.org" },
                { "@type", this.StructuredDataType }
            };

            // add additional items
            this.AddItems(ref items);

            // serialize the items to JSON string
            string json = JsonConvert.SerializeObject(items, Formatting.None);

            // build the final razor tag. Suppress BL9992 as the components is meant for hosting in head tag.
            string rawHTML = $"<script suppress-error=\"BL9992\" type=\"application/ld+json\">{json}</script>";
            
            // Added as raw markup, so the JSON is not HTML-encoded.
            builder.AddMarkupContent(0, rawHTML);
        }

        protected abstract void AddItems(ref IDictionary<string, object> items);
    }
}
