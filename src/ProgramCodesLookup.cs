using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.InfoPredict.Platform;

namespace DORRAVEL.IHearYou.Backup
{
	/// <summary>
	/// Maps program slots to program codes. Codes come from the MDA, with extra fixed slots added
	/// for some models.
	/// </summary>
	public class ProgramCodesLookup
	{
		#region Private instance Fields

		private readonly IModel PlatformModel;
		private readonly IDictionary<int, ProgramCode> InnerDictionary;
		private readonly IReadOnlyDictionary<ProgramSlotKey, ProgramCode> ExtraPrograms;

		#endregion

		#region Initialisation

		public ProgramCodesLookup(IModel platformModel, Mda hearingAidMda)
		{
			if (hearingAidMda == null)
				throw new ArgumentNullException(nameof(hearingAidMda));
			// Both arguments are required; the MDA code dictionary is kept by reference, so the
			// setter writes straight into it.
			PlatformModel = platformModel ?? throw new ArgumentNullException(nameof(platformModel));
			this.InnerDictionary = hearingAidMda.ProgramCodes;
			// On Atlas models, program 8 is fixed to Streaming and takes priority over the MDA
			// entry.
			if (platformModel.MarketingModel == MarketingModel.Atlas)
				ExtraPrograms = new Dictionary<ProgramSlotKey, ProgramCode>()
				{
					{ ProgramSlotKey.FromNumber(8), ProgramCode.Streaming }
				};
		}

		#endregion

		#region Public instance methods

		/// <summary>
		/// Exists for the purpose of F2F to indicate special visual message.
		/// </summary>
		public bool ProgramSlotSupportsVoicePrompt(ProgramSlotKey programSlot)
		{
			// Slot number 8 is index 7 on Atlas models.
			if (this.PlatformModel.MarketingModel == MarketingModel.Atlas && programSlot.Number == 8)
				return false;	// They are not supported for SP8; they are overwritten for two way streaming.
			return true;
		}

		/// <summary>
		/// Program slots to be read via generic, which includes extra programs
		/// </summary>
		public IEnumerable<ProgramSlotKey> ProgramSlotsSupported
		{
			get
			{
				// The four base slots are indexes 0 to 3, followed by any extra slots.
				return Enumerable.Range(0, 4).Select(ProgramSlotKey.FromIndex).
					Concat(
							this.ExtraProgramsSlotsToRead
						);
			}
		}

		/// <summary>
		/// Program slots that were read from the hearingAid, which not supported by MDA
		/// To be read via Generic Mdm transaction.
		/// </summary>
		public IEnumerable<ProgramSlotKey> ExtraProgramsSlotsToRead
		{
			get
			{
				if(this.ExtraPrograms == null)
					return Enumerable.Empty<ProgramSlotKey>();

				return this.ExtraPrograms.Keys;
			}
		}


		public ProgramCode this[ProgramSlotKey key]
		{
			get
			{
				if (this.ExtraPrograms != null && this.ExtraPrograms.ContainsKey(key))
					return this.ExtraPrograms[key];
				// The MDA dictionary is keyed by 1-based program number, not by index, and throws
				// for a number it does not hold.
				return this.InnerDictionary[key.Number];
			}
			set
			{
				// Extra slots are never written; assigning Streaming to one is accepted and has no
				// effect.
				if (this.ExtraPrograms != null && this.ExtraPrograms.ContainsKey(key))
				{
					// For now, we will only support the update by the assumption code is only used to set Streaming.
					// If the assumption changes we need to read back the two bytes for that program, and change the 
					// code accordingly, and write the name of the code in device.
					if (value != ProgramCode.Streaming)
						throw new ArgumentException($"{key} is Only used To Store Streaming Program");
				}
				else
					this.InnerDictionary[key.Number] = value;
			}
		}

		#endregion
	}
}
