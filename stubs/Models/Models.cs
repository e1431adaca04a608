// Stand-in for the maker's shared model library (DORRAVEL.Models, DORRAVEL.Models.Fitting,
// DORRAVEL.Models.Device): the enums and model types the library uses, with a small table of models.
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;

namespace DORRAVEL.Models
{
    public enum Ear
    {
        Left,
        Right
    }
}

namespace DORRAVEL.Models.Fitting
{
    public enum ProgramCode
    {
        Universal,
        Restaurant,
        Music,
        Outdoor,
        Streaming,
        HearingMatchingAids,
        PowerHearingMatching
    }

    public enum Tube
    {
        Standard,
        Slim
    }

    public enum SessionTypeID
    {
        Fitting,
        FineTuning,
        Remote
    }
}

namespace DORRAVEL.Models.Device
{
    /// <summary>
    /// Models in order of release.
    /// </summary>
    public enum MarketingModel
    {
        Unknown,
        Atlas,
        TruSoundNano,
        Fenlario,
        Jaldetro
    }

    public enum Manufacturer
    {
        Dorravel,
        Zenrovio
    }

    public enum DorravelModelCode
    {
        SS,
        AT,
        FL
    }

    public enum HltModelCode
    {
        JD,
        TS
    }

    public enum SonovaModelCode
    {
        AX
    }

    public interface IModel
    {
        MarketingModel MarketingModel { get; }
        HearingAidPlatform DspPlatform { get; }
        Manufacturer Manufacturer { get; }
        int FftBinCount { get; }
        HltModelCode? HltCode { get; }
        DorravelModelCode? DorravelCode { get; }
        SonovaModelCode? SonovaCode { get; }
    }

    /// <summary>
    /// A hearing aid model; its marketing model follows from its codes, Dorravel first.
    /// </summary>
    public class Model : IModel
    {
        public Model(HearingAidPlatform dspPlatform, Manufacturer manufacturer, int fftBinCount, HltModelCode? hltCode, DorravelModelCode? dorravelCode,
            SonovaModelCode? sonovaCode, Version firmwareVersion, IEnumerable<ProgramCode> availableProgramCodes)
        {
            this.DspPlatform = dspPlatform;
            this.Manufacturer = manufacturer;
            this.FftBinCount = fftBinCount;
            this.HltCode = hltCode;
            this.DorravelCode = dorravelCode;
            this.SonovaCode = sonovaCode;
            this.FirmwareVersion = firmwareVersion;
            this.AvailableProgramCodes = availableProgramCodes.ToList();
        }

        public MarketingModel MarketingModel => this.DorravelCode.HasValue ? HearingAidModelFactory.GetMarketingModel(this.DorravelCode.Value)
            : this.HltCode.HasValue ? HearingAidModelFactory.GetMarketingModel(this.HltCode.Value)
            : this.SonovaCode.HasValue ? HearingAidModelFactory.GetMarketingModel(this.SonovaCode.Value)
            : MarketingModel.Unknown;

        public HearingAidPlatform DspPlatform { get; }
        public Manufacturer Manufacturer { get; }
        public int FftBinCount { get; }
        public HltModelCode? HltCode { get; }
        public DorravelModelCode? DorravelCode { get; }
        public SonovaModelCode? SonovaCode { get; }
        public Version FirmwareVersion { get; }
        public IEnumerable<ProgramCode> AvailableProgramCodes { get; }
    }

    public static class HearingAidModelFactory
    {
        private static readonly IReadOnlyDictionary<DorravelModelCode, MarketingModel> DorravelModels = new Dictionary<DorravelModelCode, MarketingModel>
        {
            { DorravelModelCode.SS, MarketingModel.TruSoundNano },
            { DorravelModelCode.AT, MarketingModel.Atlas },
            { DorravelModelCode.FL, MarketingModel.Fenlario }
        };

        private static readonly IReadOnlyDictionary<HltModelCode, MarketingModel> HltModels = new Dictionary<HltModelCode, MarketingModel>
        {
            { HltModelCode.JD, MarketingModel.Jaldetro },
            { HltModelCode.TS, MarketingModel.TruSoundNano }
        };

        private static readonly IReadOnlyDictionary<SonovaModelCode, MarketingModel> SonovaModels = new Dictionary<SonovaModelCode, MarketingModel>
        {
            { SonovaModelCode.AX, MarketingModel.Atlas }
        };

        public static MarketingModel GetMarketingModel(DorravelModelCode code) => DorravelModels[code];

        public static MarketingModel GetMarketingModel(HltModelCode code) => HltModels[code];

        public static MarketingModel GetMarketingModel(SonovaModelCode code) => SonovaModels[code];
    }
}
