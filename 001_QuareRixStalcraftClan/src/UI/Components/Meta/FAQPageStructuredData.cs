/*
 * Emits schema.org FAQPage structured data whose mainEntity is the supplied question list. It
 * follows the same dirty-flag cycle as the other structured data components: OnParametersSet
 * records a changed Items, ShouldRender consumes the flag, and AddItems writes the list.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
namespace QuareRix.StalcraftClan.UI.Components.Meta
{
    public sealed class FAQPageStructuredData : StructuredDataBase
    {
        protected override string StructuredDataType => "FAQPage";

        [Parameter, EditorRequired]
        public IEnumerable<FaqPageItemModel> Items { get; set; }

        private IEnumerable<FaqPageItemModel> _items;

        private bool _dirty;

        protected override void OnParametersSet()
        {
            if (!this._items.Same(this.Items))
            {
                this._items = this.Items;
                this._dirty = true;
            }
        }

        protected override bool ShouldRender()
        {
            bool result = this._dirty;
            this._dirty = false;
            return result;
        }

        protected override void AddItems(ref IDictionary<string, object> items)
        {
            // A null Items leaves only @context and @type in the script.
            if (this._items is null)
                return;

            items.Add("mainEntity", this._items);
        }

        /// <summary>
        /// Question entry in which name holds the question and acceptedAnswer holds a nested Answer
        /// object.
        /// </summary>
        public class FaqPageItemModel
        {
            [JsonProperty("@type")]
            public string Type => "Question";

            [JsonProperty("name")]
            public string Question { get; }

            /// <summary>
            /// Private, yet still serialized, because Newtonsoft includes non-public members that
            /// carry JsonProperty.
            /// </summary>
            [JsonProperty("acceptedAnswer")]
            private AcceptedAnswerModel AcceptedAnswer { get; }

            /// <summary>
            /// Ignored so the answer text is not written twice, once here and once inside
            /// acceptedAnswer.
            /// </summary>
            [JsonIgnore]
            public string Answer => this.AcceptedAnswer.Asnwer;

            public FaqPageItemModel(string question, string answer)
            {
                this.Question = question;
                this.AcceptedAnswer = new AcceptedAnswerModel(answer);
            }

            private class AcceptedAnswerModel
            {
                [JsonProperty("@type")]
                public string Type => "Answer";

                [JsonProperty("text")]
                public string Asnwer { get; }

                public AcceptedAnswerModel(string answer)
                {
                    this.Asnwer = answer;
                }
            }
        }
    }
}
