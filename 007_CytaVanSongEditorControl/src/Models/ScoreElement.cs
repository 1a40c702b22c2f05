/*
 * Defines the base class for score elements, which are ordered by clock position and then by
 * element type. It also carries shared static Type and object slots, a change event, and empty
 * virtual hooks for score output, XML output and memento preparation. Subclasses override these
 * hooks as needed.
 */
using System;
using System.Xml.Linq;

namespace CytaVan.SongEditorControl.Models
{
    public class ScoreElement : IComparable<ScoreElement>, ICloneable
    {
        internal static Type tssingerTSSingerCLI;
        internal static Type tssingerBeatType;
        internal static Type tssingerNote;
        internal static Type tssingerRest;
        internal static Type tssingerPitch;
        internal static Type tssingerPitchSteps;
        internal static object tssingerModeMINOR;
        internal static object tssingerModeMAJOR;
        internal static object tssingerGradualDynamicsCRESCENDO_BEGIN;
        internal static object tssingerGradualDynamicsCRESCENDO_END;
        internal static object tssingerGradualDynamicsDIMINUENDO_BEGIN;
        internal static object tssingerGradualDynamicsDIMINUENDO_END;
        internal static object tssingerSuddenDynamicsPPPP;
        internal static object tssingerSuddenDynamicsPPP;
        internal static object tssingerSuddenDynamicsPP;
        internal static object tssingerSuddenDynamicsP;
        internal static object tssingerSuddenDynamicsMP;
        internal static object tssingerSuddenDynamicsN;
        internal static object tssingerSuddenDynamicsMF;
        internal static object tssingerSuddenDynamicsF;
        internal static object tssingerSuddenDynamicsFF;
        internal static object tssingerSuddenDynamicsFFF;
        internal static object tssingerSuddenDynamicsFFFF;
        internal static object tssingerSyllabicsSINGLE;
        internal static object tssingerSyllabicsBEGIN;
        internal static object tssingerSyllabicsMIDDLE;
        internal static object tssingerSyllabicsEND;
        /// <summary>
        /// Starts as an empty delegate, so raising it with no subscribers needs no null check.
        /// </summary>
        internal static EventHandler Changed = delegate { };
        internal ScoreElementType Type;
        internal Memento.Memento<ScoreElement, Guid> memento;

        #region accessor
        public int Clock { get; set; }
        internal bool IsSelected { get; set; }
        internal bool IsPaste { get; set; }

        #endregion

        #region abstract or virtual method
        /// <summary>
        /// The base does nothing, so only subclasses that override it write into the score object.
        /// </summary>
        internal virtual void ToScore(object score)
        {
        }

        internal virtual void ToXML(XElement node)
        {
        }

        /// <summary>
        /// Orders first by Clock and then by the numeric value of Type, so two elements at clock
        /// 480 sort by their type codes.
        /// </summary>
        public virtual int CompareTo(ScoreElement other)
        {
            // A null argument throws rather than sorting nulls first.
            if (other == null) throw new ArgumentNullException();
            int difference = (Clock - other.Clock);
            if (difference == 0) difference = (int)Type - (int)other.Type;
            return difference;
        }
        public virtual object Clone()
        {
            // This is a shallow copy, so reference fields such as memento are shared with the
            // original.
            return this.MemberwiseClone();
        }
        internal virtual void CopyTo(ScoreElement element)
        {
            // The base copies only Clock, and overriding subclasses must copy their own fields.
            element.Clock = this.Clock;
        }
        internal virtual void PrepareMemento(Guid targetTrackId)
        {
        }

        #endregion
    }
}
