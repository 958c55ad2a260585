/*
 * Keeps an ordered list of range labels for one element attribute. Each label's Value is the upper
 * bound of its band, and the previous label's Value is the lower bound. Inserting or removing a
 * label, or changing the attribute's MaxValue, reruns CalcRanges, which passes every label through
 * GetIndexRange and writes the upper bound back. GetLabel and GetLabelObject scan the same bands
 * to find which label a number falls into.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace DALRITRO.Entities.Models
{
    public class AttributeRangeLabels : SmartObservableCollection<AttributeRangeLabel>
    {
        public ElementAttribute Attribute {get; private set;}

        public AttributeRangeLabels(ElementAttribute attribute)
        {
            this.Attribute = attribute;
            attribute.PropertyChanged += attribute_PropertyChanged;
        }
        private void attribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a MaxValue change on the attribute causes a recalculation; changes to any other
            // property name are ignored.
            if (e.PropertyName == nameof(this.Attribute.MaxValue))
                this.CalcRanges();
        }
        protected override void InsertItem(int index, AttributeRangeLabel item)
        {
            // Parent is set before the base insert, so the label already points at this collection
            // when it is added and the bands are recalculated.
            item.Parent = this;
            base.InsertItem(index, item);
            this.CalcRanges();
        }

        private void CalcRanges()
        {
            for(int i = 0; i < this.Count; i ++)
            {
                // GetIndexRange reads labels through Attribute.AttributeRangeLabels rather than
                // this list, so the bound written here is the Value of the label at the same index
                // in that collection.
                var range = this.GetIndexRange(i);
                this[i].Value = range.Item2;
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
        }
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            this.CalcRanges();
        }
        /// <summary>
        /// Returns (min, max) for one label: the first runs from MinValue (or 0 when SetMinValue is
        /// off) up to its Value, and the others, the last too, from the previous Value to their own.
        /// Example: values 10, 20, 30 give (0,10), (10,20), (20,30).
        /// </summary>
        public Tuple<double, double> GetIndexRange(int index)
        {
            // On an empty collection every index is rejected here, and the error is an
            // ArgumentException rather than ArgumentOutOfRangeException.
            if (index >= this.Count || index < 0)
            {
                throw new ArgumentException("Index is outside of the range");
            }

            var min = 0.0;
            var max = 0.0;
            var minOrig = 0.0;
            var count = index + 1;

            // Without SetMinValue the first band starts at 0, whatever MinValue holds.
            if (this.Attribute.SetMinValue == true)
            {
                minOrig = this.Attribute.MinValue;
            }
            if (count == 1)
            {
                min = minOrig;
                max = this.Attribute.AttributeRangeLabels.ElementAt(index).Value;

            }
            else if (count == this.Count)
            {
                min = this.Attribute.AttributeRangeLabels.ElementAt(index - 1).Value;
                max = this.Attribute.AttributeRangeLabels.ElementAt(index).Value;
            }
            else
            {
                min = this.Attribute.AttributeRangeLabels.ElementAt(index - 1).Value;
                max = this.Attribute.AttributeRangeLabels.ElementAt(index).Value;
            }
            return new Tuple<double, double>(min, max);

        }

        public string GetLabel(double value)
        {
            for (var i = 0; i < this.Count; i++)
            {
                var range = this.GetIndexRange(i);
                // The last label has no upper bound and an exclusive lower bound, while the others
                // are inclusive at both ends, so a value on a shared boundary goes to the earlier
                // label. With values 10, 20, 30 and no minimum, 20 gives the second label, 35
                // gives the last, and -5 matches nothing.
                if (i == this.Count - 1)
                {
                    if (value > range.Item1)
                        return this[i].Label;
                }
                else if (range.Item1 <= value && range.Item2 >= value)
                    return this[i].Label;
            }
            // Returned for an empty collection or for a value below the first band.
            return string.Empty;
        }
        public DALRITRO.Entities.Models.AttributeRangeLabel GetLabelObject(double value)
        {
            // Uses the same matching as GetLabel but returns the label object itself, or null when
            // no band matches.
            for (var i = 0; i < this.Count; i++)
            {
                var range = this.GetIndexRange(i);
                if (i == this.Count - 1)
                {
                    if (value > range.Item1)
                        return this[i];
                }
                else if (range.Item1 <= value && range.Item2 >= value)
                    return this[i];
            }
            return null;
        }
    }
}
