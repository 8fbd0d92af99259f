/*
 * Keeps a running count of real seconds played, persisted in PlayerPrefs under "timeInGame", and
 * drives the game's own timers from the real-time delta. StartUp seeds the total from the saved
 * value plus the time since startup. Update adds each real-time step and writes the total once
 * GetTotalTimeInGame has requested a save. A stack of Unity time scales lets nested pauses or
 * slow-downs be undone in order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Services
{
    public class PlayTime : Service
    {
        private const int SAVE_TIME_IN_GAME_PERIOD = 10;
        private float _lastRealtimeSinceStartup;
        private float _timeInGame;
        private float _timeInGameInSave;
        private float _startTimeInGameInSave;
        private bool _saveTimeInGame;

        
        private CachedList<Zenmetor.ContractKiller3.Timer> _timers = new CachedList<Zenmetor.ContractKiller3.Timer>();
        private Stack<float> _previousTimeScale = new Stack<float>();

        public PlayTime()
        {
        }

        public int GetTimeInGame()
        {
            // Seconds in this session: a saved 100.4 plus 12.3 s elapsed gives round(112.7) -
            // round(100.4) = 113 - 100 = 13.
            return Mathf.RoundToInt(_timeInGame) - Mathf.RoundToInt(_startTimeInGameInSave);
        }
        
        public int GetTotalTimeInGame(bool save)
        {
            // This only flags a save, and the next Update performs the write; a save is requested
            // only when more than 10 seconds have passed since the last write.
            if (save && SAVE_TIME_IN_GAME_PERIOD < _timeInGame - _timeInGameInSave)
            {
                _saveTimeInGame = true;
            }

            return Mathf.RoundToInt(_timeInGame);
        }
        
        public Zenmetor.ContractKiller3.Timer CreateTimer(float periodMs)
        {
            var newTimer = new Zenmetor.ContractKiller3.Timer(periodMs);
            _timers.Add(newTimer);
            return newTimer;
        }

        public void DestroyTimer(Zenmetor.ContractKiller3.Timer timer)
        {
            _timers.Remove(timer);
        }

		/// <summary>
		/// Example: at scale 1, Push(0) then Push(0.5) leaves the stack [1, 0]; each Pop then
		/// restores 0, then 1, and a Pop on the empty stack sets 1.
		/// </summary>
		public void PushTimeScale(float newTimeScale)
		{
			_previousTimeScale.Push(UnityEngine.Time.timeScale);
			UnityEngine.Time.timeScale = newTimeScale;
		}

		public void SetTimeScale(float newTimeScale)
		{
			UnityEngine.Time.timeScale = newTimeScale;
		}

		public void PopTimeScale()
		{
			if(_previousTimeScale.Count != 0)
			{
				UnityEngine.Time.timeScale = _previousTimeScale.Pop();
			}
			else
			{
				UnityEngine.Time.timeScale = 1f;
			}
		}

		public void ResetTimeScale()
		{
			_previousTimeScale.Clear();
			UnityEngine.Time.timeScale = 1f;
		}

        public override void StartUp()
        {
            base.StartUp();

            _lastRealtimeSinceStartup = Env.realTime.SinceStartup;
            _startTimeInGameInSave = PlayerPrefs.GetFloat("timeInGame", 0f);
            _timeInGame = _startTimeInGameInSave + _lastRealtimeSinceStartup;
        }

        public override void Update()
        {
            base.Update();

            // Timers tick in whole milliseconds, so a 0.0167 s step becomes 17 ms.
            int deltaMs = Mathf.RoundToInt(Env.realTime.Delta*1000f);
            _timers.Lock();
            for (int i = 0; i < _timers.Count; i++)
            {
                _timers[i].Tick(deltaMs);
            }

            float realtimeSinceStartup = Env.realTime.SinceStartup;
            float deltaTimeInGame = realtimeSinceStartup - _lastRealtimeSinceStartup;
            _timeInGame += deltaTimeInGame;

            _lastRealtimeSinceStartup = realtimeSinceStartup;

            if(_saveTimeInGame)
            {
                PlayerPrefs.SetFloat("timeInGame", _timeInGame);
                _timeInGameInSave = _timeInGame;
                _saveTimeInGame = false;
            }
        }

        public override void OnApplicationPause(bool pause)
        {
            if(!pause)
            {
                // Resyncing on resume keeps the time spent paused out of the next Update's delta.
                _lastRealtimeSinceStartup = Env.realTime.SinceStartup;
            }
        }

        public class Logger : LoggerSingleton<Logger>
        {
			public Logger()
			{
                SetLoggerName("PlayTime");
			}
        }
   }
}
