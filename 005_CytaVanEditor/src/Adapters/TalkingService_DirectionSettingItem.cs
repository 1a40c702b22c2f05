/*
 * Describes the feeling choice for one talk cast: the list offered to the user and the feeling
 * initially selected from the saved direction name.
 */
using System.Collections;
using System.Linq;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    public sealed class TalkingService_DirectionSettingItem
    {
        /// <summary>
        /// Label for the entry whose value is Feeling.Null; a saved direction equal to it selects
        /// that entry.
        /// </summary>
        private const string defaultFeelingName = "(既定)";

        public string Name { get; private set; }
        public string CastId { get; private set; }
        public object SelectedValue { get; set; }

        public Feeling Feeling
        {
            get { return this.SelectedValue as Feeling; }
        }
        public string FeelingName
        {
            get
            {
                // Feeling.Null reads as the default label; any other selection reads as its own
                // name.
                if (this.Feeling != Feeling.Null)
                {
                    return this.Feeling.IfNotNull(a => a.Name);
                }
                else
                {
                    return TalkingService_DirectionSettingItem.defaultFeelingName;
                }
            }
        }
        public IEnumerable FeelingSources { get; private set; }
        public bool IsEnabled { get; private set; }

        public TalkingService_DirectionSettingItem(string name, string castId)
        {
            this.Name = name;
            this.CastId = castId;
            this.IsEnabled = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Any(item => item.Id == castId);
            if (this.IsEnabled)
            {
                // Marker entries are left out of both the choices and the initial selection.
                var feelings = TextVocal.Personalities.First(item => item.Id == castId).Where(item => !item.IsMarker);
                var directionName = ObjectHolder.RuntimeSettings.TalkingService.DirectionMap.GetValueOrDefault(castId);
                // Precedence: with no saved name, the cast's InitialValueMap name is used, or the
                // first feeling when the map lacks the cast; the default label selects
                // Feeling.Null; any other name is matched, falling back to that same initial rule
                // when no feeling has it.
                if (directionName == null)
                {
                    this.SelectedValue = Feeling.InitialValueMap.ContainsKey(castId) ? feelings.FirstOrDefault(item => item.Name == Feeling.InitialValueMap[castId]) : feelings.First();
                }
                else if (directionName == TalkingService_DirectionSettingItem.defaultFeelingName)
                {
                    this.SelectedValue = Feeling.Null;
                }
                else
                {
                    this.SelectedValue = feelings.FirstOrDefault(item => item.Name == directionName) ?? (Feeling.InitialValueMap.ContainsKey(castId) ? feelings.FirstOrDefault(item => item.Name == Feeling.InitialValueMap[castId]) : feelings.First());
                }
                // The default entry always comes first, then each non-marker feeling as a
                // Name/Value pair, so a cast with three feelings offers four choices.
                this.FeelingSources = new[] { new { Name = TalkingService_DirectionSettingItem.defaultFeelingName, Value = Feeling.Null } }.Concat(feelings.Select(item => new { item.Name, Value = item })).ToArray();
            }
            else
            {
                // Casts not among the available talk voices offer only the default entry, already
                // selected.
                this.SelectedValue = Feeling.Null;
                this.FeelingSources = new[] { new { Name = TalkingService_DirectionSettingItem.defaultFeelingName, Value = Feeling.Null } };
            }
        }
    }
}
