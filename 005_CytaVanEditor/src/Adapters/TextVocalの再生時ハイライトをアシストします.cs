/*
 * Tracks which text vocal units are sounding during playback and moves the talk editor focus, the
 * analysis panel, the portrait and the group icon to them. Starting playback hands over the units,
 * clears their flags and builds a window around time zero. Each time update rebuilds that window
 * after at least one second of forward progress and toggles per-unit IsInScheduledPlayback flags.
 * Stopping clears the flags and shows the analysis for the selected unit again. All state is
 * static and shared between these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CytaVan.Editor.Adapters
{
    internal static class TextVocalの再生時ハイライトをアシストします
    {
        #region FIELDS
        /// <summary>
        /// All units handed over at playback start; while null, time updates do nothing.
        /// </summary>
        private static IEnumerable<TextVocalCircuit> preparedData;
        /// <summary>
        /// Units near the last refresh time, stored as an array so that each update scans only this
        /// subset.
        /// </summary>
        private static IEnumerable<TextVocalCircuit> spotData;
        /// <summary>
        /// Playback time of the last window refresh.
        /// </summary>
        private static TimeSpan previousTime;
        #endregion

        #region METHODS
        public static void AudioControlCircuitのPlayの中で再生対象が決まったらそれ渡して(SceneCircuit scene, IEnumerable<TextVocalCircuit> data)
        {
            TextVocalの再生時ハイライトをアシストします.preparedData = data;
            // Clearing the flags lets each unit trigger focus once on its first entry.
            GeneralExtensions.ForEach<TextVocalCircuit>(TextVocalの再生時ハイライトをアシストします.preparedData, new Action<TextVocalCircuit>((TextVocalCircuit item) => item.IsInScheduledPlayback = false));
            TextVocalの再生時ハイライトをアシストします.UpdateSpotData(TimeSpan.Zero);
            TextVocalの再生時ハイライトをアシストします.previousTime = TimeSpan.Zero;
        }

        public static void SceneCircuitのPlaybackTimeの更新とともに(SceneCircuit scene, TimeSpan spotTime)
        {
            if (TextVocalの再生時ハイライトをアシストします.preparedData == null)
                return;
            // Throttles refreshes, e.g. previousTime 3s: 3.5s keeps the window, 4.2s rebuilds it;
            // a backward seek gives a negative gap and no refresh.
            if (spotTime - TextVocalの再生時ハイライトをアシストします.previousTime >= TimeSpan.FromSeconds(1.0))
            {
                TextVocalの再生時ハイライトをアシストします.UpdateSpotData(spotTime);
                TextVocalの再生時ハイライトをアシストします.previousTime = spotTime;
            }
            foreach (TextVocalCircuit spotDatum in TextVocalの再生時ハイライトをアシストします.spotData)
            {
                TimeSpan? endTime = spotDatum.StartTime + spotDatum.Duration;
                // The interval is half-open; a null StartTime or Duration makes the comparison
                // false, so the unit falls through to the reset.
                if (spotDatum.StartTime <= spotTime && spotTime < endTime)
                {
                    // A unit already flagged is skipped, so focus changes only on entry.
                    if (spotDatum.IsInScheduledPlayback)
                        continue;
                    spotDatum.IsInScheduledPlayback = true;
                    scene.TalkEditor.FocusedUnit = spotDatum;
                    if (scene.FollowsIndicationCursor)
                    {
                        CytaVan.Editor.MissionAssistant.ObjectHolder.TalkAnalyze.TaggedText = spotDatum.GetPhonemeDescription();
                        CytaVan.Editor.MissionAssistant.ObjectHolder.TalkAnalyze.TaggedTextWrapper = spotDatum.Data.TSAnalyzedDataEditor;
                        CytaVan.Editor.MissionAssistant.ObjectHolder.TalkAnalyze.Commit();
                    }
                    if (spotDatum.IsInSelectedGroup)
                        scene.ChangePortraitToTypicalImage(spotDatum.Category, spotDatum.CastId);
                    scene.ChangeGroupIconToTypicalImage(spotDatum);
                    continue;
                }
                // Clearing the flag on leaving lets the unit refocus if playback re-enters it.
                spotDatum.IsInScheduledPlayback = false;
            }
        }

        public static void AudioControlCircuitのOnStopあたりで呼ぶ(SceneCircuit scene)
        {
            GeneralExtensions.ForEach<TextVocalCircuit>(TextVocalの再生時ハイライトをアシストします.preparedData, new Action<TextVocalCircuit>((TextVocalCircuit item) => item.IsInScheduledPlayback = false));
            if (!scene.FollowsIndicationCursor || scene.TalkEditor == null)
                return;
            scene.TalkEditor.NotifyFocusChanged();
            TextVocalCircuit selectedUnit = scene.TalkEditor.SelectedUnit as TextVocalCircuit;
            if (selectedUnit == null)
                return;
            CytaVan.Editor.MissionAssistant.ObjectHolder.TalkAnalyze.TaggedText = selectedUnit.GetPhonemeDescription();
            CytaVan.Editor.MissionAssistant.ObjectHolder.TalkAnalyze.TaggedTextWrapper = selectedUnit.Data.TSAnalyzedDataEditor;
            CytaVan.Editor.MissionAssistant.ObjectHolder.TalkAnalyze.Commit();
        }

        private static void UpdateSpotData(TimeSpan spotTime)
        {
            // The window spans one second each side, clamped at zero: 0.4s gives [0, 1.4s], 5s
            // gives [4s, 6s].
            TimeSpan under = spotTime < TimeSpan.FromSeconds(1.0) ? TimeSpan.Zero : spotTime - TimeSpan.FromSeconds(1.0);
            TimeSpan over = spotTime + TimeSpan.FromSeconds(1.0);
            TextVocalの再生時ハイライトをアシストします.spotData = TextVocalの再生時ハイライトをアシストします.preparedData.Where<TextVocalCircuit>(item =>
            {
                TimeSpan? endTime = item.StartTime + item.Duration;
                if (under <= item.StartTime && item.StartTime <= over)
                    return true;
                if (under <= endTime && endTime <= over)
                    return true;
                // This catches units that start before and end after the whole window.
                return item.StartTime <= under && over <= endTime;
            }).ToArray<TextVocalCircuit>();
        }
        #endregion
    }
}
