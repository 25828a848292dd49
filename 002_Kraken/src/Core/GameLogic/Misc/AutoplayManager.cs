using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.Platform;

namespace Kraken.Core.GameLogic.Misc
{
	/// <summary>
	/// Works out how many autoplay games the current credit can fund at the current stake.
	/// Subclasses decide, per game, whether one more is affordable.
	/// </summary>
	public abstract class AutoplayManager : Object
	{
		protected int _MaxAutoplayGames;

		/// <summary>
		/// Returns whether or not d adding a certain stake is possible for an autoplay or not.
		/// </summary>
		/// <param name="toAdd">The credit to be added on the next autoplay, if available.</param>
		/// <param name="credit">The customers credit, minus already added autoplays for the next spins to be added on top.</param>
		/// <param name="gamesToAdd">The number of games that will be added on top of the next spin.</param>
		public abstract bool IsAutoplayPossible(Currency toAdd, Currency credit, int gamesToAdd);

		/// <summary>
		/// Called when a valid autoplay has been recorded, but not yet added.
		/// </summary>
		/// <param name="furtherToAdd">The amount that will be required by the games that have been added.</param>
		public abstract void OnRecalculatedValues(Currency furtherToAdd);

		/// <summary>
		/// Called after a valid autoplay has been confirmed.
		/// </summary>
		public abstract void OnGamesAdded();

		/// <summary>
		/// Called whenever autoplays have been cleared.
		/// </summary>
		public abstract void OnAutoplaysCleared();

		/// <summary>
		/// Get the current deal stake that will be recorded for an autoplay.
		/// </summary>
		public abstract Currency GetStake();

		protected AutoplayManager(int maxAutoplays)
		{
			_MaxAutoplayGames = maxAutoplays;
			// This calls abstract members from the base constructor, so a subclass runs them
			// before its own fields are initialised.
			RecalculateAutoplayValues();
            
			EventsService.HookEvent(Pal.OnCreditChange, OnCreditChange);
		}

		public int GamesAddedToAutoplay { get; set; }

		public bool AutoplaysAreActive { get; set; }

		/// <summary>
		/// Called when the currency values have been recalculated (an autoplay has been added,
		/// or the stake has changed.
		/// </summary>
		public void RecalculateAutoplayValues()
		{
			if (GamesAddedToAutoplay == 0)
				AutoplaysAreActive = false;

			OnRecalculatedValues(GetPotentialAutoplayCurrency());
		}

		/// <summary>
		/// Returns how much would need to be added for the game autoplays that are added.
		/// </summary>
		/// <returns>The currency required for the autoplays that can be added.</returns>
		public Currency GetPotentialAutoplayCurrency()
		{
			var vGamesToAdd = 0;
			var vCredit = PalGateway.ActivePal.GetCreditBank(true);
			var vStake = GetStake();

			// Stake already committed to queued games is taken off first. For example, credit 100,
			// stake 5 and 3 queued games leave 85 to test.
			vCredit -= (int)vStake * GamesAddedToAutoplay;

			var vToAdd = (Currency)0;
			// It keeps adding stakes while the subclass allows it. If IsAutoplayPossible never
			// returns false, this loop never ends.
			while (IsAutoplayPossible(vToAdd, vCredit, vGamesToAdd))
			{
				vCredit -= vStake;
				vToAdd += vStake;
				vGamesToAdd++;
			}

			return vToAdd;
		}

		/// <summary>
		/// Recalculates the autoplays and numbers of games watning to be added.
		/// </summary>
		private void OnCreditChange(object obj)
		{
			RecalculateAutoplayValues();
		}

		/// <summary>
		/// Attempts to add an autoplay for the given stake.
		/// </summary>
		/// <param name="stake">The deal stake.</param>
		public void AttemptAddAutoplay(Currency stake)
		{
			var vGamesToAdd = 0;
			var vToAdd = (Currency)0;
			// This reads the credit bank with false, whereas the potential calculation uses true,
			// so the two totals can differ.
			var vCredit = PalGateway.ActivePal.GetCreditBank(false);

			vCredit -= (int)stake * GamesAddedToAutoplay;
			while (IsAutoplayPossible(vToAdd, vCredit, vGamesToAdd))
			{
				vToAdd += stake;
				vCredit -= stake;
				vGamesToAdd++;
			}

			// Every affordable game is added at once, not just one, and the count is not capped by
			// _MaxAutoplayGames here.
			GamesAddedToAutoplay += vGamesToAdd;
			RecalculateAutoplayValues();

			if (vGamesToAdd > 0)
				OnGamesAdded();
		}

		/// <summary>
		/// Clears all autoplays.
		/// </summary>
		public void AttemptClearAutoplay()
		{
			if (GamesAddedToAutoplay == 0)
				return;

			AutoplaysAreActive = false;
			GamesAddedToAutoplay = 0;
			RecalculateAutoplayValues();
			OnAutoplaysCleared();
		}

		/// <summary>
		/// Called to check whether or not another autoplay can be added.
		/// </summary>
		/// <param name="stake">The deal stake.</param>
		/// <returns>True if possible, false otherwise.</returns>
		public bool CanAddToAutoplay(Currency stake)
		{
			// This is an equality check, so a count already above the maximum (possible through
			// AttemptAddAutoplay) still passes.
			if (GamesAddedToAutoplay == _MaxAutoplayGames)
				return false;

			// The comparison is strict: remaining credit equal to one stake is not enough.
			return (PalGateway.ActivePal.GetCreditBank(false) - ((int)stake * GamesAddedToAutoplay)) > stake;
		}

		/// <summary>
		/// Called when an autoplay should be consumed. Some games may do this without actually making a deal.
		/// </summary>
		public void ConsumeOneAutoplay()
		{
			// There is no floor, so consuming with zero games queued makes the count negative.
			GamesAddedToAutoplay--;
			RecalculateAutoplayValues();
		}
	}
}
