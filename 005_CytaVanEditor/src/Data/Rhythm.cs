/*
 * Holds a time signature as numerator and denominator, read from text such as "3/4" and written
 * back in the same form.
 */
using System;
using System.Linq;

namespace CytaVan.Editor.Data
{
    public sealed class Rhythm : ModelBase
    {
        public int Numerator { get; set; }
        public int Denominator { get; set; }

        public Rhythm(int numerator, int denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public Rhythm(string definition)
        {
            var items = definition.Split('/');
            int num;

            // A part that does not parse falls back to 4, so "x/8" gives 4/8.
            Numerator = int.TryParse(items[0], out num) ? num : 4;
            Denominator = int.TryParse(items[1], out num) ? num : 4;

            // A denominator outside 2, 4, 8, 16 and 32 becomes 4, so "3/5" gives 3/4, while the
            // numerator is not checked.
            if (new[] { 2, 4, 8, 16, 32 }.Any(item => item == Denominator) == false)
            {
                Denominator = 4;
            }
        }

        public override string ToString()
        {
            return String.Format("{0}/{1}", Numerator, Denominator);
        }
    }
}
