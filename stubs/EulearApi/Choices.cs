// Stand-in for the device SDK's choices (DynamicHearing.Eulear.EulearApi.PropertyItems.Choices):
// a choice is known by its identifier, and the named choice sets hold the members the library uses.
using System;

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.Choices
{
    /// <summary>
    /// One value of a choice setting; two choices are equal when their identifiers are.
    /// </summary>
    public class Choice : IEquatable<Choice>
    {
        public Choice(string choiceIdentifier)
        {
            this.ChoiceIdentifier = choiceIdentifier;
        }

        public string ChoiceIdentifier { get; }

        public bool Equals(Choice other) => !(other is null) && this.ChoiceIdentifier == other.ChoiceIdentifier;

        public override bool Equals(object obj) => this.Equals(obj as Choice);

        public override int GetHashCode() => this.ChoiceIdentifier?.GetHashCode() ?? 0;

        public override string ToString() => this.ChoiceIdentifier;

        public static bool operator ==(Choice first, Choice second) => first is null ? second is null : first.Equals(second);

        public static bool operator !=(Choice first, Choice second) => !(first == second);
    }

    public sealed class BooleanChoice : Choice
    {
        private BooleanChoice(string choiceIdentifier) : base(choiceIdentifier) { }

        public static readonly BooleanChoice True = new BooleanChoice(nameof(True));
        public static readonly BooleanChoice False = new BooleanChoice(nameof(False));
    }

    public sealed class DdmModeChoice : Choice
    {
        private DdmModeChoice(string choiceIdentifier) : base(choiceIdentifier) { }

        public static readonly DdmModeChoice AdaptiveDirectionalMic = new DdmModeChoice(nameof(AdaptiveDirectionalMic));
        public static readonly DdmModeChoice FixedDirectionalMic = new DdmModeChoice(nameof(FixedDirectionalMic));
    }

    public sealed class DfbcModeChoice : Choice
    {
        private DfbcModeChoice(string choiceIdentifier) : base(choiceIdentifier) { }

        public static readonly DfbcModeChoice FastFbc = new DfbcModeChoice(nameof(FastFbc));
        public static readonly DfbcModeChoice FastStrongDfbc = new DfbcModeChoice(nameof(FastStrongDfbc));
        public static readonly DfbcModeChoice FastWeakDfbc = new DfbcModeChoice(nameof(FastWeakDfbc));
        public static readonly DfbcModeChoice SlowFbc = new DfbcModeChoice(nameof(SlowFbc));
        public static readonly DfbcModeChoice SlowStrongDfbc = new DfbcModeChoice(nameof(SlowStrongDfbc));
        public static readonly DfbcModeChoice SlowWeakDfbc = new DfbcModeChoice(nameof(SlowWeakDfbc));
    }

    public sealed class PolarPatternChoice : Choice
    {
        private PolarPatternChoice(string choiceIdentifier) : base(choiceIdentifier) { }

        public static readonly PolarPatternChoice BiDirectional = new PolarPatternChoice(nameof(BiDirectional));
        public static readonly PolarPatternChoice HyperCardioid = new PolarPatternChoice(nameof(HyperCardioid));
        public static readonly PolarPatternChoice SuperCardioid = new PolarPatternChoice(nameof(SuperCardioid));
        public static readonly PolarPatternChoice Cardioid = new PolarPatternChoice(nameof(Cardioid));
        public static readonly PolarPatternChoice OmniDirectional = new PolarPatternChoice(nameof(OmniDirectional));
    }

    public sealed class AfsModeChoice : Choice
    {
        private AfsModeChoice(string choiceIdentifier) : base(choiceIdentifier) { }

        public static readonly AfsModeChoice One = new AfsModeChoice(nameof(One));
        public static readonly AfsModeChoice Two = new AfsModeChoice(nameof(Two));
    }

    public sealed class WnrSuppressionStrengthChoice : Choice
    {
        private WnrSuppressionStrengthChoice(string choiceIdentifier) : base(choiceIdentifier) { }

        public static readonly WnrSuppressionStrengthChoice VeryWeak = new WnrSuppressionStrengthChoice(nameof(VeryWeak));
        public static readonly WnrSuppressionStrengthChoice Weak = new WnrSuppressionStrengthChoice(nameof(Weak));
        public static readonly WnrSuppressionStrengthChoice Medium = new WnrSuppressionStrengthChoice(nameof(Medium));
        public static readonly WnrSuppressionStrengthChoice Strong = new WnrSuppressionStrengthChoice(nameof(Strong));
        public static readonly WnrSuppressionStrengthChoice VeryStrong = new WnrSuppressionStrengthChoice(nameof(VeryStrong));
    }
}
