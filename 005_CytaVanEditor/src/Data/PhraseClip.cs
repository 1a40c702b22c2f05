/*
 * Holds a named clip with remarks, a private copy of a TextVocal and the author and TTS
 * generations, and converts it to and from a "Clip" XML element. It is built either from a name
 * and unit, which gets a new Id and the current generations, or from a saved element, which is
 * kept and read through Restore. A cast that is no longer available leaves Unit null and IsValid
 * false, and ToXElement then returns the saved element unchanged, so its data survives a save.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using CytaVan.Talk.RemoteService;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
    public sealed class PhraseClip : PreservableModel, IEquatable<PhraseClip>
    {
        /// <summary>
        /// Id is set only in the constructors and Restore, and equality compares it alone.
        /// </summary>
        public Guid Id { get; private set; }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        private string remarks = String.Empty;
        private const int maxRemarksLength = 200;

        public string Remarks
        {
            get { return remarks; }
            set
            {
                if (remarks != value)
                {
                    // Longer text is cut to the first 200 characters, so a 250-character value is
                    // stored as its first 200.
                    if (value.Length > maxRemarksLength)
                    {
                        value = value.Substring(0, maxRemarksLength);
                    }
                    remarks = value;
                    NotifyPropertyChanged("Remarks");
                }
            }
        }

        /// <summary>
        /// False when Restore found no available cast for the unit or failed before creating it.
        /// </summary>
        public override bool IsValid { get { return Unit != null; } }

        private TextVocal unit;
        public TextVocal Unit
        {
            get { return unit; }
            private set
            {
                // This compares references, so any new copy, even an identical one, raises the
                // notification.
                if (!ReferenceEquals(unit, value))
                {
                    unit = value;
                    NotifyPropertyChanged("Unit");
                }
            }
        }

        public AuthorGeneration AuthorGeneration { get; private set; }
        public SoundEngineGeneration TTSGeneration { get; private set; }

        public PhraseClip(string name, TextVocal unit)
        {
            Id = Guid.NewGuid();
            Name = name;
            // The XML round trip gives the clip its own instance, and both copies are then linked
            // to this clip's Id.
            Unit = new TextVocal(unit.ToXElement());
            ((IPhraseClipLinkage)Unit).ClipId = ((IPhraseClipLinkage)unit).ClipId = Id;
            AuthorGeneration = ConcreteWareGeneration.Current.Author;
            TTSGeneration = ConcreteWareGeneration.Current.TTS;
        }

        private XElement savedElement;
        public PhraseClip(XElement element)
        {
            // The element is kept both for Restore and as the fallback output of ToXElement.
            savedElement = element;
            Restore();
        }

        public void Restore()
        {
            try
            {
                // A clip made from a name and unit has no saved element, so Restore does nothing
                // for it.
                if (savedElement == null)
                {
                    return;
                }

                Id = new Guid(savedElement.AttributeOf("Id"));
                Name = savedElement.AttributeOf("Name");
                var remarks = savedElement.AttributeOf("Remarks");
                Remarks = (remarks.Length <= maxRemarksLength) ? remarks : remarks.Substring(0, maxRemarksLength);

                var unitElement = savedElement.ElementOf("Unit");
                // Unit is created only when its CastId matches an available talk vocal source, and
                // otherwise stays null.
                if (ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Any(setting => setting.Id == unitElement.AttributeOf("CastId")))
                {
                    Unit = new TextVocal(unitElement);
                    ((IPhraseClipLinkage)Unit).ClipId = Id;
                }
                var generation = ConcreteWareGeneration.Create(savedElement.ElementOf("Generation"));
                AuthorGeneration = generation.Author;
                this.TTSGeneration = generation.TTS;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so fields read before the failure keep their
                // new values.
                Logger.WriteErrorLog(ex);
            }
        }

        public override XElement ToXElement()
        {
            // An invalid clip rewrites nothing and hands back the original XML.
            if (!IsValid && savedElement != null)
            {
                return savedElement;
            }

            var result = new XElement("Clip",
                new XAttribute("Id", Id),
                new XAttribute("Name", Name),
                new XElement("Generation",
                    AuthorGeneration.ToXElement(),
                    TTSGeneration.ToXElement(true, item => item.Id == Unit.CastId)
                ),
                Unit.ToXElement()
            );

            // Remarks are written only when they are not blank.
            if (!String.IsNullOrWhiteSpace(Remarks))
            {
                result.Add(new XAttribute("Remarks", Remarks));
            }

            return result;
        }

        /// <summary>
        /// Replaces Unit with a copy of the argument and keeps the argument's ClipId, not this
        /// clip's Id.
        /// </summary>
        public void Update(TextVocal unit)
        {
            Unit = new TextVocal(unit.ToXElement());
            ((IPhraseClipLinkage)Unit).ClipId = ((IPhraseClipLinkage)unit).ClipId;
        }

        /// <summary>
        /// This is an explicit implementation, so it is reached only through
        /// IEquatable&lt;PhraseClip&gt;, and only Id is compared.
        /// </summary>
        bool IEquatable<PhraseClip>.Equals(PhraseClip other)
        {
            return this.Id == other.Id;
        }
    }
}
