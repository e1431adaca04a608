using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using System;
using System.Linq;

namespace DORRAVEL.IHearYou.Backup
{
    public class DatabaseSerialisedPropertyItem : PropertyItem
    {
        /// <summary>
        /// The base item is named after the last dot-separated segment, so "A.B.C" is named "C";
        /// the full path is kept in QualifiedIdentifier for choice lookup and cloning.
        /// </summary>
        public DatabaseSerialisedPropertyItem(string qualifiedIdentifier, decimal serialisedValue)
            : base(qualifiedIdentifier.Split('.').Last())
        {
            this.QualifiedIdentifier = qualifiedIdentifier;
            this.SerialisedValue = serialisedValue;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public decimal SerialisedValue { get; private set; }

        /// <summary>
        /// Converts DB value to Cs.
        /// </summary>
        /// <returns></returns>
        public bool GetValueAsBool()
        {
            var boolValue = false;
            // Only exactly 0 and 1 map to a bool; any other stored value, such as 2 or 0.5, throws
            // rather than being treated as true.
            switch (SerialisedValue)
            {
                case 1:
                    boolValue = true;
                    break;
                case 0:
                    boolValue = false;
                    break;
                default:
                    throw new ArgumentException(
                        string.Format("Value: {0} Cannot be converted as Bool", SerialisedValue),
                        nameof(SerialisedValue));
            }
            return boolValue;
        }

        /// <summary>
        /// Get the value of this PropertyItem as a Choice.
        /// </summary>
        /// <returns>A Choice corresponding to the value of this PropertyItem.</returns>
        public Choice GetValueAsChoice()
        {
            // Resolution of the choice uses the full qualified identifier, not just the short name
            // given to the base item.
            return SessionXML.DeserialiseToChoice(this.QualifiedIdentifier, this.SerialisedValue);
        }

        /// <summary>
        /// Gets the QualifiedIdentifier.
        /// </summary>
        public string QualifiedIdentifier { get; }

        /// <summary>
        /// Clones the tree.
        /// </summary>
        /// <returns>
        /// A PropertyItem.
        /// </returns>
        public override PropertyItem Clone()
        {
            // A clone keeps both the qualified identifier and the stored decimal, so it resolves
            // to the same choice as the original.
            return new DatabaseSerialisedPropertyItem(this.QualifiedIdentifier, this.SerialisedValue);
        }
    }
}
