using System;
using System.Collections.Generic;
using System.Linq;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// A colour scheme of the talk editor's phrase list, saved by name
    /// (PreferenceDialog_Talk_PhraseListColorScheme_List_*).
    /// </summary>
    public sealed class TalkEditorColorSet
    {
        public static readonly TalkEditorColorSet Stripe = new TalkEditorColorSet("Stripe");
        public static readonly TalkEditorColorSet White = new TalkEditorColorSet("White");
        public static readonly TalkEditorColorSet LightBlue = new TalkEditorColorSet("LightBlue");
        public static readonly TalkEditorColorSet DarkBlue = new TalkEditorColorSet("DarkBlue");
        public static readonly TalkEditorColorSet Black = new TalkEditorColorSet("Black");

        private static readonly IEnumerable<TalkEditorColorSet> all = new[] { Stripe, White, LightBlue, DarkBlue, Black };

        public string Name { get; private set; }

        private TalkEditorColorSet(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// The set of that name (ignoring case), or null.
        /// </summary>
        public static TalkEditorColorSet Find(string name)
        {
            return all.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
