using System;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Primitives;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using OpenTK;
using ButtonState = Kraken.Core.Input.Button.ButtonState;

namespace Kraken.Core.GameLogic.Gambles
{
    /// <summary>
    /// The pie gamble's screen: a pie whose win slice is the chance of turning the stake into the
    /// gamble amount, an arrow that spins over it, and the buttons and amounts that PieGambleState
    /// drives. A game derives from it to name its parts.
    /// </summary>
    public abstract class PieGambleScene : Scene
    {
        public delegate void SpinCompleteEvent(bool wasWin, Currency totalGambleWinnings);

        #region Fields

        private const float SPIN_SECONDS = 3.0f;
        private const int SPIN_TURNS = 5;
        private const int MIN_MULTIPLIER = 2;

        private static readonly Random _Random = new Random();

        protected Sprite _Background;

        private readonly Pie _LosePie;
        private readonly Sprite _Spinner;
        private readonly TextPrinter _StakeText;
        private readonly TextPrinter _GambleText;
        private readonly TextPrinter _SavedText;
        private readonly TextPrinter _CollectedText;
        private readonly Texture _RedWin;
        private readonly Texture _RedLose;
        private readonly Texture _BlackWin;
        private readonly Texture _BlackLose;

        private bool _IsRed;
        private Currency _Stake;
        private Currency _Saved;
        private int _Multiplier = MIN_MULTIPLIER;

        private float _SpinFrom;
        private float _SpinTo;
        private float _SpinElapsed;
        private bool _SpinWins;
        private Currency _SpinTarget;

        #endregion

        /// <summary>
        /// Raised when the arrow stops, with the outcome and the stake now on the table.
        /// </summary>
        public event SpinCompleteEvent OnSpinComplete;

        /// <summary>
        /// Loads the layout package of the given name, then builds the parts the subclass names.
        /// </summary>
        protected PieGambleScene(string name) : base(name)
        {
            _Background = GetBackgroundGraphic();

            PlusButton = AddButton(CreatePlusButton());
            NegativeButton = AddButton(CreateNegativeButton());
            GambleButton = AddButton(CreateGambleButton());
            CollectButton = AddButton(CreateCollectButton());
            SaveButton = AddButton(CreateSaveButton());
            SwapButton = AddButton(CreateSwapButton());

            _RedWin = CreateTextureRedWin();
            _RedLose = CreateTextureRedLose();
            _BlackWin = CreateTextureBlackWin();
            _BlackLose = CreateTextureBlackLose();

            // The lose pie is a full disc under the win slice, which is drawn one Z above it.
            _LosePie = new Pie(null, GetPieRadius(), _RedLose) { Z = CreateGamblePieZ() };
            _LosePie.SetFillPercentage(0f);
            Pie = new Pie(null, GetPieRadius(), _BlackWin) { Z = CreateGamblePieZ() + 1 };
            AddObjectToScene(_LosePie);
            AddObjectToScene(Pie);

            _Spinner = GetSpinnerSprite();
            _Spinner.Z = CreateGambleSpinnerZ();
            GetOverlaySprite().Z = CreateGambleOverlayZ();

            _StakeText = AddText(GetStakeAmountTextContainerName());
            _GambleText = AddText(GetGambleAmountTextContainerName());
            _SavedText = AddText(GetSavedAmountTextContainerName());
            _CollectedText = AddText(GetCollectAmountTextContainerName());

            Init();
            _LosePie.ParentAnchor = Pie.ParentAnchor;
            _LosePie.ScaleX = Pie.ScaleX;
            _LosePie.ScaleY = Pie.ScaleY;
            _LosePie.SetOffset(Pie.Offset);
            _LosePie.Visible = true;
            LoadContent();

            ApplyColours();
        }

        #region Properties

        public Button PlusButton { get; private set; }
        public Button NegativeButton { get; private set; }
        public Button GambleButton { get; private set; }
        public Button CollectButton { get; private set; }
        public Button SaveButton { get; private set; }
        public Button SwapButton { get; private set; }

        /// <summary>
        /// The win slice, in the current colour; Init places it.
        /// </summary>
        protected Pie Pie { get; private set; }

        public bool IsSpinning { get; private set; }

        #endregion

        #region Gamble

        /// <summary>
        /// Puts the round's winnings on the table as the stake, with nothing saved or collected.
        /// </summary>
        public virtual void StartGamble(Currency winnings)
        {
            _Stake = winnings;
            _Saved = 0L;
            _Multiplier = MIN_MULTIPLIER;
            IsSpinning = false;
            SetCollected(0L, false);
            UpdateAmounts();
        }

        public Currency GetCurrentStake()
        {
            return _Stake;
        }

        /// <summary>
        /// The amount the stake is played for: a whole multiple of the stake, capped at the max win.
        /// </summary>
        public Currency GetCurrentGambleAmount()
        {
            return Currency.Min((long)_Stake * _Multiplier, GetMaxWin());
        }

        public Currency GetSaveAmount()
        {
            return _Saved;
        }

        public bool CanPressPlus()
        {
            return _Stake > 0L && (long)_Stake * _Multiplier < (long)GetMaxWin();
        }

        public bool CanPressMinus()
        {
            return _Multiplier > MIN_MULTIPLIER;
        }

        public void IncreaseGamble()
        {
            if (!CanPressPlus())
                return;
            _Multiplier++;
            UpdateAmounts();
        }

        public void DecreaseGamble()
        {
            if (!CanPressMinus())
                return;
            _Multiplier--;
            UpdateAmounts();
        }

        public bool CanSaveMoney()
        {
            return !IsSpinning && _Stake > 0L;
        }

        /// <summary>
        /// Moves half the stake, rounded up, to the saved amount. Returns false when nothing is
        /// left to gamble.
        /// </summary>
        public bool SaveMoney()
        {
            if (!CanSaveMoney())
                return false;
            Currency part = ((long)_Stake + 1) / 2;
            _Stake -= part;
            _Saved += part;
            UpdateAmounts();
            return _Stake > 0L;
        }

        public void SetStakeAndSaved(Currency amount)
        {
            _Stake = amount;
            _Saved = amount;
            UpdateAmounts();
        }

        /// <summary>
        /// Shows the collected amount, lit or dimmed.
        /// </summary>
        public void SetCollected(Currency amount, bool lit)
        {
            _CollectedText.Text = amount.ToString();
            _CollectedText.Alpha = lit ? 1f : 0.6f;
        }

        /// <summary>
        /// Swaps which colour is the win slice.
        /// </summary>
        public void SwapColours()
        {
            _IsRed = !_IsRed;
            ApplyColours();
        }

        /// <summary>
        /// Stakes the table on the gamble amount and spins the arrow to a stop inside the win slice
        /// when shouldWin, else inside the lose part; OnSpinComplete reports where it stopped.
        /// </summary>
        public void SpinArrow(bool shouldWin)
        {
            if (IsSpinning)
                return;
            IsSpinning = true;
            _SpinTarget = GetCurrentGambleAmount();
            PalGateway.ActivePal.GambleBankStake(_Stake);
            EventsService.TriggerEvent(PieGambleState.OnGambleSpin);

            // The win slice runs clockwise from the top, as the pie draws it.
            float winAngle = GetWinChance() * MathHelper.TwoPi;
            float pick = 0.1f + 0.8f * (float)_Random.NextDouble();
            float stopAngle = shouldWin ? pick * winAngle : winAngle + pick * (MathHelper.TwoPi - winAngle);
            _SpinWins = stopAngle < winAngle;

            _SpinFrom = _Spinner.Rotation % MathHelper.TwoPi;
            _SpinTo = SPIN_TURNS * MathHelper.TwoPi + stopAngle;
            _SpinElapsed = 0f;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (!IsSpinning)
                return;
            _SpinElapsed += (float)timeSinceLastUpdate.TotalSeconds;
            float progress = Math.Min(_SpinElapsed / SPIN_SECONDS, 1f);
            // Eases out, so the arrow slows to its stop.
            float eased = 1f - (1f - progress) * (1f - progress) * (1f - progress);
            _Spinner.Rotation = _SpinFrom + (_SpinTo - _SpinFrom) * eased;
            if (progress >= 1f)
                OnArrowStopped();
        }

        private void OnArrowStopped()
        {
            IsSpinning = false;
            if (_SpinWins)
            {
                PalGateway.ActivePal.GambleBankWin(_SpinTarget);
                _Stake = _SpinTarget;
                EventsService.TriggerEvent(PieGambleState.OnGambleWin);
            }
            else
            {
                _Stake = 0L;
                EventsService.TriggerEvent(PieGambleState.OnGambleLose);
            }
            UpdateAmounts();
            OnSpinComplete?.Invoke(_SpinWins, _Stake);
        }

        #endregion

        #region Buttons

        public void SetButtonState(Button button, ButtonState state)
        {
            button.State = state;
        }

        private Button AddButton(Button button)
        {
            AddObjectToScene(button);
            button.Visible = true;
            return button;
        }

        #endregion

        #region Drawing

        private float GetWinChance()
        {
            long target = (long)GetCurrentGambleAmount();
            return target > 0 ? Math.Min((float)(long)_Stake / target, 1f) : 0f;
        }

        private TextPrinter AddText(string containerName)
        {
            var text = new TextPrinter(CreateTextZ(), GetGambleFontName())
            {
                TextContainer = Container.GetContainerByName(containerName),
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Visible = true
            };
            AddObjectToScene(text);
            return text;
        }

        private void UpdateAmounts()
        {
            _StakeText.Text = _Stake.ToString();
            _GambleText.Text = GetCurrentGambleAmount().ToString();
            _SavedText.Text = _Saved.ToString();
            // SetFillPercentage sweeps the part it is not given.
            Pie.SetFillPercentage(1f - GetWinChance());
        }

        private void ApplyColours()
        {
            Pie.Texture = _IsRed ? _RedWin : _BlackWin;
            _LosePie.Texture = _IsRed ? _BlackLose : _RedLose;
            GetRedTextSprite().Visible = _IsRed;
            GetBlackTextSprite().Visible = !_IsRed;
            // The swap button's lit image is red, its off image black.
            SwapButton.State = _IsRed ? ButtonState.ON : ButtonState.OFF;
        }

        #endregion

        #region Game parts

        public abstract Currency GetMaxWin();

        protected abstract Sprite GetBackgroundGraphic();
        protected abstract Button CreatePlusButton();
        protected abstract Button CreateNegativeButton();
        protected abstract Button CreateGambleButton();
        protected abstract Button CreateCollectButton();
        protected abstract Button CreateSaveButton();
        protected abstract Button CreateSwapButton();
        protected abstract Texture CreateTextureRedWin();
        protected abstract Texture CreateTextureRedLose();
        protected abstract Texture CreateTextureBlackWin();
        protected abstract Texture CreateTextureBlackLose();
        protected abstract int CreateGamblePieZ();
        protected abstract int CreateGambleSpinnerZ();
        protected abstract int CreateGambleOverlayZ();
        protected abstract int CreateTextZ();
        protected abstract string GetStakeAmountTextContainerName();
        protected abstract string GetGambleAmountTextContainerName();
        protected abstract string GetSavedAmountTextContainerName();
        protected abstract string GetCollectAmountTextContainerName();
        protected abstract string GetGambleFontName();
        protected abstract Sprite GetRedTextSprite();
        protected abstract Sprite GetBlackTextSprite();
        protected abstract Sprite GetSpinnerSprite();
        protected abstract Sprite GetOverlaySprite();
        protected abstract float GetPieRadius();

        /// <summary>
        /// Places the parts once they exist; runs at the end of construction.
        /// </summary>
        protected abstract void Init();

        protected abstract void LoadContent();

        #endregion
    }
}
