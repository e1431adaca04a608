/*
 * Keeps a serializable, immutable copy of a hearing aid model's identity, built from any IModel or
 * from JSON. At least one of the three model codes must be given, and the marketing model is
 * worked out from them on each read. Enums are written as names and null codes are left out.
 * Equality and hashing cover the six stored values, not the derived marketing model.
 */
using DORRAVEL.Models.Device;
using DynamicHearing.Eulear.EulearApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Diagnostics;

namespace DORRAVEL.IHearYou.Backup
{
    [DebuggerDisplay("{MarketingModel}:{Manufacturer}-{DspPlatform}")]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class SessionModel : IModel, IEquatable<SessionModel>
    {
        /// <summary>
        /// Copies the six values from the given model; a model with no code fails in the
        /// constructor below with ArgumentException.
        /// </summary>
        public SessionModel(IModel model) : this(model.DspPlatform, model.Manufacturer,
         model.FftBinCount, model.HltCode, model.DorravelCode, model.SonovaCode)
        {
        }

        [JsonConstructor]
        public SessionModel(HearingAidPlatform dspPlatform, Manufacturer manufacturer,
         int fftBinCount, HltModelCode? hltCode, DorravelModelCode? dorravelCode, SonovaModelCode? sonovaCode)
        {
            // Any one code is enough and the others may stay null; for example, a model with only
            // a Sonova code is accepted.
            if (hltCode is null && dorravelCode is null && sonovaCode is null)
            {
                throw new ArgumentException("hltCode dorravelCode or sonovacode one must exist, Both cannot be null");
            }
            DspPlatform = dspPlatform;
            Manufacturer = manufacturer;
            FftBinCount = fftBinCount;
            HltCode = hltCode;
            DorravelCode = dorravelCode;
            SonovaCode = sonovaCode;
        }

        /// <summary>
        /// Computed on each get, so it always follows the stored codes. It is written to JSON but
        /// not read back, as it has neither a setter nor a constructor parameter.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MarketingModel MarketingModel
        {
            get
            {
                // When several codes are set, precedence is Dorravel, then Hlt, then Sonova.
                if (DorravelCode != null)
                    return HearingAidModelFactory.GetMarketingModel(DorravelCode.Value);
                if (HltCode != null)
                    return HearingAidModelFactory.GetMarketingModel(HltCode.Value);
                if (SonovaCode != null)
                    return HearingAidModelFactory.GetMarketingModel(SonovaCode.Value);
                
                return MarketingModel.Unknown;
            }
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public HearingAidPlatform DspPlatform { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        public Manufacturer Manufacturer { get; }

        public int FftBinCount { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        public HltModelCode? HltCode { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DorravelModelCode? DorravelCode { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        public SonovaModelCode? SonovaCode { get; }

        #region Equality

        /// <summary>
        /// Compares every stored value, nullable codes included, with two nulls counting as equal;
        /// MarketingModel is left out since it follows from the codes.
        /// </summary>
        public bool Equals(SessionModel other)
        {
            if (other is null)
            {
                return false;
            }

            return DspPlatform == other.DspPlatform && Manufacturer == other.Manufacturer && FftBinCount == other.FftBinCount
                && DorravelCode == other.DorravelCode && SonovaCode == other.SonovaCode && HltCode == other.HltCode;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SessionModel;
            if (other is null)
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// Mixes the same six values that Equals compares, so equal models hash alike; a null code
        /// contributes 0 because a null Nullable hashes to zero.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -131630269;
            hashCode = hashCode * -1521134295 + DspPlatform.GetHashCode();
            hashCode = hashCode * -1521134295 + Manufacturer.GetHashCode();
            hashCode = hashCode * -1521134295 + FftBinCount.GetHashCode();
            hashCode = hashCode * -1521134295 + HltCode.GetHashCode();
            hashCode = hashCode * -1521134295 + DorravelCode.GetHashCode();
            hashCode = hashCode * -1521134295 + SonovaCode.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Handles nulls before calling Equals: two nulls are equal, one null and one instance are
        /// not.
        /// </summary>
        public static bool operator ==(SessionModel firstValue, SessionModel secondValue)
        {
            if (firstValue is null)
            {
                return secondValue is null;
            }
            if (secondValue is null)
            {
                return false;
            }
            return firstValue.Equals(secondValue);
        }

        public static bool operator !=(SessionModel firstValue, SessionModel secondValue)
            => !(firstValue == secondValue);

        #endregion Equality
    }
}
