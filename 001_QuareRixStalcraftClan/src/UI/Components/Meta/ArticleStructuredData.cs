/*
 * Emits schema.org NewsArticle structured data through the JSON-LD script built by
 * StructuredDataBase. OnParametersSet copies each parameter into a private field and marks the
 * component dirty when one differs. ShouldRender consumes that flag, and AddItems serializes the
 * fields, so the script is rebuilt only after a real change. ArticleAuthorModel is the shape for
 * authors and publishers; its value equality means re-supplying an equal publisher does not count
 * as a change.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Meta
{
    public sealed class ArticleStructuredData : StructuredDataBase
    {
        /// <summary>
        /// Shared Organization publisher built from the application's name and URL.
        /// </summary>
        public static ArticleAuthorModel DefaultPublisher { get; } = new ArticleAuthorModel(AppInfo.Name, AppInfo.URL, ArticleAuthorType.Organization);
        /// <summary>
        /// Single Person author whose URL points to a characters path under EU's URL value.
        /// </summary>
        public static IEnumerable<ArticleAuthorModel> DefaultAuthors { get; } = new ArticleAuthorModel[]
        {
            new ArticleAuthorModel(
                    AppInfo.AuthorName,
                    $"{AppInfo.URL}/characters/{StalcraftRegion.EU.ToUrlValue()}/ExampleAuthor")
        };

        protected override string StructuredDataType => "NewsArticle";

        [Parameter, EditorRequired]
        public string Headline { get; set; }
        [Parameter]
        public IEnumerable<string> Images { get; set; }
        [Parameter]
        public IEnumerable<ArticleAuthorModel> Authors { get; set; }
        [Parameter]
        public ArticleAuthorModel Publisher { get; set; }
        [Parameter]
        public DateTime? DatePublished { get; set; }
        [Parameter]
        public DateTime? DateModified { get; set; }

        private string _headline;
        private IEnumerable<string> _images;
        private IEnumerable<ArticleAuthorModel> _authors;
        private ArticleAuthorModel _publisher;
        private DateTime? _datePublished;
        private DateTime? _dateModified;
        /// <summary>
        /// Set when any parameter changed since the last render and cleared by ShouldRender.
        /// </summary>
        private bool _dirty;

        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; init; }

        protected override void OnParametersSet()
        {
            // Strings compare by value, images and authors go through EnumerableExtensions.Same,
            // the publisher uses the model's overloaded value equality, and dates use nullable
            // equality.
            if (this._headline != this.Headline)
            {
                this._headline = this.Headline;
                this._dirty = true;
            }
            if (!EnumerableExtensions.Same(this._images, this.Images))
            {
                this._images = this.Images;
                this._dirty = true;
            }
            if (!EnumerableExtensions.Same(this._authors, this.Authors))
            {
                this._authors = this.Authors;
                this._dirty = true;
            }
            if (this._publisher != this.Publisher)
            {
                this._publisher = this.Publisher;
                this._dirty = true;
            }
            if (this._datePublished != this.DatePublished)
            {
                this._datePublished = this.DatePublished;
                this._dirty = true;
            }
            if (this._dateModified != this.DateModified)
            {
                this._dateModified = this.DateModified;
                this._dirty = true;
            }
        }

        /// <summary>
        /// Blazor renders the first time without calling this, so it only gates later renders: each
        /// change yields one render, and then the flag resets.
        /// </summary>
        protected override bool ShouldRender()
        {
            bool result = this._dirty;
            this._dirty = false;
            return result;
        }

        protected override void AddItems(ref IDictionary<string, object> items)
        {
            if (string.IsNullOrWhiteSpace(this.Headline))
                return;

            // add headline
            items.Add("headline", this._headline);

            // add images, converted to abosolute URL as per guidelines
            if (this._images?.Any() ?? false)
                items.Add("image", this._images.Select(u => this.CdnUrlResolver.ResolveURL(u)));

            // add authors as in guidelines
            if (this._authors?.Any() ?? false)
                items.Add("author", this._authors);

            // add publisher as in guidelines
            if (this._publisher != null)
                items.Add("publisher", this._publisher);

            // add date publsihed
            if (this._datePublished != null)
                items.Add("datePublished", this._datePublished.Value.ToString("s"));
            // add date modified
            if (this._dateModified != null)
                items.Add("dateModified", this._dateModified.Value.ToString("s"));
        }

        public class ArticleAuthorModel : IEquatable<ArticleAuthorModel>
        {
            [JsonProperty("@type")]
            public string Type { get; }
            [JsonProperty("name")]
            public string Name { get; }
            [JsonProperty("url", NullValueHandling = NullValueHandling.Ignore)]
            public string WebsiteURL { get; }

            public ArticleAuthorModel(string name, string websiteURL, ArticleAuthorType type = ArticleAuthorType.Person)
            {
                this.Name = name;
                this.WebsiteURL = websiteURL;
                // Type is stored as text because it is written directly as the schema @type; for
                // example, Organization becomes "Organization".
                this.Type = type.ToStringFast();
            }

            public override bool Equals(object obj) => Equals(obj as ArticleAuthorModel);
            public bool Equals(ArticleAuthorModel other) => other is not null
                && this.Type == other.Type
                && this.Name == other.Name
                && this.WebsiteURL == other.WebsiteURL;
            public override int GetHashCode() => HashCode.Combine(Type, Name, WebsiteURL);
            public static bool operator ==(ArticleAuthorModel left, ArticleAuthorModel right) => EqualityComparer<ArticleAuthorModel>.Default.Equals(left, right);
            public static bool operator !=(ArticleAuthorModel left, ArticleAuthorModel right) => !(left == right);
        }

        public enum ArticleAuthorType
        {
            Person = 0,
            Organization = 1
        }
    }
}
