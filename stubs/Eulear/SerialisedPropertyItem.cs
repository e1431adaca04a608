// Stand-in for the maker's serialised property item (DORRAVEL.Eulear.PropertyItems): a setting
// held as its full path and its value as text, ready to be written to a device.
using System.Linq;
using DynamicHearing.Eulear.EulearApi.PropertyItems;

namespace DORRAVEL.Eulear.PropertyItems
{
    public class SerialisedPropertyItem : PropertyItem
    {
        public SerialisedPropertyItem(string qualifiedIdentifier, string value)
            : base(qualifiedIdentifier.Split('.').Last())
        {
            this.QualifiedIdentifier = qualifiedIdentifier;
            this.Value = value;
        }

        public string QualifiedIdentifier { get; }

        public string Value { get; }

        public override string ValueAsString() => this.Value;

        public override PropertyItem Clone() => new SerialisedPropertyItem(this.QualifiedIdentifier, this.Value);
    }
}
