/*
 * A Performance pairs an Actor with a Cue action; Redrawing ignores its argument and invalidates
 * the actor's rendering only when the actor is a FrameworkElement.
 */
using System.Windows;

namespace CytaVan.Editor.MissionAssistant
{
    public abstract class Performance
    {
        public abstract void Cue(object direction);

        public DependencyObject Actor { get; set; }
    }

    public class Redrawing : Performance
    {
        public override void Cue(object direction)
        {
            var actor = this.Actor as FrameworkElement;
            if (actor != null)
            {
                actor.InvalidateVisual();
            }
        }
    }
}
