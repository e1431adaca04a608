// Stand-in for the device SDK's property tree (DynamicHearing.Eulear.EulearApi.PropertyItems):
// named items, groups addressed by dotted paths, and the value kinds the library reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;

namespace DynamicHearing.Eulear.EulearApi.PropertyItems
{
    /// <summary>
    /// One named setting; its Identifier is its own name, not its path.
    /// </summary>
    public abstract class PropertyItem
    {
        protected PropertyItem(string identifier)
        {
            this.Identifier = identifier;
        }

        public string Identifier { get; }

        /// <summary>
        /// Gets the item at a dotted path below this one, or null where there is none; a leaf has
        /// nothing below it.
        /// </summary>
        public virtual PropertyItem this[string path] => null;

        public bool AsBool() => this.AsChoice().Value == BooleanChoice.True;

        public ChoicePropertyItem AsChoice() => (ChoicePropertyItem)this;

        public NumericPropertyItem AsNumeric() => (NumericPropertyItem)this;

        public BytesPropertyItem AsBytes() => (BytesPropertyItem)this;

        public virtual string ValueAsString() => null;

        public abstract PropertyItem Clone();
    }

    /// <summary>
    /// A named group of items, in the order given.
    /// </summary>
    public class PropertyGroup : PropertyItem, IEnumerable<PropertyItem>
    {
        private readonly List<PropertyItem> children;

        public PropertyGroup(string identifier, params PropertyItem[] children)
            : base(identifier)
        {
            this.children = children.ToList();
        }

        public override PropertyItem this[string path]
        {
            get
            {
                int dot = path.IndexOf('.');
                var child = this.children.FirstOrDefault(c => c.Identifier == (dot < 0 ? path : path.Substring(0, dot)));
                return dot < 0 || child == null ? child : child[path.Substring(dot + 1)];
            }
        }

        /// <summary>
        /// Every leaf below this group, keyed by its dotted path relative to the group.
        /// </summary>
        public IEnumerable<KeyValuePair<string, PropertyItem>> Flatten()
        {
            return this.children.SelectMany(child => child is PropertyGroup group
                ? group.Flatten().Select(kv => new KeyValuePair<string, PropertyItem>($"{child.Identifier}.{kv.Key}", kv.Value))
                : new[] { new KeyValuePair<string, PropertyItem>(child.Identifier, child) });
        }

        public override PropertyItem Clone() => new PropertyGroup(this.Identifier, this.children.Select(c => c.Clone()).ToArray());

        public IEnumerator<PropertyItem> GetEnumerator() => this.children.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>
    /// A setting that takes one of a list of choices; a boolean setting takes a BooleanChoice.
    /// </summary>
    public class ChoicePropertyItem : PropertyItem
    {
        public ChoicePropertyItem(string identifier, IEnumerable<Choice> choices, Choice value)
            : base(identifier)
        {
            this.Choices = choices.ToList();
            this.Value = value;
        }

        public IReadOnlyList<Choice> Choices { get; }

        public Choice Value { get; }

        public override string ValueAsString() => this.Value.ChoiceIdentifier;

        public override PropertyItem Clone() => new ChoicePropertyItem(this.Identifier, this.Choices, this.Value);
    }

    public class NumericPropertyItem : PropertyItem
    {
        public NumericPropertyItem(string identifier, decimal value)
            : base(identifier)
        {
            this.Value = value;
        }

        public decimal Value { get; }

        public override string ValueAsString() => this.Value.ToString(CultureInfo.InvariantCulture);

        public override PropertyItem Clone() => new NumericPropertyItem(this.Identifier, this.Value);
    }

    public class BytesPropertyItem : PropertyItem
    {
        public BytesPropertyItem(string identifier, byte[] values)
            : base(identifier)
        {
            this.Values = values;
        }

        public byte[] Values { get; }

        public override string ValueAsString() => Convert.ToBase64String(this.Values);

        public override PropertyItem Clone() => new BytesPropertyItem(this.Identifier, (byte[])this.Values.Clone());
    }

    /// <summary>
    /// A curve of points, such as a CAS target by frequency.
    /// </summary>
    public class PointsPropertyItem : PropertyItem
    {
        public PointsPropertyItem(string identifier, IEnumerable<Point> value)
            : base(identifier)
        {
            this.Value = value.ToList();
        }

        public IReadOnlyList<Point> Value { get; }

        public override string ValueAsString() => string.Join(";", this.Value.Select(p => FormattableString.Invariant($"{p.X}:{p.Y}")));

        public override PropertyItem Clone() => new PointsPropertyItem(this.Identifier, this.Value);
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }

    public static class PropertyItemExtensions
    {
        public static bool IsNull(this PropertyItem item) => item == null;

        public static bool IsNotNull(this PropertyItem item) => item != null;
    }
}
