/*
 * Abstract base that each platform layer derives from. It holds shared state such as the blocked
 * flag, game mode, performance index and cached bank values, and declares the banking, staking,
 * browser, messaging and logging operations each subclass supplies. It provides concrete
 * persistence for saved settings. A string-keyed dictionary stores int, float, double, bool,
 * string or long values, every setter rewrites the whole dictionary to user storage, and
 * LoadSettings reads it back. SetBlocked raises events only when the blocked state changes. Fail
 * logs the error and disposes the game core. SetAppRateInfo must be called before GameCore
 * finishes initialising.
 */
using Kraken.Core.Platform.IAP;
using Sbatman.Serialize;
using System;
using Object = Kraken.Core.Object;
using System.Collections.Generic;
using System.Threading;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Platform.Objects;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Platform.Pals
{
    public abstract class BasePal : Object
    {
        #region Enums

        public enum PlatformPerformanceIndex
        {
            HIGH,
            MEDIUM,
            LOW
        }

        public enum GameMode
        {
            NORMAL,
            DEMO
        }

        #endregion Enums

        protected readonly string _LogPrefixText;

        protected readonly string _PalName;

        /// <summary>
        /// Monitor used by IsBlocked. It is separate from _Lock, which guards Dispose and
        /// GameLoadComplete.
        /// </summary>
        protected readonly object _LockingObject = new object();

        protected Currency _CurrentGambleStake;

        protected bool _InGame;

        protected bool _PlatformInformedGameLoaded;

        protected GameMode _CurrentGameMode;

        protected bool _IsBlocked;

        protected PlatformPerformanceIndex _PerformanceIndex = PlatformPerformanceIndex.MEDIUM;

        private bool _PlatformExitRequested;

        protected TimeSpan _LastCreditBankCheck;

        protected TimeSpan _LastGambleBankCheck;

        protected TimeSpan _LastWinningsBankCheck;

        protected Currency _LastCreditBank = new Currency(0);

        protected Currency _LastGambleBank = new Currency(0);

        protected Currency _LastWinningsBank = new Currency(0);

        /// <summary>
        /// Recursion is allowed, so a thread already holding this lock may enter it again without
        /// an exception.
        /// </summary>
        protected ReaderWriterLockSlim _Lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// TimeSpan(days, hours, minutes, seconds), giving one second. The gamble and winnings
        /// intervals below use the same value.
        /// </summary>
        protected TimeSpan _MaxCreditBankCheckInterval = new TimeSpan(0, 0, 0, 1);

        protected TimeSpan _MaxGambleBankCheckInterval = new TimeSpan(0, 0, 0, 1);

        protected TimeSpan _MaxWinningsBankCheckInterval = new TimeSpan(0, 0, 0, 1);

        /// <summary>
        /// Values are boxed, so a reader must cast back to the exact stored type.
        /// </summary>
        protected Dictionary<string, object> _SavedSettings = new Dictionary<string, object>();

        public BasePal(string palName)
        {
            _PalName = palName;
            // For example, a pal named "Test" logs with the prefix "Pal-Test".
            _LogPrefixText = "Pal-" + _PalName;
        }

        public bool PlatformExitRequested
        {
            get { return _PlatformExitRequested; }
            // Only code in the same assembly can set this flag.
            internal set { _PlatformExitRequested = value; }
        }

        public bool PlatformInformedGameLoaded
        {
            get { return _PlatformInformedGameLoaded; }
            set { _PlatformInformedGameLoaded = value; }
        }

        public GameMode CurrentGameMode
        {
            get { return _CurrentGameMode; }
        }

        public PlatformPerformanceIndex PerformanceIndex
        {
            get
            {
                return _PerformanceIndex;
            }
        }

        #region Abstract Methods

        public abstract void Update(TimeSpan updateTime);

        public abstract void Initialise();

        public abstract void Uninitialise();

        public abstract void StartGame();

        public abstract void EndGame(string gameLog = null);

        public abstract string GetLoggingDirectory();

        public abstract Currency GetCreditBank(bool force = true);

        public abstract Currency GetWinningsBank(bool force = true);

        public abstract Currency GetGambleBank(bool force = true);

        public abstract Currency GetGambleStake(bool force = true);

        public abstract void GambleBankStake(Currency stakeamount, bool synchronous = true);

        public abstract void GambleBankWin(Currency winamount, bool synchronous = true);

        public abstract bool NormalBankStake(Currency stakeamount, bool synchronous = true);

        public abstract void NormalBankWin(Currency winamount, bool synchronous = true);

        public abstract void OpenUrlInExternalBrowser(Uri address);

        public abstract void SendTweet(string message, Action<bool> completeAction);

        public abstract void PostToFacebook(string message, Action<bool> completeAction);

        public abstract void SendEmail(string message, string subject, Action<bool> completeAction, string toAddress = null);

        #endregion Abstract Methods

        public virtual bool IsBlocked()
        {
            lock (_LockingObject)
            {
                return _IsBlocked;
            }
        }

        public virtual void SetBlocked(bool newState)
        {
           // The old value is cached first so that only real transitions fire events. false to
           // true raises OnPreBlock, true to false raises OnPostUnblock, and setting the same
           // value raises nothing.
           bool cache = _IsBlocked;
            _IsBlocked = newState;
            if (!cache && newState)
            {
                Logger.Log(Logger.LogType.DEBUG, "Triggering block event ");
                EventsService.TriggerEvent(Events.Defined.Pal.OnPreBlock, null);
            }
            if (cache && !newState)
            {
                Logger.Log(Logger.LogType.DEBUG, "Triggering Unblock event ");
                EventsService.TriggerEvent(Events.Defined.Pal.OnPostUnblock, null);
            }
        }

        public virtual void Fail(string reason)
        {
            Logger.Log(Logger.LogType.CRITICAL, _LogPrefixText + " Pal Failure, because :" + reason);
            // Disposes the whole GameCore instance after the critical log, not just this pal.
            GameCore.GetInstance().Dispose();
        }

        public override string ToString()
        {
            return _PalName;
        }

        public virtual bool IsInGame()
        {
            return _InGame;
        }

        public abstract CreditMeters GetCreditMeters();

        public abstract Objects.EmbeddedWebView CreateAnEmbeddedWebView(Uri url, Rect initalPosition);

        public abstract Currency GetMaxWin();

        public abstract Objects.NotificationHandler GetNotificationHandler();

        #region Saved Settings

        /// <summary>
        /// Each overload replaces any existing value under the name, including one of another type,
        /// and then rewrites the full settings store.
        /// </summary>
        public virtual void SetSavedSetting(string name, double value)
        {
            if (_SavedSettings.ContainsKey(name))
            {
                _SavedSettings[name] = value;
            }
            else
            {
                _SavedSettings.Add(name, value);
            }

            SaveSettings();
        }

        public virtual void SetSavedSetting(string name, float value)
        {
            if (_SavedSettings.ContainsKey(name))
            {
                _SavedSettings[name] = value;
            }
            else
            {
                _SavedSettings.Add(name, value);
            }

            SaveSettings();
        }

        public virtual void SetSavedSetting(string name, int value)
        {
            if (_SavedSettings.ContainsKey(name))
            {
                _SavedSettings[name] = value;
            }
            else
            {
                _SavedSettings.Add(name, value);
            }

            SaveSettings();
        }

        public virtual void SetSavedSetting(string name, bool value)
        {
            if (_SavedSettings.ContainsKey(name))
            {
                _SavedSettings[name] = value;
            }
            else
            {
                _SavedSettings.Add(name, value);
            }

            SaveSettings();
        }

        public virtual void SetSavedSetting(string name, string value)
        {
            if (_SavedSettings.ContainsKey(name))
            {
                _SavedSettings[name] = value;
            }
            else
            {
                _SavedSettings.Add(name, value);
            }

            SaveSettings();
        }

        public virtual void SetSavedSetting(string name, long value)
        {
            if (_SavedSettings.ContainsKey(name))
            {
                _SavedSettings[name] = value;
            }
            else
            {
                _SavedSettings.Add(name, value);
            }

            SaveSettings();
        }

        public virtual object GetSavedSetting(string name)
        {
            // Returns null for an unknown name. A value stored as int must be unboxed as int,
            // because casting it straight to long throws InvalidCastException.
            return _SavedSettings.ContainsKey(name) ? _SavedSettings[name] : null;
        }

        protected virtual void SaveSettings()
        {
            // A fresh packet is built on each save, and its first object is the entry count.
            Packet p = new Packet(14363, 128);
            p.Add(_SavedSettings.Count);
            foreach (KeyValuePair<string, object> spair in _SavedSettings)
            {
                p.Add(spair.Key);
                // The setter overloads store only these six types, so each key is followed by
                // exactly one value in the packet.
                if (spair.Value is int)
                {
                    p.Add((int)spair.Value);
                }
                if (spair.Value is float)
                {
                    p.Add((float)spair.Value);
                }
                if (spair.Value is double)
                {
                    p.Add((double)spair.Value);
                }
                if (spair.Value is bool)
                {
                    p.Add((bool)spair.Value);
                }
                if (spair.Value is string)
                {
                    p.Add((string)spair.Value);
                }
                if (spair.Value is long)
                {
                    p.Add((long)spair.Value);
                }
            }
            byte[] ba = p.ToByteArray();
            p.Dispose();
            // Layout: a four-byte length from BitConverter (machine byte order) at offset 0, then
            // the packet bytes at offset 4, which LoadSettings reads back in the same order.
            Io.SaveToUserStorage("Settings", BitConverter.GetBytes(ba.Length), 0, false);
            Io.SaveToUserStorage("Settings", ba, 4, false);
        }

        protected virtual void LoadSettings()
        {
            try
            {
                byte[] len = Io.ReadFromUserStorage("Settings", 0, 4, false);
                if (len == null)
                {
                    return;
                }
                // The length read from the first four bytes decides how many bytes to read from
                // offset 4.
                byte[] data = Io.ReadFromUserStorage("Settings", 4, BitConverter.ToInt32(len, 0), false);
                if (data == null || data.Length == 0)
                {
                    return;
                }
                Packet p = Packet.FromByteArray(ref data);
                object[] ob = p.GetObjects();
                // Objects come back as the count followed by key/value pairs, so pair i sits at
                // indices 2i+1 and 2i+2. For example, [2, "a", 1, "b", true] gives "a" = 1 at
                // indices 1 and 2, and "b" = true at indices 3 and 4.
                int size = (int)ob[0];
                for (int i = 0; i < size; i++)
                {
                    // Dictionary.Add throws when a name is already present. The exception goes to
                    // the catch below, and entries added before it stay in place.
                    _SavedSettings.Add((string)ob[(i * 2) + 1], ob[(i * 2) + 2]);
                }
                p.Dispose();
            }
            catch(Exception)
            {
                // Any exception in reading or parsing is logged without rethrowing.
                Logger.Log(Logger.LogType.ERROR, "Failed to load settings");
            }
        }

        #endregion Saved Settings

        public override void Dispose()
        {
            // Taking the write lock makes the flag change wait for any holders of _Lock to release
            // it.
            _Lock.EnterWriteLock();

            _Disposed = true;

            _Lock.ExitWriteLock();
        }

        public virtual void GameLoadComplete()
        {
            _Lock.EnterWriteLock();

            _PlatformInformedGameLoaded = true;
            
            _Lock.ExitWriteLock();
        }

        internal string RateApplicationName;
        internal int RateApplicationID;
        internal string RateApplicationMessage;

        public virtual void SetAppRateInfo(int appID, string gameName, string message)
        {
            if(GameCore.IsInit())
            {
                // Throws InvalidOperationException once GameCore.IsInit() reports true, so this
                // must be called from the game's constructor or earlier setup code.
                throw new InvalidOperationException("SetRatePromptText should be called in the constructor of the game or a method called before init completes");
            }
            RateApplicationName = gameName;
            RateApplicationMessage = message;
            RateApplicationID = appID;
        }
    }
}
