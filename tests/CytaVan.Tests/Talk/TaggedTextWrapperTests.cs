/*
 * Tests TaggedTextWrapper on a fixed wordwise description in which sil and pau words carry
 * phonemes but no text. The first test reads back an accent edit and a phrase combine. It also
 * checks the notices raised on the static OperationNotice event. The second test divides a phrase
 * inside a word and checks the texts and pronunciation of the two halves.
 */
using System.Collections.Generic;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.Primitives.TSTalker2Assistance;
using Xunit;

namespace CytaVan.Tests.Talk
{
    public class TaggedTextWrapperTests
    {
        // 今日は/いい天気 as the engine's wordwise description: two accent phrases.
        internal const string Sentence =
            "<word phoneme=\"sil\" />" +
            "<word phoneme=\"ky,o|u|w,a\" pronunciation=\"キョウワ\" hl=\"hll\" chain=\"0\">今日は</word>" +
            "<word phoneme=\"pau\" />" +
            "<word phoneme=\"i|i\" pronunciation=\"イイ\" hl=\"lh\" chain=\"0\">いい</word>" +
            "<word phoneme=\"t,e|N|k,i\" pronunciation=\"テンキ\" hl=\"hll\" chain=\"1\">天気</word>" +
            "<word phoneme=\"sil\" />";

        [Fact]
        public void AccentEditAndCombineAreReadBackWithTheirNotices()
        {
            var notices = new List<TaggedTextEventArgs>();
            // OperationNotice is static, so the handler keeps only notices sent by a wrapper. The
            // finally block unsubscribes so that later tests do not add to this list.
            System.EventHandler<TaggedTextEventArgs> handler = (s, e) => { if (s is TaggedTextWrapper) notices.Add(e); };
            TaggedTextWrapper.OperationNotice += handler;
            try
            {
                var wrapper = new TaggedTextWrapper(Sentence);
                Assert.Equal(3, wrapper.PhraseCount); // 今日は, the pause, いい天気
                // Building the wrapper raises no notice; the Preliminary and StateChanged notices
                // checked below come from the edits.
                Assert.Empty(notices);

                wrapper.SetAccent(1);
                Assert.Equal(AccentState.High, wrapper.ExportAccentStates()[1]);

                // Combining at 2 takes the three phrases down to one.
                wrapper.CombinePhrase(2);
                Assert.Equal(1, wrapper.PhraseCount);

                var edited = wrapper.GetEditedDefinition();
                Assert.Contains("今日は", edited);
                Assert.Contains("天気", edited);
                // The original definition stays as given, while the edited one reflects the accent
                // and combine.
                Assert.NotEqual(wrapper.GetOriginalDefinition(), edited);

                Assert.Contains(notices, n => n.EventType == TaggedTextEventType.Preliminary);
                Assert.Contains(notices, n => n.EventType == TaggedTextEventType.StateChanged && n.TriggerOperation == TaggedTextOperation.CombinePhrase);
            }
            finally
            {
                TaggedTextWrapper.OperationNotice -= handler;
            }
        }

        [Fact]
        public void DividePhraseInsideAWordSplitsItIntoHiraganaHalves()
        {
            var wrapper = new TaggedTextWrapper(Sentence);

            wrapper.DividePhrase(7); // between テ and ンキ of 天気 (moras: キョウワ, pau, イイ, テンキ)

            // Dividing adds a fourth phrase. The pause keeps its empty text, and いい天気 splits into
            // いいて and んき, where the split word's halves are written in hiragana from its reading.
            // The second half keeps the pronunciation ンキ.
            Assert.Equal(new[] { "今日は", "", "いいて", "んき" }, System.Array.ConvertAll(wrapper.Phrases, p => p.Text));
            Assert.Contains("pronunciation=\"ンキ\"", wrapper.GetEditedDefinition());
        }
    }
}
