using System.Collections.Generic;
using System.Linq;

namespace CytaVan.Editor.Adapters
{
    public sealed partial class SceneCircuit : ViewModelBase
    {
        /// <summary>
        /// After the user glossary changed (the vocalizers are reloaded first): the lines whose
        /// text holds the word are read again.
        /// </summary>
        public void RevaluateReadingOf(string word)
        {
            RevaluateReadingOf(new[] { word });
        }

        public void RevaluateReadingOf(IEnumerable<string> words)
        {
            Units.OfType<TextVocalCircuit>().Where(item => item.IsValid && words.Any(word => item.Text.Contains(word))).ToArray().ForEach(item => item.RebuildPhonemes());
        }
    }
}
